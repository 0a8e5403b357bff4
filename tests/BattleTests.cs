/*
 * End-to-end battle tests that drive the real scenes through frames and key presses, then read
 * state through Game's helpers and reflection on private fields. They cover character choice,
 * enemy setup, the action menu and its cost preview, target choice, the timeline rows, attacks
 * that offset each other, victory and defeat. Several tests use prepare to change monster or
 * player stats before the battle scene starts, so the timeline it builds fits the test.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Game;

public class BattleTests
{
    /// <summary>
    /// Throws a NullReferenceException when nothing is selected.
    /// </summary>
    static string Selected => EventSystem.current.currentSelectedGameObject.name;

    [Fact]
    public void PickingTheSecondCharacterStartsTheBattleWithHerAndHerBgm()
    {
        Scenes.Setup();
        // The character name is read only after two frames have run.
        Frames(2);
        Assert.Equal("リファルス", GameObject.Find("name").GetComponent<TextMeshProUGUI>().text);
        Press(KeyCode.RightArrow);
        Frames(1);
        Assert.Equal("ウィッカ", GameObject.Find("name").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("魔法タイプ", GameObject.Find("type").GetComponent<TextMeshProUGUI>().text);

        Press(KeyCode.Return);
        // Waits until the BGM object exists and has a non-empty cue before reading the player and
        // the cue.
        Until(() => GameObject.Find("BGM") && cue != "");
        Assert.Equal("ウィッカ", player.name);
        Assert.Equal("ウィッカのテーマ", cue);
    }

    [Fact]
    public void BattleStartsWithRandomMonstersOnPlanesSizedByTheirImagesAndHpBars()
    {
        StartBattle();
        // Expected plane x-scale by image width. For example, a 480-wide monster gets 150, while
        // 800 maps to 400, not 300.
        var scales = new Dictionary<int, float> { [320] = 100, [480] = 150, [640] = 200, [800] = 400 };
        Assert.Equal(3, enemies.Count);
        foreach (var enemy in enemies.allMember)
        {
            Assert.Contains(MonsterData._List, m => m.name == enemy.name);
            Assert.Equal(scales[enemy.img.width], GameObject.Find(enemy.name).transform.localScale.x);
        }
        // One enemy HP bar clone per enemy.
        Assert.Equal(3, ui.GetComponentsInChildren<Transform>().Count(t => t.name == "EnemyHP(Clone)"));
        Assert.Equal(1, GameObject.Find("HPbar").GetComponent<Image>().fillAmount);
        Assert.Equal("リファルスのテーマ", cue);
    }

    [Fact]
    public void ChoosingAnActionShowsItsCostAndPlaceAndEscapeGoesBack()
    {
        StartBattle(prepare: () =>
        {
            // The player has 7 SP, so an attack costing more, here Attack2, must be disabled.
            player.battleStatus.Sp = player.battleStatus.MaxSp = 7;
            foreach (var monster in MonsterData._List) monster.Sp = 30;
        });
        Press(KeyCode.Return);
        Assert.Equal("Attack0", Selected);
        Assert.True(GameObject.Find("Attack0").GetComponent<Button>().interactable);
        var expensive = GameObject.Find("Attack2");
        Assert.False(expensive.GetComponent<Button>().interactable);
        // Disabled buttons show their text in grey #555555.
        ColorUtility.TryParseHtmlString("#555555", out var grey);
        Assert.Equal(grey, expensive.GetComponentInChildren<TMP_Text>().color);
        Assert.StartsWith("消費SP", GameObject.Find("Help").GetComponent<TMP_Text>().text);

        // The preview row for the player's task must sit below every task with time at least 7,
        // the player's SP here, so equal times go ahead of it.
        var prefabs = Field<List<UITask>>(ui.timelineUI, "prefabs");
        Until(() => prefabs.Any(p => p.GetTask().user == player));
        var predicted = prefabs.FindIndex(p => p.GetTask().user == player);
        Assert.Equal(timeline.tasks.Count(t => t.time >= 7), predicted);

        // Escape goes back to the category menu with every category enabled again.
        Press(KeyCode.Escape);
        Assert.Equal("攻撃", Selected);
        Assert.All(GameObject.Find("Category").GetComponentsInChildren<Button>(), b => Assert.True(b.interactable));

        // Choosing the first attack must commit the task at the predicted index and take its cost
        // from the 7 SP. The SP text catches up over later frames.
        Press(KeyCode.Return);
        Press(KeyCode.Return);
        Until(() => timeline.tasks.Any(t => t.user == player));
        var task = timeline.tasks.Single(t => t.user == player);
        Assert.Equal(predicted, timeline.tasks.IndexOf(task));
        Assert.Equal(7 - task.action.cost, player.battleStatus.Sp);
        Until(() => GameObject.Find("SP").GetComponent<TMP_Text>().text == $"SP {7 - task.action.cost}/7");
    }

    [Fact]
    public void LeftAndRightSkipADeadEnemy()
    {
        StartBattle();
        // With the second enemy dead, three rights and two lefts must visit exactly two targets,
        // never the dead one.
        var dead = enemies.allMember[1];
        dead.battleStatus.Hp = 0;
        var targets = new HashSet<Actor>();
        foreach (var key in new[] { KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.LeftArrow })
        {
            Press(key);
            Frames(1);
            targets.Add(ui.selectTargetUI.getSelectedEnemy());
        }
        Assert.Equal(2, targets.Count);
        Assert.DoesNotContain(dead, targets);
    }

    [Fact]
    public void TimelineShowsTasksInTimeOrderHidesEnemyTasksAndScrolls()
    {
        // Every monster gets 40 SP before the battle starts.
        StartBattle(prepare: () => { foreach (var monster in MonsterData._List) monster.Sp = 40; });
        var prefabs = Field<List<UITask>>(ui.timelineUI, "prefabs");
        Assert.Equal(timeline.tasks, prefabs.Select(p => p.GetTask()));
        Assert.Equal(timeline.tasks.OrderByDescending(t => t.time), timeline.tasks);

        // Exactly three rows show text, and none of them costs less than any blank row.
        var shown = prefabs.Where(p => Text(p) != "").Select(p => p.GetTask().action.cost).ToList();
        var hidden = prefabs.Where(p => Text(p) == "").Select(p => p.GetTask().action.cost).ToList();
        Assert.Equal(3, shown.Count);
        Assert.True(shown.Min() >= hidden.Max());

        Press(KeyCode.DownArrow);
        // One Down press scrolls the timeline, making baseY 8.
        Assert.Equal(8, ui.timelineUI.baseY);

        // With showEnemyTasks set to 200 before the start, no row is blank.
        StartBattle(prepare: () => Serializer.Set(battle, "showEnemyTasks", 200));
        Assert.All(uiTasks, t => Assert.NotEqual("", Text(t)));
    }

    [Fact]
    public void ReplacingALowerTaskWithAnUpperOneSwapsTheirRows()
    {
        StartBattle(prepare: () => { foreach (var monster in MonsterData._List) monster.Sp = 40; });
        var tasks = timeline.tasks;
        // The two tasks are swapped in the list itself.
        var (upper, lower) = (tasks[1], tasks[4]);
        (tasks[1], tasks[4]) = (lower, upper);
        // ReplaceAsync must then move the UI rows to match and renumber every row by its index.
        Complete(ui.timelineUI.ReplaceAsync(lower, upper));

        var prefabs = Field<List<UITask>>(ui.timelineUI, "prefabs");
        Assert.Equal(tasks, prefabs.Select(p => p.GetTask()));
        Assert.Equal(Enumerable.Range(0, tasks.Count), prefabs.Select(p => p.number));
    }

    [Fact]
    public void AttacksAtTheSameTimeFromBothSidesOffsetEachOther()
    {
        StartBattle();
        // The first enemy task gets a time equal to the player's SP, so the player's first attack
        // lands at the same time.
        var enemyTask = timeline.tasks[0];
        enemyTask.time = player.battleStatus.Sp;
        Press(KeyCode.Return);
        Press(KeyCode.Return);
        Until(() => timeline.tasks.Any(t => t.user == player));
        player.battleStatus.Sp = 0;
        // The player's task at index 1 means the enemy's task of equal time stays first.
        var playerTask = timeline.tasks[1];
        Assert.Same(player, playerTask.user);

        // Both rows must read 相殺 and the log must mention it, while neither side loses HP.
        Until(() => uiTasks.Count(t => Text(t) == "相殺") == 2);
        Assert.Equal(new[] { enemyTask, playerTask }, uiTasks.Where(t => Text(t) == "相殺").Select(t => t.GetTask()));
        Until(() => log.Contains("相殺"));
        Assert.Equal(player.battleStatus.MaxHp, player.battleStatus.Hp);
        Assert.Equal(playerTask.target.battleStatus.MaxHp, playerTask.target.battleStatus.Hp);
    }

    [Fact]
    public void VictoryMarksAndSkipsTheDeadEnemiesTasksAndClosesTheUi()
    {
        // With no items, monsters at 8 SP and every enemy at 1 HP, Return pressed every 40 frames
        // must win.
        StartBattle(prepare: () =>
        {
            player.items.Clear();
            foreach (var monster in MonsterData._List) monster.Sp = 8;
        });
        foreach (var enemy in enemies.allMember) enemy.battleStatus.Hp = 1;
        Until(() => cue == "victory", KeyCode.Return);

        Assert.Equal(player.battleStatus.MaxHp, player.battleStatus.Hp);
        Assert.All(uiTasks.Where(t => t.GetTask().user != player), t => Assert.Equal("死亡", Text(t)));
        // After victory the info, action select and timeline UI must all be hidden.
        Assert.All(new[] { "UI/infoUI", "UI/SelectAction", "UI/Timeline" }, path => Assert.False(GameObject.Find(path).activeSelf));
        Until(() => log == "敵を全て倒した！");
    }

    [Fact]
    public void DefeatPicksTheEnemysTaskAndPlaysTheGameOverBgm()
    {
        StartBattle(prepare: () =>
        {
            // A 1 HP player with Atk 1 and no items must lose. showEnemyTasks 0 makes every row
            // blank at the start.
            player.items.Clear();
            player.battleStatus.Atk = 1;
            player.battleStatus.Hp = 1;
            Serializer.Set(battle, "showEnemyTasks", 0);
        });
        Assert.All(uiTasks, t => Assert.Equal("", Text(t)));
        Until(() => cue == "gameover", KeyCode.Return);

        // At the end, exactly one enemy row must show its action's name.
        Assert.Single(uiTasks, t => t.GetTask().user != player && Text(t) == t.GetTask().action.name);
        Assert.False(GameObject.Find("UI/SelectAction").activeSelf);
        Until(() => log == "リファルスは倒れてしまった…");
    }
}
