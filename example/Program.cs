// The start: it does the engine's part for the scripts in src/. It registers a set-up for each scene
// (the objects made in code, in place of engine scene files), loads Menu and plays typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>What the pointer sends to a UI object, as the scene wires it.</summary>
public class Pointer : MonoBehaviour
{
    /// <summary>
    /// Each field holds the name of a message that Do sends with SendMessage for the matching
    /// command. A null name matches no method, so that command only runs a frame.
    /// </summary>
    public string hover, leave, click;
}

public static class Game
{
    /// <summary>
    /// The order matters. CharSelect gives each portrait its index here as selectionID, and Menu
    /// builds the player's character sprites in the same order, so one index means the same
    /// character in both.
    /// </summary>
    static readonly string[] characters = { "runner", "sk8er", "horsey", "kitty", "Kirby", "dino" };
    /// <summary>
    /// These are the road tile names. Shown leaves sprites with these names out, so the backdrop is
    /// never reported.
    /// </summary>
    static readonly string[] scenery = { "Ground", "Mid", "Back" };
    const string Help = "commands: press|hold|release KEY, hover|leave|click NAME, wait SECONDS, look\n";

    public static void Main(string[] args)
    {
        int width = 1920, height = 1080;
        int? seed = null;
        // Arguments are read as flag and value pairs, and a lone last argument is skipped. Every
        // value is parsed as an int whatever its flag, so a non-numeric value ends the program
        // with a FormatException. Example: -screen-width 1280 --seed 7 gives width 1280, height
        // 1080 and seed 7.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            int value = int.Parse(args[i + 1]);
            if (args[i] == "-screen-width") width = value;
            else if (args[i] == "-screen-height") height = value;
            else if (args[i] == "--seed") seed = value;
        }
        Start(width, height, seed);
        Console.Write(Help + Look());
        string line;
        // Runs until input ends or a command leads to Application.Quit.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
            Console.Write(Do(line));
    }

    public static void Start(int width = 1920, int height = 1080, int? seed = null)
    {
        // Screen size and seed are set before the first scene is made, so the scene's scripts see
        // them from their first messages.
        Screen.width = width;
        Screen.height = height;
        if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
        Engine.AddScene("Menu", Menu);
        Engine.AddScene("CharSelect", CharSelect);
        // The scene named Main is built by Road.
        Engine.AddScene("Main", Road);
        Engine.AddScene("GasStation", GasStation);
        Engine.Start("Menu");
        // One frame runs at once so that Start has been called on the menu's behaviours before the
        // first Look.
        Engine.Frame();
    }

    /// <summary>Carries out one command and tells what changed on screen.</summary>
    public static string Do(string line)
    {
        // Splitting into at most two parts keeps the rest of the line whole, so names with spaces
        // work: hover gummy worms gives the command hover and the name gummy worms.
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1] : "";
        // The screen and the load count are noted before the command, and the sound list is
        // emptied, so the reply lists only what this command changed.
        Dictionary<Component, string> before = Shown();
        int loads = Engine.loads;
        Engine.played.Clear();
        switch (words[0])
        {
            // The key is down and held for exactly one frame. GetKeyDown is true only in that
            // frame, since the frame clears the down set at its end, and the key is up again
            // before the next command.
            case "press":
                Engine.KeyDown(arg);
                Engine.Frame();
                Engine.KeyUp(arg);
                break;
            // The key stays held through the frames of later commands until a release.
            case "hold":
                Engine.KeyDown(arg);
                Engine.Frame();
                break;
            case "release":
                Engine.KeyUp(arg);
                Engine.Frame();
                break;
            case "hover":
            case "leave":
            case "click":
                // Only active objects are searched, and the first one with the name wins, so an
                // object hidden with SetActive(false) cannot be pointed at.
                Pointer p = GameObject.Find(arg)?.GetComponent<Pointer>();
                if (p == null) return "nothing to " + words[0] + " named " + arg + "\n";
                p.SendMessage(words[0] == "hover" ? p.hover : words[0] == "leave" ? p.leave : p.click);
                Engine.Frame();
                break;
            case "wait":
                // Seconds become frames at 60 a second, rounded: wait 0.5 runs 30 frames, wait
                // 0.01 runs one, and zero or a negative time runs none. The loop stops early if
                // the game quits. The invariant culture makes the decimal point a dot on every
                // system.
                for (int n = (int) Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) * 60); n > 0 && !Engine.quit; n--)
                    Engine.Frame();
                break;
            case "look":
                // Look runs no frame and changes nothing.
                return Look();
            default:
                // An unknown or empty command runs no frame.
                return Help;
        }
        var said = new List<string>();
        // When a load happened during the command, the new scene's name comes first in the reply.
        if (Engine.loads != loads) said.Add("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Dictionary<Component, string> after = Shown();
        // Entries that are new, or whose text differs, are listed with their current text, so a
        // label whose text changed is reported again in full.
        said.AddRange(after.Where(x => !before.TryGetValue(x.Key, out string old) || old != x.Value).Select(x => x.Value));
        // Vanished entries are reported only when no scene loaded, since after a load every
        // component of the old scene would show as hidden. A text emptied to "" also drops out of
        // Shown and so is reported as hidden.
        if (Engine.loads == loads)
            said.AddRange(before.Where(x => !after.ContainsKey(x.Key)).Select(x => x.Key.gameObject.name + " hidden"));
        // Sounds started during the command are listed by the name of the object that holds them,
        // in the order they were played.
        said.AddRange(Engine.played.Select(s => "sound " + s.gameObject.name));
        if (Engine.quit) said.Add("quit");
        return string.Concat(said.Select(s => s + "\n"));
    }

    /// <summary>The visible texts and pictures: the UI, and the sprites near the camera.</summary>
    static Dictionary<Component, string> Shown()
    {
        float x = GameObject.FindGameObjectWithTag("MainCamera").transform.position.x;
        // Keys are components, not objects, so a text and a picture on one object are tracked and
        // compared separately.
        var shown = new Dictionary<Component, string>();
        foreach (GameObject g in Engine.Objects())
        {
            Text text = g.GetComponent<Text>();
            // Empty texts are left out, as they show nothing.
            if (text != null && text.text != "")
                shown[text] = g.name + ": \"" + text.text + "\"" + (text.color.g < 1 ? " in purple" : "");
            Image image = g.GetComponent<Image>();
            if (image?.sprite != null) shown[image] = g.name + " [" + image.sprite.name + "]";
            SpriteRenderer sr = g.GetComponent<SpriteRenderer>();
            // Sprites count as visible only within 12 units of the camera's x. With the camera at
            // 30, a sprite at 41 is listed and one at 43 is not.
            if (sr?.sprite != null && !scenery.Contains(g.name) && Math.Abs(g.transform.position.x - x) < 12) shown[sr] = g.name + " [" + sr.sprite.name + "]";
        }
        return shown;
    }

    static string Look()
    {
        var lines = new List<string> { "scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name
            + ", camera at " + GameObject.FindGameObjectWithTag("MainCamera").transform.position };
        lines.AddRange(Shown().Values);
        // Music sources start at volume 0 (see Sound), so a station appears as playing only once a
        // script has raised its volume.
        lines.AddRange(Engine.Objects().Select(g => g.GetComponent<AudioSource>())
            .Where(s => s != null && s.isPlaying && s.volume > 0).Select(s => $"playing {s.gameObject.name} at {s.volume:0.00}"));
        // The first active object tagged Player is used. In the menu set-up that is PlayerBody,
        // made before the character sprites that carry the same tag.
        float px = GameObject.FindGameObjectWithTag("Player").transform.position.x;
        // Distance is the player's x minus the object's x, so things at smaller x count as ahead.
        // Anything up to one unit past the player is still listed, and only the three nearest per
        // tag. Example: with the player at 10 and cones at 4, 10.5 and 12, the lines are obstacle
        // ahead at -0.5 and obstacle ahead at 6.0, and the cone at 12 is dropped.
        foreach (string tag in new[] { "obstacle", "powerup", "gas" })
            lines.AddRange(GameObject.FindGameObjectsWithTag(tag).Select(g => px - g.transform.position.x)
                .Where(d => d > -1).OrderBy(d => d).Take(3).Select(d => $"{tag} ahead at {d:0.0}"));
        return string.Concat(lines.Select(s => s + "\n"));
    }

    /// <summary>
    /// Builds an empty object, with x and y local to the parent when one is given. Callers add
    /// components after this returns, so an object made inactive gets them while inactive.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, string tag = null, bool active = true)
    {
        var g = new GameObject(name);
        if (tag != null) g.tag = tag;
        if (parent != null) g.transform.parent = parent.transform;
        g.transform.localPosition = new Vector3(x, y, 0);
        g.SetActive(active);
        return g;
    }

    static GameObject Thing(string name, string art, GameObject parent = null, float x = 0, float y = 0, string tag = null, bool active = true)
    {
        GameObject g = Make(name, parent, x, y, tag, active);
        // The sprite is named by the art string, which is what Shown and Look print in brackets.
        g.AddComponent<SpriteRenderer>().sprite = new Sprite(art);
        return g;
    }

    static Text Label(string name, string text, GameObject parent = null, bool active = true)
    {
        // Labels and pictures sit at the parent's origin, since only named arguments are passed
        // on.
        Text t = Make(name, parent, active: active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Picture(string name, string art, GameObject parent = null, bool active = true)
    {
        Image i = Make(name, parent, active: active).AddComponent<Image>();
        i.sprite = new Sprite(art);
        return i;
    }

    /// <summary>A silent sound; music loops from the start, as the inspector's Play On Awake does.</summary>
    static AudioSource Sound(string name, GameObject parent = null, bool music = false)
    {
        AudioSource s = Make(name, parent).AddComponent<AudioSource>();
        // Other sounds are made stopped and wait for a script to play them.
        if (!music) return s;
        s.loop = true;
        s.volume = 0;
        s.Play();
        return s;
    }

    static BoxCollider2D Box(GameObject g, float width, float height, bool trigger = false)
    {
        BoxCollider2D box = g.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// Adds the Pointer and then the behaviour of type T to the same object, and returns the
    /// behaviour for the caller to fill in.
    /// </summary>
    static T Wire<T>(GameObject g, string hover, string leave, string click) where T : Component, new()
    {
        Pointer p = g.AddComponent<Pointer>();
        p.hover = hover;
        p.leave = leave;
        p.click = click;
        return g.AddComponent<T>();
    }

    static Sprite[] Art(params string[] names) => names.Select(n => new Sprite(n)).ToArray();

    static void Menu()
    {
        // The camera sits at z -10 and holds the player body as a child, so the body's position
        // follows the camera's.
        GameObject cam = Make("Main Camera", tag: "MainCamera");
        cam.transform.position = new Vector3(0, 0, -10);
        CameraMover mover = cam.AddComponent<CameraMover>();
        cam.AddComponent<CamZAdjuster>();
        GameObject body = Make("PlayerBody", cam, tag: "Player");
        body.transform.localPosition = new Vector3(2.5f, -1.44f, 5);
        // The body is kinematic, so the engine's physics never moves it by gravity or velocity.
        body.AddComponent<Rigidbody2D>().isKinematic = true;
        PlayerController pc = body.AddComponent<PlayerController>();
        pc.success = Sound("Success", body);
        pc.jump = Sound("Jump", body);
        pc.lose = Sound("Lose", body);
        pc.powerup = Sound("PowerUpSound", body);
        pc.maincam = cam;
        // One sprite object per character, in the order of characters: each is inactive, named
        // Player plus the character name, with a solid 1 by 1 box and a two-frame animator.
        pc.sprites = characters.Select(n =>
        {
            GameObject c = Thing("Player " + n, n + " 1", body, tag: "Player", active: false);
            Box(c, 1, 1);
            PlayerAnimator animator = c.AddComponent<PlayerAnimator>();
            animator.sprites = Art(n + " 1", n + " 2");
            animator.sr = c.GetComponent<SpriteRenderer>();
            animator.speed = 0.15f;
            animator.pc = pc;
            return c;
        }).ToArray();
        // The mover gets the very same array as the controller, so both refer to the same
        // character objects.
        mover.pc = pc;
        mover.sprites = pc.sprites;

        GameObject audio = Make("Audio");
        RadioController radio = audio.AddComponent<RadioController>();
        // Four radio pictures, in the order of the first four station sounds below.
        radio.radiosprites = Art("radio Off", "radio Radio2", "radio Schivelbusch", "radio Radio3");
        // Each station is a looping, silent music source under Audio. GasStationAudio has no radio
        // picture.
        foreach (string station in new[] { "Off", "Radio2", "Schivelbusch", "Radio3", "GasStationAudio" })
            Sound(station, audio, true);
        DontDestroyScript keep = audio.AddComponent<DontDestroyScript>();
        // Camera and Audio are handed to the script as the objects to keep. The Road set-up reads
        // the position of a camera it does not make itself.
        keep.dontdestroy = new[] { cam, audio };
        keep.player = body;
        keep.menuaudio = Sound("MenuMusic", audio, true);
        Sound("HonkSound");

        GameObject title = Label("Title", "Are we there yet?").gameObject;
        GameObject play = Label("Play", "Play").gameObject;
        GameObject credits = Label("Credits", "Credits").gameObject;
        // The credits text and Back start inactive, so they are neither shown nor clickable until
        // a script activates them.
        GameObject thanks = Label("CreditsText", "Made by the team. Thanks for playing!", active: false).gameObject;
        GameObject back = Label("Back", "Back", active: false).gameObject;
        // Play answers click only, with OnPlay; hover and leave send nothing.
        MenuMouseOverScript intro = Wire<MenuMouseOverScript>(play, null, null, "OnPlay");
        intro.titletext = new[] { title, credits };
        intro.kid = Picture("Kid", "kid asleep");
        intro.voice = Label("Voice", "");
        intro.surprise = new Sprite("kid surprised");
        intro.eyesopen = new Sprite("kid eyes open");
        // Credits and Back each get their own script with the same two groups of objects. Clicking
        // Credits sends showCredits and clicking Back sends hideCredits.
        foreach (var (option, click) in new[] { (credits, "showCredits"), (back, "hideCredits") })
        {
            MenuMouseOverScript m = Wire<MenuMouseOverScript>(option, null, null, click);
            m.titles = new[] { title, play, credits };
            m.credits = new[] { thanks, back };
        }
    }

    static void CharSelect()
    {
        GameObject glass = Picture("Glass", "window glass").gameObject;
        AudioSource window = Sound("WindowSound");
        for (int id = 0; id < characters.Length; id++)
        {
            // Each portrait object is named after its character, so hover kitty or click dino
            // points at it.
            GameObject option = Picture(characters[id], characters[id] + " portrait").gameObject;
            MenuMouseOverScript m = Wire<MenuMouseOverScript>(option, "Outline", "NoOutline", "Select");
            // The outline is an inactive child of the portrait.
            m.outline = Picture(characters[id] + " outline", "outline", option, false).gameObject;
            // All portraits share one glass picture and one window sound with the scene manager.
            m.glass = glass;
            m.window = window;
            m.selectionID = id;
        }
        GameObject manager = Make("CharSceneManager");
        CharSceneManager csm = manager.AddComponent<CharSceneManager>();
        csm.glass = glass;
        csm.windowup = window;
        manager.AddComponent<LoadMainScript>();
        RadioDisplay();
    }

    /// <summary>
    /// Used by both CharSelect and Main; the light starts inactive.
    /// </summary>
    static void RadioDisplay()
    {
        GameObject radio = Make("Radio");
        radio.AddComponent<RadioImageTurnOn>();
        Picture("RadioText", "radio blank", radio);
        Picture("RadioLight", "radio light", radio, false);
    }

    /// <summary>Main. The road is laid from where the camera, kept from the menu, now stands.</summary>
    static void Road()
    {
        // All tiles are placed around the camera's x, so the road starts where the camera now is.
        float x0 = GameObject.FindGameObjectWithTag("MainCamera").transform.position.x;
        GroundMaker maker = Make("GroundMaker").AddComponent<GroundMaker>();
        // A ground tile is 170.87/7 = 24.41 wide and sits at y -3. It carries a solid box of its
        // full width and 2 high, tagged ground, so tiles meet edge to edge.
        maker.grounds = Tiles("Ground", "ground", x0, 170.87f / 7, -3, g => Box(g, 170.87f / 7, 2).gameObject.tag = "ground");
        // Each of the three hill tiles, 580 wide, gets its own gas station child 20 to its left
        // and 1 below. The station is tagged gas and has a 6 by 6 trigger and an inactive light.
        maker.mids = Tiles("Mid", "hills", x0, 580, 0, g =>
        {
            GameObject gas = Thing("GasStation", "gas station", g, -20, -1, "gas");
            Box(gas, 6, 6, true);
            gas.AddComponent<GasStationAnimator>().lightup = Thing("GasLight", "gas light", gas, active: false);
        });
        maker.backs = Tiles("Back", "sky", x0, 898, 0, g => { });

        ObstacleSpawner spawner = Make("Spawner").AddComponent<ObstacleSpawner>();
        // Each obstacle uses its lower-case name as art, is tagged obstacle, and has a solid
        // collider sized 1 by 1.6.
        spawner.obstacles = new[] { "Cone", "Tire", "Rock" }.Select(n =>
        {
            GameObject o = Thing(n, n.ToLower(), tag: "obstacle");
            o.AddComponent<PolygonCollider2D>().size = new Vector2(1, 1.6f);
            // Where a clear begins: from the obstacle's near side on past its far side, up from the road.
            Box(Make("Clear", o, -0.5f, 3.2f, "clear"), 2, 8, true);
            // MakePrefab takes the obstacle out of the scene, so it is neither live nor shown
            // until Instantiate copies it.
            return Engine.MakePrefab(o);
        }).ToArray();
        // The power-up is a parent holding a star, tagged powerup with a small trigger, and a glow
        // whose mover points at the star. Copying the prefab points the copy's mover at the copy's
        // star.
        GameObject up = Make("PowerUp");
        GameObject star = Thing("Star", "star", up, tag: "powerup");
        Box(star, 0.6f, 0.6f, true);
        ObjectMover glow = Thing("Glow", "glow", up).AddComponent<ObjectMover>();
        glow.ispowerup = true;
        glow.powerup = star;
        spawner.powerup = Engine.MakePrefab(up);

        MainSceneManager msm = Make("MainSceneManager").AddComponent<MainSceneManager>();
        msm.counter = Label("Counter", "0");
        msm.powerupcounter = Label("PowerUps", "0");
        msm.tokencounter = Label("Tokens", "0");
        msm.instructions = Label("Instructions", "").gameObject;
        // The lose screen starts inactive, and its five labels start empty.
        msm.losescreen = Make("LoseScreen", active: false);
        msm.finalcount = Label("FinalCount", "", msm.losescreen);
        msm.charcount = Label("CharCount", "", msm.losescreen);
        msm.bestcount = Label("BestCount", "", msm.losescreen);
        msm.entertext = Label("EnterText", "", msm.losescreen);
        msm.esctext = Label("EscText", "", msm.losescreen);
        // The +1 label starts inactive and carries a mover aimed at its snack token child.
        msm.plusone = Label("PlusOne", "+1", active: false).gameObject;
        msm.plusone.AddComponent<ObjectMover>().powerup = Picture("PlusToken", "snack token", msm.plusone).gameObject;
        // The kid's sprites are neutral, lost and happy, in that order.
        Picture("Kid", "kid neutral").gameObject.AddComponent<kidController>().sprites = Art("kid neutral", "kid lost", "kid happy");
        RadioDisplay();
    }

    /// <summary>Three tiles side by side, the newest (leftmost) first, as GroundMaker keeps them.</summary>
    static GameObject[] Tiles(string name, string art, float x0, float width, float y, Action<GameObject> fill) =>
        Enumerable.Range(0, 3).Select(i =>
        {
            // The three tiles go one width left of x0, at x0, and one width right. With x0 at 0
            // and ground tiles, that is -24.41, 0 and 24.41.
            GameObject g = Thing(name, art, null, x0 + (i - 1) * width, y);
            // The fill runs after the tile is placed, so the children it adds are positioned
            // relative to the tile.
            fill(g);
            return g;
        }).ToArray();

    static void GasStation()
    {
        GameObject text = Label("SnackText", "Mouseover sparkles to pick a snack.").gameObject;
        GameObject bubble = Picture("SpeechBubble", "speech bubble", null, false).gameObject;
        // Five sparkles, each named after its item and costing the tokens listed. Restroom and
        // Attendant cost nothing and are flagged by name below.
        foreach (var (name, cost) in new[] { ("chips", 1), ("gummy worms", 2), ("slushie", 3), ("Restroom", 0), ("Attendant", 0) })
        {
            GameObject sparkles = Picture(name, "sparkle 1").gameObject;
            sparkles.AddComponent<IconAnimator>().sprites = Art("sparkle 1", "sparkle 2", "sparkle 3");
            // Sparkles answer hover and leave only. Click has no message, so a click command just
            // runs a frame.
            SnackSelectionScript s = Wire<SnackSelectionScript>(sparkles, "ShowSnack", "HideSnack", null);
            s.bathroom = name == "Restroom";
            s.attendant = name == "Attendant";
            s.snackname = name;
            s.cost = cost;
            s.snacktext = text;
            s.speechbubble = bubble;
            // Each item's picture is a separate inactive object named after the item, with picture
            // added.
            s.snacksprite = Picture(name + " picture", name, null, false).gameObject;
        }
        Label("TokenCount", "0").gameObject.AddComponent<TokenCounter>();
    }
}
