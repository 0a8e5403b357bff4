/*
 * Asset describing one state: help text, plus a class name that script resolves through
 * Type.GetType into a new instance of a StateScript subclass on every read. A name that is not a
 * strict subclass throws an exception naming this asset.
 */
using UnityEngine;


//使用時は string name = nameof(クラス名)で行い、他は変更しないことを推奨します
[System.Serializable]
[CreateAssetMenu(menuName = "State")]
public class StateData : ScriptableObject
{
	[SerializeField] string Help;
	[SerializeField] protected string className;
	public string help
	{
		get { return Help; }
	}

	public StateScript script
    {
        get
        {
            return getScript<StateScript>(className);
        }
    }

    protected T getScript<T>(string _className) where T : StateScript
    {
        Debug.Log(_className);
        if (System.Type.GetType(_className).IsSubclassOf(typeof(T)))
        {
            return (T)CreateInstance(System.Type.GetType(_className));
        }

        throw new System.Exception("スクリプトの種類が違います(" + name + ")");
    }
}
