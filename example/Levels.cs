/*
 * Builds the objects that the game's scripts look up, in two stages. Start makes the prefabs once,
 * hooks Build into Application and loads level 0. Each load then clears the scene and calls Build.
 * For level 0, Build makes the intro screen; for any other level, it makes the player with its
 * cameras, model, HUD objects and death line, wired to the prefabs kept in the static fields.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The engine's part: the prefabs and the objects of the two levels, with the names, tags and children that
// the scripts look up. Level 0 is the intro video, level 1 the game.
public static class Levels
{
    /// <summary>
    /// These are kept here because loading a level clears the scene, and Build hands the same
    /// prefabs to each new game.
    /// </summary>
    static GameObject chicken, popcorn, drink, cubeEmpty, ritual, piece;

    public static void Start()
    {
        // Built before the first level is loaded, which empties the scene: the prefabs stay out of it.
        var particles = Make("Particles", null);
        // All three bonuses point at the one particles object.
        chicken = BonusPrefab("Chicken", particles);
        popcorn = BonusPrefab("Popcorn", particles);
        drink = BonusPrefab("Drink", particles);
        cubeEmpty = Box("CubeEmpty", "CubeEmpty", 0, 0, 1, 1, null);
        ritual = Make("Ritual", null, typeof(Ritual));
        foreach (var name in new[] { "chickenRight", "chickenLeft", "chickenMid", "15 bottleMid", "15 bottleLeft", "15 bottleRight", "PopcornRight", "PopcornLeft", "PopcornMid" })
            Make(name, ritual.transform);
        // A background piece, 21 units long: a floor, a cube that a jump reaches, a feather and a Death object.
        piece = Make("BG", null, typeof(BG));
        Box("Floor", "Floor", 0, -0.5f, 21, 1, piece.transform);
        Box("Cube", "Cube", 2, 2.5f, 1, 1, piece.transform);
        Box("Feather", "Feather", 12, 0.5f, 0.5f, 0.5f, piece.transform);
        Box("Death", "Death", 16, 0.4f, 0.5f, 0.8f, piece.transform);
        Application.buildLevel = Build;
        Application.LoadLevel(0);
    }

    static void Build(int level)
    {
        if (level == 0)
        {
            var video = Make("Screen", null, typeof(Renderer), typeof(Video)).GetComponent<Video>();
            video.Movie = new MovieTexture { name = "Intro" };
            video.txtPress = Make("PressAnyKey", null, typeof(Text)).GetComponent<Text>();
            video.txtPress.text = "Press any key";
            // The prompt starts fully transparent, and the intro test expects it to stay so until
            // the movie pauses.
            video.txtPress.color = new Color { a = 0 };
            return;
        }
        var player = Box("Player", "Player", 0, 0.5f, 1, 1, null, typeof(Rigidbody), typeof(AudioSource), typeof(Char));
        // Child order matters: CameraHappy is child 0 and Model is child 1, which the program and
        // tests reach with GetChild(1).
        Make("CameraHappy", player.transform, typeof(Camera));
        Make("Model", player.transform, typeof(Animation));
        // Only the happy camera starts enabled, so a search for the enabled camera finds it.
        Make("CameraScary", player.transform, typeof(Camera)).GetComponent<Camera>().enabled = false;
        var game = player.GetComponent<Char>();
        game.ArrayAudio = new[] { new AudioClip { name = "Happy" }, new AudioClip { name = "Scary" } };
        game.tLife = Make("LifeBar", null, typeof(RectTransform)).transform;
        game.tLight = Make("Light", null, typeof(Light)).GetComponent<Light>();
        game.txtPoints = Make("HUD", null, typeof(Text)).GetComponent<Text>();
        // The text is hidden with its panel: active checks the parents, so searches skip the text
        // until the panel is shown.
        game.txtGameOver = Make("GameOverText", Hide(Make("GameOverPanel", null)).transform, typeof(Text)).GetComponent<Text>();
        game.ArrayChicken = Icons("ChickenIcon", null);
        game.ArrayBottle = Icons("BottleIcon", null);
        game.ArrayPopcorn = Icons("PopcornIcon", null);
        game.ArrayCombo = Icons("Combo", Make("ComboFrame", null).transform);
        game.ArrayBonus = new[] { chicken, popcorn, drink };
        game.goCubeEmpty = cubeEmpty;
        game.goRitual = ritual;
        game.ArrayBG = new[] { piece };
        // The copy is placed at the origin, where the piece stands, so its floor spans x -10.5 to
        // 10.5.
        game.goLastBG = Object.Instantiate(piece, new Vector3(), new Quaternion());
        var death = Make("DeathLine", null, typeof(Death)).GetComponent<Death>();
        death.transform.position = new Vector3(-8, 0, 0);
        death.tCharacter = player.transform;
        death.pnlThugLife = Hide(Make("ThugLifePanel", null));
    }

    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var obj = new GameObject(name, components);
        obj.transform.parent = parent;
        return obj;
    }

    static GameObject Box(string name, string tag, float x, float y, float width, float height, Transform parent, params Type[] components)
    {
        // A Collider is appended after the given components, which makes every box solid to rays
        // and falling bodies.
        var box = Make(name, parent, components.Append(typeof(Collider)).ToArray());
        box.tag = tag;
        box.transform.position = new Vector3(x, y, 0);
        // Position is the centre and scale is the size: the floor at y -0.5 with height 1 has its
        // top at 0, where the player centred at 0.5 stands.
        box.transform.localScale = new Vector3(width, height, 1);
        return box;
    }

    static GameObject BonusPrefab(string name, GameObject particles)
    {
        var bonus = Box(name, "Bonus", 0, 0, 0.5f, 0.5f, null, typeof(Rigidbody), typeof(Bonus));
        bonus.GetComponent<Bonus>().goPartic = particles;
        return bonus;
    }

    static GameObject Hide(GameObject obj)
    {
        obj.active = false;
        return obj;
    }

    // Three hidden icons of a kind, shown by the scripts.
    static GameObject[] Icons(string kind, Transform parent) =>
        new[] { 1, 2, 3 }.Select(i => Hide(Make(kind + i, parent))).ToArray();
}
