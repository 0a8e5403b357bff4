/*
 * Keeps the on-screen timeline in step with a Timeline. prefabs holds one UITask per task in
 * display order, and each UITask reads baseY to scroll. ResetAsync rebuilds the whole list; Insert
 * and Remove animate single entries while shifting the others; the pick, replace and label methods
 * find entries by their Task. Predict previews where the player's chosen action would land,
 * EndPredict removes the previews, and FixedUpdate scrolls baseY within limits.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UITimeline : MonoBehaviour
{

    [SerializeField] private UITask UITaskPrefab;

    RectTransform rtf;

    /// <summary>
    /// List order equals display order, and indices here are the row numbers given to each UITask.
    /// </summary>
    List<UITask> prefabs;
    /// <summary>
    /// Set to 1 while a focused Insert waits to scroll, so the scroll limit already counts the new
    /// row.
    /// </summary>
    int insertPrefabCount;
    Timeline timeline;
    UISelectTarget UITarget;
    /// <summary>
    /// Rank limit for revealing non-player tasks in ResetAsync.
    /// </summary>
    int max = 200;
    public bool locked = false;
    float scrollspeed = 8;
    /// <summary>
    /// Preview tasks added by Predict and removed together by EndPredict.
    /// </summary>
    List<Task> predictTasks;

    [SerializeField] public float baseY;

    public void Start()
    {
        predictTasks = new List<Task>();
        rtf = GetComponent<RectTransform>();
        prefabs = new List<UITask>();
        UITarget = GameObject.Find("Target").GetComponent<UISelectTarget>();
    }

    public void ResetPosition()
    {
        baseY = 0;
    }

    private void DeletePrefabs()
    {
        foreach (var item in prefabs)
        {
            // Not awaited: the list is emptied at once, and each entry destroys itself after any
            // pick animation ends.
            item.DestroyAsync();
        }
        prefabs.Clear();
    }

    /// <summary>
    /// An argument of 200 keeps whatever value max already holds.
    /// </summary>
    public async UniTask ResetAsync(Player player, Timeline timeline, int max = 200)
    {
        this.timeline = timeline;
        if (max != 200)
        {
            this.max = max;
        }

        DeletePrefabs();

        var cp = new List<Task>(timeline.tasks.ToArray());

        // Ranks non-player tasks first, by cost from highest, with player tasks after them. With
        // max 2 and enemy costs 5, 3 and 1, the cost-1 task has rank 2 and is hidden.
        cp.Sort((a, b) => a.user != player ? b.user != player ? b.action.cost - a.action.cost : -1 : 1);

        for (int i = 0; i < timeline.tasks.Count; i++)
        {
            bool hide = this.max <= cp.IndexOf(timeline.tasks[i]);
            if (timeline.tasks[i].user == player)
            {
                // The player's own tasks are never hidden.
                hide = false;
            }
            // Not awaited. With focus off, the entry joins prefabs before Insert returns, and the
            // five fixed-step waits stagger the slide-in animations.
            Insert(timeline.tasks[i], i, hide, false);
            for (int j = 0; j < 5; j ++)
            {
                await UniTask.WaitForFixedUpdate();
            }
        }
    }

    public void FixedUpdate()
    {
        // Nothing scrolls until ResetAsync has supplied a timeline.
        if (timeline == null)
        {
            return;
        }
        if (!locked)
        {
            if (Input.GetKey(KeyCode.DownArrow))
            {
                baseY += scrollspeed;
            }
            if (Input.GetKey(KeyCode.UpArrow))
            {
                baseY -= scrollspeed;
            }
        }

        if (!locked && Input.GetButton("DSL2"))
        {
            baseY += scrollspeed;
        }

        if (!locked && Input.GetButton("DSR2"))
        {
            baseY -= scrollspeed;
        }

        // Keeps baseY between 0 and 40 per row beyond nine, the number of rows that fit between
        // -160 and 160. With 12 rows the limit is 120; with 9 or fewer the upper bound is negative
        // and baseY stays 0.
        baseY = Mathf.Max(Mathf.Min(baseY, (prefabs.Count + insertPrefabCount - 9) * 40), 0);
    }

    /// <summary>
    /// Scrolls 8 units per fixed step until row index lies within the nine visible rows, meaning
    /// baseY is between (index - 8) * 40 and index * 40. Row 12 from baseY 0 needs 160 units, which
    /// is 20 steps.
    /// </summary>
    public async UniTask Focus(int index)
    {
        bool ScrollToIndex()
        {
            if (baseY < (index - 8) * 40)
            {
                baseY += scrollspeed;
                return true;
            }
            if (baseY > (index) * 40)
            {
                baseY -= scrollspeed;
                return true;
            }
            return false;
        }

        while (ScrollToIndex())
        {
            await UniTask.Yield(PlayerLoopTiming.FixedUpdate);
        }
    }

    /// <summary>
    /// With focus on, the target row is first scrolled into view with a sound, and the other rows
    /// shift only after that. SetTask receives prefabs.Count + 1 because the new row is not yet in
    /// the list.
    /// </summary>
    public async UniTask Insert(Task task, int index, bool hide = false, bool focus = true)
    {
        UniTask focusTask = default;
        if (focus) 
        { 
            GameObject.Find("BGM").GetComponent<SoundEffect>().callSE("timeline");
            insertPrefabCount = 1;
            focusTask = Focus(index);
        }

        UITask obj = Instantiate(UITaskPrefab, rtf).GetComponent<UITask>();

        obj.SetTask(task, index, prefabs.Count + 1, hide);

        List<UniTask> tasks = new List<UniTask>();

        await focusTask;

        insertPrefabCount = 0;

        // Shift animations start before the new entry joins prefabs, so the new entry is not told
        // about its own insertion.
        foreach (var element in prefabs)
        {
            tasks.Add(element.InsertedAsync(index));
        }
        prefabs.Insert(index, obj);
        var ts = obj.InsertAsync();
        foreach (var task1 in tasks)
        {
            await task1;
        }
        await ts;
    }

    public async UniTask Remove(Task task)
    {
        UITask obj = null;
        // Keeps the last matching entry; ReplaceAsync relies on this when a task appears twice.
        foreach (var item in prefabs)
        {
            if (item.GetTask() == task)
            {
                obj = item;
            }
        }
        if (obj == null)
        {
            return;
        }

        // Taken out before the shift calls while obj.number still holds its old row, so the rows
        // at or after it move up.
        prefabs.Remove(obj);

        var ts = obj.RemoveAsync();
        List<UniTask> tasks = new List<UniTask>();
        foreach (var element in prefabs)
        {
            tasks.Add(element.RemovedAsync(obj.number));
        }
        foreach (var task1 in tasks)
        {
            await task1;
        }

        await ts;

        Destroy(obj.gameObject);
    }

    /// <summary>
    /// Completes only after UnpickAsync is called for the same task, because the entry's PickAsync
    /// holds until then.
    /// </summary>
    public async UniTask PickAsync(Task task)
    {
        int index = GetPrefabIndex(task);
        await Focus(index);
        GameObject.Find("BGM").GetComponent<SoundEffect>().callSE("フォーカスタイムライン");
        await prefabs[index].PickAsync();
    }

    /// <summary>
    /// Swaps two entries by removing and reinserting both. With i1 = 1 and i2 = 4: removing task1
    /// and inserting task2 at 1 leaves task2 at both 1 and 4. Remove then takes the last match, the
    /// one at 4, and task1 is inserted there.
    /// </summary>
    public async UniTask ReplaceAsync(Task task1, Task task2)
    {
        int i1 = GetPrefabIndex(task1);
        int i2 = GetPrefabIndex(task2);
        if (i1 > i2)
        {
            (task1, task2, i1, i2) = (task2, task1, i2, i1);
        }

        await Remove(task1);
        await Insert(task2, i1, false, true);
        await Remove(task2);
        await Insert(task1, i2, false, true);
    }

    public async UniTask UnpickAsync(Task task) 
    {
        int index = GetPrefabIndex(task);
        await prefabs[index].UnpickAsync();
    }

    public async UniTask SousaiAsync(Task task)
    {
        int index = GetPrefabIndex(task);
        await prefabs[index].SousaiAsync();
    }

    public async UniTask DeadAsync(Task task)
    {
        int index = GetPrefabIndex(task);
        await prefabs[index].DeadAsync();
    }

    /// <summary>
    /// Returns -1 for a task not on display; the callers index prefabs with the result directly, so
    /// the task must be present.
    /// </summary>
    private int GetPrefabIndex(Task task)
    {
        for (int i = 0; i < prefabs.Count; i++)
        {
            if (prefabs[i].GetTask() == task)
            {
                return i;
            }
        }
        return -1;
    }

    public async UniTask Predict(Action action, Actor player, Team enemies)
    {
        // EndPredict runs synchronously up to its first await, so earlier previews are already off
        // prefabs and out of predictTasks before the new preview is added.
        var e = EndPredict();

        Task task = new Task(action, player, UITarget.getSelectedEnemy(), null, enemies);
        predictTasks.Add(task);

        for (int i = 0; i < timeline.tasks.Count; i++)
        {
            // Inserts before the first task whose time is below the player's Sp; if there is none,
            // the preview goes last.
            if (timeline.tasks[i].time < player.battleStatus.Sp)
            {
                await Insert(task,i);
                await e;
                return;
            }
        }

        await Insert(task, prefabs.Count);
        await e;
    }

    /// <summary>
    /// Starts every removal before awaiting any of them, so the previews leave together.
    /// </summary>
    public async UniTask EndPredict()
    {
        List<UniTask> list = new List<UniTask>();
        foreach (var item in predictTasks)
        {
            list.Add(Remove(item));
        }
        predictTasks.Clear();
        foreach (var task in list)
        {
            await task;
        }
    }
}
