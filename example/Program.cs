/*
 * Drives the game from the console. Main hooks Application.quitting, loads build scene 0 and steps
 * one frame, then passes each input line to Command until input ends or the application quits.
 * Command finds the first active input component and menu handler, maps the line's first word to a
 * menu call, a simulated input message or a wait, and steps frames. It then returns Status, which
 * reports the scene index, the player's position, velocity, facing and life, and every active text
 * under the game session.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

// The engine's part: loads the menu, turns each line of standard input into the player's input or a menu
// button, steps the frames, and prints what the game shows.
public static class Program
{
    public static void Main()
    {
        bool quit = false;
        // The loop checks this flag before reading each line, so once anything raises quitting, no
        // further lines are read after the current status is printed.
        Application.quitting += () => quit = true;
        Start();
        string line;
        while (!quit && (line = Console.ReadLine()) != null) Console.WriteLine(Command(line));
    }

    public static void Start()
    {
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene(0);
        // LoadScene only queues the load, and the queued load runs at the end of a step, so this
        // step is what builds the menu scene.
        Engine.Step();
    }

    // Sends one command, steps one frame (wait: its seconds' worth), and returns the status line.
    public static string Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Parses with the invariant culture, so "0.5" reads the same under any locale; a missing
        // word throws IndexOutOfRangeException and a non-number throws FormatException.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        var player = Object.FindFirstObjectByType<InputSystem>()?.gameObject;
        var menu = Object.FindFirstObjectByType<MenuUIHandler>();
        // Without a wait command, the loop below runs exactly one frame.
        float seconds = Time.deltaTime;
        switch (words.FirstOrDefault())
        {
            case "start": menu?.StartNew(); break;
            case "quit": menu?.Exit(); break;
            // "move -1 0" sends the vector (-1, 0) as the OnMove value to every script on the
            // player object.
            case "move": player?.SendMessage("OnMove", new InputValue(new Vector2(Number(1), Number(2)))); break;
            case "jump": player?.SendMessage("OnJump", new InputValue(true)); break;
            case "release": player?.SendMessage("OnJump", new InputValue(false)); break;
            case "attack": player?.SendMessage("OnAttack", new InputValue(true)); break;
            case "wait": seconds = Number(1); break;
            case "look":
                foreach (var o in Engine.ActiveObjects) Console.WriteLine($"{o.name} {(Vector2)o.transform.position}");
                break;
        }
        // With deltaTime 0.02, "wait 1" gives 1 / 0.02 = 50 frames; "wait 0" or a negative wait
        // gives no frame, so only the command itself takes effect.
        for (int frames = (int)Math.Round(seconds / Time.deltaTime); frames > 0; frames--) Engine.Step();
        return Status();
    }

    public static string Status()
    {
        string status = $"scene {SceneManager.GetActiveScene().buildIndex}";
        var player = Object.FindFirstObjectByType<PlayerHealth>();
        if (player != null)
        {
            // A negative x scale counts as facing left; zero or positive counts as right.
            status += $" | player at {(Vector2)player.transform.position}"
                + $" moving {player.GetComponent<Rigidbody2D>().linearVelocity}"
                + $" facing {(player.transform.localScale.x < 0f ? "left" : "right")} | {(player.IsAlive ? "alive" : "dead")}";
        }
        var session = Object.FindFirstObjectByType<GameSession>();
        if (session != null)
        {
            // Passing false skips texts on inactive objects, so hidden counters do not appear.
            foreach (var text in session.GetComponentsInChildren<TextMeshProUGUI>(false)) status += $" | {text.name} {text.text}";
        }
        return status;
    }
}
