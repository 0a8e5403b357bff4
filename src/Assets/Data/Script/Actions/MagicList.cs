/*
 * Publishes one MagicList asset's serialized list through static lookups, copied in OnEnable; the
 * lookups see whichever asset was enabled last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MagicList : ScriptableObject
{
	[SerializeField] private List<MagicData> List;

	static List<MagicData> _List = new List<MagicData>();
	static System.Random rnd = new System.Random();

	//デバッグ時には毎回呼ばれる
	void OnEnable()
	{
        _List = List;
	}

	/// <summary>
	/// リストから無作為に行動データを抽選して返す
	/// </summary>
	public static MagicData getRandomData()
	{
		//0からリストの末尾のインデックスまでの乱数を生成
		int index = rnd.Next(_List.Count);

		// An empty list makes rnd.Next return 0, and the indexing then throws.
		return _List[index];
	}
	/// <summary>
	/// 指定された名称のスキルデータを取得する
	/// </summary>
	public static MagicData getData(string name)
	{
		// Linear search by asset name; the first match wins, and no match throws.
		foreach (var data in _List)
		{
			if (data.name == name)
			{
				return data;
			}
		}

		throw new Exception("MagicDataが見つかりません(" + name + ")");
	}
}
