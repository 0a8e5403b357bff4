/*
 * A Task is one queued action with its user, target, both teams and a time, which is the user's SP
 * before paying. Timeline keeps tasks ordered from the highest time to the lowest.
 */
using System.Collections.Generic;

public class Task
{
    public Action action;
    public Actor user;
    public Actor target;
    public Team userTeam;
    public Team targetTeam;
    public int time;
    public ElementType element;

    public Task(Action action, Actor user, Actor target, Team userTeam, Team targetTeam)
    {
        this.action = action;
        this.user = user;
        this.target = target;
        this.userTeam = userTeam;
        this.targetTeam = targetTeam;
    }
}

public class Timeline
{
    public List<Task> tasks = new List<Task>();

    /// <summary>
    /// 時間の大きい順に並ぶよう挿入し、挿入位置を返す(UITimeline.Predictと同じ位置)
    /// </summary>
    public int Add(Task task)
    {
        // Ties go after the existing tasks: times 10, 6, 3 plus a new 6 give index 2, so
        // earlier-queued tasks act first.
        int index = tasks.FindIndex(t => t.time < task.time);
        if (index < 0) index = tasks.Count;
        tasks.Insert(index, task);
        return index;
    }
}
