/*
 * Tests single actions inside a battle started through the real scenes. Each test picks the
 * player's skills by name and measures a target's HP before and after an action. Exec puts the
 * action on a fresh timeline behind filler tasks and pumps frames until it finishes, so actions
 * that read their timeline place can be checked. Target fixes the first enemy at 10000 HP and weak
 * to Flow, so its numbers are known.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

public class ActionTests
{
    // 行動をタイムラインの position 番目に置いて実行する
    static Task Exec(Action action, Actor target, int position = 0)
    {
        var timeline = new Timeline();
        // Each filler is a task the target uses on itself, so the tested task lands at index
        // position. For example, position 3 adds three fillers and the task is fourth.
        for (int i = 0; i < position; i++) timeline.tasks.Add(new Task(action, target, target, enemies, enemies));
        var task = new Task(action, player, target, Scenes.team.players, enemies);
        timeline.tasks.Add(task);
        // Complete runs frames until the UniTask ends, so the returned task already shows the
        // action's effects.
        Complete(action.exec(new ActionArgs(task, timeline, ui)));
        return task;
    }

    /// <summary>
    /// First throws when the player has no skill of that name, which fails the test early.
    /// </summary>
    static Action Skill(string name) => player.skills.First(a => a.name == name);

    static Enemy Target()
    {
        var target = (Enemy)enemies.allMember[0];
        target.battleStatus.Hp = target.battleStatus.MaxHp = 10000;
        target.battleStatus.weakElement = ElementType.Flow;
        return target;
    }

    /// <summary>
    /// Positive for HP lost, negative for HP gained.
    /// </summary>
    static int Damage(Actor target, System.Action hit)
    {
        var before = target.battleStatus.Hp;
        hit();
        return before - target.battleStatus.Hp;
    }

    [Fact]
    public void DamageFollowsAttackDefenceStatesAndTheWeakElement()
    {
        StartBattle();
        var target = Target();
        var slash = Skill("斬撃");
        // Base damage is attack times the factor as a percentage, minus defence. For example, Atk
        // 50, factor 120 and Def 10 give 60 - 10 = 50.
        var expected = player.battleStatus.Atk * slash.factor / 100 - target.battleStatus.Def;
        Assert.Equal(expected, Damage(target, () => Exec(slash, target)));

        // A task whose element is Flow must deal double against the Flow-weak target even though
        // Nomal is passed.
        var flowing = new Task(slash, player, target, Scenes.team.players, enemies) { element = ElementType.Flow };
        Assert.Equal(expected * 2, Damage(target, () => Complete(target.singleDamage(flowing, ui, 0, 0, 0, 0, ElementType.Nomal))));
        // With Burn and 5 in the last two arguments, the same Flow task must deal base plus 5, not
        // double.
        Assert.Equal(expected + 5, Damage(target, () => Complete(target.singleDamage(flowing, ui, 0, 0, 0, 5, ElementType.Burn))));

        // With the jackpot buff on the attacker and the Yasakani state on the target, the hit must
        // be one and a half times base, rounded down.
        player.battleStatus.AddState(new State(player, StateList.getData("JackpotBuffState"), null));
        target.battleStatus.AddState(new State(player, StateList.getData("YasakaniState"), null));
        Assert.Equal(expected * 3 / 2, Damage(target, () => Exec(slash, target)));

        // Defence far above attack still leaves 1 damage, and a hit larger than the HP left stops
        // HP at 0.
        target.battleStatus.Def = 10000;
        Assert.Equal(1, Damage(target, () => Exec(slash, target)));
        target.battleStatus.Def = 0;
        target.battleStatus.Hp = 5;
        Exec(slash, target);
        Assert.Equal(0, target.battleStatus.Hp);
    }

    [Fact]
    public void JackpotAndRaiseChooseBuffOrDebuffByTheirPlaceOnTheTimeline()
    {
        StartBattle(second: true);
        // Clears the player's states, runs the magic on the player at that timeline index and
        // returns the name of the state it left. Single fails if it left none or several.
        string StateAt(string magic, int position)
        {
            player.battleStatus.states.Clear();
            Exec(Skill(magic), player, position);
            return player.battleStatus.states.Single().data.name;
        }
        Assert.Equal("JackpotBuffState", StateAt("ジャックポット", 4));
        Assert.Equal("JackpotDebuffState", StateAt("ジャックポット", 3));
        Assert.Equal("RaiseBuffState", StateAt("レイズ", 1));
        Assert.Equal("RaiseDebuffState", StateAt("レイズ", 3));
    }

    [Fact]
    public void StellaHurtsItsTargetAtTheTurnEnd()
    {
        StartBattle(second: true);
        var target = Target();
        // Stella deals nothing when cast. It only leaves a state whose turn-end hook must deal
        // damage.
        Assert.Equal(0, Damage(target, () => Exec(Skill("ステラ"), target)));
        var stella = target.battleStatus.states.Single();
        Assert.Equal("StellaState", stella.data.name);
        Assert.True(Damage(target, () => Complete(stella.script.onTurnEnd(stella, target, ui))) > 0);
    }

    [Fact]
    public void AnEnchantDoublesMagicDamageOnTheWeakElement()
    {
        StartBattle(second: true);
        var target = Target();
        var data = MagicList.getData("ペイン");
        Action pain;
        // The loop stops only once data.subMagic reads EnchantFlow after a getInstance call, and
        // the last instance is the one tested.
        do pain = data.getInstance(); while (data.subMagic.name != "EnchantFlow");

        // The task's element must turn to Flow. The damage against the Flow-weak target is kept,
        // and a Burn-weak target must then take half of it.
        var weak = Damage(target, () => Assert.Equal(ElementType.Flow, Exec(pain, target).element));
        target.battleStatus.weakElement = ElementType.Burn;
        Assert.Equal(weak, 2 * Damage(target, () => Exec(pain, target)));
    }

    [Fact]
    public void HumanismHitsOnlyWhenTheCasterOutlastsTheEnemiesAfterIt()
    {
        StartBattle(second: true);
        var target = Target();
        // The timeline holds humanism at 10, the player's slash at 7 and the enemy's slash at 6,
        // with the player at 5 SP.
        var humanism = new Task(Skill("ヒューマニズム"), player, target, Scenes.team.players, enemies) { time = 10 };
        var timeline = new Timeline();
        timeline.Add(humanism);
        timeline.Add(new Task(Skill("斬撃"), player, target, Scenes.team.players, enemies) { time = 7 });
        timeline.Add(new Task(Skill("斬撃"), target, player, enemies, Scenes.team.players) { time = 6 });
        player.battleStatus.Sp = 5;

        // Sets the enemy's SP and returns humanism's damage: enemy SP 4 must give a hit, and SP 0
        // must give none.
        int HumanismDamage(int enemySp)
        {
            target.battleStatus.Sp = enemySp;
            return Damage(target, () => Complete(humanism.action.exec(new ActionArgs(humanism, timeline, ui))));
        }
        Assert.True(HumanismDamage(4) > 0);
        Assert.Equal(0, HumanismDamage(0));
    }

    [Fact]
    public void PinakaAndYasakaniMoveTheCasterUpAndTradeTimes()
    {
        StartBattle(second: true);
        var target = Target();
        foreach (var name in new[] { "ピナーカ", "ヤサカニ" })
        {
            // For each skill, the enemy's task at time 10 starts ahead of the caster's at 9.
            var first = new Task(Skill("斬撃"), target, player, enemies, Scenes.team.players) { time = 10 };
            var caster = new Task(Skill(name), player, target, Scenes.team.players, enemies) { time = 9 };
            var timeline = new Timeline();
            timeline.Add(first);
            timeline.Add(caster);
            // The timeline rows are built before beforeExec runs. Afterwards the caster must lead
            // and the two times must be traded, so the list stays in descending time order.
            Complete(ui.timelineUI.ResetAsync(player, timeline));
            Complete(caster.action.beforeExec(new ActionArgs(caster, timeline, ui)));
            Assert.Equal(new[] { caster, first }, timeline.tasks);
            Assert.Equal(new[] { 10, 9 }, timeline.tasks.Select(t => t.time));
        }
    }

    [Fact]
    public void ThePotionHealsUpToMaxHp()
    {
        StartBattle();
        var status = player.battleStatus;
        // Single fails unless the player has exactly one item.
        var potion = player.items.getList(ActionType.Item).Single();
        // With 200 HP missing, the first use must add the full factor and the second must stop at
        // MaxHp.
        status.Hp = status.MaxHp - 200;
        Exec(potion, player);
        Assert.Equal(status.MaxHp - 200 + potion.factor, status.Hp);
        // The HP bar's fill must equal the HP fraction after the heal.
        Assert.Equal((float)status.Hp / status.MaxHp, GameObject.Find("HPbar").GetComponent<Image>().fillAmount);
        Exec(potion, player);
        Assert.Equal(status.MaxHp, status.Hp);
    }
}
