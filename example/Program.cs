/*
 * Runs the game from typed lines. Levels.Start builds and loads the intro, then each line is
 * parsed into keys and a frame count, handed to Engine.Run, and followed by Show. Show compares
 * the active objects with the set kept in shown from its last call, so each line prints only what
 * appeared or vanished, then every visible text and the level's state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Starts the game at level 0 and plays it with typed keys: each line is KEYS [FRAMES], KEYS a KeyCode name or
// several joined by '+' (None for no key), held for FRAMES frames of 0.02 s. After each line, what the screen shows.
var shown = new HashSet<GameObject>();
Levels.Start();
Show();
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    var names = words[0].Split('+');
    var keys = new List<KeyCode>();
    foreach (var name in names)
        if (Enum.TryParse(name, out KeyCode key) && Enum.IsDefined(key)) keys.Add(key);
        else Console.WriteLine(name + " is no key");
    // One bad name drops the whole line, so "Space+Jump 5" runs no frames.
    if (keys.Count < names.Length) continue;
    // A missing or non-numeric count gives one frame.
    Engine.Run(keys, words.Length > 1 && int.TryParse(words[1], out var frames) ? frames : 1);
    Show();
}

void Show()
{
    // Inactive objects are not found, so hiding an object prints it as removed.
    var now = Object.FindObjectsOfType<GameObject>().ToHashSet();
    foreach (var obj in now.Except(shown)) Console.WriteLine("+ " + obj.name + " " + At(obj.transform.position));
    foreach (var obj in shown.Except(now)) Console.WriteLine("- " + obj.name);
    shown = now;
    foreach (var text in Object.FindObjectsOfType<Text>())
        Console.WriteLine("[" + text.name + (text.color.a == 1 ? "" : $" alpha {text.color.a:0.##}") + "] " + text.text.Replace("\n", " | "));
    if (Application.loadedLevel == 0)
    {
        Console.WriteLine("movie " + (Object.FindObjectsOfType<Video>()[0].Movie.isPlaying ? "plays" : "paused"));
        return;
    }
    var game = Object.FindObjectsOfType<Char>()[0];
    // Child 1 is the model, since Levels adds CameraHappy first.
    var model = game.transform.GetChild(1);
    var music = game.GetComponent<AudioSource>();
    Console.WriteLine($"player {At(game.transform.position)}, life bar {game.tLife.localScale.x:0.##}, light {game.tLight.intensity:0.##}, "
        + $"faces {(model.localScale.x > 0 ? "right" : "left")} {model.GetComponent<Animation>().clipName}, "
        + $"{Object.FindObjectsOfType<Camera>().First(c => c.enabled).name}, music {music.clip?.name} at {music.time:0.#} s"
        + (game.ArrayCombo.Any(c => c.active) ? $", combo frame {game.ArrayCombo[0].transform.parent.localScale.x:0.##}" : ""));
}

static string At(Vector3 p) => $"({p.x:0.##}, {p.y:0.##})";
