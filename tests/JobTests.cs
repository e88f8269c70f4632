/*
 * Plays the game through its scenes and checks each job by its visible result. Each test loads a
 * scene with Play.Load and then acts on it. It acts by dragging Play's left or right stick, by
 * Engine.Press, or by calling the game's controllers and button methods directly. It then advances
 * time with Engine.Run and reads object names, UI texts, image colours and sprite names, and
 * PlayerPrefs. Cloned objects are looked up by the "(Clone)" suffix that Instantiate gives them.
 * PlayerPrefs, Time.timeScale and the GooglePlayGameServices collections are static, so some tests
 * clear or set them before acting.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test for each job of the game, played through the example's scenes.</summary>
public class JobTests
{
    /// <summary>
    /// Dragging a stick along this aims or moves toward +y, where most targets below are spawned (x
    /// 0, y 3 to 8).
    /// </summary>
    static readonly Vector2 up = new Vector2(0, 1);
    /// <summary>
    /// The name is read again on each use, so it reflects a scene load that happened inside a
    /// button call or a run.
    /// </summary>
    static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void Intro_shows_the_logo_after_a_second_then_the_menu()
    {
        Play.Load("Intro");
        Assert.False(Play.Image("logo").enabled);
        Engine.Run(1f);
        Assert.True(Play.Image("logo").enabled);
        Assert.True(Play.Find("intro").GetComponent<AudioSource>().isPlaying);
        // At 1 + 1.9 = 2.9 s the intro is still active, and 0.1 s later, at 3 s, MainMenu is
        // expected, which pins the switch to between those two times.
        Engine.Run(1.9f);
        Assert.Equal("Intro", Scene);
        Engine.Run(0.1f);
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void Main_menu_buttons_switch_panels_and_quit()
    {
        Play.Load("MainMenu");
        // Set beforehand so that the reload can show it resets them: the coin timer to 0 and the
        // time scale to 1. The -1 default tells a stored 0 from a missing key.
        PlayerPrefs.SetFloat("timeSpwCoin", 50);
        Time.timeScale = 0;
        // Outside a frame the stub's LoadScene loads at once, and the following 0.05 s run gives
        // the menu's scripts frames in which to act.
        SceneManager.LoadScene("MainMenu");
        Engine.Run(0.05f);
        Assert.Equal(0, PlayerPrefs.GetFloat("timeSpwCoin", -1));
        Assert.Equal(1, Time.timeScale);
        var menu = Object.FindObjectOfType<MainMenuController>();
        // The button methods are called directly. Each check relies on Play.Find giving null for a
        // panel that is not shown.
        menu.play_button();
        Assert.NotNull(Play.Find("shipMenu"));
        Assert.Null(Play.Find("mainMenu"));
        menu.options_button();
        Assert.NotNull(Play.Find("audioPainel"));
        menu.video_button();
        Assert.NotNull(Play.Find("videoPainel"));
        Assert.Null(Play.Find("audioPainel"));
        menu.open_mainMenu();
        Assert.NotNull(Play.Find("mainMenu"));
        Assert.Null(Play.Find("optionMenu"));
        menu.quit_button();
        // In the Runtime stub, Application.Quit only sets Engine.quit, so this flag is what a quit
        // leaves behind.
        Assert.True(Engine.quit);
    }

    [Fact]
    public void Ship_button_loads_the_level_through_one_persistent_loader()
    {
        Play.Load("MainMenu");
        Object.FindObjectOfType<MainMenuController>().selectShip_button();
        // No run has happened yet, so the level was loaded during the button call itself.
        Assert.Equal("Level", Scene);
        Assert.Equal(1, Play.Count("LevelLoader"));
        Engine.Run(0.1f);
        GameManager.instance.mainmenu_button();
        Assert.Equal("MainMenu", Scene);
        // Still one LevelLoader after returning to the menu, so going back and forth must not
        // leave a second loader alive.
        Assert.Equal(1, Play.Count("LevelLoader"));
    }

    [Fact]
    public void Only_the_saved_ship_stays()
    {
        Play.Load("Level", ship: 1);
        Assert.Null(Play.Find("ship0"));
        Assert.Equal("ship1", Play.Ship.name);
    }

    [Fact]
    public void Left_stick_moves_and_turns_the_ship_and_the_camera_follows()
    {
        Play.Load("Level");
        Play.Left.Drag(new Vector2(1, 0));
        Engine.Run(1f);
        Play.Left.Release();
        Engine.Run(0.5f);
        Transform ship = Play.Ship.transform;
        Assert.InRange(ship.position.x, 7.8f, 8.2f);
        // up is (-sin a, cos a), so up.x of 1 means a world angle of -90 degrees and the nose
        // points along +x, the drag direction.
        Assert.Equal(1, ship.up.x, 3);
        // The camera at about 5 while the ship is near 8 means the camera is expected to trail the
        // ship, not sit on it.
        Assert.InRange(Play.Find("CameraController").transform.position.x, 4.5f, 5.5f);
    }

    [Fact]
    public void Right_stick_aims_and_fires_bullets_that_kill()
    {
        Play.Load("Level");
        GameObject enemy = Play.Spawn("enemy", 0, 5);
        Play.Right.Drag(up);
        Engine.Run(1f);
        Assert.Equal(1, Play.Find("shooterPoint").transform.up.y, 3);
        // A destroyed GameObject converts to false through Object's bool operator, even though the
        // reference is still held.
        Assert.False(enemy);
        Assert.Equal("40", Play.Text("score_txt"));
    }

    [Fact]
    public void A_weapon_pickup_switches_the_gun_spends_its_ammo_and_falls_back()
    {
        Play.Load("Level");
        Play.Spawn("powerup_machinegun", 2, 0);
        Engine.Run(1f);
        Assert.Equal("200/200", Play.Text("ammo_txt"));
        Assert.Equal("M", Play.Image("weaponIcon_img").sprite.name);
        Play.Right.Drag(up);
        Engine.Run(1f);
        // 200 - 185 = 15 rounds were spent in one second of firing.
        Assert.Equal("185/200", Play.Text("ammo_txt"));
        // The stick is still held. At 15 rounds a second, the 185 left last about 12.3 s, which is
        // inside this 13 s run. The gun is expected to fall back to B, and the sprite name shows
        // it, since stub sprites carry only a name.
        Engine.Run(13f);
        Assert.Equal("B", playerController.instance.weaponsID);
        Assert.Equal("B", Play.Image("weaponIcon_img").sprite.name);
    }

    [Fact]
    public void Laser_beam_hurts_the_enemy_in_line_and_goes_when_released()
    {
        Play.Load("Level");
        playerController.instance.GetWeapon_powerup("L");
        GameObject enemy = Play.Spawn("enemy", 0, 8);
        Play.Right.Drag(up);
        Engine.Run(0.6f);
        Assert.NotNull(Play.Find("pLaser(Clone)"));
        Assert.False(enemy);
        Play.Right.Release();
        // The beam is still present 0.2 s after release and gone 0.7 s after it, so it lingers for
        // a time between those bounds.
        Engine.Run(0.2f);
        Assert.NotNull(Play.Find("pLaser(Clone)"));
        Engine.Run(0.5f);
        Assert.Null(Play.Find("pLaser(Clone)"));
    }

    [Fact]
    public void Shotgun_flames_missile_and_grenade_each_fire_their_own_way()
    {
        Play.Load("Level");
        Fire("S", 0.02f);
        // One 0.02 s run, a single fixed step, must produce five pellets with five distinct
        // headings when rounded to whole degrees: one shotgun blast fans out.
        Assert.Equal(5, Engine.Objects.Where(g => g.name == "pellet(Clone)").Select(g => Math.Round(g.transform.eulerAngles.z)).Distinct().Count());
        GameObject asteroid = Play.Spawn("asteroid", 0, 3);
        Fire("F", 1f);
        Assert.False(asteroid);
        Engine.Run(2.5f);
        Assert.Equal(0, Play.Count("pFlames(Clone)"));
        Play.Spawn("enemy", 6, 6);
        Fire("ML", 0.02f);
        Engine.Run(1.5f);
        // The missile was fired straight up for one step, yet it must explode within 1.5 of the
        // enemy at (6, 6).
        Assert.Contains(Engine.Objects, g => g.name == "explosion(Clone)" && Vector2.Distance(g.transform.position, new Vector2(6, 6)) < 1.5f);
        Fire("GL", 0.02f);
        Engine.Run(2.5f);
        // No pellets after 2.5 s also shows that the earlier shotgun pellets are gone. Eight
        // appear by 3.1 s, so the grenade bursts between those times.
        Assert.Equal(0, Play.Count("pellet(Clone)"));
        Engine.Run(0.6f);
        Assert.Equal(8, Play.Count("pellet(Clone)"));
    }

    /// <summary>
    /// The gun is switched through the pickup method, and the stick is released only after the run,
    /// so firing lasts the whole time given.
    /// </summary>
    static void Fire(string gun, float seconds)
    {
        playerController.instance.GetWeapon_powerup(gun);
        Play.Right.Drag(up);
        Engine.Run(seconds);
        Play.Right.Release();
    }

    [Fact]
    public void Bomb_fires_two_rings_drops_a_slot_and_reloads_after_a_second()
    {
        Play.Load("Level");
        // The full-slot colour is taken before any bomb is used, from a slot that is never used in
        // this test.
        Color full = Play.Image("bombSlot1").color;
        Engine.Press(KeyCode.Space);
        Engine.Run(0.1f);
        Assert.Equal(24, Play.Count("superBullet(Clone)"));
        // The first bomb empties bombSlot3, so slots are used from 3 downward.
        Assert.NotEqual(full, Play.Image("bombSlot3").color);
        Assert.True(GameManager.instance.destroyBullets);
        Assert.NotEqual(0, Play.Find("Camera").transform.localPosition.magnitude);
        // This second press comes only 0.1 s after the first, and bombSlot2 must still look full
        // half a second later, so it is refused.
        GameManager.instance.shootBomb_button();
        Engine.Run(0.5f);
        Assert.Equal(full, Play.Image("bombSlot2").color);
        Engine.Run(0.5f);
        Assert.False(GameManager.instance.destroyBullets);
        // At 1.1 s, past the one-second reload and with destroyBullets off again, the same press
        // now empties bombSlot2.
        GameManager.instance.shootBomb_button();
        Engine.Run(0.1f);
        Assert.NotEqual(full, Play.Image("bombSlot2").color);
    }

    [Fact]
    public void A_dying_enemy_scores_and_leaves_text_orbs_and_a_flash()
    {
        Play.Load("Level");
        GameObject enemy = Play.Spawn("splitEnemy", 0, 5);
        SpriteRenderer sprite = enemy.GetComponentInChildren<SpriteRenderer>();
        Engine.Run(0.05f);
        var life = enemy.GetComponent<lifeEnemy>();
        life.setHit(1);
        // The colour is red straight after setHit with no frame run, and white again 0.05 s later,
        // so the flash lasts under 0.05 s.
        Assert.Equal(Color.red, sprite.color);
        Engine.Run(0.05f);
        Assert.Equal(Color.white, sprite.color);
        // Total damage 1 + 4 = 5 is expected to kill it within the next 0.05 s.
        life.setHit(4);
        Engine.Run(0.05f);
        Assert.False(enemy);
        Assert.Equal("50", Play.Text("score_txt"));
        Assert.Equal("+50", Play.Text("dropText(Clone)"));
        Assert.InRange(Play.Count("orb(Clone)"), 1, 4);
        // The position is compared with ==, so the four asteroids must still sit exactly at the
        // enemy's spawn height of 5.
        Assert.Equal(4, Engine.Objects.Count(g => g.name == "asteroid(Clone)" && g.transform.position.y == 5));
        Engine.Run(1f);
        Assert.Null(Play.Find("dropText(Clone)"));
    }

    [Fact]
    public void An_enemy_shield_bounces_bullets_until_it_wears_out()
    {
        Play.Load("Level");
        GameObject enemy = Play.Spawn("shieldEnemy", 0, 5);
        Play.Right.Drag(up);
        Engine.Run(0.6f);
        Assert.NotNull(Play.Find("enemyShield"));
        Assert.Contains(Engine.Objects, g => g.name == "pBullet(Clone)" && g.transform.up.y < 0);
        Engine.Run(1.5f);
        Assert.Null(Play.Find("enemyShield"));
        Assert.False(enemy);
    }

    [Fact]
    public void An_auto_destroy_enemy_blinks_explodes_and_its_bomb_hurts_a_neighbour()
    {
        Play.Load("Level");
        // The two enemies spawn one unit apart. The bomber survives to 10.9 s and must be gone by
        // 11.5 s, and its blast must reach the neighbour within a further 0.5 s.
        GameObject bomber = Play.Spawn("bombEnemy", 0, -6), neighbour = Play.Spawn("enemy", 1, -6);
        Engine.Run(10.9f);
        Assert.True(bomber);
        Engine.Run(0.6f);
        Assert.False(bomber);
        Assert.NotNull(Play.Find("bombExplosion(Clone)"));
        Engine.Run(0.5f);
        Assert.False(neighbour);
    }

    [Fact]
    public void Enemy_touches_cost_life_until_game_over()
    {
        Play.Load("Level");
        // boards is static, so clearing it lets the final ContainsKey see only what this game over
        // posts.
        GooglePlayGameServices.boards.Clear();
        for (int hit = 1; hit <= 3; hit++)
        {
            Play.Spawn("enemy", 0, 0);
            Engine.Run(0.15f);
            if (hit == 1) Assert.InRange(Play.Image("flash").color.a, 0.1f, 0.9f); // fading over frames
            Engine.Run(0.15f);
            // 3 - hit gives 2/3 after the first touch and 1/3 after the second; the third is
            // checked through the game-over objects below.
            if (hit < 3) Assert.Equal($"{3 - hit}/3", Play.Text("pLife_txt"));
        }
        Assert.NotNull(Play.Find("gameOverMenu"));
        Assert.Null(Play.Find("ship0"));
        Assert.NotNull(Play.Find("explosion(Clone)"));
        Assert.Equal(": 0", Play.Text("coinCount_txt"));
        Assert.Equal(1, PlayerPrefs.GetInt("deadCount"));
        Assert.True(GooglePlayGameServices.boards.ContainsKey("YOUR_LEADERBOARD_ID"));
    }

    [Fact]
    public void Every_power_up_drifts_in_is_collected_and_unlocks_its_achievement()
    {
        Play.Load("Level");
        GooglePlayGameServices.achievements.Clear();
        GameManager.instance.addScore(10);
        // OrderBy puts false before true and is stable, so clock comes last and the other types
        // keep their enum order.
        foreach (var type in Enum.GetValues<powerups.Type>().OrderBy(t => t == powerups.Type.clock))
        {
            GameObject pickup = Play.Spawn("powerup_" + type, 2, 0);
            // Each pickup spawns at (2, 0) and must be collected, and so destroyed, within 0.6 s.
            Engine.Run(0.6f);
            Assert.False(pickup);
        }
        Assert.Equal(12, GooglePlayGameServices.achievements.Count);
        Assert.Equal(4, Play.Count("shieldBall"));
        Assert.Equal("x2", Play.Text("combo_txt"));
        Assert.True(GameManager.instance.clockPower && GameManager.instance.magnetPower && GameManager.instance.x2OrbPower);
    }

    [Fact]
    public void Walls_close_in_and_orbs_push_them_out()
    {
        Play.Load("Level");
        Transform left = Play.Find("leftLaser").transform;
        Engine.Run(2f);
        Assert.Equal(-29, left.position.x, 1);
        // 29/30, about 0.97, is the wall's distance of 29 over 30.
        Assert.Equal(29f / 30, Play.Image("lArenaBar_img").fillAmount, 2);
        Play.Spawn("superOrb", 0, 0.5f);
        Engine.Run(1f);
        // One super orb pushes both walls out to a distance between 33.5 and 34, symmetric on each
        // side.
        Assert.InRange(left.position.x, -34f, -33.5f);
        Assert.InRange(Play.Find("rightLaser").transform.position.x, 33.5f, 34f);
    }

    [Fact]
    public void Waves_spawn_enemies_power_ups_super_orbs_and_asteroids()
    {
        Play.Load("Level");
        Engine.Run(9.5f);
        Assert.Equal("Wave 1", Play.Text("wave_txt"));
        // Every plain enemy of the first wave must spawn exactly 20 to the left or right of the
        // centre.
        Assert.All(Engine.Objects.Where(g => g.name == "enemy(Clone)"), e => Assert.Equal(20, Math.Abs(e.transform.position.x)));
        Engine.Run(1f);
        Assert.Equal("Wave 2", Play.Text("wave_txt"));
        Assert.NotNull(Play.Find("asteroid(Clone)"));
        Assert.Contains(Engine.Objects, g => g.name.StartsWith("powerup_") && g.activeSelf);
        // The walls are moved by hand to ±9, and after this a super orb is expected to appear
        // within 5 s.
        Play.Find("leftLaser").transform.position = new Vector3(-9, 0, 0);
        Play.Find("rightLaser").transform.position = new Vector3(9, 0, 0);
        Engine.Run(5f);
        Assert.NotNull(Play.Find("superOrb(Clone)"));
        Engine.Run(20f);
        Assert.Equal("Wave 3", Play.Text("wave_txt"));
        int spawned = Play.Count("enemy(Clone)");
        Engine.Run(2f);
        Assert.Equal("Wave 3", Play.Text("wave_txt"));
        // The count of plain enemies taken as wave 3 began is compared with all four enemy kinds 2
        // s later, so more must have arrived during the wave.
        Assert.True(Play.Count("enemy(Clone)") + Play.Count("shieldEnemy(Clone)") + Play.Count("splitEnemy(Clone)") + Play.Count("bombEnemy(Clone)") > spawned);
    }

    [Fact]
    public void Score_and_best_score_show_on_the_hud()
    {
        Play.Load("Level");
        GameManager.instance.addScore(1200);
        Engine.Run(0.1f);
        // The expected strings use ToString("#,##") in the running culture, so the group separator
        // follows the machine.
        Assert.Equal(1200.ToString("#,##"), Play.Text("score_txt"));
        Assert.Equal(1200, PlayerPrefs.GetInt("bestScore"));
        // The saved best is 1200 but the HUD shows 5000. After 200000 more points, 201200 exceeds
        // 5000 and is shown instead.
        Assert.Equal(5000.ToString("#,##") + " ", Play.Text("bestscore_txt"));
        GameManager.instance.addScore(200000);
        Engine.Run(0.1f);
        Assert.Equal(201200.ToString("#,##") + " ", Play.Text("bestscore_txt"));
    }

    [Fact]
    public void A_due_coin_drops_from_the_next_kill_and_is_saved_when_collected()
    {
        Play.Load("Level");
        // Set before the restart; the check after it expects this value to make a coin due in the
        // restarted level.
        PlayerPrefs.SetFloat("timeSpwCoin", 180);
        GameManager.instance.restart_button();
        Engine.Run(0.1f);
        Assert.True(GameManager.instance.spawnCoin);
        Play.Spawn("enemy", 0, 3);
        Play.Right.Drag(up);
        Engine.Run(1f);
        Play.Right.Release();
        Assert.NotNull(Play.Find("coin(Clone)"));
        Assert.False(GameManager.instance.spawnCoin);
        // Moving the ship up toward where the enemy died, at y 3, is expected to collect the coin
        // within half a second.
        Play.Left.Drag(up);
        Engine.Run(0.5f);
        Assert.Null(Play.Find("coin(Clone)"));
        Assert.Equal(1, PlayerPrefs.GetInt("coins"));
    }

    [Fact]
    public void Escape_pauses_and_the_options_panels_switch()
    {
        Play.Load("Level");
        Engine.Press(KeyCode.Escape);
        Engine.Run(0.05f);
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(Play.Find("pauseMenu"));
        Play.Left.Drag(up);
        Engine.Run(0.5f);
        // y stays exactly 0 after half a second of pushing, because with Time.timeScale at 0 the
        // ship must not move.
        Assert.Equal(0, Play.Ship.transform.position.y);
        GameManager.instance.option_button();
        Assert.NotNull(Play.Find("soundPainel"));
        GameManager.instance.videoOption_button();
        Assert.NotNull(Play.Find("videoPainel"));
        Assert.Null(Play.Find("soundPainel"));
        GameManager.instance.closeOption_button();
        Assert.NotNull(Play.Find("pauseMenu"));
        Assert.Null(Play.Find("optionsMenu"));
        Engine.Press(KeyCode.Escape);
        Engine.Run(0.05f);
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Play.Find("pauseMenu"));
    }

    [Fact]
    public void Restart_shows_an_ad_after_two_deaths_and_the_menu_button_leaves()
    {
        Play.Load("Level");
        int ads = AdsManager.instance.shown;
        GameManager.instance.restart_button();
        Assert.Equal(ads, AdsManager.instance.shown);
        // deadCount is set by hand instead of dying twice. Across the next two restarts exactly
        // one ad is expected, and deadCount is reset to 0.
        PlayerPrefs.SetInt("deadCount", 2);
        GameManager.instance.restart_button();
        Engine.Run(0.05f);
        GameManager.instance.restart_button();
        Assert.Equal(ads + 1, AdsManager.instance.shown);
        Assert.Equal(0, PlayerPrefs.GetInt("deadCount", -1));
        Assert.Equal("Level", Scene);
        GameManager.instance.mainmenu_button();
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void Leaderboard_button_shows_the_boards()
    {
        Play.Load("Level");
        GooglePlayGameServices.boards.Clear();
        GameManager.instance.addScore(70);
        // setHit(3) takes all three lives at once and ends the run, so the score of 70 is posted.
        playerController.instance.setHit(3);
        Engine.Run(0.1f);
        var output = new StringWriter();
        // The stub's Debug.Log writes through Console.WriteLine, so swapping Console.Out captures
        // what the button logs.
        Console.SetOut(output);
        GameManager.instance.leaderboard_button();
        // Console.Out is put back on the real standard output, with AutoFlush on so that later
        // writes are not held in a buffer.
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.Contains("YOUR_LEADERBOARD_ID: 70", output.ToString());
    }
}
