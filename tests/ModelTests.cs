/*
 * Tests Timeline and Team with no scene. Tasks carry only a time, and enemies are built from a
 * bare MonsterParam.
 */
using System.Collections.Generic;
using Xunit;

public class ModelTests
{
    static Enemy Monster(int hp) => new Enemy(new MonsterParam { name = "スライム", Hp = hp });

    static Task At(int time) => new Task(null, null, null, null, null) { time = time };

    [Fact]
    public void TimelineAddPutsTaskAfterEveryTaskNotBelowItsTime()
    {
        var timeline = new Timeline();
        foreach (var time in new[] { 10, 8, 5 }) timeline.Add(At(time));

        // Equal times go after the existing ones: the new 8 enters at 2 behind the old 8, then the
        // 20 inserted ahead pushes it to index 3.
        var same = At(8);
        Assert.Equal(2, timeline.Add(same));
        Assert.Equal(0, timeline.Add(At(20)));
        Assert.Equal(5, timeline.Add(At(1)));
        Assert.Equal(new List<int> { 20, 10, 8, 8, 5, 1 }, timeline.tasks.ConvertAll(t => t.time));
        Assert.Same(same, timeline.tasks[3]);
    }

    [Fact]
    public void TeamKnowsItsMembersAndWhoIsAlive()
    {
        var team = new Team();
        var alive = Monster(10);
        // Hp 0 leaves a monster out of getActiveMember but still a member. A fresh monster with
        // the same name and HP is not a member.
        var dead = Monster(0);
        team.addMember(alive);
        team.addMember(dead);

        Assert.Equal(2, team.Count);
        Assert.Equal(new List<Actor> { alive }, team.getActiveMember());
        Assert.True(team.isMember(dead));
        Assert.False(team.isMember(Monster(10)));
    }
}
