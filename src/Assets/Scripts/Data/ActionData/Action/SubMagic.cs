/*
 * Enchant sub-magic scripts that overwrite the element of the running task and log the change.
 * Magic.exec awaits its SubMagic before the main script, so the main script runs with the element
 * already set.
 */
using Cysharp.Threading.Tasks;

internal class EnchantBurn : SubMagicScript
{
    public override async UniTask exec(ActionArgs args)
    {
        // The assignment replaces any element already on the task, and the awaited CompletedTask
        // finishes at once.
        args.task.element = ElementType.Burn;
        await UniTask.CompletedTask;
        UnityEngine.Debug.Log("燃焼属性を追加");

        await args.ui.ShowLog("スキルに燃焼属性が付与された！");
    }
}

internal class EnchantCrysta : SubMagicScript
{
    public override async UniTask exec(ActionArgs args)
    {
        args.task.element = ElementType.Crystal;
        await UniTask.CompletedTask;
        UnityEngine.Debug.Log("結晶属性を追加");

        await args.ui.ShowLog("スキルに結晶属性が付与された！");
    }
}

internal class EnchantFlow : SubMagicScript
{
    public override async UniTask exec(ActionArgs args)
    {
        args.task.element = ElementType.Flow;
        await UniTask.CompletedTask;
        UnityEngine.Debug.Log("流動属性を追加");

        await args.ui.ShowLog("スキルに流動属性が付与された！");
    }
}
