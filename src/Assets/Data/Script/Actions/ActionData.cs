/*
 * Holds the designer-set numbers, help text and effect prefab for one kind of action. Subclasses
 * turn the asset into a live action through getInstance, and into a script object through script,
 * which each subclass routes to getScript with its own script base type.
 */
using System;
using UnityEngine;
public abstract class ActionData : ScriptableObject
{
    [SerializeField] public bool randomSelect;
    [SerializeField] private int Cost;
    [SerializeField] private int MaxAdditionalCost;
    [SerializeField] private int CostPenalty;
    [SerializeField] private int Factor;
    [SerializeField] private string Help;
    [SerializeField] private GameObject effect;

	[SerializeField]
	protected string className;

	public abstract ActionScript script
	{
		get;
	}

	public int cost
	{
		get { return Cost; }
	}
	public int maxAdditionalCost
	{
		get { return MaxAdditionalCost; }
	}
	public int costPenalty
	{
		get { return CostPenalty; }
	}
	public int factor
	{
		get { return Factor; }
	}

	public string help
	{
		get { return Help; }
	}

    public GameObject Effect
    {
        get { return effect; }
    }

	public abstract Action getInstance();

	protected T getScript<T>(string _className)where T : ActionScript
	{
        Debug.Log(Help+_className);
		// The named type must be a strict subclass of T, because IsSubclassOf is false for T
		// itself; otherwise an exception naming this asset is thrown. Each call creates a new
		// instance.
		if (Type.GetType(_className).IsSubclassOf(typeof(T)))
		{
			return (T)CreateInstance(Type.GetType(_className));
		}

		throw new Exception("スクリプトの種類が違います(" + name + ")");
	}
}
