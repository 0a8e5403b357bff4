// Plays the game from the console: runs a frame every 20 ms and turns keys into keys held for one frame.
// The target arrow is drawn as a line naming the enemy it points at.
using System;
using System.Reflection;
using System.Threading;
using UnityEngine;

int shownTarget = -1;
Scenes.Setup();
Console.WriteLine("←→ / A D: 選ぶ   ↑↓: 移動   Return: 決定   Escape: 戻る   Q: 終了");
while (true)
{
    while (Console.KeyAvailable)
    {
        switch (Console.ReadKey(true).Key)
        {
            case ConsoleKey.Q: return;
            case ConsoleKey.LeftArrow: Input.Press(KeyCode.LeftArrow); break;
            case ConsoleKey.RightArrow: Input.Press(KeyCode.RightArrow); break;
            case ConsoleKey.UpArrow: Input.Press(KeyCode.UpArrow); break;
            case ConsoleKey.DownArrow: Input.Press(KeyCode.DownArrow); break;
            case ConsoleKey.A: Input.Press(KeyCode.A); break;
            case ConsoleKey.D: Input.Press(KeyCode.D); break;
            case ConsoleKey.Enter: Input.Press(KeyCode.Return); break;
            case ConsoleKey.Escape: Input.Press(KeyCode.Escape); break;
        }
    }
    PlayerLoop.Frame();
    ShowTarget();
    Thread.Sleep(20);
}

void ShowTarget()
{
    var select = GameObject.Find("Target")?.GetComponent<UISelectTarget>();
    var enemies = select ? (Team)typeof(UISelectTarget).GetField("enemies", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(select) : null;
    var target = enemies?.allMember.IndexOf(select.getSelectedEnemy()) ?? -1;
    if (target != shownTarget && target >= 0) Console.WriteLine($"ターゲット: {target + 1}. {enemies.allMember[target].name}");
    shownTarget = target;
}
