/*
 * Magic asset whose script must be a MagicScript subclass; building an instance also draws a
 * random sub magic.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Action/Magic")]
public class MagicData : ActionData
{
	public SubMagic subMagic 
	{ 
		get; 
		private set; 
	}

	public override ActionScript script
	{
		get
		{
			return getScript<MagicScript>(className);
		}
	}

	public override Action getInstance()
	{
		// The drawn sub magic is stored on this shared asset before the Magic is built, replacing
		// the one from the previous call.
		SubMagicData subMagicData = SubMagicList.getRandom();

		subMagic = (SubMagic)subMagicData.getInstance();

		return new Magic(this);
	}
}
