/*
 * Helpers shared by the test classes to drive the example's scenes one frame at a time. They press
 * keys, loop frames with a cap, finish UniTasks by pumping frames and read private fields by
 * reflection. StartBattle restarts the scenes and goes from character choice to the first action
 * menu. The properties then find the live UI, player, enemies, timeline, BGM cue and log each time
 * they are read. Parallel runs are off because every test shares these static scenes.
 */
using System;
using System.Linq;
using System.Reflection;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>例と同じシーンをフレームを回して動かす</summary>
static class Game
{
    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) PlayerLoop.Frame();
    }

    public static void Press(KeyCode key)
    {
        // A frame runs straight away so the press is seen.
        Input.Press(key);
        PlayerLoop.Frame();
    }

    // 条件が満たされるまでフレームを回す。key があれば時々押す
    public static void Until(Func<bool> done, KeyCode? key = null)
    {
        for (int i = 0; !done(); i++)
        {
            // Fails after 50000 frames, so a condition that never holds ends the test instead of
            // hanging it.
            Assert.True(i < 50000, "終わらない");
            // The key is pressed on frames 0, 40, 80 and so on.
            if (key.HasValue && i % 40 == 0) Input.Press(key.Value);
            PlayerLoop.Frame();
        }
    }

    // 非同期処理をフレームを回して最後まで進める
    public static void Complete(UniTask task)
    {
        var awaiter = task.GetAwaiter();
        Until(() => awaiter.IsCompleted);
        // GetResult rethrows any exception from the task, so a failure inside an action fails the
        // test.
        awaiter.GetResult();
    }

    public static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);

    /// <summary>キャラクター選択から戦闘を始め、最初の行動選択まで進める。prepare は戦闘シーンの Start の前に呼ぶ</summary>
    public static void StartBattle(bool second = false, System.Action prepare = null)
    {
        Scenes.Setup();
        Frames(2);
        if (second) Press(KeyCode.RightArrow);
        Press(KeyCode.Return);
        prepare?.Invoke();
        // The first action menu is ready once 攻撃 is selected.
        Until(() => Selecting);
    }

    public static bool Selecting => EventSystem.current.currentSelectedGameObject?.name == "攻撃";
    public static UI ui => GameObject.Find("UI").GetComponent<UI>();
    public static Player player => (Player)Scenes.team.players.allMember[0];
    public static Team enemies => Field<Team>(ui, "enemies");
    public static Timeline timeline => Field<Timeline>(ui.timelineUI, "timeline");
    public static string cue => GameObject.Find("BGM").GetComponent<CriWare.CriAtomSource>().cueName;
    public static Battle battle => GameObject.Find("Battle").GetComponent<Battle>();
    /// <summary>
    /// Null when the log's logTMP field holds no text object.
    /// </summary>
    public static string log => Field<TMPro.TextMeshProUGUI>(GameObject.Find("UI/Log").GetComponent<UILog>(), "logTMP")?.text;
    public static UITask[] uiTasks => ui.timelineUI.GetComponentsInChildren<UITask>();
    public static string Text(UITask uiTask) => uiTask.GetComponentInChildren<TMPro.TMP_Text>().text;
}
