/*
 * Builds the scene and runs one frame so the first state gets printed, then reads commands from
 * standard input until it ends. After every frame of a wait and after every command, show prints
 * only the screen entries whose value changed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// The start: plays the scene on commands from standard input and prints a line, stamped with the
// game's time, whenever what the screen shows changes.
public static class Program
{
    /// <summary>
    /// Holds the last printed value for each key. A key that drops out of Screen keeps its old
    /// value here and is not printed again until it changes.
    /// </summary>
    private static readonly Dictionary<string, string> _shown = new Dictionary<string, string>();

    public static void Main()
    {
        var scene = GameScene.Build();
        Action show = () => Show(scene);
        scene.Wait(GameScene.Frame, show);
        for (string line; (line = Console.ReadLine()) != null; show())
        {
            // The appended " 0" gives an argument-less command a default of 0: "mouse" becomes
            // ["mouse", "0"], and "wait" alone waits 0 s. An empty line gives ["0"], which falls
            // to the help text.
            var words = (line + " 0").Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (words[0])
                {
                    case "wait": scene.Wait(float.Parse(words[1], CultureInfo.InvariantCulture), show); break;
                    case "enter": if (!scene.Enter(int.Parse(words[1]))) Console.WriteLine("the player has no control"); break;
                    case "click": scene.Click(int.Parse(words[1])); break;
                    // The press only takes effect on the next Step, so one frame is run at once.
                    case "mouse": Engine.PressMouseButton(0); scene.Wait(GameScene.Frame, show); break;
                    case "complete": UnityEngine.Object.FindObjectOfType<SimonGame>().InspectorComplete(); break;
                    default: Console.WriteLine("commands: wait S, enter N, click N, mouse, complete"); break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message); // as Unity's console logs it, and the game goes on
            }
        }
    }

    private static void Show(GameScene scene)
    {
        foreach (var pair in scene.Screen())
            if (!_shown.TryGetValue(pair.Key, out var shown) || shown != pair.Value)
                Console.WriteLine("[{0,6:0.0}] {1}: {2}", Time.time, pair.Key, _shown[pair.Key] = pair.Value);
    }
}
