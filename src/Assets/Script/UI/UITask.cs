/*
 * Draws one entry of the battle timeline and animates it. SetTask fills the label and icons from a
 * Task. Update calls SetPosition every frame, placing the entry from its row number, the parent
 * UITimeline's baseY and the animation offsets fixX, fixY and fixScale. The async methods only
 * change those offsets or the row number over a few fixed-update steps, so all movement shows up
 * through SetPosition. PickAsync holds until UnpickAsync runs, and destruction waits for the pick
 * to finish.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;

internal class UITask : MonoBehaviour
{
    TMP_Text tmp;
    Image userIcon;
    Task task;

    Canvas canvas;
    Canvas targetIconsCanvas;
    List<Image> targetIcons;
    Image targetIcon;

    RectTransform rtf;

    /// <summary>
    /// Row pitch, and the y of row 0 at zero scroll: row n sits at 160 - 40n plus offsets.
    /// </summary>
    readonly float taskHeight = 40;
    readonly float windowHeight = 160;
    float fixScale = 1;

    /// <summary>
    /// Row index in the timeline, changed by InsertedAsync and RemovedAsync as neighbouring rows
    /// come and go.
    /// </summary>
    [SerializeField] public int number;
    /// <summary>
    /// Index of the last row, kept one below the count passed to SetTask.
    /// </summary>
    int maxNumber;

    UITimeline UITimeline;
    /// <summary>
    /// Cleared while PickAsync runs, so DestroyAsync waits for the pick animation to end.
    /// </summary>
    bool canDestroy = true;
    Image secretImg;
    /// <summary>
    /// Animation offsets. fixY slides the row vertically; fixX moves it sideways in the middle band
    /// or deepens the squeeze at the edges.
    /// </summary>
    float  fixY, fixX;
    bool picked;

    /// <summary>
    /// Children are taken by position: 0 label, 1 user icon, 2 a canvas holding five icons, 3 the
    /// single target icon, 5 the cover image. The prefab's child order must match. overrideSorting
    /// is turned on so the sortingOrder values set later take effect.
    /// </summary>
    public void Awake()
    {
        canvas = GetComponent<Canvas>();
        canvas.overrideSorting = true;
        tmp = transform.GetChild(0).GetComponent<TMP_Text>();
        secretImg = transform.GetChild(5).GetComponent<Image>();
        targetIcons = new List<Image>();
        userIcon = transform.GetChild(1).GetComponent<Image>();
        Transform trans = transform.GetChild(2);
        targetIconsCanvas = trans.GetComponent<Canvas>();
        for (int i = 0; i < 5; i++)
        {
            targetIcons.Add(trans.GetChild(i).GetComponent<Image>());
        }
        targetIcon = transform.GetChild(3).GetComponent<Image>();
        UITimeline = GetComponentInParent<UITimeline>();
        rtf = GetComponent<RectTransform>();
    }

    public void Update()
    {
        SetPosition();
    }

    public void SetTask(Task task, int number,int maxNumber,bool hide)
    {
        this.task = task;
        this.number = number;
        this.maxNumber = maxNumber - 1;
        // Hidden entries show the cover image and an empty label; PickAsync reveals the name
        // later.
        if (hide)
        {
            tmp.SetText("");
            secretImg.enabled = true;
        }
        else
        {
            tmp.SetText(task.action.name);
            secretImg.enabled = false;
        }
        

        // Sprites are built from the textures, with the pivot at the bottom-left, each time
        // SetTask runs.
        userIcon.sprite = Sprite.Create(task.user.icon, new Rect(0, 0, task.user.icon.width, task.user.icon.height), Vector2.zero);
        // Target types other than these three leave both target icon areas untouched.
        switch (task.action.targetType)
        {
            case TargetType.Enemy:
                targetIcon.enabled = true;
                targetIcon.sprite = Sprite.Create(task.target.img, new Rect(0, 0, task.target.img.width, task.target.img.height), Vector2.zero);
                break;
            case TargetType.AllEnemies:
                targetIconsCanvas.enabled = true;
                // Only living members of the target team get icons, up to five; the unused icons
                // are disabled.
                List<Actor> targets = task.targetTeam.getActiveMember();
                for (int i = 0; i < 5; i++)
                {
                    if(i < targets.Count)
                    {
                        targetIcons[i].sprite = Sprite.Create(targets[i].img, new Rect(0, 0, targets[i].img.width, targets[i].img.height), Vector2.zero);
                    }
                    else
                    {
                        targetIcons[i].enabled = false;
                    }
                }
                break;
            case TargetType.Self:
                targetIcon.enabled = true;
                targetIcon.sprite = Sprite.Create(task.user.img, new Rect(0, 0, task.user.img.width, task.user.img.height), Vector2.zero);
                break;
        }
        // Placed at once, so the entry is correct before the first Update.
        SetPosition();
    }

    public Task GetTask()
    {
        return task;
    }

    private void SetPosition()
    {
        // With zero scroll and zero offsets, row 0 gives y = 160, row 1 gives 120 and row 9 gives
        // -200.
        float y = windowHeight + UITimeline.baseY - taskHeight * number + fixY;
        float area = 2;
        // Rows between -160 and 160 move linearly. Beyond that they are squeezed into a 40-unit
        // edge strip, and area 2 spreads the squeeze over 80 units of travel.
        float chuhen = 160;
        float winhen = 200 - chuhen;
        // Sibling order follows the row number on every frame.
        transform.SetSiblingIndex(number);
        if (y < -chuhen)
        {
            // Row 9 example: v = min(200 - 160, 80) = 40, scale = cos(pi/4)/4 + 0.75 ≈ 0.93, and y
            // = -160 - 40 sin(pi/4) ≈ -188. At v = 80 or more, the row rests at -200 with scale
            // 0.75.
            float v = Mathf.Min(-y - chuhen,winhen * area) + fixX;
            float scale = Mathf.Cos((0.5f * Mathf.PI) * v / winhen / area) / 4 + 0.75f;
            scale *= fixScale;
            rtf.localPosition = new Vector2(0, -chuhen - winhen * Mathf.Sin((0.5f * Mathf.PI) * v / winhen / area));
            rtf.localScale = new Vector2(scale, scale);
            // Rows farther past the lower edge get a lower sorting order, so they draw behind
            // nearer rows.
            canvas.sortingOrder = -Mathf.Abs(number);
        }
        else if (y > chuhen)
        {
            float v = Mathf.Min(y - chuhen,winhen * area) + fixX;
            float scale = Mathf.Cos((0.5f * Mathf.PI) * v / winhen / area) / 4 + 0.75f;
            rtf.localPosition = new Vector2(0, chuhen + winhen * Mathf.Sin((0.5f * Mathf.PI) * v / winhen / area));
            rtf.localScale = new Vector2(scale, scale);
            // Mirror of the lower edge: the smaller the row number, the further back it sorts.
            canvas.sortingOrder = -Mathf.Abs(maxNumber - number);
        }
        else
        {
            canvas.sortingOrder = 0;
            rtf.localPosition = new Vector2(fixX, y);
            rtf.localScale = new Vector2(fixScale, fixScale);
        }
    }

    /// <summary>
    /// Grows from scale 0 to 1 over ten fixed steps, then slides in from x = -80 in five steps of
    /// 16. The final values are set exactly to remove float drift.
    /// </summary>
    public async UniTask InsertAsync()
    {
        fixScale = 0.0f;
        fixX = -80;

        for (int i = 0; i < 10; i++)
        {
            fixScale += 0.1f;
            await UniTask.Yield(PlayerLoopTiming.FixedUpdate);
        }
        fixScale = 1;
        for (int i = 0; i < 5; i++)
        {
            fixX += 16;
            await UniTask.Yield(PlayerLoopTiming.FixedUpdate);
        }
        fixX = 0;
    }

    /// <summary>
    /// Reverse of InsertAsync: slides 80 units left, then shrinks, leaving scale at zero.
    /// </summary>
    public async UniTask RemoveAsync()
    {
        fixScale = 1;
        fixX = 0;
        for (int i = 0; i < 5; i++)
        {
            fixX -= 16;
            await UniTask.Yield(PlayerLoopTiming.FixedUpdate);
        }
        for (int i = 0; i < 10; i++)
        {
            fixScale -= 0.1f;
            await UniTask.Yield(PlayerLoopTiming.FixedUpdate);
        }
        fixScale = 0;
        fixX = 0;
    }

    /// <summary>
    /// Called on every existing row when a row is inserted at index. A row at or after index takes
    /// the next number, and fixY += 40 cancels the 40-unit drop so it does not jump. Ten steps of 4
    /// then remove that offset, sliding the row down. Rows before index only wait the same ten
    /// steps.
    /// </summary>
    public async UniTask InsertedAsync(int index)
    {
        int vec = 1;
        int speed = 4;
        maxNumber++;
        if (index <= number)
        {
            number++;
            fixY += taskHeight;
            vec = -1;
        }
        else
        {
            vec = 0;
        }
        for (int i = 0; i < 10; i++)
        {
            fixY += speed * vec;
            await UniTask.Yield(PlayerLoopTiming.FixedUpdate);
        }
    }

    /// <summary>
    /// Mirror of InsertedAsync for a row removed at index. Rows at or after it take the previous
    /// number, fixY -= 40 holds them in place, and ten steps of 4 slide them up.
    /// </summary>
    public async UniTask RemovedAsync(int index)
    {
        int vec = 1;
        int speed = 4;
        maxNumber--;
        if (index <= number)
        {
            number--;
            fixY -= taskHeight;
            vec = -1;
        }
        else
        {
            vec = 0;
        }
        for (int i = 0; i < 10; i++)
        {
            fixY -= speed * vec;
            await UniTask.Yield(PlayerLoopTiming.FixedUpdate);
        }
    }

    /// <summary>
    /// Reveals the name, then grows by 1.05 per step for five steps (about 1.28x) while moving 40
    /// units left. It then holds until UnpickAsync clears picked, and reverses. canDestroy stays
    /// false throughout.
    /// </summary>
    public async UniTask PickAsync()
    {
        canDestroy = false;
        picked = true;
        tmp.SetText(task.action.name);
        secretImg.enabled = false;
        canvas.sortingOrder = 100;
        int xspeed = 8;
        float scaleRate = 1.05f;
        for (int i = 0; i < 5; i++)
        {
            fixScale *= scaleRate;
            fixX -= xspeed;
            await UniTask.Yield(PlayerLoopTiming.FixedUpdate);
        }
        canvas.overrideSorting = false;
        await UniTask.WaitUntil(() => !picked);
        for (int i = 0; i < 5; i++)
        {
            // Dividing by the same rate undoes the growth; fixScale is then set to exactly 1.
            fixScale /= scaleRate;
            fixX += xspeed;
            await UniTask.Yield(PlayerLoopTiming.FixedUpdate);
        }
        canvas.overrideSorting = true;
        fixScale = 1;
        canDestroy = true;
    }

    /// <summary>
    /// Only clears picked; the waiting PickAsync then plays its return animation.
    /// </summary>
    public async UniTask UnpickAsync()
    {
        await UniTask.CompletedTask;
        picked = false;
    }

    /// <summary>
    /// Awaiting CompletedTask finishes at once, so the label swap to a fixed text and the removal
    /// of the cover happen synchronously.
    /// </summary>
    public async UniTask SousaiAsync()
    {
        await UniTask.CompletedTask;
        tmp.SetText("相殺");
        secretImg.enabled = false;
    }

    /// <summary>
    /// Same pattern as SousaiAsync, with a different fixed label.
    /// </summary>
    public async UniTask DeadAsync()
    {
        await UniTask.CompletedTask;
        tmp.SetText("死亡");
        secretImg.enabled = false;
    }

    /// <summary>
    /// Waits while a pick animation runs, then destroys the entry's GameObject.
    /// </summary>
    public async UniTask DestroyAsync()
    {
        await UniTask.WaitUntil(() => canDestroy);
        Destroy(gameObject);
    }
}
