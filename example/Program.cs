// The example that plays the engine's part: it registers the game's scenes and plays them from commands.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    const string Help = "commands: run SECONDS | click NAME | tap ROW COL | type NAME TEXT | key NAME | pause | resume | show | quit";

    public static int Main(string[] args)
    {
        Player.Start();
        string line;
        // The loop ends on a quit request or at the end of input, where ReadLine gives null.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            // A null separator splits on white space, and the count of 3 keeps everything after
            // the second word as one piece: "type name hello world" gives type, name and "hello
            // world".
            string[] w = line.Trim().Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            try
            {
                if (!Do(w)) break;
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                // A missing word (IndexOutOfRangeException) or a number that won't parse gets the
                // help text, while an ArgumentException carries its own message.
                Console.WriteLine("error: " + (e is ArgumentException ? e.Message : "bad arguments; " + Help));
            }
        }
        return 0;
    }

    // Runs one command; false ends the run.
    static bool Do(string[] w)
    {
        switch (w[0])
        {
            case "run": Player.Run(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
            case "click": Player.Click(string.Join(" ", w, 1, w.Length - 1)); break;
            case "tap":
                // w[2] holds the column and any words after it, and only its first word is used,
                // so "tap 2 3 x" taps row 2, column 3.
                string[] rc = w[2].Split(' ');
                Player.Tap(int.Parse(w[1]), int.Parse(rc[0]));
                break;
            case "type": Player.Type(w[1], w.Length > 2 ? w[2] : ""); break;
            case "key": Player.Key(w[1]); break;
            case "pause": Player.Pause(); break;
            case "resume": Player.Resume(); break;
            case "show": Console.Write(Player.Show()); break;
            case "quit": return false;
            default: throw new ArgumentException("unknown command " + w[0] + "; " + Help);
        }
        return true;
    }
}
