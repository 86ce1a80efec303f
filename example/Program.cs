using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.InputSystem;

// Unity's part: load the scene, press start, then run frames until the game quits.
var scene = GameScene.Load();
scene.Player.StartMoving();
new Thread(ReadKeys) { IsBackground = true }.Start();

var clock = Stopwatch.StartNew();
string shown = null;
while (!Application.QuitRequested)
{
    Thread.Sleep(33);
    Engine.Frame((float)clock.Elapsed.TotalSeconds);
    clock.Restart();
    var litKeys = scene.KeyDetector.KeyVisualizers.Where(k => k.OnSelectFeedback.PlayedTopToBottom == true).Select(k => k.AssociatedKey);
    // The timer's fill is left as a placeholder, so that the timer alone does not count as a change.
    var screen = $"Player {scene.PlayerHealth.HealthText.text} | Enemy {scene.EnemyHealth.HealthText.text} | " +
                 $"keys [{string.Join(" ", litKeys)}] | combo {scene.TaskGiver.ComboText.text} | " +
                 $"damage {scene.TaskGiver.DamageText.text} | timer {{0:0.00}} | {scene.Player.state}";
    if (screen != shown)
        Console.WriteLine(screen, scene.TaskGiver.TimerImage.fillAmount);
    shown = screen;
}

// The keyboard: each character typed becomes a key press; the end of a line is Enter.
static void ReadKeys()
{
    int read;
    while ((read = Console.In.Read()) >= 0)
    {
        var c = char.ToUpperInvariant((char)read);
        Key? key = char.IsAsciiLetter(c) ? Enum.Parse<Key>(c.ToString())
            : char.IsAsciiDigit(c) ? Enum.Parse<Key>("Digit" + c)
            : c switch
            {
                ' ' => Key.Space, '\n' => Key.Enter, '[' => Key.LeftBracket, ']' => Key.RightBracket,
                ';' => Key.Semicolon, '\'' => Key.Quote, ',' => Key.Comma, '.' => Key.Period, _ => null
            };
        if (key != null)
            Keyboard.current.QueuePress(key.Value);
    }
}
