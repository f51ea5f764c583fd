/*
 * Drives the built scene from standard input. After Load it runs half a second and prints the
 * screen, then reads one command per line. Each non-empty line is echoed and dispatched by Play,
 * and the help text is printed when Play rejects it. Unless the command was show or wait, the
 * scene runs another half second before the screen is reprinted. The loop stops at end of input or
 * once Player.running is false.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part: loads the scene, runs the player loop, takes a player's typed commands one a line and
/// shows the screen after each. Log lines go to standard error.
/// </summary>
public static class Program {
    const string Help = "commands: click PATH | drag PATH X Y | key NAME | focus off|on | wait SECONDS | show | quit";

    public static void Main() {
        GameScene.Load();
        Player.Run(0.5f);
        Console.Write(Player.Screen());
        string line;
        // running is checked first, so no further line is read after a quit.
        while (Player.running && (line = Console.ReadLine()) != null) {
            var parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            if (!Play(parts)) Console.WriteLine(Help);
            // show only reprints the screen, and wait has already run its own time.
            if (parts[0] != "show" && parts[0] != "wait") Player.Run(0.5f);
            if (Player.running) Console.Write(Player.Screen());
        }
        if (Player.running) Player.Quit();
    }

    static bool Play(string[] parts) {
        // The path is the rest of the words joined by single spaces: "click Case Shop" gives "Case
        // Shop".
        var path = string.Join(" ", parts, 1, Math.Max(parts.Length - 1, 0));
        switch (parts[0]) {
            case "click":
                if (!Player.Click(path)) Console.WriteLine("(nothing to tap at " + path + ")");
                return true;
            case "drag":
                if (parts.Length < 4) return false;
                // The last two words are X and Y, and the path is the words in between: "drag A B
                // 100 0" gives path "A B", x 100, y 0.
                path = string.Join(" ", parts, 1, parts.Length - 3);
                var x = float.Parse(parts[parts.Length - 2], CultureInfo.InvariantCulture);
                var y = float.Parse(parts[parts.Length - 1], CultureInfo.InvariantCulture);
                if (!Player.Drag(path, x, y)) Console.WriteLine("(nothing to drag at " + path + ")");
                return true;
            case "key":
                if (parts.Length < 2 || !Enum.TryParse(parts[1], true, out KeyCode key)) return false;
                Player.Key(key);
                return true;
            case "focus":
                // && binds tighter than ||, so the command is rejected when the argument is
                // missing or is neither "off" nor "on".
                if (parts.Length < 2 || parts[1] != "off" && parts[1] != "on") return false;
                Player.Focus(parts[1] == "on");
                return true;
            case "wait":
                if (parts.Length < 2 || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds)) return false;
                Player.Run(seconds);
                return true;
            case "show":
                return true;
            case "quit":
                Player.Quit();
                return true;
        }
        // Unknown commands return false, which prints the help text.
        return false;
    }
}
