/*
 * Runs one battle. Start finds the UI and BGM, takes member 0 of the shared team as the player and
 * adds enemyCount random enemies. It then repeats playTurn until that returns false, and shows
 * victory or defeat depending only on whether the player is alive. Each turn refills every actor's
 * SP and queues the enemy attacks, then the player's choices, on one Timeline. An actor's SP
 * before paying a cost becomes the task's time, so tasks run from the highest SP down. Adjacent
 * equal-time attacks from opposing teams cancel each other, and states act and are cleared at turn
 * end.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;

/*戦闘の進行。選択画面のチームとランダムな敵で、ターンごとにタイムラインを組んで実行する*/
public class Battle : MonoBehaviour
{
    [SerializeField] private TeamData teamData;
    [SerializeField] private int enemyCount = 3;
    //タイムラインに見せる敵の行動の数
    [SerializeField] private int showEnemyTasks = 3;

    private UI ui;
    private BGM bgm;
    private Player player;
    private Team players;
    private Team enemies = new Team();

    async void Start()
    {
        ui = GameObject.Find("UI").GetComponent<UI>();
        bgm = GameObject.Find("BGM").GetComponent<BGM>();
        //他のStartが終わるのを待つ
        await UniTask.Yield();

        // The Team held by the shared TeamData; the cast throws if member 0 is not a Player.
        players = teamData.players;
        player = (Player)players.allMember[0];
        for (int i = 0; i < enemyCount; i++) enemies.addMember(MonsterData.getRandomEnemy());
        await bgm.SetBGM(player);
        await ui.ShowActors(player, enemies);

        while (await playTurn()) { }

        ui.UIfinishBattle();
        if (player.isActive())
        {
            await bgm.victoryBGM();
            await ui.ShowLog("敵を全て倒した！");
        }
        else
        {
            await bgm.gameoverBGM();
            await ui.ShowLog($"{player.name}は倒れてしまった…");
        }
    }

    private IEnumerable<Actor> allActors => players.allMember.Concat(enemies.allMember);

    private bool isOver => players.getActiveMember().Count == 0 || enemies.getActiveMember().Count == 0;

    /*1ターン分。戦闘が続くならtrue*/
    private async UniTask<bool> playTurn()
    {
        var timeline = new Timeline();
        // SP refills for every actor each turn; whatever SP is left when an action is queued
        // becomes that task's time.
        foreach (var actor in allActors) actor.battleStatus.Sp = actor.battleStatus.MaxSp;
        var actions = player.skills.Concat(player.items).ToList();
        foreach (var action in actions) action.setAdditionalCost();
        showSp();

        foreach (var enemy in enemies.getActiveMember())
        {
            // Each living enemy draws random attacks until one costs more than its remaining SP,
            // and that last draw is dropped. With Sp 10 and costs 4, 3, 5: tasks at times 10 and 6
            // are queued, then 5 > 3 stops.
            for (var action = AttackList.getRandomData().getInstance(); action.cost <= enemy.battleStatus.Sp; action = AttackList.getRandomData().getInstance())
            {
                addTask(timeline, new Task(action, enemy, player, enemies, players));
            }
        }
        await ui.timelineUI.ResetAsync(player, timeline, showEnemyTasks);

        //行動できる限り選ぶ
        while (actions.Any(action => action.cost <= player.battleStatus.Sp))
        {
            var (action, target) = await ui.SelectAction(player, enemies);
            await ui.timelineUI.EndPredict();
            var task = new Task(action, player, action.targetType == TargetType.Self ? player : target, players, enemies);
            await ui.timelineUI.Insert(task, addTask(timeline, task));
            showSp();
        }

        // beforeExec runs over a copy of the tasks, since each call receives the timeline and may
        // change it.
        foreach (var task in timeline.tasks.ToArray()) await task.action.beforeExec(new ActionArgs(task, timeline, ui));

        // Count is read on every pass, so tasks added during execution also run.
        for (int i = 0; i < timeline.tasks.Count; i++)
        {
            if (isOver) return false;
            var task = timeline.tasks[i];
            if (!task.user.isActive()) continue;
            // The task falls back to the first living member of the target team; isOver was
            // checked above, so that list is not empty.
            if (task.action.targetType == TargetType.Enemy && !task.target.isActive()) task.target = task.targetTeam.getActiveMember()[0];

            //同じ時間の敵味方の攻撃は相殺
            var next = i + 1 < timeline.tasks.Count ? timeline.tasks[i + 1] : null;
            // Two tasks cancel only when the next one has the same time, belongs to the other
            // team, has a living user, and both actions have Chu set. i++ then skips the partner
            // task.
            if (next != null && next.time == task.time && next.userTeam != task.userTeam && task.action.Chu && next.action.Chu && next.user.isActive())
            {
                foreach (var t in new[] { task, next })
                {
                    await t.action.OnSousai(new ActionArgs(t, timeline, ui));
                    await ui.timelineUI.SousaiAsync(t);
                }
                await ui.ShowLog($"{task.action.name}と{next.action.name}が相殺した！");
                i++;
                continue;
            }

            // The actors alive before this action, so only those killed by it get their later
            // tasks marked dead.
            var alive = allActors.Where(actor => actor.isActive()).ToList();
            var pick = ui.timelineUI.PickAsync(task);
            await ui.ShowEffect((task.target, task.action));
            await task.action.exec(new ActionArgs(task, timeline, ui));
            await ui.timelineUI.UnpickAsync(task);
            await pick;
            await ui.ShowActors(player, enemies);
            foreach (var later in timeline.tasks.Skip(i + 1).Where(t => alive.Contains(t.user) && !t.user.isActive()).ToList())
            {
                await ui.timelineUI.DeadAsync(later);
            }
        }
        if (isOver) return false;

        //ステートはターンの終わりまで
        foreach (var actor in allActors.ToList())
        {
            foreach (var state in actor.battleStatus.states.ToList()) await state.script.onTurnEnd(state, actor, ui);
        }
        foreach (var actor in allActors) actor.battleStatus.states.Clear();
        await ui.ShowActors(player, enemies);
        return !isOver;
    }

    /*SPの大きい順に並ぶ。使ったSPを引く*/
    private int addTask(Timeline timeline, Task task)
    {
        task.time = task.user.battleStatus.Sp;
        task.user.battleStatus.Sp -= task.action.cost;
        return timeline.Add(task);
    }

    private void showSp()
    {
        ui.infoUI.SpUIText.text = $"SP {player.battleStatus.Sp}/{player.battleStatus.MaxSp}";
    }
}
