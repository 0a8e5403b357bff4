/*
 * A plain attack: logs who used what, then hits the task's target with zero extras and the normal
 * element.
 */
using Cysharp.Threading.Tasks;

internal class NormalAttack : AttackScript
{
    public override async UniTask exec(ActionArgs args)
    {
        await args.ui.ShowLog($"{args.task.user.name}の{args.task.action.name}！");
        await args.task.target.singleDamage(args.task, args.ui, 0, 0, 0, 0, ElementType.Nomal);
    }
}
