/*
 * Attack asset whose script must be an AttackScript subclass and whose getInstance wraps this
 * asset in a new Attack.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Action/Attack")]
public class AttackData : ActionData
{
	public override ActionScript script
	{
		get
		{
			return getScript<AttackScript>(className);
		}
	}

	public override Action getInstance()
	{
		return new Attack(this);
	}
}
