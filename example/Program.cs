// The host's part, which the Unity editor and player do for the game: it registers the build list,
// builds each scene's objects with the links the editor would set (art is named placeholders, no
// level design), runs the frames and reads the typed commands of README.md.
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Start sets up a session; every later step goes through Command, which turns a typed line into
/// held keys, frames, a button call, a spawned object or printed output.
/// </summary>
public static class Host
{
    public static void Main()
    {
        // RUNNER_PREFS chooses the prefs file; a file that does not exist leaves the prefs empty.
        Start(Environment.GetEnvironmentVariable("RUNNER_PREFS") ?? "prefs.txt");
        string line;
        while (!Application.quitting && (line = Console.ReadLine()) != null) Command(line);
        // Prefs reach the file only here, after the loop, so a run that is killed keeps none of
        // its changes.
        PlayerPrefs.Save();
    }

    /// <summary>Reads the prefs, loads scene 0 and runs its first frame, as the player does.</summary>
    public static void Start(string prefsFile)
    {
        PlayerPrefs.Load(prefsFile);
        Time.timeScale = 1;
        Application.quitting = false;
        // A scene's build index is its place in this list, and its builder creates the objects the
        // editor would have saved for it.
        SceneManager.scenes = new List<(string, Action)> { ("menu", BuildMenu), ("single", () => BuildRound(false)), ("double", () => BuildRound(true)) };
        SceneManager.LoadScene(0);
        // EndFrame carries out the load asked for above, so the menu's objects exist before the
        // first Frame runs their Start and Update.
        Engine.EndFrame();
        Engine.Frame();
    }

    public static void Command(string line)
    {
        // Removing empty entries makes a blank line an empty array, so FirstOrDefault gives null
        // and the line is ignored; a missing or non-numeric argument throws from the index or the
        // parse.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w.FirstOrDefault())
        {
            case null: break;
            case "frames": Frames(int.Parse(w[1])); break;
            // The key is held for one frame, then one more frame runs with it released, so scripts
            // see both its down and its up.
            case "tap": Hold(w[1], 1); Engine.Frame(); break;
            case "hold": Hold(w[1], int.Parse(w[2])); break;
            case "click": Click(w[1]); break;
            case "spawn": Spawn(w[1], float.Parse(w[2], CultureInfo.InvariantCulture), float.Parse(w[3], CultureInfo.InvariantCulture)); break;
            case "show": Show(); break;
            case "gizmos": Engine.Send("OnDrawGizmos"); break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("commands: frames N, tap KEY, hold KEY N, click NAME, spawn TAG X Z, show, gizmos, quit"); break;
        }
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Frame();
    }

    static void Hold(string key, int frames)
    {
        // The first frame's Input.Next reports the key as just pressed; with 0 frames it is added
        // and removed with no frame between, so no script sees it.
        Input.held.Add(key);
        Frames(frames);
        Input.held.Remove(key);
    }

    static void Click(string name)
    {
        // All(false) finds switched-off buttons too; ordering by !activeInHierarchy puts active
        // ones first, so an active button beats a hidden one of the same name, and a name found
        // only hidden reports "is hidden" rather than "no button".
        GameObject g = Engine.All(false).Where(o => o.name == name && o.GetComponent<Button>() != null).OrderBy(o => !o.activeInHierarchy).FirstOrDefault();
        if (g == null) Console.WriteLine("no button " + name);
        else if (!g.activeInHierarchy) Console.WriteLine(name + " is hidden");
        else if (!g.GetComponent<Button>().interactable) Console.WriteLine(name + " is off");
        else
        {
            // The frame after the handler lets a scene load or SetActive that it asked for take
            // effect before the next command.
            g.GetComponent<Button>().onClick();
            Engine.Frame();
        }
    }

    /// <summary>A pickup or obstacle at the player's height; a Wall is a box across one lane.</summary>
    static void Spawn(string tag, float x, float z)
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        // Without a live Player the object goes at height 0.5, the height balls are built at.
        GameObject g = Make(tag, null, x, player == null ? 0.5f : player.transform.position.y, z);
        g.tag = tag;
        // Walls and Dead get a box 2 wide in x and 0.5 deep in z; every other tag gets a sphere of
        // radius 0.5.
        if (tag == "Wall" || tag == "Dead") g.AddComponent<BoxCollider>().size = new Vector3(2, 2, 0.5f);
        else g.AddComponent<SphereCollider>();
        if (tag == "Coin") g.AddComponent<CFX_AutoRotate>().rotation = new Vector3(0, 90, 0);
    }

    /// <summary>The scene, the time scale, then each active object with what it shows.</summary>
    static void Show()
    {
        Scene s = SceneManager.GetActiveScene();
        Console.WriteLine("scene " + s.buildIndex + " " + s.name + ", time scale " + Time.timeScale.ToString("0.###", CultureInfo.InvariantCulture));
        foreach (GameObject g in Engine.roots.ToList()) Show(g, "");
    }

    static void Show(GameObject g, string indent)
    {
        // A switched-off object is skipped along with everything below it, so the listing shows
        // only what is active in the hierarchy.
        if (!g.activeSelf) return;
        string line = indent + g.name + " " + g.transform.position;
        // Each component adds its own part, and any other kind adds nothing; an off button at the
        // origin prints as its name, then (0.0, 0.0, 0.0) [off].
        foreach (Component c in g.GetComponents<Component>())
            line += c switch
            {
                Text t => " \"" + t.text + "\"",
                Button b => b.interactable ? " [on]" : " [off]",
                Image i => " fill " + i.fillAmount.ToString("0.00", CultureInfo.InvariantCulture),
                Renderer r => " wears " + r.material?.name,
                AudioSource a => a.mute ? " muted" : "",
                _ => "",
            };
        Console.WriteLine(line);
        for (int i = 0; i < g.transform.childCount; i++) Show(g.transform.GetChild(i).gameObject, indent + "  ");
    }

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool on = true)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.parent = parent.transform;
        g.transform.localPosition = new Vector3(x, y, z);
        g.SetActive(on);
        return g;
    }

    static T Add<T>(string name, GameObject parent) where T : Component, new() => Make(name, parent).AddComponent<T>();

    /// <summary>A button that calls the target's method of that name, as the scene wires it.</summary>
    static Button Btn(string name, GameObject panel, object target, string method = null)
    {
        Button b = Add<Button>(name, panel);
        // The method is looked up once, as a public instance method of the target's runtime type,
        // by the button's name unless method is given; when none matches, m is null and the error
        // comes only on click.
        MethodInfo m = target.GetType().GetMethod(method ?? name);
        // DoNotWrapExceptions lets an exception from the handler come out as itself rather than
        // inside a TargetInvocationException.
        b.onClick = () => m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        return b;
    }

    /// <summary>An object kept out of the scene, for the scripts to Instantiate.</summary>
    static GameObject Prefab(string name, GameObject parent = null)
    {
        GameObject g = Make(name, parent);
        // Off the roots, it is outside All and Live, so it gets no Start, Update, physics or show
        // line, yet Instantiate can still copy it into the scene.
        if (parent == null) Engine.roots.Remove(g);
        return g;
    }

    static GameObject Effect(string name, GameObject parent = null)
    {
        GameObject g = Prefab(name, parent);
        g.AddComponent<ParticleSystem>();
        g.AddComponent<CFX_AutoDestructShuriken>();
        return g;
    }

    static Material[] Paints() => Enumerable.Range(0, 10).Select(i => new Material { name = "paint_" + i }).ToArray();
    static GameObject[] Lights(GameObject parent) => Enumerable.Range(0, 10).Select(i => Make("light_" + i, parent, on: false)).ToArray();

    static void BuildMenu()
    {
        // Menu's Start runs in the first frame after the load, by which time every field set below
        // is in place.
        Menu m = Make("Menu").AddComponent<Menu>();
        GameObject ui = Make("canvas");
        m.txt_rec_ = Add<Text>("txt_rec_", ui);
        m.txt_coins_all = Add<Text>("txt_coins_all", ui);
        m.txt_magnit = Add<Text>("txt_magnit", ui);
        m.txt_shield = Add<Text>("txt_shield", ui);
        m.txt_x2 = Add<Text>("txt_x2", ui);
        GameObject shop = m.pnl_shops = Make("pnl_shops", ui);
        m.pnl_main = Make("pnl_main", ui);
        m.pnl_play = Make("pnl_play", ui);
        m.pnl_input = Make("pnl_input", ui);
        // A button's name doubles as the Menu method it calls, so these names must match Menu's
        // public methods letter for letter.
        foreach (string n in new[] { "view_play", "view_shop", "view_imput", "quit" }) Btn(n, m.pnl_main, m);
        Btn("Start_singl", m.pnl_play, m);
        Btn("Start_double", m.pnl_play, m);
        // Three panels each get a view_mainMenu button; Click takes an active one, so the panel
        // that is showing decides which one is pressed.
        foreach (GameObject panel in new[] { m.pnl_play, shop, m.pnl_input }) Btn("view_mainMenu", panel, m);
        m.prev_mat = Btn("prev_mat_", shop, m);
        m.next_mat = Btn("next_mat_", shop, m);
        Btn("Clouse_paint", shop, m);
        m.but_b_mat = Btn("buy_mat", shop, m);
        m.txt_count_buy_mat = Add<Text>("txt_count_buy_mat", shop);
        m.prev_light = Btn("prev_light_", shop, m);
        m.next_light = Btn("next_light_", shop, m);
        Btn("Clouse_light", shop, m);
        m.but_b_light = Btn("buy_light", shop, m);
        m.txt_count_buy_light = Add<Text>("txt_count_buy_light", shop);
        m.but_magnit = Btn("buy_magnit", shop, m);
        m.but_shield = Btn("buy_shield", shop, m);
        m.but_x2 = Btn("buy_x2", shop, m);
        Btn("view_info", shop, m);
        Btn("Hide_all_light", shop, m);
        m.menuLightBack = Make("menuLightBack");
        m.der_light = new[] { Make("der_light_0"), Make("der_light_1") };
        m.o_light = Lights(Make("lights"));
        m.mat = Paints();
        m.o_main = Make("ball");
        m.o_main.AddComponent<Renderer>();
        m.mesh = Make("showroom");
    }

    static void BuildRound(bool two)
    {
        ManagerGAme mg = Make("ManagerGAme", null, 0, 0.5f, 0).AddComponent<ManagerGAme>();
        mg.two_pl = two;
        GameObject hud = Make("hud");
        mg.txt_distance = Add<Text>("txt_distance", hud);
        if (two)
        {
            mg.txt_current_coins1 = Add<Text>("txt_current_coins1", hud);
            mg.txt_distance2 = Add<Text>("txt_distance2", hud);
            mg.txt_current_coins2 = Add<Text>("txt_current_coins2", hud);
        }
        else mg.txt_current_coins = Add<Text>("txt_current_coins", hud);
        GameObject paused = Make("pnl_paused", hud, on: false), over = mg.pnl_gameOver = Make("pnl_gameOver", hud), over2 = mg.pnl_gameOver2 = Make("pnl_gameOver2", hud);
        mg.txt_dist_over = Add<Text>("txt_dist_over", over);
        mg.txt_record_over = Add<Text>("txt_record_over", over);
        mg.txt_all_coins = Add<Text>("txt_all_coins", over);
        mg.txt_level_over = Add<Text>("txt_level_over", over);
        mg.who_wins = Add<Text>("who_wins", over2);
        foreach (GameObject panel in new[] { paused, over, over2 })
        {
            Btn("call_restart", panel, mg);
            Btn("call_mainMenu", panel, mg);
        }
        mg.as_musik = new[] { Add<AudioSource>("music_0", null), Add<AudioSource>("music_1", null) };
        // Two players start at x -2 and 2, and one alone starts at 0; both share the HUD and the
        // pause panel, with their widgets told apart by the suffix n.
        PLcontrol p1 = Player("Player", two ? -2 : 0, "", mg, hud, paused);
        if (two)
        {
            PLcontrol p2 = Player("Player2", 2, "2", mg, hud, paused);
            p1.twoPlayers = p2.twoPlayers = p1.first_player = p2.second_player = true;
            p1.lvl_ = p2.lvl_ = 1;
            // Two-player rounds stop here, without a follow camera, a reset object or brake zones.
            return;
        }
        Make("camera").AddComponent<CAMfallow>().pl_ = p1.gameObject;
        Make("RCC_ResetScene").AddComponent<RCC_ResetScene>();
        RCC_AIBrakeZonesContainer zones = Make("brake_zones").AddComponent<RCC_AIBrakeZonesContainer>();
        for (int i = 0; i < 2; i++)
        {
            // Zones sit at ball height at z 100 and 200; if the ball keeps its starting 10 units a
            // second, that is 10 and 20 seconds, or 500 and 1000 frames at time scale 1.
            GameObject zone = Make("brake_zone_" + i, zones.gameObject, 0, 0.5f, 100 + 100 * i);
            BoxCollider box = zone.AddComponent<BoxCollider>();
            box.size = new Vector3(8, 2, 10);
            box.isTrigger = true;
            zone.AddComponent<RCC_AIBrakeZone>().targetSpeed = 30 + 10 * i;
            zones.brakeZones.Add(zone.transform);
        }
    }

    /// <summary>A ball rolling forward down the track, with its HUD (names ending in n).</summary>
    static PLcontrol Player(string tag, float x, string n, ManagerGAme mg, GameObject hud, GameObject paused)
    {
        GameObject g = Make(tag, null, x, 0.5f, 0);
        g.tag = tag;
        g.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
        g.AddComponent<SphereCollider>();
        PLcontrol p = g.AddComponent<PLcontrol>();
        // The ball has two spheres of the same size: the first, solid, is what
        // GetComponent<SphereCollider> returns; this one is a trigger, so an object reaching the
        // ball causes both OnCollisionEnter and OnTriggerEnter on the player in the same step.
        p.trig_player = g.AddComponent<SphereCollider>();
        p.trig_player.isTrigger = true;
        p.speed_ = 10;
        p.straff_ = 0.1f;
        p.MG_ = mg;
        p.obj_main = Make("ball", g);
        p.obj_main.AddComponent<Renderer>();
        p.mat = Paints();
        p.obj_light = Lights(g);
        p.as_item = g.AddComponent<AudioSource>();
        // Every public AudioClip field gets a clip named after the field, so a played sound prints
        // that field's name.
        foreach (FieldInfo clip in typeof(PLcontrol).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            clip.SetValue(p, new AudioClip { name = clip.Name });
        p.decal_coins = Effect("decal_coins");
        p.decal_shild = Effect("decal_shild");
        p.decal_magnet = Effect("decal_magnet");
        p.decal_x2 = Effect("decal_x2");
        p.decal_wall = Prefab("decal_wall");
        p.decal_wall.AddComponent<CFX_ShurikenThreadFix>();
        p.decal_wall.AddComponent<CFX_AutodestructWhenNoChildren>();
        Effect("sparks", p.decal_wall);
        Effect("debris", p.decal_wall);
        p.txt_shield = Add<Text>("txt_shield" + n, hud);
        // The widget names carry the suffix but the method names do not, so in two-player rounds
        // go_shield2 calls go_shield on the second player.
        p.but_shild = Btn("go_shield" + n, hud, p, "go_shield");
        p.line_shield = Add<Image>("line_shield" + n, hud);
        p.shield_ico = Make("shield_ico" + n, hud, on: false);
        p.txt_magnet = Add<Text>("txt_magnet" + n, hud);
        p.but_amgnet = Btn("go_magnet" + n, hud, p, "go_magnet");
        p.line_magneto = Add<Image>("line_magneto" + n, hud);
        p.magneto_ico = Make("magneto_ico" + n, hud, on: false);
        p.txt_x2 = Add<Text>("txt_x2" + n, hud);
        p.but_x2 = Btn("go_x2" + n, hud, p, "go_x2");
        p.line_x2 = Add<Image>("line_x2" + n, hud);
        p.x2_ico = Make("x2_ico" + n, hud, on: false);
        p.pnl_paused = paused;
        // Each player adds its own Resume button to the shared pause panel: Resume alone and, with
        // two players, Resume2 as well.
        Btn("Resume" + n, paused, p, "Resume");
        return p;
    }
}
