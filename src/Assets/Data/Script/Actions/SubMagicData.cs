/*
 * Sub magic asset whose script must be a SubMagicScript subclass and whose getInstance returns a
 * new SubMagic.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "Action/SubMagic")]
public class SubMagicData : ActionData
{

	public override ActionScript script
	{
		get
		{
			return getScript<SubMagicScript>(className);
		}
	}

	public override Action getInstance()
	{
		return new SubMagic(this);
	}
}
