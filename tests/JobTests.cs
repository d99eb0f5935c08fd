/*
 * Play each of the game's jobs through Game.Do's typed commands (click, hover, leave, press, hold,
 * release, wait) and then check the scene objects, texts, sprites, volumes and the log strings
 * that Do hands back, such as "sound …", "scene …" and "quit". Each test first clears every static
 * field of the game's MonoBehaviour types and reruns their static initializers. It then sends
 * Console errors to a buffer and starts the game with seed 1, and Dispose fails the test if
 * anything was written there. Tests run one at a time because they share those statics, the
 * console and the engine.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each job of the game played from the start, with typed commands, as a player would.</summary>
public class JobTests : IDisposable
{
    /// <summary>
    /// Catches everything written to Console.Error during one test, from Game.Start onward; Dispose
    /// requires it to stay empty.
    /// </summary>
    readonly StringWriter errors = new StringWriter();

    /// <summary>A new start of the game: the scripts' static fields as a fresh process has them.</summary>
    public JobTests()
    {
        // Only types in PlayerController's assembly that derive from MonoBehaviour are reset;
        // static fields of any other type keep their values from earlier tests.
        foreach (Type t in typeof(PlayerController).Assembly.GetTypes().Where(t => typeof(MonoBehaviour).IsAssignableFrom(t)))
        {
            // Constants are skipped because they cannot be set. Value-type fields get their
            // default, so an int becomes 0, and reference fields become null.
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral))
                f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            // Reruns the static initializer so that fields declared with a starting value get it
            // back after being zeroed; types without one give null here and are left as zeroed.
            t.TypeInitializer?.Invoke(null, null);
        }
        // Redirected before Game.Start, so errors thrown while the first scene starts are caught
        // as well.
        Console.SetError(errors);
        Game.Start(seed: 1);
    }

    /// <summary>No script threw along the way.</summary>
    public void Dispose() => Assert.Equal("", errors.ToString());

    /// <summary>
    /// Runs the commands in order and joins their logs with no separator, so Contains can match
    /// text from any of them and 378 can count repeats by splitting.
    /// </summary>
    static string Do(params string[] commands) => string.Concat(commands.Select(Game.Do));
    static GameObject Find(string name) => GameObject.Find(name);
    static string Says(string name) => Find(name).GetComponent<Text>().text;
    /// <summary>
    /// Reads the sprite's name from an Image when it has one with a sprite set, and otherwise from
    /// the SpriteRenderer.
    /// </summary>
    static string Shows(string name) => (Find(name).GetComponent<Image>()?.sprite ?? Find(name).GetComponent<SpriteRenderer>().sprite).name;
    static float Volume(string name) => Find(name).GetComponent<AudioSource>().volume;
    static PlayerController Pc => Find("PlayerBody").GetComponent<PlayerController>();
    /// <summary>
    /// The road runs toward negative x, so ahead of the player means smaller x and a moving
    /// camera's x falls.
    /// </summary>
    static float Camera => Find("Main Camera").transform.position.x;
    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// The intro reaches CharSelect by 9.45 s (see TitleIntro), so a 9.5 s wait lands there; after
    /// the character is chosen, the extra 0.2 s lets Main load.
    /// </summary>
    static void ToMain(string who = "runner") => Do("click Play", "wait 9.5", "click " + who, "press return", "wait 0.2");

    /// <summary>Puts a copy of the road's obstacle, or of its power-up, this far ahead of the player.</summary>
    static void Ahead(float distance, bool powerup = false)
    {
        ObstacleSpawner road = Find("Spawner").GetComponent<ObstacleSpawner>();
        // Ahead is the negative x direction; with the player at x = 0, Ahead(3) puts an obstacle
        // at (-3, -1.2) and a power-up at (-3, -1.5).
        float x = Find("PlayerBody").transform.position.x - distance;
        UnityEngine.Object.Instantiate(powerup ? road.powerup : road.obstacles[0], new Vector3(x, powerup ? -1.5f : -1.2f, 0), Quaternion.identity);
    }

    [Fact]
    public void TitleIntro()
    {
        Assert.Contains("sound HonkSound", Do("click Play"));
        Assert.Null(Find("Title"));
        Assert.Null(Find("Play"));
        // The intro timeline from the click: asleep at 0.35 s, surprised at 0.45 s, first line at
        // 2.45 s, second line at 5.95 s with the scene still Menu, and CharSelect loaded within
        // 9.45 s.
        Do("wait 0.35");
        Assert.Equal("kid asleep", Shows("Kid"));
        Do("wait 0.1");
        Assert.Equal("kid surprised", Shows("Kid"));
        Do("wait 2");
        Assert.Equal("Oh, I fell asleep? I wonder where we are now...", Says("Voice"));
        Assert.Equal("kid eyes open", Shows("Kid"));
        Do("wait 3.5");
        Assert.Equal("I guess I'll look out the window for awhile.", Says("Voice"));
        Assert.Equal("Menu", Scene);
        Assert.Contains("scene CharSelect", Do("wait 3.5"));
    }

    [Fact]
    public void Credits()
    {
        Do("click Credits");
        Assert.NotNull(Find("CreditsText"));
        Assert.Null(Find("Title"));
        Do("click Back");
        Assert.NotNull(Find("Title"));
        Assert.NotNull(Find("Play"));
        Assert.Null(Find("CreditsText"));
    }

    [Fact]
    public void MenuMusicAndWhatLasts()
    {
        Do("wait 1.1");
        Assert.InRange(Volume("MenuMusic"), 0.4f, 0.41f);
        GameObject cam = Find("Main Camera"), audio = Find("Audio");
        Do("click Play", "wait 9.5");
        // DontDestroyScript.prevscene and currscene follow each scene change as the previous and
        // current scene names.
        Assert.Equal(("Menu", "CharSelect"), (DontDestroyScript.prevscene, DontDestroyScript.currscene));
        Do("click runner", "press return", "wait 0.5");
        Assert.Equal(("CharSelect", "Main"), (DontDestroyScript.prevscene, DontDestroyScript.currscene));
        // The camera and Audio objects are kept across scene loads, while the menu music fades to
        // 0 in the second after Main starts.
        Assert.Same(cam, Find("Main Camera"));
        Assert.Same(audio, Find("Audio"));
        Assert.InRange(Volume("MenuMusic"), 0.15f, 0.25f);
        Do("wait 0.55");
        Assert.Equal(0f, Volume("MenuMusic"));
    }

    [Fact]
    public void ChooseACharacter()
    {
        Do("click Play", "wait 9.5", "hover kitty");
        Assert.NotNull(Find("kitty outline"));
        Do("leave kitty");
        Assert.Null(Find("kitty outline"));
        // After a click, leaving no longer removes the outline, and the other choice, runner, is
        // gone.
        Assert.Contains("sound WindowSound", Do("hover kitty", "click kitty", "leave kitty"));
        Assert.NotNull(Find("kitty outline"));
        Assert.Null(Find("runner"));
        // The glass lowers for about 3.38 s and then Main loads with the chosen character, whose
        // sprite steps from "kitty 1" to "kitty 2" 0.35 s later.
        Do("wait 3.33");
        Assert.InRange(Find("Glass").transform.localPosition.y, -420f, -415f);
        Assert.Contains("scene Main", Do("wait 0.05"));
        Assert.Equal("kitty 1", Shows("Player kitty"));
        Do("wait 0.35");
        Assert.Equal("kitty 2", Shows("Player kitty"));
    }

    [Fact]
    public void BackInTheCarAndQuit()
    {
        Assert.DoesNotContain("WindowSound", Do("click Play", "wait 9.5"));
        Assert.Equal(0f, Find("Glass").transform.localPosition.y);
        Do("click runner", "press return");
        // In Main, q lowers the glass with WindowSound and raises it again within 3.42 s; a second
        // q, now in CharSelect, logs "quit".
        Assert.Contains("sound WindowSound", Do("press q", "wait 0.02"));
        Assert.InRange(Find("Glass").transform.localPosition.y, -430f, -425f);
        Do("wait 3.4");
        Assert.Equal(0f, Find("Glass").transform.localPosition.y);
        Assert.Contains("quit", Do("press q"));
    }

    [Fact]
    public void TheRoad()
    {
        Assert.Equal(-10f, Find("Main Camera").transform.position.z);
        ToMain();
        float x = Camera;
        Do("wait 0.02");
        // A 0.02 s wait moves the camera by -0.09, which is 4.5 units a second; about five seconds
        // in, -0.095 per 0.02 s gives 4.75.
        Assert.Equal(-0.09f, Camera - x, 3);
        Do("wait 2.68");
        Assert.Empty(GameObject.FindGameObjectsWithTag("obstacle"));
        Do("wait 0.15");
        // With the gap between 5.3 and 15, the first obstacle lies 15.3 to 25 units ahead of the
        // player, since player x − obstacle x = gap + 10.
        float gap = Find("PlayerBody").transform.position.x - 10 - GameObject.FindGameObjectWithTag("obstacle").transform.position.x;
        Assert.InRange(gap, 5.3f, 15f);
        Do("wait 2");
        x = Camera;
        Do("wait 0.02");
        Assert.Equal(-0.095f, Camera - x, 3);
        Assert.True(Engine.Objects().Where(g => g.CompareTag("ground")).Min(g => g.transform.position.x) < Camera - 12);
        Assert.True(Engine.Objects().Where(g => g.name == "Mid").Min(g => g.transform.position.x) < Camera - 580);
        Assert.True(Engine.Objects().Where(g => g.name == "Back").Min(g => g.transform.position.x) < Camera - 898);
        // Six power-ups stacked 1.5 ahead are all gone within 4.7 s without a loss, and one more
        // from the road itself appears by 5.1 s.
        for (int i = 0; i < 6; i++)
            Ahead(1.5f, powerup: true);
        Do("wait 4.7");
        Assert.False(Pc.lost);
        Assert.Empty(GameObject.FindGameObjectsWithTag("powerup"));
        Do("wait 0.4");
        Assert.Single(GameObject.FindGameObjectsWithTag("powerup"));

        // Restarting at 1024 by 768 changes the camera depth from the -10 of the default start.
        Game.Start(1024, 768);
        Assert.Equal(-10.67f, Find("Main Camera").transform.position.z, 2);
    }

    [Fact]
    public void JumpAndScore()
    {
        ToMain();
        Ahead(3);
        Assert.Contains("sound Jump", Do("press space"));
        float first = Find("PlayerBody").GetComponent<Rigidbody2D>().velocity.y;
        Do("wait 0.3");
        // A second press in mid-air, 0.3 s after the first, gives no jump.
        Assert.DoesNotContain("sound Jump", Do("press space"));
        string cleared = Do("wait 0.9");
        Assert.Contains("sound Success", cleared);
        Assert.Equal(1, Pc.count);
        Assert.Equal("1", Says("Counter"));
        Assert.Equal("kid happy", Shows("Kid"));
        Do("wait 0.8");
        Assert.Equal("kid neutral", Shows("Kid"));
        // Holding space for 1.2 s jumps exactly twice; a log with n matches splits into n + 1
        // pieces.
        Assert.Equal(2, Do("hold space", "wait 1.2", "release space").Split("sound Jump").Length - 1);
        Do("wait 1.7");
        Do("press space");
        // A jump late in the run starts with 0.08 less upward speed than the first one, to 3
        // decimals.
        Assert.Equal(first - 0.08f, Find("PlayerBody").GetComponent<Rigidbody2D>().velocity.y, 3);
    }

    [Fact]
    public void CrashAndLoseScreen()
    {
        ToMain();
        Ahead(3);
        Do("press space", "wait 1.5");
        Ahead(3);
        Assert.Contains("sound Lose", Do("wait 0.5"));
        Assert.Equal("kid lost", Shows("Kid"));
        float x = Camera;
        // The camera stands still for 0.55 s after the loss and is moving again by 0.75 s.
        Do("wait 0.55");
        Assert.Equal(x, Camera);
        Assert.Equal("Obstacles cleared: 1", Says("FinalCount"));
        Assert.Equal("Best with runner: 1", Says("CharCount"));
        Assert.Equal("Best overall: 1", Says("BestCount"));
        Assert.Equal("You have a new high score! +1 snack token", Says("EnterText"));
        Assert.Equal(new Color(1, 0, 0.2245f), Find("EnterText").GetComponent<Text>().color);
        Assert.Equal("[ENTER] play again/[Q] new character", Says("EscText"));
        Assert.Equal(1, Pc.tokencount);
        Assert.InRange(Find("PlusToken").transform.localPosition.x, 100f, 288f);
        Do("wait 0.2");
        Assert.True(Camera < x);
        Assert.Null(Find("PlusOne"));
        // No obstacles appear or leave during the 3 s after a loss.
        int obstacles = GameObject.FindGameObjectsWithTag("obstacle").Length;
        Do("wait 3");
        Assert.Equal(obstacles, GameObject.FindGameObjectsWithTag("obstacle").Length);

        Assert.Contains("scene Main", Do("press return", "wait 0.2"));
        Assert.Null(Find("LoseScreen"));
        Assert.Equal("0", Says("Counter"));
        // The second run loses with 0 cleared, so there is no high-score line or token, and the
        // best score stays 1.
        Ahead(3);
        Do("wait 0.5");
        Assert.Equal("[ENTER] play again", Says("EnterText"));
        Assert.Equal("[Q] select new character", Says("EscText"));
        Assert.Equal("Best overall: 1", Says("BestCount"));
        Assert.Equal(1, Pc.tokencount);
        Assert.Contains("scene CharSelect", Do("press q"));
    }

    [Fact]
    public void PowerUps()
    {
        ToMain();
        Ahead(1.5f, powerup: true);
        Assert.Contains("sound PowerUpSound", Do("wait 0.3"));
        Assert.Equal("1", Says("PowerUps"));
        Assert.Equal(1.5f, Find("Glow").transform.localScale.x);
        // Holding a power-up, a hit plays Lose but does not end the run; it uses up the power-up
        // and leaves the count at 0.
        Ahead(3);
        Assert.Contains("sound Lose", Do("wait 1"));
        Assert.False(Pc.lost);
        Assert.Equal(0, Pc.powerupcount);
        Assert.Equal(0, Pc.count);
        Ahead(3);
        Do("press space", "wait 1.2");
        Assert.Equal(1, Pc.count);
    }

    [Fact]
    public void Tutorial()
    {
        ToMain();
        Assert.Equal("[SPACE] jump", Says("Instructions"));
        Do("press space");
        Assert.Equal("[R] change the radio station", Says("Instructions"));
        Do("press r", "press space");
        Assert.Equal("", Says("Instructions"));
        // The tutorial does not come back after returning to Main through CharSelect within the
        // same test.
        Do("press q", "wait 0.1", "click runner", "press return", "wait 0.2");
        Assert.Equal("Main", Scene);
        Assert.Equal("", Says("Instructions"));
    }

    [Fact]
    public void Radio()
    {
        ToMain();
        Do("wait 1.5");
        Assert.Equal(1f, Volume("Radio2"));
        // Each r steps Schivelbusch, Radio3, Off, Radio2. After 0.5 s the new station is at 1 and
        // the four volumes sum to 1, as the added 3 checks against 4.
        foreach (string station in new[] { "Schivelbusch", "Radio3", "Off", "Radio2" })
        {
            Do("press r", "wait 0.5");
            Assert.Equal(1f, Volume(station));
            Assert.Equal(4, new[] { "Off", "Radio2", "Schivelbusch", "Radio3" }.Sum(s => Volume(s)) + 3);
            Assert.Equal("radio " + station, Shows("RadioText"));
        }
        Do("press q");
        Assert.Equal("radio Radio2", Shows("RadioText"));
    }

    [Fact]
    public void GasStationStop()
    {
        ToMain();
        Do("press r", "wait 3.7");
        Assert.NotNull(Find("GasLight"));
        Assert.Equal("[G] stop at gas station", Says("Instructions"));
        Assert.Contains("scene GasStation", Do("press g"));
        // In the gas station r is ignored and every station is silent; back in Main, Schivelbusch,
        // picked before the stop, plays again.
        Do("press r", "wait 1.5");
        Assert.Equal(0f, new[] { "Off", "Radio2", "Schivelbusch", "Radio3" }.Sum(s => Volume(s)));
        Assert.Equal(1f, Volume("GasStationAudio"));
        Assert.Contains("scene Main", Do("press q"));
        Do("wait 0.5");
        Assert.Equal(1f, Volume("Schivelbusch"));
        // The station sound fades out over about a second once the next r is pressed, and the stop
        // prompt and light last about 3.6 s more.
        Assert.InRange(Volume("GasStationAudio"), 0.3f, 0.7f);
        Do("press r", "wait 1.1");
        Assert.Equal(1f, Volume("Radio3"));
        Assert.Equal(0f, Volume("GasStationAudio"));
        Do("wait 2.1");
        Assert.Equal("[G] stop at gas station", Says("Instructions"));
        Do("wait 1.5");
        Assert.Null(Find("GasLight"));
        Assert.Equal("", Says("Instructions"));
    }

    [Fact]
    public void SnackShop()
    {
        ToMain();
        Do("press r", "wait 3.7", "press g", "wait 0.1");
        // Chips cost 1 token and gummy worms 2, so 1 token fails for the worms and 2 leave 0.
        Pc.tokencount = 1;
        Do("hover chips");
        Assert.Equal("[ENTER] pick chips", Says("SnackText"));
        Assert.NotNull(Find("chips picture"));
        Do("press return");
        Assert.Equal("You eat a delicious chips and briefly know true joy. [ENTER]", Says("SnackText"));
        Assert.NotNull(Find("SpeechBubble"));
        Assert.Equal("0", Says("TokenCount"));
        Do("press return");
        Assert.Equal("[ENTER] pick other snack/[Q] get back in the car", Says("SnackText"));
        Do("press return");
        Assert.Equal("Mouseover sparkles to pick a snack.", Says("SnackText"));
        Do("leave chips", "hover gummy worms", "press return");
        Assert.Equal("You cannot afford gummy worms. :(", Says("SnackText"));
        Pc.tokencount = 2;
        Do("press return");
        Assert.Equal("You eat a delicious gummy worms and briefly know true joy. [ENTER]", Says("SnackText"));
        Assert.Equal(0, Pc.tokencount);
        Do("press return", "press return", "leave gummy worms", "hover Restroom");
        Assert.Equal("[ENTER] use restroom", Says("SnackText"));
        Do("press return");
        Assert.Equal("Whew, much better.", Says("SnackText"));
        Do("leave Restroom", "hover Attendant");
        Assert.Equal("[ENTER] talk to attendant", Says("SnackText"));
        Do("press return");
        Assert.Equal("What a friendly attendant!", Says("SnackText"));
        Do("leave Attendant");
        Assert.Null(Find("SpeechBubble"));
        Assert.Equal("Mouseover sparkles to pick a snack.", Says("SnackText"));
    }

    [Fact]
    public void AnimatedIcons()
    {
        var image = new GameObject("image icon");
        image.AddComponent<Image>();
        image.AddComponent<IconAnimator>().sprites = new[] { new Sprite("a"), new Sprite("b") };
        var world = new GameObject("world icon");
        world.AddComponent<SpriteRenderer>();
        IconAnimator fast = world.AddComponent<IconAnimator>();
        fast.sprites = image.GetComponent<IconAnimator>().sprites;
        fast.speed = 0.1f;
        // With speed 0.1 the world icon goes a, b, a at 0.15, 0.25 and 0.35 s; the image icon
        // shows nothing at 0.15 s, a by 0.25 s and b by 0.55 s.
        Do("wait 0.15");
        Assert.Equal("a", Shows("world icon"));
        Assert.Null(image.GetComponent<Image>().sprite);
        Do("wait 0.1");
        Assert.Equal("b", Shows("world icon"));
        Assert.Equal("a", Shows("image icon"));
        Do("wait 0.1");
        Assert.Equal("a", Shows("world icon"));
        Do("wait 0.2");
        Assert.Equal("b", Shows("image icon"));
    }

    [Fact]
    public void FadesAndMoves()
    {
        var owner = new GameObject("owner").AddComponent<Pointer>();
        AudioSource[] sounds = Enumerable.Range(0, 3).Select(i => owner.gameObject.AddComponent<AudioSource>()).ToArray();
        owner.StartCoroutine(AudioController.FadeOut(sounds[0], 1f));
        owner.StartCoroutine(AudioController.FadeIn(sounds[1], 2.5f, 0.4f));
        // Cleared here, so Single proves that FadeInPlay calls Play on its own sound as soon as
        // the coroutine starts.
        Engine.played.Clear();
        owner.StartCoroutine(AudioController.FadeInPlay(sounds[2], 0.5f, 1f));
        Assert.Equal(sounds[2], Engine.played.Single());
        var window = new GameObject("window");
        var child = new GameObject("child");
        child.transform.parent = new GameObject("parent").transform;
        child.transform.parent.position = new Vector3(10, 0, 0);
        owner.StartCoroutine(WindowMover.MoveToPosition(window.transform, new Vector3(30, 4, 0), 1f));
        owner.StartCoroutine(WindowMover.MoveToNonLocalPosition(child.transform, new Vector3(20, 0, 0), 1f));
        // Halfway through, the faded-out sound is near 0.5, the faded-in one near 0.2, and both
        // movers are near x = 15: the window goes from 0 to 30 locally, and the child goes from
        // world x 10, its parent's position, to 20.
        Do("wait 0.5");
        Assert.Equal(0.5f, sounds[0].volume, 1);
        Assert.Equal(0.2f, sounds[1].volume, 1);
        Assert.Equal(1f, sounds[2].volume);
        Assert.Equal(15f, window.transform.localPosition.x, 1f);
        Assert.Equal(15f, child.transform.position.x, 1f);
        Do("wait 0.55");
        Assert.Equal(0f, sounds[0].volume);
        Assert.InRange(sounds[1].volume, 0.4f, 0.41f);
        Assert.Equal(new Vector3(30, 4, 0), window.transform.localPosition);
        Assert.Equal(new Vector3(20, 0, 0), child.transform.position);
    }
}
