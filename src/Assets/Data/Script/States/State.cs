/*
 * A State holds a StateScript together with a user and the Task it came from. During damage, each
 * state on the attacker multiplies by its atkRate and each state on the target by its defRate, so
 * a defRate of 2 doubles the damage taken and 0.5 halves it. Battle runs every onTurnEnd at the
 * end of the turn, then clears all states.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public class State
{
    public Actor user;
    public StateData data;
    public Task task;
    public StateScript script;

    public State(Actor user, StateData data, Task task)
    {
        this.user = user;
        this.data = data;
        this.task = task;
        this.script = data.script;
    }
}

/// <summary>
/// ステートの中身。StateData の className からインスタンス化される
/// </summary>
public class StateScript : ScriptableObject
{
    public virtual float atkRate => 1;
    public virtual float defRate => 1;
    public virtual UniTask onTurnEnd(State state, Actor holder, UI ui) => UniTask.CompletedTask;
}

internal class JackpotBuffState : StateScript
{
    public override float atkRate => 3;
}

internal class JackpotDebuffState : StateScript
{
    public override float atkRate => 0.5f;
}

internal class RaiseBuffState : StateScript
{
    public override float atkRate => 2;
}

internal class RaiseDebuffState : StateScript
{
    public override float defRate => 2;
}

internal class YasakaniState : StateScript
{
    public override float defRate => 0.5f;
}

internal class StellaState : StateScript
{
    //ターン終了時に星の光が降り注ぐ
    public override async UniTask onTurnEnd(State state, Actor holder, UI ui)
    {
        // The hit reuses the stored task, so that task's user's Atk and its action's factor set
        // the damage.
        if (holder.isActive()) await holder.singleDamage(state.task, ui, 0, 0, 0, 0, ElementType.Nomal);
    }
}
