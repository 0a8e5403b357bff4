/*
 * Heals the user by the action's factor, capped at the missing HP, then logs and shows the amount.
 * For example, factor 300 with 200 missing heals 200.
 */
using System;
using Cysharp.Threading.Tasks;

internal class Potion : MagicScript
{
    public override TargetType targetType => TargetType.Self;
    public override async UniTask exec(ActionArgs args)
    {
        var user = args.task.user;
        var heal = Math.Min(args.task.action.factor, user.battleStatus.MaxHp - user.battleStatus.Hp);
        user.battleStatus.Hp += heal;
        await args.ui.ShowLog($"{user.name}のHPが{heal}回復した！");
        await args.ui.heal((user, heal));
    }
}
