/*
 * Turns an ActionData record into a runtime battle action. The constructor copies the name, help,
 * costs, factor, effect and ActionScript. Each concrete subclass sets its ActionType and forwards
 * exec, beforeExec and OnSousai to that script. Magic runs its attached SubMagic before its own
 * script, and Item runs its script only while the user's Hp is above zero. ActionArgs bundles the
 * Task, Timeline and UI that every script call receives.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;


public abstract class Action
{
    /// <summary>
    /// targetType is read from the script rather than the data record, so a script that overrides
    /// targetType decides targeting; Cost holds the base cost.
    /// </summary>
    protected Action(ActionData data)
    {
        this.name = data.name;
        this.help = data.help;
        this.targetType = data.script.targetType;
        this.script = data.script;
        this.maxAdditionalCost = data.maxAdditionalCost;
        this.costPenalty = data.costPenalty;
        this.Cost = data.cost;
        this.factor = data.factor;
        this.effect = data.Effect;
    }

    public string name { get; set; }
    public string help { get; }
    public ActionType type { get; protected set; }
    public TargetType targetType { get; protected set; }
    public int costPenalty { get; }
    public int maxAdditionalCost { get; }
    /// <summary>
    /// Stays zero until setAdditionalCost runs, and each call replaces the value instead of adding
    /// to it.
    /// </summary>
    public int additionalCost { get; private set; }
    public bool Chu { get => script.Chu; }
    public int factor { get; private set; }
    /// <summary>
    /// The effective cost is the random extra plus the base cost, e.g. a base of 3 with an extra of
    /// 2 gives 5.
    /// </summary>
    public int cost { get => additionalCost + Cost; }

    public GameObject effect { get;}
    protected ActionScript script { get; }
    int Cost;
    /// <summary>
    /// One generator is shared by all actions, so draws from every action advance the same
    /// sequence.
    /// </summary>
    static System.Random random = new System.Random();


    public void setAdditionalCost()
    {
        // Random.Next excludes its upper bound, so the extra lies in 0..maxAdditionalCost-1; with
        // maxAdditionalCost 0 or 1 it is always 0.
        this.additionalCost = random.Next(0, this.maxAdditionalCost);
    }

    public abstract UniTask exec(ActionArgs args);
    public abstract UniTask beforeExec(ActionArgs args);
    public abstract UniTask OnSousai(ActionArgs args);
}

public abstract class Skill : Action
{
    protected Skill(ActionData data) : base(data) { }
    public ElementType element { get; protected set; }
}



public class Attack : Skill
{
    public Attack(ActionData data) : base(data)
    {
        this.type = ActionType.Attack;
    }

    public override async UniTask exec(ActionArgs args) => await this.script.exec(args);
    public override async UniTask beforeExec(ActionArgs args) => await this.script.beforeExec(args);
    public override async UniTask OnSousai(ActionArgs args) => await this.script.OnSousai(args);
}

public class Magic : Skill
{
    public Magic(MagicData data) : base(data)
    {
        this.subMagic = data.subMagic;
        this.type = ActionType.Magic;
    }

    /// <summary>
    /// The sub-magic is awaited first, so changes it makes to the task, such as the element set by
    /// the enchant scripts, are in place before the main script runs.
    /// </summary>
    public override async UniTask exec(ActionArgs args)
    {
        await this.subMagic.exec(args);
        await this.script.exec(args);
    }
    public override async UniTask beforeExec(ActionArgs args) => await this.script.beforeExec(args);
    public override async UniTask OnSousai(ActionArgs args) => await this.script.OnSousai(args);
    private SubMagic subMagic;

}

public class SubMagic : Skill
{
    public SubMagic(ActionData data) : base(data) { }
    public override async UniTask exec(ActionArgs args) => await this.script.exec(args);
    public override async UniTask beforeExec(ActionArgs args) => await this.script.beforeExec(args);
    public override async UniTask OnSousai(ActionArgs args) => await this.script.OnSousai(args);
}




class Item : Action
{
    public Item(ActionData data) : base(data)
    {
        this.type = ActionType.Item;
    }
    public override async UniTask exec(ActionArgs args)
    {
        // A user whose Hp has fallen to zero or below uses nothing, while beforeExec and OnSousai
        // still forward without this check.
        if (args.task.user.battleStatus.Hp > 0) await this.script.exec(args);
    }
    public override async UniTask beforeExec(ActionArgs args) => await this.script.beforeExec(args);
    public override async UniTask OnSousai(ActionArgs args) => await this.script.OnSousai(args);
}

public class ActionArgs
{
    public UI ui;
    public Task task;
    public Timeline timeline;
    public ActionArgs(Task task, Timeline timeline, UI ui)
    {
        this.task = task;
        this.timeline = timeline;
        this.ui = ui;
    }
}
