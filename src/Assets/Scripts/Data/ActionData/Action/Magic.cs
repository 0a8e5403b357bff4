/*
 * Battle scripts for magic actions, each overriding exec and, for some, beforeExec of MagicScript.
 * The beforeExec variants rearrange args.timeline.tasks before the action resolves. Humanism and
 * Necessita swap two randomly chosen tasks of target-team members, while Pinaka and Yasakani move
 * the caster's task one slot earlier. The exec variants write a log line and then call
 * singleDamage on the target, attach a State from StateList, or do both. Jackpot and Raise choose
 * a buff or a debuff state from the task's position in the timeline. Every swap leaves each slot's
 * time in place, moves only the task and reports the pair to the timeline UI through ReplaceAsync.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;

internal class Humanism : MagicScript
{
    public override async UniTask beforeExec(ActionArgs args)
    {
        await args.ui.ShowLog("ヒューマニズムの効果によりタイムラインが書き換えられた！");
        // Collects the timeline indices of tasks whose user belongs to the target team; the two
        // tasks to swap are picked from these.
        var targets = new List<int>();
        var cnt = 0;
        foreach (var t in args.timeline.tasks)
        {
            if (args.task.targetTeam.isMember(t.user)) targets.Add(cnt);
            cnt++;     //対象の場所を調査
        }

        var ran = new System.Random();
        // A swap needs two distinct target tasks, so with fewer the method returns after the log
        // and leaves the timeline unchanged.
        if (targets.Count < 2)
        {
            Debug.Log("敵の行動入れ替えに失敗");
            return;
        }

        // id2 is offset from id1 by 1 up to Count-2, modulo Count, so it never equals id1; e.g.
        // with 4 targets and id1 = 3, ran.Next(2) gives 0 or 1, so id2 is 0 or 1.
        var id1 = ran.Next(targets.Count);
        int id2;
        //同じタスクが入れ替わらないようにしているのみ、青は入れ替わります
        if (targets.Count == 2) id2 = (id1 + 1) % 2;
        else id2 = (id1 + 1 + ran.Next(targets.Count - 2)) % targets.Count;

        var swapIndex1 = targets[id1];
        var swapIndex2 = targets[id2];
        //入れ替え後に参照できるよう変数保存
        var task1 = args.timeline.tasks[swapIndex1];
        var task2 = args.timeline.tasks[swapIndex2];

        // Both times are read before the list is written because each slot keeps its original time
        // and only the task in it moves; e.g. A at 10 and B at 20 become B at 10 and A at 20.
        var time1 = task1.time;
        var time2 = task2.time;

        args.timeline.tasks[swapIndex1] = task2;
        args.timeline.tasks[swapIndex1].time = time1;
        args.timeline.tasks[swapIndex2] = task1;
        args.timeline.tasks[swapIndex2].time = time2;


        //UIを更新する
        await args.ui.timelineUI.ReplaceAsync(task1, task2);
    }

    /// <summary>
    /// Matches by user identity, which lets exec keep at most one task per target-team user.
    /// </summary>
    private bool isInTasks(List<Task> tasks, Actor user) {
        foreach (var i in tasks)
        {
            if (i.user == user) return true;
        }
        return false;
    }

    public override async UniTask exec(ActionArgs args)
    {

        await args.ui.ShowLog("人間性を胸に魔法を放つ！");

        var isSkip = false;
        var skipTaskList = new List<Task>();
        var skipTime = 0;

        // From the casting task onward, keeps the first task of each target-team member, counting
        // the casting task itself if its user is on the target team.
        foreach (var i in args.timeline.tasks)
        {
            if (args.task == i) isSkip = true;
            if (isSkip && args.task.targetTeam.isMember(i.user) && !isInTasks(skipTaskList, i.user)) skipTaskList.Add(i);          
        }


        foreach(var i in skipTaskList)
        {
            // skipTime is the sum, over the kept tasks, of each task's time minus its user's Sp.
            skipTime += (i.time - i.user.battleStatus.Sp);
        }

        isSkip = false;
        Task ownerTaskEnd = null;
        int totalTime = 0;
        
        // ownerTaskEnd ends as the caster's last task from this point on, and it is at least
        // args.task itself when that task is in the timeline.
        foreach (var i in args.timeline.tasks)
        {
            if (args.task == i) isSkip = true;
            if (isSkip && i.user == args.task.user) ownerTaskEnd = i;
        }

        // With no own task found, the window is this task's time minus the caster's Sp; otherwise
        // it is this task's time minus that last own task's time.
        if(ownerTaskEnd == null) totalTime = args.task.time - args.task.user.battleStatus.Sp;
        else totalTime = args.task.time - ownerTaskEnd.time;


        // Damage is dealt only when the window is at least the summed skip time; e.g. a window of
        // 30 against a skip time of 25 hits, while against 35 the method returns without damage.
        if (totalTime < skipTime) return;


        await args.task.target.singleDamage(args.task, args.ui, 0, 0, 0, 0, ElementType.Nomal);
    }
}


internal class Jackpot : MagicScript
{
    public override TargetType targetType => TargetType.Self;
    public override async UniTask exec(ActionArgs args)
    {
        await args.ui.ShowLog("運命が今ここに！");
        // taskCount ends as the zero-based index of this task, or as the number of tasks if the
        // task is absent.
        int taskCount = 0;
        foreach(var i in args.timeline.tasks)
        {
            if (args.task == i) break;
            taskCount++;
        }
        StateData resultData = null;
        // The buff is chosen only when the index leaves remainder 4 modulo 5, that is the 5th,
        // 10th or 15th slot; e.g. index 9 gives the buff and index 8 the debuff, and the state
        // goes to the caster.
        if (taskCount % 5 == 4) resultData = StateList.getData("JackpotBuffState");
        else resultData = StateList.getData("JackpotDebuffState");
        
        var jackpotState = new State(args.task.user, resultData, null);
        args.task.user.battleStatus.AddState(jackpotState);
    }
}


internal class Necessita : MagicScript
{
    public override async UniTask beforeExec(ActionArgs args)
    {
        await args.ui.ShowLog("ネチェシタの効果によりタイムラインが書き換えられた！");
        // Performs the same target-team swap as Humanism.beforeExec: two distinct target-team
        // tasks trade slots while each slot keeps its time.
        var targets = new List<int>();
        var cnt = 0;
        foreach (var t in args.timeline.tasks)
        {
            if (args.task.targetTeam.isMember(t.user)) targets.Add(cnt);
            cnt++;     //対象の場所を調査
        }

        var ran = new System.Random();
        if (targets.Count < 2)
        {
            Debug.Log("敵の行動入れ替えに失敗");
            return;
        }

        var id1 = ran.Next(targets.Count);
        int id2;
        //同じタスクが入れ替わらないようにしているのみ、青は入れ替わります
        if (targets.Count == 2) id2 = (id1 + 1) % 2;
        else id2 = (id1 + 1 + ran.Next(targets.Count - 2)) % targets.Count;

        var swapIndex1 = targets[id1];
        var swapIndex2 = targets[id2];
        //入れ替え後に参照できるよう変数保存
        var task1 = args.timeline.tasks[swapIndex1];
        var task2 = args.timeline.tasks[swapIndex2];

        var time1 = task1.time;
        var time2 = task2.time;

        args.timeline.tasks[swapIndex1] = task2;
        args.timeline.tasks[swapIndex1].time = time1;
        args.timeline.tasks[swapIndex2] = task1;
        args.timeline.tasks[swapIndex2].time = time2;


        //UIを更新する
        await args.ui.timelineUI.ReplaceAsync(task1, task2);
    }

    public override async UniTask exec(ActionArgs args)
    {
        
        await args.ui.ShowLog("必然の一撃が迸る！");

        var isSkip = false;
        Task nextTask = null, otherTask = null;
        var totalTime = 0;
        foreach (var i in args.timeline.tasks)
        {
            if (args.task == i) isSkip = true;
            if (isSkip && args.task.targetTeam.isMember(args.task.user)) nextTask = i;
            if (isSkip && args.task.targetTeam.isMember(args.task.user)) otherTask = i;
        }

        if (nextTask == null) totalTime = 0;
        else if (otherTask == null) totalTime = nextTask.time - nextTask.user.battleStatus.Sp;
        else totalTime = nextTask.time - otherTask.time;

        isSkip = false;
        Task ownerTaskEnd = null;
        var totalTime2 = 0;

        // The caster check runs before isSkip is set, so args.task itself is skipped and
        // ownerTaskEnd is the caster's last task strictly after it.
        foreach (var i in args.timeline.tasks)
        {
            if (isSkip && i.user == args.task.user) ownerTaskEnd = i;
            if (args.task == i) isSkip = true;
        }

        if (ownerTaskEnd == null) totalTime2 = args.task.time - args.task.user.battleStatus.Sp;
        else totalTime2 = args.task.time - ownerTaskEnd.time;

        var hitTime = totalTime2 - totalTime;
        if(hitTime < 0) hitTime = 0;
        await args.task.target.singleDamage(args.task, args.ui, 0, 0, 0, 0, ElementType.Nomal);
    }
}

internal class Pain : MagicScript
{
    public override async UniTask exec(ActionArgs args)
    {
        await args.ui.ShowLog("相手に苦痛を与える！");
        // Deals singleDamage to the task's target with all four numeric arguments 0 and the Nomal
        // element; Passion, Pheles and SevensSin follow the same pattern with different log lines.
        await args.task.target.singleDamage(args.task, args.ui, 0, 0, 0, 0, ElementType.Nomal);
    }
}

internal class Passion : MagicScript
{
    public override async UniTask exec(ActionArgs args)
    {
        await args.ui.ShowLog("苦難を受け入れ一撃を放つ！");
        await args.task.target.singleDamage(args.task, args.ui, 0, 0, 0, 0, ElementType.Nomal);
    }
}

internal class Pheles : MagicScript
{
    public override async UniTask exec(ActionArgs args)
    {
        await args.ui.ShowLog("光をも寄せ付けぬ一撃！");
        await args.task.target.singleDamage(args.task, args.ui, 0, 0, 0, 0, ElementType.Nomal);
    }

}

internal class Pinaka : MagicScript
{
    public override async UniTask beforeExec(ActionArgs args)
    {
        var cnt = 0;
        // Iterates over a snapshot so that the writes to the list do not touch the sequence being
        // enumerated.
        foreach (var i in args.timeline.tasks.ToArray())
        {
            // When the caster's task is not already first, it trades slots with the task just
            // before it and each slot keeps its time; e.g. a previous task at 8 and this task at
            // 12 become this task at 8 and the previous task at 12.
            if (args.task == i && cnt > 0)
            {
                var time = args.timeline.tasks[cnt - 1].time;
                args.timeline.tasks[cnt] = args.timeline.tasks[cnt - 1];
                args.timeline.tasks[cnt].time = args.task.time;
                args.timeline.tasks[cnt - 1] = args.task;
                args.timeline.tasks[cnt - 1].time = time;


                await args.ui.timelineUI.ReplaceAsync(args.task, args.timeline.tasks[cnt]);
                break;
            }
            cnt++;
        }

        // The log is shown whether or not a move happened, including when the task was already at
        // index 0.
        await args.ui.ShowLog("先手必勝！ピナーカの効果によりタイムラインが書き換えられた！");
    }

    public override async UniTask exec(ActionArgs args)
    {
        await args.ui.ShowLog("シヴァの一撃が巻き起こる！");
        await args.task.target.singleDamage(args.task, args.ui, 0, 0, 0, 0, ElementType.Nomal);
    }
}

internal class Raise : MagicScript
{
    public override TargetType targetType => TargetType.Self;
    public override async UniTask exec(ActionArgs args)
    {
        await args.ui.ShowLog("運命に身を委ねレイズする！");
        int taskCount = 0;
        foreach (var i in args.timeline.tasks)
        {
            if (args.task == i) break;
            taskCount++;

        }
        // Gives the buff when the one-based position taskCount+1 is in this table of primes up to
        // 97; e.g. the 5th task (taskCount 4) gets the buff, the 6th gets the debuff, and any
        // position above 97 always gets the debuff.
        int[] sosu = { 2, 3, 5, 7, 11, 13, 17, 19, 23, 29, 31, 37, 41, 43, 47, 53, 59, 61, 67, 71, 73, 79, 83, 89, 97 };
        StateData resultData = null;
        if (Array.IndexOf(sosu, taskCount + 1) >= 0) resultData = StateList.getData("RaiseBuffState");
        else resultData = StateList.getData("RaiseDebuffState");

        var raiseState = new State(args.task.user, resultData, null);
        args.task.user.battleStatus.AddState(raiseState);

    }

}
internal class SevensSin : MagicScript
{
    public override async UniTask exec(ActionArgs args)
    {
        await args.ui.ShowLog("魔力を元に大罪を引き起こす！");
        await args.task.target.singleDamage(args.task, args.ui, 0, 0, 0, 0, ElementType.Nomal);
    }
}

internal class Stella : MagicScript
{
    public override async UniTask exec(ActionArgs args)
    {
        await args.ui.ShowLog("星の光が降り注ぐ！");

        var stellaData = StateList.getData("StellaState");
        // The state receives the caster and the current task, but it is attached to the target's
        // battleStatus rather than the caster's.
        var stellaState = new State(args.task.user, stellaData, args.task);
        args.task.target.battleStatus.AddState(stellaState);
    }

}

internal class Yasakani : MagicScript
{
    public override async UniTask beforeExec(ActionArgs args)
    {
        // Performs the same one-slot advance as Pinaka.beforeExec, including the log shown whether
        // or not a move happened.
        var cnt = 0;
        foreach (var i in args.timeline.tasks.ToArray())
        {
            if (args.task == i && cnt > 0)
            {
                var time = args.timeline.tasks[cnt - 1].time;
                args.timeline.tasks[cnt] = args.timeline.tasks[cnt - 1];
                args.timeline.tasks[cnt].time = args.task.time;
                args.timeline.tasks[cnt - 1] = args.task;
                args.timeline.tasks[cnt - 1].time = time;


                await args.ui.timelineUI.ReplaceAsync(args.task, args.timeline.tasks[cnt]);
                break;
            }
            cnt++;
        }

        await args.ui.ShowLog("先手必勝！ヤサカニの効果によりタイムラインが書き換えられた！");
    }

    public override async UniTask exec(ActionArgs args)
    {
        await args.ui.ShowLog("神器の力を再現する！");
        await args.task.target.singleDamage(args.task, args.ui, 0, 0, 0, 0, ElementType.Nomal);

        // After the damage, the caster also receives a YasakaniState on its own battleStatus.
        var yasakaniData = StateList.getData("YasakaniState");
        var yasakaniState = new State(args.task.user, yasakaniData, null);
        args.task.user.battleStatus.AddState(yasakaniState);
    }
}
