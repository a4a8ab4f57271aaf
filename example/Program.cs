using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine.UI;

/**
 * 
 * The start: does the engine's part and no more. It loads the hub's scene, runs frames until
 * standard input ends, and shows the screen on the console. A typed line `port`, `metering` or
 * `fft` clicks that toggle.
 * 
 */
public static class Program
{
    public static void Main()
    {
        HubScene scene = new HubScene();
        ConcurrentQueue<string> typed = new ConcurrentQueue<string>();
        bool inputEnded = false;

        // Standard input is read on its own thread so frames keep running while nothing is typed.
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                typed.Enqueue(line.Trim());
            }

            inputEnded = true;
        });
        reader.IsBackground = true;
        reader.Start();

        Dictionary<string, string> shown = new Dictionary<string, string>();
        Stopwatch clock = Stopwatch.StartNew();
        float lastFrame = 0;

        while (!inputEnded || !typed.IsEmpty)
        {
            string line;
            while (typed.TryDequeue(out line))
            {
                if (line == "port" || line == "metering" || line == "fft")
                {
                    // Shown at once too, since the next frame may change it again.
                    scene.Click(line);
                    Show(scene, shown);
                }
            }

            float now = (float)clock.Elapsed.TotalSeconds;
            scene.loop.Step(now - lastFrame);
            lastFrame = now;
            Show(scene, shown);
            Thread.Sleep(16);
        }

        scene.loop.Disable(scene.hub);
        Show(scene, shown);
    }

    // Prints each UI field's text, and the plugin indicator's colour, when it changes.
    private static void Show(HubScene scene, Dictionary<string, string> shown)
    {
        foreach (KeyValuePair<string, UnityEngine.MonoBehaviour> field in scene.fields)
        {
            string text;
            if (field.Value is Text)
            {
                text = Environment.NewLine + ((Text)field.Value).text;
            }
            else if (field.Value is InputField)
            {
                text = ((InputField)field.Value).text;
            }
            else if (field.Key == "pluginIndicator")
            {
                text = ((Image)field.Value).color.ToString();
            }
            else
            {
                continue;
            }

            string before;
            if (!shown.TryGetValue(field.Key, out before) || before != text)
            {
                shown[field.Key] = text;
                Console.WriteLine(field.Key + ": " + text);
            }
        }
    }
}
