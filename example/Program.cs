// The start: builds the scene, runs the frames and takes a player's input as typed commands, one a line.
// The save file, the preferences and the screenshots go to the folder given as the first argument
// (default: ./data).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

string folder = args.Length > 0 ? args[0] : "data";
var seen = new Dictionary<string, DateTime>();

// Prints the files of the folder that were written since the last look.
void Written()
{
    foreach (string file in Directory.GetFiles(folder))
    {
        DateTime time = File.GetLastWriteTimeUtc(file);
        if (seen.TryGetValue(file, out DateTime before) && before == time) continue;
        seen[file] = time;
        Console.WriteLine("file written: " + file);
    }
}

Scene.Build(folder);
Host.Frame();
Written();
const string help = "commands: click <button> | tap <x> <y> | drag <dx> <dy> | pinch <spread> | key <k> | hit <a> <b> <speed> | enter <a> <trigger> | wait <seconds> | show";
Console.WriteLine(help);
for (string line; (line = Console.ReadLine()) != null; Written())
{
    string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
    try
    {
        switch (w.Length == 0 ? "" : w[0])
        {
            case "click": Scene.Press(w[1]); Host.Frame(); break;
            case "tap": Scene.Tap(F(1), F(2)); break;
            case "drag": Scene.Drag(F(1), F(2)); break;
            case "pinch": Scene.Pinch(F(1)); break;
            case "key": Scene.Key(w[1]); break;
            case "hit": Scene.Hit(w[1], w[2], F(3)); Host.Frame(); break;
            case "enter": Scene.Enter(w[1], w[2]); Host.Frame(); break;
            case "wait": Host.Run(F(1)); break;
            case "show": Console.Write(Scene.Show()); break;
            default: Console.WriteLine(help); break;
        }
    }
    catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is NullReferenceException || e is InvalidOperationException)
    {
        Console.WriteLine("not understood: " + line + "\n" + help);
    }
}
