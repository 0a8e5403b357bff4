/*
 * Exposes one StateList asset's serialized list through the static getData, copied in OnEnable.
 * The lookup matches asset names, returns the first hit and throws when none matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StateList : ScriptableObject
{

    [SerializeField] private List<StateData> List;

    [SerializeField] static List<StateData> _List = new List<StateData>();

    //デバッグ時には毎回呼ばれる
    private void OnEnable()
    {
        _List = List;
    }
	/// <summary>
	/// 指定された名称のステートデータを取得する
	/// </summary>
	public static StateData getData(string name)
	{
		foreach (var data in _List)
		{
			if (data.name == name)
			{
				return data;
			}
		}
		throw new Exception("StateDataが見つかりません(" + name + ")");
	}
}
