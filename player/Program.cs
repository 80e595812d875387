/*
 * Drives the host stub from standard input, one command a line: click a button by name, tap at
 * world coordinates, press a key, wait some seconds, or print the scene with show. Every command
 * except a valid wait is followed by one frame, and a command that is not understood or hits
 * nothing prints a nothing line.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The Unity player's stand-in: loads scene 0 and runs the game one frame after each typed command.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Settings live in a MemoryGame folder under local application data; CreateDirectory does
        // nothing when the folder already exists.
        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MemoryGame");
        Directory.CreateDirectory(folder);
        Host.Start(Scenes.Register, Path.Combine(folder, "PlayerPrefs.txt"));
        // Scene 0 loads the menu in its first frame; the menu sets up its panels in the next.
        Host.Frame();
        Host.Frame();
        string line;
        // Stops when input ends or when the game sets Host.quit.
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            string argument = words.Length > 1 ? words[1] : "";
            bool hit;
            switch (words[0])
            {
                case "click":
                    hit = Host.Click(argument);
                    break;
                case "tap":
                    // Needs exactly two numbers, so "tap 1.5 -2" taps at (1.5, -2) while "tap 1.5"
                    // misses.
                    hit = words.Length == 3 && Number(words[1], out float x) && Number(words[2], out float y) && Host.Tap(x, y);
                    break;
                case "key":
                    hit = Enum.TryParse(argument, out KeyCode key);
                    if (hit)
                        Host.Press(key);
                    break;
                case "wait":
                    hit = Number(argument, out float seconds);
                    if (hit)
                    {
                        Host.Run(seconds);
                        // Run has already advanced round(seconds × 60) frames, so the frame after
                        // the switch is skipped.
                        continue;
                    }
                    break;
                case "show":
                    Console.Write(Host.Show());
                    hit = true;
                    break;
                default:
                    hit = false;
                    break;
            }
            if (!hit)
                Console.WriteLine("nothing: " + line);
            Host.Frame();
        }
    }

    static bool Number(string text, out float value) => float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
}
