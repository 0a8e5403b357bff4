/*
 * Builds and tracks the textured planes that show the player and enemies in the 3D battle view.
 * ActorData3D pairs an actor with its plane, gives the plane a copy of a shared material carrying
 * the actor's texture and records the plane's position. Actors3D creates all planes on the first
 * showActors call and destroys the planes of inactive actors on that call and later ones. Position
 * lookups are answered from the recorded positions.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;

public struct ActorData3D
{
    public ActorData3D(Actor actor, GameObject plane, Texture2D img, Material material)
    {
        plane.name = actor.name;
        // Copying the material gives each plane its own texture; setting _BaseMap on the shared
        // material would change every plane that uses it.
        var newMaterial = new Material(material);
        newMaterial.SetTexture("_BaseMap", img);
        plane.GetComponent<Renderer>().material = newMaterial;
        _actor = actor;
        _plane = plane;
        // v3 is captured at construction, so later moves of the plane are not reflected by
        // getActorTransform.
        v3 = plane.transform.position;
    }
    private readonly Actor _actor;
    public readonly Actor actor => _actor;
    public Vector3 v3;
    private readonly GameObject _plane;
    public readonly GameObject plane => _plane;
}


public class Actors3D : MonoBehaviour
{
    private  List<ActorData3D> enemyData3D = new();
    private ActorData3D playerData3D;
    private bool init = true;


    [SerializeField] GameObject MonsterPlane;
    [SerializeField] Material MonsterMaterial;

    /*3Dのプレーンのオブジェクトを生成*/
    private void createPlanes(Player player, Team enemies)
    {
        var cre = Instantiate(MonsterPlane,
            new Vector3(1.2f, -0.2f, 3.4f),
            Quaternion.Euler(11, 0, 0));
        playerData3D = new(player, cre, player.backimg, MonsterMaterial);

        var targets = enemies.allMember;

        // Enemy i takes slot i of these five fixed positions, so the loop needs the team to have
        // at most five members.
        List<Vector3> targetslist = new List<Vector3>();
        targetslist.Add(new Vector3(-1.2f, -0.2f, 8.5f));
        targetslist.Add(new Vector3(0, -0.2f, 7));
        targetslist.Add(new Vector3(-2.3f, -0.2f, 7));
        targetslist.Add(new Vector3(1.4f, -0.2f, 8.5f));
        targetslist.Add(new Vector3(-3.7f, -0.2f, 8.5f));

        for (int i = 0; i < targets.Count; i++)
        {
            var cre2 = Instantiate(MonsterPlane, targetslist[i],
                Quaternion.Euler(-11, 180, 0));

            var imgWidth = targets[i].img.width;
            var pos = cre2.transform.position;
            var num = 0;

            // Scale and height follow the texture width; e.g. a 480-pixel-wide image gives scale
            // 150 at y 0.1, and any width other than 320, 480 or 640 gives scale 400 at y 0.84.
            switch (imgWidth)
            {
                case 320:
                    num = 100;
                    pos.y = -0.2f;
                    break;
                case 480:
                    num = 150;
                    pos.y = 0.1f;
                    break;
                case 640:
                    num = 200;
                    pos.y = 0.34f;
                    break;
                default:
                    {
                        num = 400;
                        pos.y = 0.84f;
                    }
                    break;
            }
            cre2.transform.localScale = new Vector3(num, num, num);
            cre2.transform.position = pos;
            // The entry is built after scaling and repositioning so that its recorded v3 includes
            // the adjusted height.
            enemyData3D.Add(new(enemies.allMember[i], cre2, targets[i].img, MonsterMaterial));
        }
    }

    /*初回と死亡時に実行。
     死んだら消している*/
    public void showActors(Player player, Team enemies) 
    {
        // init makes sure the planes are created only once; later calls only remove the planes of
        // inactive actors.
        if(init)
        {
            createPlanes(player, enemies);
            init = false;
        }
        if(!player.isActive())
        {
            Destroy(playerData3D.plane);
        }
        foreach (var i in enemyData3D)
        {
            if (!i.actor.isActive())
            {
                Destroy(i.plane);
            }
        }
    }

    /*アクターごとの場所を取得する*/
    public Vector3 getActorTransform(Actor actor)
    {
        // Enemies are checked before the player, and an actor without a plane yields Vector3.zero.
        foreach(var i in enemyData3D)
        {
            if (i.actor == actor) return i.v3;
        }
        if(playerData3D.actor == actor)return playerData3D.v3;
        return Vector3.zero;
    }
}
