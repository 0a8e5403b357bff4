/*
 * Actors are the battle's combatants. Player and Enemy copy a name, images and stats from their
 * params into a BattleStatus; its Hp decides isActive, and its states scale damage. A Player also
 * gets skills (attacks, then magics) and items as ActionSets. singleDamage is the damage formula
 * for both sides: it writes the new Hp and then awaits the UI's damage display.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;

public abstract class Actor
{
    public string name;
    public Texture2D img;
    public Texture2D icon;
    public BattleStatus battleStatus;

    public bool isActive()
    {
        return battleStatus.Hp > 0;
    }

    /// <summary>
    /// 単体ダメージ。属性が無属性の時はタスクの属性で弱点を判定する
    /// </summary>
    public async UniTask singleDamage(Task task, UI ui, int addAtk, int addDef, int addFactor, int addDamage, ElementType element)
    {
        var user = task.user.battleStatus;
        // Example: Atk 50, factor 120 and Def 20 give 50*120/100 - 20 = 40. A JackpotBuff on the
        // user makes that 120, and a weakness hit makes it 240. A negative or fractional result is
        // truncated and raised to at least 1 before addDamage is added.
        float dmg = (user.Atk + addAtk) * (task.action.factor + addFactor) / 100 - (battleStatus.Def + addDef);
        foreach (var state in user.states) dmg *= state.script.atkRate;
        foreach (var state in battleStatus.states) dmg *= state.script.defRate;
        // Nomal means the hit has no element of its own, so the task's element is used instead. A
        // player's weakElement is null, so it never matches.
        if (element == ElementType.Nomal) element = task.element;
        if (element == battleStatus.weakElement) dmg *= 2;

        int damage = Math.Max((int)dmg, 1) + addDamage;
        // Hp never drops below 0, so isActive turns false exactly at 0.
        battleStatus.Hp = Math.Max(battleStatus.Hp - damage, 0);
        await ui.damage((this, damage));
    }
}

public class Player : Actor
{
    public Texture2D backimg;
    public ActionSet skills = new ActionSet();
    public ActionSet items = new ActionSet();

    public Player(PlayerParam param)
    {
        name = param.name;
        img = param.image;
        icon = param.icon;
        backimg = param.backimg;
        battleStatus = new BattleStatus(param.Hp, param.Sp, param.Atk, param.Def, 1, null);
        foreach (var attack in param.Attacks) skills.Add(AttackList.getData(attack).getInstance());
        foreach (var magic in param.Magics) skills.Add(MagicList.getData(magic).getInstance());
        foreach (var item in param.Items) items.Add(new Item(item.Item));
    }
}

public class Enemy : Actor
{
    public Enemy(MonsterParam param)
    {
        name = param.name;
        img = param.image;
        icon = param.icon;
        battleStatus = new BattleStatus(param.Hp, param.Sp, param.Atk, param.Def, param.Size, param.Weak);
    }
}

/// <summary>
/// スキルやアイテムの一覧
/// </summary>
public class ActionSet : List<Action>
{
    public List<Action> getList(ActionType type)
    {
        return FindAll(action => action.type == type);
    }
}

public class BattleStatus
{
    public int Hp, MaxHp, Sp, MaxSp, Atk, Def, Size;
    //弱点属性(プレイヤーには無い)
    public ElementType? weakElement;
    public List<State> states = new List<State>();

    public BattleStatus(int hp, int sp, int atk, int def, int size, ElementType? weakElement)
    {
        Hp = MaxHp = hp;
        Sp = MaxSp = sp;
        Atk = atk;
        Def = def;
        Size = size;
        this.weakElement = weakElement;
    }

    public void AddState(State state)
    {
        states.Add(state);
    }
}
