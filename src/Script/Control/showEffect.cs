/*
 * Plays an action's effect prefab for a fixed 3 seconds. ActiveEffect picks where to spawn it from
 * the action's target type, spawns it, waits, then destroys it. Enemy and Self spawn one copy at
 * the given actor's position. AllEnemies uses one fixed point in the scene. AllFriends spawns two
 * copies, one at the actor and one at a fixed point. For any other target type nothing is spawned,
 * and the task completes immediately.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;

public class showEffect : MonoBehaviour
{

    private Actors3D Actors3D;


    public void Start(){
        Actors3D = GameObject.Find("3D").GetComponent<Actors3D>();
    }

    public async UniTask ActiveEffect((Actor actor, Action action) arg){
        var effect = arg.action.effect;
        Vector3 enemiesPosition, AllEnemiesPosition, selfPosition, EffectPosition, Effect2Position;


        // Each branch that spawns an effect holds the caller for the full 3 seconds, so
        // UI.ShowEffect blocks the battle for that long.
        switch(arg.action.targetType){
            case TargetType.Enemy:
                enemiesPosition = Actors3D.getActorTransform(arg.actor);
                GameObject EffectEnemy = Object.Instantiate(
                    effect,
                    enemiesPosition,
                    Quaternion.identity
                );

                await UniTask.Delay(3000);

                Destroy(EffectEnemy);
                break;

            case TargetType.AllEnemies:
                AllEnemiesPosition = new Vector3(-0.5f, 0.2f, 7f);
                GameObject EffectAllEnemy = Object.Instantiate(
                    effect,
                    AllEnemiesPosition,
                    Quaternion.identity
                );

                await UniTask.Delay(3000);

                Destroy(EffectAllEnemy);
                break;

            case TargetType.Self:
                selfPosition = Actors3D.getActorTransform(arg.actor);
                GameObject EffectSelf = Object.Instantiate(
                    effect,
                    selfPosition,
                    Quaternion.identity
                );

                await UniTask.Delay(3000);

                Destroy(EffectSelf);
                break;

            case TargetType.AllFriends:
                EffectPosition = Actors3D.getActorTransform(arg.actor);
                // The second copy goes to a fixed scene point, not to another actor's position.
                Effect2Position = new Vector3(1, 1f, 1);
                GameObject EffectForMe = Object.Instantiate(
                    effect,
                    EffectPosition,
                    Quaternion.identity
                );
                GameObject Effect = Object.Instantiate(
                    effect,
                    Effect2Position,
                    Quaternion.identity
                );
                await UniTask.Delay(3000);

                // Both copies are destroyed together once the same 3-second wait ends.
                Destroy(EffectForMe);
                Destroy(Effect);
                break;

        }
    }
}
