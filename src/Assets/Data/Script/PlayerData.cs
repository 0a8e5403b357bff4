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
