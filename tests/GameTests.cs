/*
 * Plays the game through the levels that Levels builds and pins its behaviour to exact values.
 * xUnit makes a new instance for each test, whose constructor clears the saved settings file,
 * resets timeScale and rebuilds the prefabs and intro. Game then loads level 1 and runs one frame,
 * and Play runs frames with the keys pressed on the first. The scene, input, time and the settings
 * file are shared statics, so the assembly attribute runs the tests one at a time.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What the game does, played through the levels that the example builds, and the rules they rest on.
public class GameTests : System.IDisposable
{
    /// <summary>
    /// Dispose runs first as well, so a best score left by an earlier run cannot change the texts;
    /// timeScale goes back to 1 because game over sets it to 0.
    /// </summary>
    public GameTests()
    {
        Dispose();
        Time.timeScale = 1;
        Levels.Start();
    }

    public void Dispose() => File.Delete("PlayerPrefs.txt");

    static void Play(int frames, params KeyCode[] keys) => Engine.Run(keys, frames);

    static Char Game()
    {
        Application.LoadLevel(1);
        // The first frame calls Start on the new level's scripts before anything is checked.
        Play(1);
        return Object.FindObjectsOfType<Char>()[0];
    }

    // The player jumps under the cube, walking with the keys given; returns the bonus as it comes out.
    static Rigidbody HitTheCube(Char game, params KeyCode[] keys)
    {
        // Without keys the player stands right under the cube at x 2; when walking, it starts at
        // 1.2 and moves in under the cube while rising.
        game.transform.position = new Vector3(keys.Length > 0 ? 1.2f : 2, 0.5f, 0);
        Play(1, keys.Append(KeyCode.Space).ToArray());
        GameObject bonus = null;
        for (int i = 0; i < 30 && (bonus = GameObject.FindGameObjectWithTag("Bonus")) == null; i++) Play(1, keys);
        return bonus.GetComponent<Rigidbody>();
    }

    [Fact]
    public void IntroPausesAt16_5SecondsThenAKeyLoadsTheGame()
    {
        var video = Object.FindObjectsOfType<Video>()[0];
        // 800 frames are 16 s: the movie still plays, and Return, held throughout, has not loaded
        // the game.
        Play(800, KeyCode.Return);
        Assert.True(video.Movie.isPlaying);
        Assert.Equal(0, video.txtPress.color.a);
        // 40 more frames reach 16.8 s, past the pause, where the prompt has faded in partway.
        Play(40);
        Assert.False(video.Movie.isPlaying);
        Assert.InRange(video.txtPress.color.a, 0.5f, 0.99f);
        Assert.Equal(0, Application.loadedLevel);
        Play(1, KeyCode.Return);
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void ArrowsWalkAndTurnTheModel()
    {
        var game = Game();
        var body = game.GetComponent<Rigidbody>();
        var model = game.transform.GetChild(1);
        // Ten frames at 5 units a second move the player 10 × 0.02 × 5 = 1 unit, to x 1.
        Play(10, KeyCode.RightArrow);
        Assert.Equal((5f, 1f, 1f, "walk"), (body.velocity.x, game.transform.position.x, model.localScale.x, model.GetComponent<Animation>().clipName));
        Play(1, KeyCode.LeftArrow);
        Assert.Equal((-5f, -1f), (body.velocity.x, model.localScale.x));
        Play(1);
        Assert.Equal((0f, "idle"), (body.velocity.x, model.GetComponent<Animation>().clipName));
    }

    [Fact]
    public void SpaceJumpsOnlyFromTheGround()
    {
        var body = Game().GetComponent<Rigidbody>();
        Play(1, KeyCode.Space);
        // A jump speed of 7 less one frame of gravity, 9.81 × 0.02 = 0.1962, gives about 6.804.
        Assert.Equal(7 - 9.81f * 0.02f, body.velocity.y, 3);
        Play(6);
        float falling = body.velocity.y;
        Play(1, KeyCode.Space);
        Assert.True(body.velocity.y < falling);
    }

    [Fact]
    public void PiecesArePlacedAheadAndRemovedBehind()
    {
        var game = Game();
        // At x 30 the piece at the origin is behind; the test expects it gone and pieces at 21 and
        // 42.
        game.transform.position = new Vector3(30, 0.5f, 0);
        Play(1);
        Assert.Equal(new[] { 21f, 42f }, Object.FindObjectsOfType<BG>().Select(b => b.transform.position.x));
        game.goLastBG = null;
        Play(1);
        Assert.Contains(Object.FindObjectsOfType<BG>(), b => b.transform.position.x == 30);
    }

    [Fact]
    public void ACubeGivesABonusAndAnEmptyCubeThrowsItUpAgain()
    {
        var bonus = HitTheCube(Game());
        Assert.Contains(bonus.name, new[] { "Chicken", "Popcorn", "Drink" });
        // The bonus starts at x 2, y 3.5, moving straight up at 4, and the cube it came from is
        // replaced by an empty one at the same place.
        Assert.Equal((2f, 3.5f, 0f, 4f), (bonus.transform.position.x, bonus.transform.position.y, bonus.velocity.x, bonus.velocity.y));
        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("Cube"), cube => cube.transform.position.x == 2);
        var empty = GameObject.FindGameObjectWithTag("CubeEmpty").transform.position;
        Assert.Equal((2f, 2.5f), (empty.x, empty.y));
        Play(60);
        float lying = bonus.transform.position.y;
        // The bonus rests on the empty cube: its top at 3 plus the bonus's half size of 0.25 gives
        // 3.25.
        Assert.InRange(lying, 3.2f, 3.3f);
        Play(20, KeyCode.Space);
        Assert.True(bonus.transform.position.y > lying + 0.3f);
        var game = Game();
        // Two empty cubes are stacked at x 5 with tops at 3 and 4, and two bonuses sit on the
        // upper top at y 4 + 0.25, one over each edge of the column.
        var cubes = new[] { 2.5f, 3.5f }.Select(y => Object.Instantiate(game.goCubeEmpty, new Vector3(5, y, 0), new Quaternion())).ToArray();
        var stacked = new[] { 4.5f, 5.5f }.Select(x => Object.Instantiate(game.ArrayBonus[0], new Vector3(x, 4.25f, 0), new Quaternion()).GetComponent<Rigidbody>()).ToArray();
        game.OnCollisionEnter(new Collision(cubes[0]));
        Assert.All(stacked, b => Assert.Equal(4, b.velocity.y));
    }

    [Fact]
    public void ABonusBurstsOnTheFloor()
    {
        var bonus = HitTheCube(Game(), KeyCode.RightArrow);
        // Walking right, the bonus flies off with the player's speed of 5 and spins at -5.
        Assert.Equal((5f, -5f), (bonus.velocity.x, bonus.angularVelocity.z));
        Play(100);
        Assert.Null(GameObject.FindGameObjectWithTag("Bonus"));
        Assert.InRange(GameObject.Find("Particles").transform.position.y, 0.5f, 0.6f);
    }

    [Fact]
    public void ABonusThatLandsOnThePlayerIsCollected()
    {
        var game = Game();
        HitTheCube(game, KeyCode.RightArrow);
        Play(80, KeyCode.RightArrow);
        Assert.Null(GameObject.FindGameObjectWithTag("Bonus"));
        // One collected bonus is expected to give 15 points, iDificult 15, one count and one lit
        // icon, with the music matching iInverse.
        Assert.Equal((15, 15, 1), (game.iScore, game.iDificult, game.iChicken + game.iBottle + game.iPopcorn));
        Assert.Single(game.ArrayChicken.Concat(game.ArrayBottle).Concat(game.ArrayPopcorn), icon => icon.active);
        Assert.True(game.fLife > 95);
        Assert.Equal(game.ArrayAudio[game.iInverse == 1 ? 0 : 1], game.GetComponent<AudioSource>().clip);
    }

    [Fact]
    public void InversionTurnsControlsMusicAndCameraRound()
    {
        var game = Game();
        var music = game.GetComponent<AudioSource>();
        // Inverse flips the controls: pressing right now gives speed -5, the model faces left, and
        // the scary music and camera take over.
        game.Inverse();
        Play(1, KeyCode.RightArrow);
        Assert.Equal((-5f, -1f), (game.GetComponent<Rigidbody>().velocity.x, game.transform.GetChild(1).localScale.x));
        Assert.Equal(game.ArrayAudio[1], music.clip);
        Assert.InRange(music.time, 30, 89);
        Assert.Equal("CameraScary", Object.FindObjectsOfType<Camera>().Single(c => c.enabled).name);
        game.Inverse();
        Play(1);
        Assert.Equal(game.ArrayAudio[0], music.clip);
        Assert.Equal("CameraHappy", Object.FindObjectsOfType<Camera>().Single(c => c.enabled).name);
    }

    [Fact]
    public void LifeDrainsAndTheBarAndLightFollowIt()
    {
        var game = Game();
        // With the one frame from Game, 50 frames make 1 s; life is expected at 95 and the bar at
        // 95 / 100 = 0.95, with the light matching the bar.
        Play(49);
        Assert.Equal(95, game.fLife, 2);
        Assert.Equal(0.95f, game.tLife.localScale.x, 3);
        Assert.Equal(game.tLife.localScale.x, game.tLight.intensity);
    }

    [Fact]
    public void TheHudShowsTheCountsAndTheComboPulses()
    {
        var game = Game();
        game.iChicken = game.iBottle = game.iPopcorn = 1;
        var frame = game.ArrayCombo[0].transform.parent;
        // The frame's y scale is sampled every frame for 1.6 s to catch the low and high ends of
        // its pulse.
        var scales = Enumerable.Range(0, 80).Select(_ => { Play(1); return frame.localScale.y; }).ToList();
        Assert.Equal("Points: 0 \nBest: 0\n% Change: 10%\n-\nChicken: 1/3\nBottle: 1/3\nPopcorn: 1/3", game.txtPoints.text);
        Assert.Equal(new[] { true, false, false }, game.ArrayCombo.Select(c => c.active));
        Assert.InRange(scales.Min(), 0.98f, 1);
        Assert.InRange(scales.Max(), 1.5f, 1.52f);
    }

    [Fact]
    public void LeftControlMakesARitualOfWhatWasCollected()
    {
        var game = Game();
        Play(1, KeyCode.LeftControl);
        Assert.Empty(Object.FindObjectsOfType<Ritual>());
        for (int i = 0; i < 3; i++) game.ValidateBonus(game.ArrayBonus[0].transform);
        Play(1, KeyCode.LeftControl);
        Assert.Equal(30, game.iScore);
        var ritual = Object.FindObjectsOfType<Ritual>().Single().transform.position;
        Assert.Equal((0f, -0.45f), (ritual.x, ritual.y));
        Play(1);
        Assert.NotNull(GameObject.Find("chickenMid"));
        Assert.Null(GameObject.Find("PopcornMid"));
        Assert.Equal(0, game.iChicken);
        Assert.False(game.ArrayChicken[0].active);
        game.transform.position = new Vector3(26, 0.5f, 0);
        Play(1);
        Assert.Empty(Object.FindObjectsOfType<Ritual>());
    }

    [Fact]
    public void AFeatherThePlayerTouchesIsGone()
    {
        var game = Game();
        game.transform.position = new Vector3(10.5f, 0.5f, 0);
        // Walking at 0.1 a frame from 10.5, the player's right edge at 11 soon meets the feather
        // box, which starts at 12 - 0.25 = 11.75.
        Play(10, KeyCode.RightArrow);
        Assert.True(game.transform.position.x > 11);
        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("Feather"), f => f.transform.position.x == 12);
    }

    [Fact]
    public void GameOverSavesANewBestThatTheRestartShows()
    {
        var game = Game();
        game.iScore = 40;
        game.fLife = 0;
        Play(1);
        Assert.Equal(0, Time.timeScale);
        Assert.True(game.txtGameOver.transform.parent.gameObject.active);
        Assert.Equal("Game Over\n\nYour Score: 40 \nNew Record \n\nPress any key to restart.", game.txtGameOver.text);
        Assert.Equal(40, PlayerPrefs.GetInt("PlayerScore"));
        // Return restarts the game; the next frame runs the fresh level's scripts, which fill the
        // HUD with the saved best.
        Play(1, KeyCode.Return);
        Play(1);
        Assert.StartsWith("Points: 0 \nBest: 40\n", Object.FindObjectsOfType<Char>()[0].txtPoints.text);
    }

    [Fact]
    public void TheDeathLineFollowsAndShowsThugLifeBehindIt()
    {
        var game = Game();
        var line = Object.FindObjectsOfType<Death>()[0];
        game.transform.position = new Vector3(20, 0.5f, 0);
        Play(1);
        Assert.Equal(11, line.transform.position.x);
        Assert.False(line.pnlThugLife.active);
        game.transform.position = new Vector3(8.9f, 0.5f, 0);
        Play(1);
        Assert.True(line.pnlThugLife.active);
    }

    [Fact]
    public void BonusRules()
    {
        var game = Game();
        (game.fLife, game.iDificult) = (50, 78);
        game.OnCollisionEnter(new Collision(game.ArrayBonus[0]));
        // From life 50 and iDificult 78, one chicken is expected to give 15 points, full life and
        // iDificult 80.
        Assert.Equal((15, 100f, 80), (game.iScore, game.fLife, game.iDificult));
        for (int i = 0; i < 3; i++) game.OnCollisionEnter(new Collision(game.ArrayBonus[0]));
        Assert.Equal(50, game.iScore);
        game.OnCollisionEnter(new Collision(new GameObject("Stone") { tag = "Bonus" }));
        Assert.Equal(55, game.iScore);
    }

    [Fact]
    public void GameOverRules()
    {
        PlayerPrefs.SetInt("PlayerScore", 100);
        var game = Game();
        game.iScore = 10;
        // Falling to y -3 ends the game; 10 is below the saved 100, so the best stays.
        game.transform.position = new Vector3(0, -3, 0);
        Play(1);
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("Best Score: 100", game.txtGameOver.text);
        Assert.Equal(100, PlayerPrefs.GetInt("PlayerScore"));
        Play(1, KeyCode.Return);
        Play(1);
        Object.FindObjectsOfType<Char>()[0].transform.position = new Vector3(15, 0.5f, 0);
        Play(5, KeyCode.RightArrow);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void CheckComboScoresTheCollection()
    {
        // CheckCombo is called on a bare Char with only the three counts set.
        var game = new Char();
        int Combo(int chicken, int bottle, int popcorn)
        {
            (game.iChicken, game.iBottle, game.iPopcorn) = (chicken, bottle, popcorn);
            return game.CheckCombo();
        }
        // The expected results per count triple: (3, 3, 3) gives 3 and (3, 0, 3) gives 2, yet (3,
        // 3, 1) gives 0.
        Assert.Equal(new[] { 1, 1, 2, 2, 3 }, new[] { Combo(1, 1, 1), Combo(0, 3, 0), Combo(2, 2, 2), Combo(3, 0, 3), Combo(3, 3, 3) });
        Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { Combo(0, 0, 0), Combo(2, 1, 0), Combo(3, 2, 1), Combo(3, 3, 1) });
    }
}
