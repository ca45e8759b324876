/*
 * Drives the game through text commands sent to the host, then checks UI text, button state,
 * object visibility, player fields and saved prefs. Start writes the chosen prefs into a fresh
 * temp file and starts the host on that file. Run sends commands in order and returns what they
 * printed. Find and its wrappers look up scene objects by name. Single and Double open the play
 * panel and start a one- or two-player round. Every test begins with Start, Single or Double, and
 * the assembly attribute keeps tests from running at once, because host, engine and prefs are
 * static and shared.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job of shared/jobs.md, played through the example's scenes and commands.</summary>
public class JobTests
{
    /// <summary>Starts the game on fresh prefs that hold only the given values.</summary>
    internal static string Start(params (string key, object value)[] prefs)
    {
        // GetTempFileName creates a new empty file, so no prefs carry over from an earlier test.
        string file = Path.GetTempFileName();
        // Loading comes before the sets so the values go into this file's store.
        PlayerPrefs.Load(file);
        foreach ((string key, object value) in prefs)
            if (value is int i) PlayerPrefs.SetInt(key, i); else PlayerPrefs.SetFloat(key, (float)value);
        // Saving first means the file already holds the values when the host is started on it.
        PlayerPrefs.Save();
        Host.Start(file);
        // The path is returned so a test can read what was saved, as the quit test does.
        return file;
    }

    /// <summary>
    /// Sends each command to the host and returns all console output those commands produced.
    /// </summary>
    internal static string Run(params string[] commands)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        // The finally block restores the real console even if a command throws, so later tests do
        // not write into a dropped buffer.
        try { foreach (string command in commands) Host.Command(command); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>
    /// Returns null when no object has the name, and tests use that to check an effect is gone.
    /// Text, On and Shown would throw on a missing name.
    /// </summary>
    internal static GameObject Find(string name) => Engine.All(false).FirstOrDefault(g => g.name == name);
    internal static string Text(string name) => Find(name).GetComponent<Text>().text;
    internal static bool On(string name) => Find(name).GetComponent<Button>().interactable;
    /// <summary>
    /// Uses activeInHierarchy, so a child of a hidden panel counts as hidden.
    /// </summary>
    internal static bool Shown(string name) => Find(name).activeInHierarchy;
    internal static PLcontrol Player(string tag = "Player") => GameObject.FindGameObjectWithTag(tag).GetComponent<PLcontrol>();
    /// <summary>
    /// Start_singl loads build index 1 and Start_double loads index 2, as the play test shows. One
    /// frame is then advanced before the test's own commands.
    /// </summary>
    internal static void Single(params (string, object)[] prefs) { Start(prefs); Run("click view_play", "click Start_singl", "frames 1"); }
    internal static void Double() { Start(); Run("click view_play", "click Start_double", "frames 1"); }

    [Fact]
    public void Menu_opens_with_the_saved_record_coins_counts_light_and_paint()
    {
        // Ints and floats are stored with the types Start picks. The "1/2" shield text shows a cap
        // of 2 at a record of 2500.
        Start(("rec_dict", 2500f), ("all_coins", 300), ("shield_count", 1), ("cur_light", 3), ("cur_main", 4));
        Assert.Equal("Record: 2500 m", Text("txt_rec_"));
        Assert.Equal("300 coins", Text("txt_coins_all"));
        Assert.Equal("1/2", Text("txt_shield"));
        Assert.True(Shown("light_3"));
        Assert.Equal("paint_4", Find("ball").GetComponent<Renderer>().material.name);
    }

    [Fact]
    public void Panels_switch()
    {
        Start();
        Run("click view_play");
        // The play panel replaces the main panel rather than sitting on top of it.
        Assert.True(Shown("pnl_play") && !Shown("pnl_main"));
        Run("click view_mainMenu", "click view_shop");
        Assert.True(Shown("pnl_shops") && Shown("der_light_1") && Shown("showroom") && !Shown("der_light_0"));
        Run("click view_mainMenu", "click view_imput");
        Assert.True(Shown("pnl_input") && !Shown("pnl_main"));
        Run("click view_mainMenu");
        Assert.True(Shown("pnl_main") && !Shown("showroom"));
    }

    [Fact]
    public void Paint_shop_previews_reverts_and_buys()
    {
        Start(("all_coins", 1000));
        Run("click view_shop");
        // At the first paint there is nothing before it, so the previous button starts off.
        Assert.False(On("prev_mat_"));
        Run("click next_mat_", "click next_mat_");
        Assert.Equal("paint_2", Find("ball").GetComponent<Renderer>().material.name);
        // Clouse_paint drops the paint_2 preview. One next then previews paint 1, and buying it
        // costs 100 (1000 to 900) and saves cur_main 1.
        Run("click Clouse_paint", "click next_mat_", "click buy_mat");
        Assert.Equal("paint_1", Find("ball").GetComponent<Renderer>().material.name);
        Assert.Equal(1, PlayerPrefs.GetInt("cur_main"));
        Assert.Equal("900 coins", Text("txt_coins_all"));
        // From paint 1, eight nexts reach paint 9. One more click prints that the button is off
        // instead of acting.
        for (int i = 0; i < 8; i++) Run("click next_mat_");
        Assert.Contains("next_mat_ is off", Run("click next_mat_"));
    }

    [Fact]
    public void Light_shop_previews_reverts_and_buys()
    {
        Start(("all_coins", 1000));
        Run("click view_shop", "click next_light_", "click next_light_");
        Assert.True(Shown("light_2") && !Shown("light_0"));
        // Buying light 2 costs 150 (1000 to 850). The next click after the buy previews light 3.
        Run("click buy_light", "click next_light_");
        Assert.Equal("850 coins", Text("txt_coins_all"));
        Assert.Equal(2, PlayerPrefs.GetInt("cur_light"));
        Assert.True(Shown("light_3") && !Shown("light_2"));
        // Closing reverts the preview to the bought light 2, and a later buy leaves cur_light at
        // 2.
        Run("click Clouse_light");
        Assert.True(Shown("light_2") && !Shown("light_3"));
        Run("click buy_light");
        Assert.Equal(2, PlayerPrefs.GetInt("cur_light"));
    }

    [Fact]
    public void Power_up_shop_buys_and_saves_counts()
    {
        Start(("all_coins", 600));
        // A magnet costs 500 (600 to 100) and is capped at 1 with no record. The 100 left is too
        // little for a shield.
        Run("click view_shop", "click buy_magnit");
        Assert.Equal("100 coins", Text("txt_coins_all"));
        Assert.Equal("1/1", Text("txt_magnit"));
        Assert.Equal(1, PlayerPrefs.GetInt("magneto_count"));
        Assert.False(On("buy_shield"));
    }

    [Fact]
    public void Play_loads_the_single_and_the_double_round()
    {
        Start();
        Run("click view_play", "click Start_singl");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Start();
        Run("click view_play", "click Start_double");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void Quit_saves_the_prefs_and_ends()
    {
        string file = Start(("all_coins", 300));
        Run("click view_shop", "click buy_shield", "click view_mainMenu", "click quit");
        Assert.True(Application.quitting);
        // Saved prefs are written as key, type and value separated by tabs.
        Assert.Contains("shield_count\tint\t1", File.ReadAllText(file));
    }

    [Fact]
    public void Round_starts_with_the_saved_coins_counts_light_and_paint()
    {
        Single(("rec_dict", 2500f), ("all_coins", 40), ("x2_count", 2), ("cur_light", 5), ("cur_main", 6));
        // The round coin text has a leading space and puts the count before the word.
        Assert.Equal(" 40 Coins", Text("txt_current_coins"));
        Assert.Equal("2/2", Text("txt_x2"));
        Assert.True(Player().obj_light[5].activeSelf);
        Assert.Equal("paint_6", Player().obj_main.GetComponent<Renderer>().material.name);
    }

    [Fact]
    public void Player_rolls_and_steers_and_the_camera_follows()
    {
        Single();
        // Holding d steers right while the ball rolls forward.
        Run("hold d 10", "frames 40");
        Vector3 p = Player().transform.position;
        Assert.True(p.z > 9 && p.x > 0);
        // The distance text is the straight-line distance from the start point (0, 0.5, 0),
        // truncated to a whole number.
        Assert.Equal("Distance: " + (int)Vector3.Distance(new Vector3(0, 0.5f, 0), p), Text("txt_distance"));
        Vector3 camera = Find("camera").transform.position;
        // The camera keeps an exact offset of 8 up and 6 back from the ball.
        Assert.Equal((p.x, p.y + 8, p.z - 6), (camera.x, camera.y, camera.z));
    }

    [Fact]
    public void Pause_toggles_by_key_and_button()
    {
        Single();
        // Pausing sets timeScale to 0 and pauses audio. Resume undoes both.
        Run("tap p");
        Assert.True(Shown("pnl_paused") && AudioListener.pause);
        Assert.Equal(0, Time.timeScale);
        Run("click Resume");
        Assert.True(!Shown("pnl_paused") && !AudioListener.pause);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Coin_adds_to_the_running_total_with_effect_and_sound()
    {
        Single(("all_coins", 7));
        // A coin raises the round text and the saved all_coins together: 7 becomes 8.
        string output = Run("spawn Coin 0 3", "frames 30");
        Assert.Equal(" 8 Coins", Text("txt_current_coins"));
        Assert.Equal(8, PlayerPrefs.GetInt("all_coins"));
        Assert.Contains("sound ac_coins", output);
        Assert.NotNull(Find("decal_coins(Clone)"));
    }

    [Fact]
    public void Pickups_raise_counts_up_to_the_cap_and_stay_at_it()
    {
        Single();
        // With no record each cap is 1, so the second shield finds the count full. Exactly one
        // Shield-tagged object then remains in the scene.
        Run("spawn Shield 0 3", "spawn Shield 0 6", "spawn Magnito 0 9", "spawn x2 0 12", "frames 80");
        Assert.Equal(("1/1", "1/1", "1/1"), (Text("txt_shield"), Text("txt_magnet"), Text("txt_x2")));
        Assert.Single(Engine.All(true), g => g.tag == "Shield");
    }

    [Fact]
    public void Shield_drains_destroys_a_wall_but_not_a_dead_zone()
    {
        Single(("shield_count", 1));
        // Using a shield takes it from the saved count at once and starts its bar draining below
        // 1.
        Run("tap w");
        Assert.Equal(0, PlayerPrefs.GetInt("shield_count"));
        Assert.True(Find("line_shield").GetComponent<Image>().fillAmount < 1);
        Run("spawn Wall 0 5", "frames 40");
        Assert.DoesNotContain(Engine.All(false), g => g.tag == "Wall");
        // A wall met under the shield is removed without slowing the ball from 25 or killing it.
        Assert.Equal(25, Player().GetComponent<Rigidbody>().velocity.z);
        Assert.Equal(0, Player().dead_);
        // A dead zone still kills even while the shield stays active.
        Run("spawn Dead 0 30", "frames 30");
        Assert.Equal(1, Player().dead_);
        Assert.Equal(1, Player().shield_active);
    }

    [Fact]
    public void Shield_runs_out_after_about_ten_seconds()
    {
        Single(("shield_count", 1));
        // The shield is still on 480 frames after the tap and off by frame 500.
        Run("tap w", "frames 480");
        Assert.Equal(1, Player().shield_active);
        Run("frames 20");
        Assert.Equal(0, Player().shield_active);
    }

    [Fact]
    public void Magnet_grows_the_pickup_sphere_until_its_bar_runs_out()
    {
        Single(("magneto_count", 1));
        Run("tap e");
        // The magnet widens the pickup trigger to 6, wide enough to collect a coin 3 lanes to the
        // side, and it returns to 0.6 once the bar runs out.
        Assert.Equal(6, Player().trig_player.radius);
        Run("spawn Coin 3 6", "frames 10");
        Assert.Equal(" 1 Coins", Text("txt_current_coins"));
        Run("frames 500");
        Assert.Equal(0.6f, Player().trig_player.radius);
    }

    [Fact]
    public void X2_doubles_coins_until_its_bar_runs_out()
    {
        Single(("x2_count", 1));
        // Under x2 one coin adds 2. After the bar runs out, a coin far ahead adds only 1, so 2
        // becomes 3.
        Run("tap q", "spawn Coin 0 3", "frames 20");
        Assert.Equal(" 2 Coins", Text("txt_current_coins"));
        Run("frames 500", "spawn Coin 0 110", "frames 40");
        Assert.Equal(" 3 Coins", Text("txt_current_coins"));
    }

    [Fact]
    public void Clock_counts_and_level_shows_halved_at_game_over()
    {
        Single();
        // One clock gives clock_count 1. Three level pickups show as "Level: 1" at game over.
        Run("spawn Clock 0 2", "spawn Level 0 4", "spawn Level 0 6", "spawn Level 0 8", "spawn Dead 0 10", "frames 200");
        Assert.Equal(1, Player().clock_count);
        Assert.Equal("Level: 1", Text("txt_level_over"));
    }

    [Fact]
    public void Crash_slows_time_to_a_stop_and_shows_game_over()
    {
        Single(("all_coins", 5));
        // Sixty frames after the wall, time is slowing but the panel is not yet shown. After 100
        // more frames time has stopped and the panel is up.
        Run("spawn Wall 0 10", "frames 60");
        Assert.True(Time.timeScale < 1 && !Shown("pnl_gameOver"));
        Run("frames 100");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("pnl_gameOver"));
        // With no saved record, the 13 m reached counts as a new record and is saved.
        Assert.Equal("New record: 13 m", Text("txt_record_over"));
        Assert.Equal(13, (int)PlayerPrefs.GetFloat("rec_dict"));
        Assert.Equal("Coins: 5", Text("txt_all_coins"));
        Assert.True(Find("music_0").GetComponent<AudioSource>().mute);
    }

    [Fact]
    public void Restart_and_main_menu_save_counts_and_load()
    {
        Single();
        // A magnet picked up mid-round stays in the saved count after a restart, and the player
        // starts again near z 0.
        Run("spawn Magnito 0 3", "frames 30", "tap p", "click call_restart");
        Assert.Equal(1, PlayerPrefs.GetInt("magneto_count"));
        Assert.Equal("1/1", Text("txt_magnet"));
        Assert.True(Player().transform.position.z < 1);
        Run("tap p", "click call_mainMenu");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void R_reloads_the_round()
    {
        Single();
        // R reloads the same round index and resets the player's position.
        Run("frames 50", "tap r");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Player().transform.position.z < 1);
    }

    [Fact]
    public void Two_players_steer_and_collect_apart()
    {
        Double();
        // Coins at x -2 go to player 1 and coins at x 2 go to player 2, each with its own text
        // format.
        Run("spawn Coin -2 3", "spawn Coin 2 3", "spawn Coin 2 5", "spawn Shield -2 7", "spawn x2 2 7", "frames 40");
        Assert.Equal(("Coins: 1", " 2 Coins"), (Text("txt_current_coins1"), Text("txt_current_coins2")));
        // W works the first player's shield and keypad1 works the second player's x2.
        Run("tap w", "tap keypad1");
        Assert.Equal((1, 1), (Player().shield_active, Player("Player2").x2_active));
        Run("hold a 10");
        Assert.True(Player().transform.position.x < -2);
        // Player 2 stays exactly at x 2 while a steers only player 1.
        Assert.Equal(2, Player("Player2").transform.position.x);
        Run("hold right 10");
        Assert.True(Player("Player2").transform.position.x > 2);
    }

    [Theory]
    [InlineData(-2, "Player 2 wins!")]
    [InlineData(2, "Player 1 wins!")]
    public void First_crash_ends_the_two_player_round(int lane, string winner)
    {
        Double();
        // A wall in lane -2 hits player 1, so player 2 wins. Lane 2 gives the opposite result.
        Run("spawn Wall " + lane + " 8", "frames 300");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("pnl_gameOver2"));
        Assert.Equal(winner, Text("who_wins"));
    }

    [Fact]
    public void Effects_play_then_go_and_a_group_restarts_its_children_together()
    {
        Single(("shield_count", 1));
        // The coin effect starts first. Frames are then stepped one by one until the wall effect
        // appears, so the next check sees its very first frame.
        Run("spawn Coin 0 3", "tap w", "spawn Wall 0 8");
        while (Find("decal_wall(Clone)") == null) Run("frames 1");
        ParticleSystem[] systems = Find("decal_wall(Clone)").GetComponentsInChildren<ParticleSystem>();
        // On the frame the group appears its particle systems do not emit. All of them start on
        // the next frame together.
        Assert.All(systems, s => Assert.False(s.enableEmission));
        Run("frames 1");
        Assert.All(systems, s => Assert.True(s.enableEmission));
        Assert.NotNull(Find("decal_coins(Clone)"));
        Run("frames 100");
        // After 100 frames both effect objects have removed themselves.
        Assert.Null(Find("decal_coins(Clone)"));
        Assert.Null(Find("decal_wall(Clone)"));
    }

    [Fact]
    public void Only_deactivate_keeps_the_effect_object()
    {
        Single();
        // With OnlyDeactivate set, the effect object is kept but made inactive instead of
        // destroyed.
        Player().decal_coins.GetComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
        Run("spawn Coin 0 3", "frames 120");
        Assert.False(Find("decal_coins(Clone)").activeSelf);
    }

    [Fact]
    public void Auto_rotate_turns_by_degrees_per_second()
    {
        Single();
        // The coin is placed far ahead so it is not collected. Its yaw is compared to 90 rounded
        // to one decimal place.
        Run("spawn Coin 0 100", "frames 50");
        Assert.Equal(90, Find("Coin").transform.eulerAngles.y, 1);
    }

    [Fact]
    public void Brake_zones_are_drawn_as_translucent_red_cubes()
    {
        Single();
        string output = Run("gizmos");
        // Each brake zone prints as a cube 8 by 2 by 10 in red at a quarter alpha. Zones sit at z
        // 100 and z 200.
        Assert.Contains("gizmo cube at (0.0, 0.5, 100.0) size (8.0, 2.0, 10.0) RGBA(1, 0, 0, 0.25)", output);
        Assert.Contains("gizmo cube at (0.0, 0.5, 200.0)", output);
    }
}
