/*
 * Publishes the serialized player table through the static _List when the asset is enabled; _List
 * is null before that. Each PlayerParam holds images and stats, attack and magic entries kept as
 * strings, and items as PlayerItem wrappers around ActionData assets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerData : ScriptableObject
{
    public static List<PlayerParam> _List;

    void OnEnable()
    {
        _List = List;
    }

    public List<PlayerParam> List = new List<PlayerParam>();
}

[System.Serializable]
public class PlayerItem
{
    [SerializeField] public ActionData Item;
}

[System.Serializable]
public class PlayerParam
{
    public string name;
    public Texture2D image;
    public Texture2D icon;
    public Texture2D backimg;
    public int Hp;
    public int Sp;
    public int Atk;
    public int Def;
    public List<string> Attacks = new List<string>();
    public List<string> Magics = new List<string>();
    public List<PlayerItem> Items = new List<PlayerItem>();
}
