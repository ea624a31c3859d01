// The host's part of the game: the two scenes built in code, as Unity's scene files would hold them (objects,
// prefabs and their serialized fields), and the typed commands. Art is left out: sprites are blank renderers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.Tilemaps;
using UnityEngine.UIElements;

public static class Game
{
    /// <summary>
    /// Returned by Command for an empty line, an unknown first word or a missing or unreadable
    /// argument, so it also serves as the usage message.
    /// </summary>
    public const string Help = "commands: move X Y, dodge, turret, key escape, click NAME, wait SECONDS, show";

    // The loaded scene's prefab assets, by name.
    public static readonly Dictionary<string, GameObject> prefabs = new();

    /// <summary>
    /// Both builders are registered before Load, because Load calls the builder stored under the
    /// name, and an unregistered name throws KeyNotFoundException.
    /// </summary>
    public static void Start()
    {
        Engine.Register("MainMenu", MainMenu);
        Engine.Register("SampleScene", SampleScene);
        Engine.Load("MainMenu");
    }

    // Runs one typed command; an action is followed by one frame. Returns what to print, or null.
    public static string Command(string line)
    {
        // RemoveEmptyEntries makes repeated spaces harmless. A blank line gives no words, which
        // the switch sees as "" and answers with Help.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.Length == 0 ? "" : words[0])
            {
                case "move":
                case "dodge":
                case "turret":
                    // Only move reads numbers, so "move 1 -0.5" sends Vector2(1, -0.5), while
                    // dodge and turret send null. A missing number throws
                    // IndexOutOfRangeException, which is caught below.
                    object value = words[0] == "move" ? new Vector2(Number(words[1]), Number(words[2])) : null;
                    // The first letter is raised, so "move" becomes the action "Move", which
                    // Engine.Send delivers as OnMove. False means no active PlayerInput was found,
                    // as in the main menu.
                    if (!Engine.Send(char.ToUpper(words[0][0]) + words[0][1..], value)) return "no player";
                    break;
                case "key":
                    // Case is ignored, so "key escape" parses to KeyCode.Escape. An unknown key
                    // name throws ArgumentException and gives Help.
                    Engine.Press(Enum.Parse<KeyCode>(words[1], true));
                    break;
                case "click":
                    // The name is either a button name inside a shown UI Toolkit document or a
                    // uGUI Button object's name, such as "Upgrade2" from the level-up panel.
                    if (!Engine.Click(words[1])) return "no button " + words[1];
                    break;
                case "wait":
                    // Returns before the trailing Frame because Run has already advanced time:
                    // "wait 1" runs Math.Round(1 / 0.02) = 50 frames.
                    Engine.Run(Number(words[1]));
                    return null;
                case "show":
                    return Engine.Show();
                default:
                    return Help;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            return Help;
        }
        // Every action is followed by exactly one frame. Pressed keys are cleared at that frame's
        // end, so "key escape" is seen by GetKeyDown during this single frame.
        Engine.Frame();
        return null;
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static void MainMenu()
    {
        GameObject menu = Obj("MainMenu");
        // Only the file name is stored. UIDocument reads the file the first time its root is asked
        // for.
        Add<UIDocument>(menu, "source", "MainMenu.uxml");
        Add<MainMenuController>(menu);
    }

    static void SampleScene()
    {
        // Load has already dropped the previous scene's objects. Clearing here keeps assets from
        // an earlier build out of lookups.
        prefabs.Clear();
        Add<Camera>(Obj("Main Camera"));
        // The camera is kept for PlayerFeedback below. LensSettings is not primitive, so Set
        // stores the whole struct value as given.
        CinemachineCamera cinemachine = Add<CinemachineCamera>(Obj("CinemachineCamera"), "Lens", new LensSettings { OrthographicSize = 5 });
        Add<Volume>(Obj("Global Volume")).profile.components.AddRange(new VolumeComponent[] { new Vignette(), new ChromaticAberration() });

        GameObject hud = Obj("HUD");
        Add<Canvas>(hud);
        TextMeshProUGUI stamina = Text("Stamina", hud, -800, 480);
        TextMeshProUGUI turrets = Text("Turrets", hud, -700, 480);
        TextMeshProUGUI levelCounter = Text("Level", hud, -600, 480);
        TextMeshProUGUI waveCounter = Text("Wave", hud, 0, 480);
        // With ui set to true, the object gets a RectTransform before parenting. The int 0 for
        // fillAmount is converted to float by Set.
        UnityEngine.UI.Image levelBar = Add<UnityEngine.UI.Image>(Obj("LevelBar", 0, 520, hud.transform, true), "fillAmount", 0);
        // Created as a UI object so that the cast on the next line finds a RectTransform; a plain
        // Transform would throw InvalidCastException.
        GameObject healthBar = Obj("HealthBar", -800, 520, hud.transform, true);
        ((RectTransform)healthBar.transform).sizeDelta = new Vector2(200, 20);
        Add<UnityEngine.UI.Image>(healthBar);
        Add<Canvas>(Obj("EnemysHealtBar"));

        // The ground covers x from -10 to 9 and y from -6 to 5, that is 20 by 12 = 240 tiles, all
        // sharing one TileBase.
        TileBase groundTile = new TileBase { name = "ground" };
        Tilemap ground = Add<Tilemap>(Obj("Ground"));
        for (int x = -10; x < 10; x++)
            for (int y = -6; y < 6; y++)
                ground.SetTile(new Vector3Int(x, y, 0), groundTile);
        GameObject healTiles = Obj("HealTiles");
        Add<Tilemap>(healTiles);
        Add<RandomHeal>(healTiles, "tilemap", ground, "tileBase", new TileBase { name = "heal" });

        // These prefabs must exist before any EnemyPrefab call, which looks them up by name in
        // prefabs and would otherwise throw KeyNotFoundException.
        Prefab(Obj("DeathEffect")).AddComponent<ParticleSystem>();
        GameObject bar = Prefab(Obj("EnemyBar", 0, 0, null, true));
        ((RectTransform)bar.transform).sizeDelta = new Vector2(60, 8);
        Add<UnityEngine.UI.Image>(bar);
        GameObject xp = Prefab(Obj("XP"));
        Add<BoxCollider2D>(xp, "isTrigger", true, "size", new Vector2(0.5f, 0.5f));
        Add<SpriteRenderer>(xp);
        Add<pickXP>(xp, "XP_point", 5);
        GameObject bullet = Prefab(Projectile("EnemyBullet"));
        Add<enemyDamage>(bullet, "damage", 5);
        GameObject ammo = Prefab(Projectile("Ammo"));
        Add<Damage>(ammo);
        GameObject healItem = Prefab(Projectile("HealItem"));
        Add<HealAmmo>(healItem);
        // The turret prefab refers to the ammo prefab, so ammo is built first. Turret is called
        // again further down for a live turret.
        GameObject turret = Prefab(Turret(ammo));
        GameObject mortarLight = Prefab(Obj("MortarLight"));
        Add<Animator>(mortarLight).states.Add(new Animator.State { tag = "drop", length = 1.5f });
        Add<CircleCollider2D>(mortarLight, "isTrigger", true, "radius", 1);
        Add<Light2D>(mortarLight);

        GameObject follower = Prefab(EnemyPrefab<FallowerEnemy>("Follower", 30, "enemySpeed", 1.5f, "enemyHITDamage", 5));
        GameObject shooter = Prefab(EnemyPrefab<FallowerEnemy>("Shooter", 30, "enemySpeed", 1.5f, "enemyHITDamage", 5));
        Add<Animator>(shooter);
        // The gun is a child of the shooter, so it moves with the shooter and is copied along with
        // it when the prefab is instantiated.
        Add<enemyShooter>(Obj("Gun", 0, 0, shooter.transform), "firePrefab", bullet, "fireSpeed", 5, "timeToNextFire", 1.5f, "fireRange", 4);
        GameObject exploder = Prefab(EnemyPrefab<FallowerEnemy>("Exploder", 20, "enemySpeed", 2, "enemyHITDamage", 5, "isExplode", true));
        GameObject charger = Prefab(EnemyPrefab<ForwardEnemy>("Charger", 30, "enemySpeed", 1.5f, "enemyHITDamage", 5,
            "forwardDistanceToTravel", 4, "forwardAfterWaitSeconds", 1, "forwardDistance", 3, "forwardSpeed", 8));
        // EnemyPrefab has already added the ForwardEnemy, so the light is assigned with Set
        // directly. On Instantiate, Engine.Clone redirects this reference to the copy's own child
        // Light2D.
        Set(charger.GetComponent<ForwardEnemy>(), "light2D", Add<Light2D>(Obj("Light", 0, 0, charger.transform)));
        Animator chargerAnimator = Add<Animator>(charger);
        // The idle state has no param and is the default. SetBool("isForward", true) switches to
        // forward and resets its time, and false returns to idle.
        chargerAnimator.states.Add(new Animator.State { tag = "idle", length = 0.5f });
        chargerAnimator.states.Add(new Animator.State { tag = "forward", param = "isForward", length = 0.5f });
        GameObject attacker = Prefab(EnemyPrefab<BaseAttackEnemy>("Attacker", 30, "enemySpeed", 1.2f, "enemyHITDamage", 0.2f));
        Add<Animator>(attacker);
        GameObject attackTrigger = Obj("AttackTrigger", 0, 0, attacker.transform);
        Add<CircleCollider2D>(attackTrigger, "isTrigger", true, "radius", 0.9f);
        Add<bossTrigger>(attackTrigger);
        Set(attacker.GetComponent<BaseAttackEnemy>(), "attakCollider", attackTrigger);
        GameObject boss = Prefab(EnemyPrefab<FallowerEnemy>("Boss", 150, "enemySpeed", 1, "enemyHITDamage", 10));
        // Overrides the 0.4 radius that EnemyPrefab gives every enemy.
        boss.GetComponent<CircleCollider2D>().radius = 0.8f;
        Add<Animator>(boss);
        // mortarLight lies outside the boss's tree, so clones of the boss keep pointing at the
        // prefab asset itself rather than at a copy.
        Add<BossShooter>(boss, "damage", 20, "mortarLight", mortarLight, "maxMortarDistance", 6, "minMortarDistance", 2);

        GameObject levelUpObject = Obj("LevelUP");
        GameObject panel = Obj("LevelUpPanel", 0, 0, levelUpObject.transform, true);
        var buttons = new List<UnityEngine.UI.Button>();
        // Three buttons named Upgrade1 to Upgrade3 sit at y 100, 200 and 300, each with a Label
        // text child; "click Upgrade1" reaches the first.
        for (int i = 1; i <= 3; i++)
        {
            GameObject button = Obj("Upgrade" + i, 0, 100 * i, panel.transform, true);
            buttons.Add(Add<UnityEngine.UI.Button>(button));
            Text("Label", button, 0, 0);
        }

        GameObject player = Obj("Player");
        player.tag = "Player";
        player.layer = LayerMask.NameToLayer("player");
        LevelUP levelUP = Add<LevelUP>(levelUpObject, "buttons", buttons, "player", player, "levelUpGameobject", panel,
            "strings", new List<string> { "Speed", "Damage", "Stamina regen", "Max health" });
        Add<Rigidbody2D>(player);
        Add<CircleCollider2D>(player, "radius", 0.4f);
        Add<PlayerInput>(player);
        Add<SpriteRenderer>(player);
        Add<DamageFlash>(player);
        Add<PlayerFeedback>(player, "cvCamera", cinemachine);
        Add<Player>(player, "turretGameObject", turret, "tileMap", ground, "levelBar", levelBar, "levelCounter", levelCounter,
            "playerStaminaTEXT", stamina, "playerTurretPlacement", turrets, "playerDamage", 10, "dodgeSpeed", 12,
            "health", 100, "playerMaxHealth", 100, "levelUP", levelUP);
        Add<Health>(player, "rectTransform", healthBar.transform, "isPlayer", true, "healthDiskHealth", 20);
        Add<ExploderTrigger>(player, "projectileSpeed", 6, "prefabprojectile", bullet);
        // Three XP copies are placed at (0, 1.5), (0, 2.2) and (0, 2.9). Copies are not assets, so
        // unlike the prefab they are found and get messages.
        for (int i = 0; i < 3; i++) UnityEngine.Object.Instantiate(xp, new Vector3(0, 1.5f + 0.7f * i), Quaternion.identity);

        Add<BoxCollider2D>(Building<Base>("Base1", -5, 2.5f, 100), "size", new Vector2(1.5f, 1.5f));
        GameObject base2 = Building<Base>("Base2", 5, 2.5f, 100);
        Add<BoxCollider2D>(base2, "size", new Vector2(1.5f, 1.5f));
        Add<EnemyHealtBar>(base2, "healtbarUI", bar.transform, "offset", new Vector3(0, 1.2f), "isBuild", true);
        GameObject healBase = Building<BaseHeal>("HealBase", 0, -3.5f, 60, "healItem", healItem);
        Add<GlowEffect>(healBase, "instensity", 100);
        Add<CircleCollider2D>(healBase, "isTrigger", true, "radius", 1.5f);
        // This second turret is built without Prefab, so it is an ordinary scene object, placed at
        // (-3, 1.5).
        Turret(ammo).transform.position = new Vector3(-3, 1.5f);

        GameObject pause = Obj("PauseMenu");
        Add<UIDocument>(pause, "source", "PauseMenu.uxml");
        Add<PauseMenuController>(pause);

        GameObject spawner = Obj("EnemySpawner");
        GameObject spawnPoints = Obj("SpawnPoints", 0, 0, spawner.transform);
        // One spawn point sits at each corner, (±9, ±5), as children of SpawnPoints, which is
        // handed over as spawnersObject.
        foreach (Vector2 corner in new[] { new Vector2(-9, 5), new Vector2(9, 5), new Vector2(-9, -5), new Vector2(9, -5) })
            Obj("SpawnPoint", corner.x, corner.y, spawnPoints.transform);
        // Kind(follower, 6, 0) gives weight 6 and unlockWave 0. The boss list holds only the boss.
        Add<EnemySpawner>(spawner, "waveCounterText", waveCounter, "spawnersObject", spawnPoints.transform,
            "spawnTime", 2, "waveEnemyCount", 3, "maxWaveCount", 20,
            "boosSpawnList", new List<EnemySpawner.Enemy> { Kind(boss, 1, 0) },
            "allEnemies", new List<EnemySpawner.Enemy> { Kind(follower, 6, 0), Kind(shooter, 3, 1), Kind(exploder, 2, 2), Kind(attacker, 2, 2), Kind(charger, 2, 3) });
    }

    /// <summary>
    /// The range circle starts inactive, so it is neither found, shown nor woken until something
    /// activates it.
    /// </summary>
    static GameObject Turret(GameObject ammo)
    {
        GameObject turret = Obj("Turret");
        turret.layer = LayerMask.NameToLayer("base");
        GameObject circle = Obj("RangeCircle", 0, 0, turret.transform);
        Add<SpriteRenderer>(circle);
        circle.SetActive(false);
        Add<SpriteRenderer>(turret);
        Add<CircleCollider2D>(turret, "isTrigger", true, "radius", 0.5f);
        Add<TurretShooter>(turret, "ammoPrefab", ammo, "ammoSpeed", 8, "timeToNextFire", 0.6f, "fireRange", 5, "rangeCircle", circle);
        return turret;
    }

    static GameObject Projectile(string name)
    {
        GameObject projectile = Obj(name);
        Add<Rigidbody2D>(projectile);
        Add<CircleCollider2D>(projectile, "radius", 0.15f);
        Add<SpriteRenderer>(projectile);
        return projectile;
    }

    /// <summary>
    /// Extra fields go to the enemy component T, and health goes to Health. The XP, DeathEffect and
    /// EnemyBar prefabs must already be in prefabs.
    /// </summary>
    static GameObject EnemyPrefab<T>(string name, float health, params object[] fields) where T : Enemy, new()
    {
        GameObject enemy = Obj(name);
        enemy.tag = "enemy";
        Add<T>(enemy, fields).gameObjects = new List<GameObject> { prefabs["XP"] };
        Add<Rigidbody2D>(enemy);
        Add<CircleCollider2D>(enemy, "radius", 0.4f);
        Add<SpriteRenderer>(enemy);
        Add<DamageFlash>(enemy);
        Add<Health>(enemy, "health", health, "partecule", true, "deathEffectParticle", prefabs["DeathEffect"].GetComponent<ParticleSystem>());
        Add<EnemyHealtBar>(enemy, "healtbarUI", prefabs["EnemyBar"].transform, "offset", new Vector3(0, 0.7f));
        return enemy;
    }

    static GameObject Building<T>(string name, float x, float y, float health, params object[] fields) where T : Base, new()
    {
        GameObject building = Obj(name, x, y);
        building.tag = "baseElement";
        Add<T>(building, fields).buildingHealth = health;
        Add<SpriteRenderer>(building);
        Add<BuildingHealth>(building);
        return building;
    }

    static EnemySpawner.Enemy Kind(GameObject prefab, int weight, int unlockWave) => new() { enemyPrefabs = prefab, weight = weight, unlockWave = unlockWave };

    /// <summary>
    /// Marks the object as an asset and stores it under its name, replacing any earlier prefab of
    /// that name; the same object is returned.
    /// </summary>
    static GameObject Prefab(GameObject go) => prefabs[go.name] = Engine.Asset(go);

    /// <summary>
    /// The RectTransform is added before SetParent because it replaces the Transform. localPosition
    /// is set after parenting, so x and y are relative to the parent.
    /// </summary>
    static GameObject Obj(string name, float x = 0, float y = 0, Transform parent = null, bool ui = false)
    {
        var go = new GameObject(name);
        if (ui) go.AddComponent<RectTransform>();
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    static TextMeshProUGUI Text(string name, GameObject parent, float x, float y) => Add<TextMeshProUGUI>(Obj(name, x, y, parent.transform, true));

    // Adds a component and sets its fields, private [SerializeField] ones too, as a scene file would.
    static T Add<T>(GameObject go, params object[] fields) where T : Component, new()
    {
        T component = go.AddComponent<T>();
        // Fields come in name, value pairs; an odd count throws IndexOutOfRangeException on the
        // missing last value.
        for (int i = 0; i < fields.Length; i += 2) Set(component, (string)fields[i], fields[i + 1]);
        return component;
    }

    /// <summary>
    /// Walks from the runtime type up through its bases, looking at declared members only, so a
    /// private field of a base class is found and the most derived match wins. Primitive fields get
    /// a converted value, so the int 5 becomes 5f for a float field; other values are stored as
    /// given. An unknown name throws ArgumentException.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f == null) continue;
            f.SetValue(target, f.FieldType.IsPrimitive ? Convert.ChangeType(value, f.FieldType) : value);
            return;
        }
        throw new ArgumentException("no field " + field);
    }
}
