// The host's part that Unity's editor holds: the scenes "Intro", "MainMenu" and "Level", built from
// the game's scripts with every field they read set. A prefab is an inactive object of the scene;
// sprites are blank placeholders.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    const int Enemies = 1 << 8, EnemyShields = 1 << 9;

    public static void Register()
    {
        Engine.AddScene("Intro", Intro);
        Engine.AddScene("MainMenu", MainMenu);
        Engine.AddScene("Level", Level);
    }

    static GameObject Obj(string name, float x = 0, float y = 0, Transform parent = null, string tag = "Untagged", int layer = 0)
    {
        var g = new GameObject(name) { tag = tag, layer = layer };
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static GameObject Prefab(string name, string tag = "Untagged", int layer = 0)
    {
        GameObject g = Obj(name, tag: tag, layer: layer);
        g.SetActive(false);
        return g;
    }

    /// <summary>Adds the component and sets its fields from name, value pairs.</summary>
    static T Add<T>(GameObject g, params object[] fields) where T : Component
    {
        T c = g.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2) Engine.Set(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    static T UI<T>(string name, Transform parent, bool active = true, params object[] fields) where T : Component
    {
        var g = new GameObject(name, typeof(RectTransform));
        g.transform.parent = parent;
        g.SetActive(active);
        return Add<T>(g, fields);
    }

    static Transform Panel(string name, Transform parent, string title, bool active = false) =>
        UI<Text>(name, parent, active, "text", title).transform;

    static Rigidbody2D Body(GameObject g, float radius, bool trigger = true)
    {
        Add<CircleCollider2D>(g, "radius", radius, "isTrigger", trigger);
        return Add<Rigidbody2D>(g);
    }

    static Image[] Images(string name, Transform parent, int count, bool enabled = true) =>
        Enumerable.Range(0, count).Select(i => UI<Image>(name + i, parent, true, "enabled", enabled)).ToArray();

    static void Intro()
    {
        GameObject intro = Obj("intro");
        Add<intro>(intro, "logo", UI<Image>("logo", intro.transform, true, "sprite", new Sprite("logo")), "m_audio", Add<AudioSource>(intro));
    }

    static void MainMenu()
    {
        Transform canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        Transform options = Panel("optionMenu", canvas, "options: video_button, open_mainMenu");
        Add<MainMenuController>(Obj("MainMenuController"),
            "mainMenu", Panel("mainMenu", canvas, "main menu: play_button, options_button, quit_button", true),
            "shipMenu", Panel("shipMenu", canvas, "ships: selectShip_button, open_mainMenu"),
            "optionMenu", options,
            "audioPainel", Panel("audioPainel", options, "audio"),
            "videoPainel", Panel("videoPainel", options, "video"));
        Add<LevelLoader>(Obj("LevelLoader"));
    }

    static void Level()
    {
        // Camera and HUD
        GameObject rig = Obj("CameraController");
        Transform canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        Add<CameraController>(rig, "mCamera", Add<Camera>(Obj("Camera", parent: rig.transform)),
            "flash_img", UI<Image>("flash", canvas, true, "color", new Color(1, 1, 1, 0)));
        Transform pause = Panel("pauseMenu", canvas, "paused: pause_button, option_button, restart_button, mainmenu_button, leaderboard_button");
        Transform options = Panel("optionsMenu", canvas, "options: videoOption_button, closeOption_button");
        Transform gameOver = Panel("gameOverMenu", canvas, "game over: restart_button, mainmenu_button, leaderboard_button");
        GameObject leftLaser = Obj("leftLaser", -30, 0, tag: "Laser"), rightLaser = Obj("rightLaser", 30, 0, tag: "Laser");
        foreach (GameObject laser in new[] { leftLaser, rightLaser }) Add<BoxCollider2D>(laser, "size", new Vector2(1, 30), "isTrigger", true);
        foreach (float y in new[] { -15f, 15f }) Add<BoxCollider2D>(Obj("wall", 0, y, tag: "Walls"), "size", new Vector2(60, 1), "isTrigger", true);
        Text wave = UI<Text>("wave_txt", canvas);
        Add<GameManager>(Obj("GameManager"), "speedCloseArena", 0.5f, "leftLaser", leftLaser.transform, "rightLaser", rightLaser.transform,
            "scoreTargets", new[] { 1000, 5000, 20000, 100000 },
            "pLife_txt", UI<Text>("pLife_txt", canvas), "score_txt", UI<Text>("score_txt", canvas),
            "bestscore_txt", UI<Text>("bestscore_txt", canvas), "combo_txt", UI<Text>("combo_txt", canvas, true, "text", "x1"),
            "ammo_txt", UI<Text>("ammo_txt", canvas), "coinCount_txt", UI<Text>("coinCount_txt", gameOver),
            "pLife_img", UI<Image>("pLife_img", canvas), "lArenaBar_img", UI<Image>("lArenaBar_img", canvas),
            "rArenaBar_img", UI<Image>("rArenaBar_img", canvas), "wave_txt", wave, "waveText_anim", Add<Animator>(wave.gameObject),
            "weaponIcon_img", UI<Image>("weaponIcon_img", canvas), "bombSlots_img", Images("bombSlot", canvas, 4),
            "bombSlotColors", new[] { new Color(0.3f, 0.3f, 0.3f), Color.white },
            "pSlot_img", Images("powerSlot", canvas, 3, false), "pSlotIcon_img", Images("powerIcon", canvas, 3, false),
            "pauseMenu", pause, "optionsMenu", options, "soundPainel", Panel("soundPainel", options, "sound", true),
            "videoPainel", Panel("videoPainel", options, "video"), "gameOverMenu", gameOver);

        // What enemies leave
        GameObject explosion = Prefab("explosion"), dropText = Prefab("dropText");
        Add<DropText>(dropText, "m_text", Add<Text>(dropText));
        GameObject orb = Pickup("orb", 1, false), coin = Pickup("coin", 0, true), superOrb = Pickup("superOrb", 5, false);
        GameObject bomb = Prefab("bombExplosion");
        Add<areaDamage>(bomb, "radius", 3f, "enemyLayer", (LayerMask)Enemies);

        GameObject Enemy(string name, float life, bool withShield = false, GameObject bombOf = null, GameObject splitsInto = null)
        {
            GameObject e = Prefab(name, "Enemy", 8);
            Body(e, 0.5f, false);
            SpriteRenderer sprite = Add<SpriteRenderer>(Obj("sprite", parent: e.transform), "sprite", new Sprite(name));
            Add<lifeEnemy>(e, "life", life, "explosion", explosion, "dropText", dropText, "bomb", bombOf, "coin", coin, "orb", orb,
                "asteroids", splitsInto, "autoDestroy", bombOf != null, "m_sprite", sprite);
            if (withShield)
            {
                GameObject s = Obj("enemyShield", parent: e.transform, tag: "EnemyShield", layer: 9);
                Add<CircleCollider2D>(s, "radius", 1.5f);
                Add<enemyShield>(s, "life", 5f);
            }
            return e;
        }
        GameObject asteroid = Enemy("asteroid", 1), plain = Enemy("enemy", 4), shielded = Enemy("shieldEnemy", 4, withShield: true);
        GameObject autoDestroy = Enemy("bombEnemy", 3, bombOf: bomb), splitting = Enemy("splitEnemy", 5, splitsInto: asteroid);

        // Waves and pick-ups
        GameObject manager = Obj("LevelManager"), effect = Prefab("pickEffect");
        var powerups = Enum.GetValues<powerups.Type>().Select(type =>
        {
            GameObject p = Prefab("powerup_" + type);
            Add<powerups>(p, "type", type, "speed", 2f, "effect", effect, "rb", Body(p, 0.5f));
            Add<SpriteRenderer>(Obj("icon", parent: p.transform), "sprite", new Sprite(type.ToString()), "color", new Color(0.2f, 0.8f, 1));
            return p;
        }).ToArray();
        Add<LevelManager>(manager,
            "waves", new[]
            {
                Wave("Wave 1", 5, 2f, plain),
                Wave("Wave 2", 8, 1.5f, plain, shielded),
                Wave("Wave 3", 10, 1f, plain, shielded, autoDestroy, splitting),
            },
            "spawnPoints", new[] { -20f, 20f }.Select((x, i) => Obj("spawnPoint" + i, parent: Obj("spawnAnchor" + i, x, 0, manager.transform).transform).transform).ToArray(),
            "powerups", powerups, "superOrb", superOrb, "dropTime", 10f, "asteroid", new[] { asteroid });

        // Ships, their guns and what they fire
        GameObject bullet = Bullet("pBullet", 20, 1), pellet = Bullet("pellet", 18, 0.5f, defrag: true), superBullet = Bullet("superBullet", 15, 3, super: true);
        GameObject laserBeam = Prefab("pLaser");
        Add<pLaser>(laserBeam, "enemyLayer", (LayerMask)Enemies, "particle", Obj("particle", parent: laserBeam.transform).transform);
        GameObject flames = Prefab("pFlames");
        Add<pFlames>(flames, "speed", 8f, "rb", Body(flames, 0.5f), "sprite", Add<SpriteRenderer>(flames),
            "rColor", new[] { new Color(1, 0.5f, 0), new Color(1, 0.9f, 0) });
        GameObject missile = Prefab("pMissile"), grenade = Prefab("pGrenade");
        Add<pMissile>(missile, "speed", 10f, "explosion", explosion, "rb", Body(missile, 0.3f));
        Add<pGrenade>(grenade, "speed", 6f, "bullet", pellet, "bCount", 8, "rb", Body(grenade, 0.3f));
        GameObject shield = Prefab("shield");
        Add<shield>(shield, "speedRotation", 90f);
        foreach (var (x, y) in new[] { (1.5f, 0f), (-1.5f, 0f), (0f, 1.5f), (0f, -1.5f) })
        {
            GameObject ball = Obj("shieldBall", x, y, shield.transform);
            Add<CircleCollider2D>(ball, "radius", 0.4f, "isTrigger", true);
            Add<shieldBall>(ball);
        }
        var guns = new (string id, GameObject shot, float rate, int count, float spread, int ammo)[]
        {
            ("B", bullet, 0.15f, 1, 0, 0), ("M", bullet, 0.05f, 1, 0, 200), ("S", pellet, 0.4f, 5, 40, 30), ("L", laserBeam, 0.1f, 1, 0, 100),
            ("F", flames, 0.05f, 1, 0, 200), ("ML", missile, 0.5f, 1, 0, 20), ("GL", grenade, 0.6f, 1, 0, 15),
        };
        for (int id = 0; id < 2; id++)
        {
            GameObject ship = Obj("ship" + id, tag: "Player");
            Transform shooter = Obj("shooterPoint", parent: ship.transform).transform;
            foreach (var gun in guns)
                Add<pWeapon>(Obj("gun" + gun.id, 0, 0.5f, shooter), "myID", gun.id, "projectile", gun.shot, "fireRate", gun.rate,
                    "projectileCount", gun.count, "spreadAngle", gun.spread, "maxAmmo", gun.ammo, "icon", new Sprite(gun.id));
            Add<playerController>(ship, "id", id, "speed", 8f, "shooterPoint", shooter, "shield", shield, "explosion", explosion,
                "superBullet", superBullet, "sBulletCount", 12, "bombAudio", Add<AudioSource>(ship), "rb", Body(ship, 0.5f));
        }
        Add<Joystick>(Obj("Joystick"));
        Add<RightJoystick>(Obj("RightJoystick"));

        GameObject Bullet(string name, float speed, float damage, bool defrag = false, bool super = false)
        {
            GameObject b = Prefab(name);
            Rigidbody2D rb = Body(b, 0.2f);
            Add<pBullet>(b, "eShieldLayer", (LayerMask)EnemyShields, "speed", speed, "damage", damage, "defrag", defrag, "super", super,
                "rb", rb, "m_collider", b.GetComponent<CircleCollider2D>());
            return b;
        }

        GameObject Pickup(string name, float value, bool isCoin)
        {
            GameObject p = Prefab(name);
            Body(p, 0.3f);
            Add<orb>(p, "value", value, "speed", 10f, "coin", isCoin);
            return p;
        }
    }

    static LevelManager.Wave Wave(string name, int count, float rate, params GameObject[] enemies) =>
        new LevelManager.Wave { name = name, enemies = enemies, maxEnemyCount = count, spwFrequence = rate };
}
