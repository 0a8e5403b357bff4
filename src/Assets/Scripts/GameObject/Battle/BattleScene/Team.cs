/*
 * A Team keeps its actors in the order they joined. getActiveMember returns those with HP above 0
 * in that order, so index 0 is the first living member. TeamData wraps one Team so that the
 * selection and battle scenes can share it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Team
{
    public List<Actor> allMember = new List<Actor>();

    public int Count
    {
        get { return allMember.Count; }
    }

    public void addMember(Actor actor)
    {
        allMember.Add(actor);
    }

    public List<Actor> getActiveMember()
    {
        return allMember.FindAll(actor => actor.isActive());
    }

    public bool isMember(Actor actor)
    {
        return allMember.Contains(actor);
    }
}

/// <summary>
/// キャラクター選択画面と戦闘画面で共有するチーム
/// </summary>
public class TeamData : ScriptableObject
{
    public Team players;
}
