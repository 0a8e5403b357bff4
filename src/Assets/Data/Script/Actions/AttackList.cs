/*
 * Publishes one AttackList asset's serialized list through static lookups. OnEnable copies the
 * list into the static field, so the lookups see whichever asset was enabled last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class AttackList : ScriptableObject
{
    [SerializeField] private List<AttackData> List;

    static List<AttackData> _List = new List<AttackData>();
    static System.Random rnd = new System.Random();

    //デバッグ時には毎回呼ばれる
    private void OnEnable()
	{
        _List = List;
	}

	/// <summary>
	/// リストから無作為に行動データを抽選して返す
	/// </summary>
	public static AttackData getRandomData()
	{
		//0からリストの末尾のインデックスまでの乱数を生成
		int index = rnd.Next(_List.Count);

		// rnd.Next(Count) yields 0 to Count-1; with an empty list it yields 0 and the indexing
		// throws.
		return _List[index];
	}
	/// <summary>
	/// 指定された名称のスキルデータを取得する
	/// </summary>
	public static AttackData getData(string name)
	{
		// Linear search by asset name; the first match wins, and no match throws.
		foreach (var data in _List)
		{
			if (data.name == name)
			{
				return data;
			}
		}

		throw new Exception("SubMagicDataが見つかりません(" + name + ")");
	}
}
