/*
 * Holds the monster table as a serialized list and, once enabled, republishes it statically, so
 * getRandomEnemy can build an Enemy from a random entry. MonsterParam carries one monster's images
 * and stats; MonsterItem pairs an action asset with a DropPer value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MonsterData : ScriptableObject
{
    public  static List<MonsterParam> _List;
    static System.Random rnd = new System.Random();

    void OnEnable()
    {
        // _List stays null until this runs, so getRandomEnemy needs an enabled asset first.
        _List = List;
}

    public static Enemy getRandomEnemy()
    {
        //0からリストの末尾のインデックスまでの乱数を生成
        int index = rnd.Next(_List.Count);

        return new Enemy(_List[index]);
    }

    public List<MonsterParam> List = new List<MonsterParam>();
}

[System.Serializable]
public class MonsterItem
{
    [SerializeField] public ActionData data;
    [SerializeField] public float DropPer;
}

[System.Serializable]
public class MonsterParam
{
    public string name;
    public Texture2D image;
    public Texture2D icon;
    public int Hp;
    public int Sp;
    public int Atk;
    public int Def;
    public int Size;
    public ElementType Weak;
}
