/*
 * Moves the target arrow across the enemy team while a target is chosen. setEnemies supplies the
 * team and turns input on. FixedUpdate then polls keyboard and gamepad, shifts a wrapping index,
 * maps it to a team slot through selectTarget, skips ahead to a living enemy if needed, and places
 * the arrow above that enemy. getSelectedEnemy uses the same mapping, so it returns the enemy the
 * arrow points at.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UISelectTarget : MonoBehaviour
{
    /// <summary>
    /// Serialized, so the slot chosen in FixedUpdate is visible in the Inspector.
    /// </summary>
    [SerializeField] int target;
    /// <summary>
    /// Unbounded cursor counter: left inputs decrement it and right inputs increment it.
    /// selectTarget wraps it into range, so it may go negative or past the team size.
    /// </summary>
    [SerializeField] int index;

    RectTransform arrowTransform;
    Actors3D actors3d;

    Team enemies;
    /// <summary>
    /// Input is ignored while false; setEnemies or changeflag turns it on.
    /// </summary>
    bool flag;

    /// <summary>
    /// Each latch re-arms only on release, so holding a key or button moves the cursor once.
    /// </summary>
    bool leftflag = true;
    bool rightflag = true;
    bool DSL1flag = true;
    bool DSR1flag = true;

    bool DualShockLeftFlag = true;
    bool DualShockRightFlag = true;
    public void changeflag(bool is_operatable)
    {
        flag = is_operatable;
    }
    void Start()
    {
        actors3d = GameObject.Find("3D").GetComponent<Actors3D>();
        arrowTransform = GameObject.Find("Target").GetComponent<RectTransform>();
    }

    // 敵の配列をセットする
    public void setEnemies(Team enemies)
    {
        this.enemies = enemies;

        // フラグをオンにする
        if (!flag)
        {
            flag = true;
        }
    }

    public Actor getSelectedEnemy()
    {
        return enemies.allMember[selectTarget()];
    }

    /// <summary>
    /// Wraps index into 0 to Count-1 and returns the team member shown at that position; an empty
    /// team makes the modulo throw.
    /// </summary>
    public int selectTarget()
    {
        // 現在の配列の添字に対する目標地点を求める
        int tmp = index % enemies.Count;

        // %を使うと負の値に関しては結果が負になるので下の処理を入れる必要がある
        if (tmp < 0)
        {
            tmp = enemies.Count + tmp;
        }

        // Left-to-right slot order. Slots at or beyond Count are skipped, so with 3 enemies the
        // order is 2, 0, 1, and a wrapped index of 1 returns member 0.
        int[] arr = { 4, 2, 0, 1, 3 };
        int j = 0;

        for (int i = 0; i < 5; i++)
        {
            if (arr[i] < enemies.Count)
            {
                if (tmp == j)
                {
                    return arr[i];
                }
                else
                {
                    j++;
                }
            }
        }
        // エラーが発生した時用のとりあえず
        return 0;
    }

    void FixedUpdate()
    {
        // Compared exactly against -1 and 1, so only a fully pushed axis moves the cursor.
        float DSLR = Input.GetAxis("DSLR");

        // enemies must already be set when this is true, since every path below reads it.
        if (flag)
        {
            if (Input.GetKey(KeyCode.LeftArrow) && leftflag)
            {
                // 方向キー左で対象を左に移動する
                leftflag = false;
                index--;
            }
            else if (!Input.GetKey(KeyCode.LeftArrow))
            {
                leftflag = true;
            }

            if (Input.GetButton("DSL1") && DSL1flag)
            {
                // 方向キー左で対象を左に移動する
                DSL1flag = false;
                index--;
            }
            else if (!Input.GetButton("DSL1"))
            {
                DSL1flag = true;
            }

            if (DSLR == -1.0f && DualShockLeftFlag)
            {
                // 方向キー左で対象を左に移動する
                DualShockLeftFlag = false;
                index--;
            }
            else if (DSLR != -1.0f)
            {
                DualShockLeftFlag = true;
            }



            if (Input.GetKey(KeyCode.RightArrow) && rightflag)
            {
                // 方向キー右で対象を右に移動する
                rightflag = false;
                index++;
            }
            else if (!Input.GetKey(KeyCode.RightArrow))
            {
                rightflag = true;
            }

            //DSR1
            if (Input.GetButton("DSR1") && DSR1flag)
            {
                // 方向キー右で対象を右に移動する
                DSR1flag = false;
                index++;
            }
            else if (!Input.GetButton("DSR1"))
            {
                DSR1flag = true;
            }

            if (DSLR == 1.0f && DualShockRightFlag)
            {
                // 方向キー右で対象を右に移動する
                DualShockRightFlag = false;
                index++;
            }
            else if (DSLR != 1.0f)
            {
                DualShockRightFlag = true;
            }

            // 現在対象にしている敵の添え字を求める
            target = selectTarget();

            // 対象が生存していたら正しい位置に矢印移動する
            // 生存していなかったら、右側で生存している近い位置に移動する
            if (enemies.allMember[selectTarget()].isActive())
            {
                setCursorTransform(selectTarget());
            }
            // 生存している対象が一人もいない時にここに入っていくのを防ぐ
            else if (enemies.getActiveMember().Count > 0)
            {
                for (int i = 0; i < 5; i++)
                {
                    index++;
                    if (enemies.allMember[selectTarget()].isActive())
                    {
                        setCursorTransform(selectTarget());
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Projects the enemy's 3D position to screen space with the main camera and raises the arrow
    /// 150 pixels above it.
    /// </summary>
    void setCursorTransform(int i)
    {
        // 選択に合わせて矢印の位置を変更する
        Vector3 position = actors3d.getActorTransform(enemies.allMember[i]);
        Vector2 tmp = RectTransformUtility.WorldToScreenPoint(Camera.main, position);

        tmp.y += 150;

        arrowTransform.position = tmp;
    }
}
