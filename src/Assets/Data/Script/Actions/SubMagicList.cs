/*
 * Publishes one SubMagicList asset's serialized list through static lookups, copied in OnEnable.
 * MagicData.getInstance draws from it through getRandom.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SubMagicList : ScriptableObject
{

	[SerializeField] private List<SubMagicData> List;

	[SerializeField] static List<SubMagicData> _List = new List<SubMagicData>();
	static System.Random rnd = new System.Random();

	//デバッグ時には毎回呼ばれる
	void OnEnable()
	{
        _List = List;
	}

	/// <summary>
	/// 指定された名称のスキルデータを取得する
	/// </summary>
	public static SubMagicData getData(string name)
	{
		foreach (var data in _List)
		{
			if (data.name == name)
			{
				return data;
			}
		}

		throw new Exception("SubMagicDataが見つかりません(" + name + ")");
	}

	public static SubMagicData getRandom()
	{
		// The result is 0 to Count-1; an empty list gives 0, and the indexing throws.
		int index = rnd.Next(_List.Count);
		return _List[index];
	}
}
