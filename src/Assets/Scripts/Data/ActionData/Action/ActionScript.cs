/*
 * Base types for what an action does. A subclass must supply exec, an awaitable step run with
 * ActionArgs. It may override the target kind, the offset flag and the two hooks, which default to
 * one enemy, false and doing nothing.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public enum ActionType { Attack, Magic, Item }
public enum TargetType { Enemy, AllEnemies, Self, AllFriends }
public enum ElementType { Nomal, Burn, Crystal, Flow }

/// <summary>
/// 行動の中身。ActionData の className からインスタンス化される
/// </summary>
public abstract class ActionScript : ScriptableObject
{
    public virtual TargetType targetType => TargetType.Enemy;
    //相殺できる攻撃か
    public virtual bool Chu => false;

    public abstract UniTask exec(ActionArgs args);
    public virtual UniTask beforeExec(ActionArgs args) => UniTask.CompletedTask;
    public virtual UniTask OnSousai(ActionArgs args) => UniTask.CompletedTask;
}

public abstract class AttackScript : ActionScript
{
    /// <summary>
    /// Every attack script can be offset unless a subclass overrides this again.
    /// </summary>
    public override bool Chu => true;
}

public abstract class MagicScript : ActionScript { }

public abstract class SubMagicScript : ActionScript { }
