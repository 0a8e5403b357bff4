// Plays the game from the console: runs a frame every 20 ms and turns keys into keys held for one frame.
using System;
using System.Threading;
using UnityEngine;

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
    Thread.Sleep(20);
}
