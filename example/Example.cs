// The start: does Unity's part for the scripts in src/. It builds the scenes' objects in code, runs frames,
// and hands the scripts the player's taps and the truck's contacts, one input line at a time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Example {
    static GameObject obstacle;

    public static void Main(string[] args) {
        // Arguments are scene name, level number and truck index, defaulting to "Main", 0 and 0,
        // so "FreeMode 3 1" starts FreeMode on level 3 with truck 1; a non-numeric second or third
        // argument makes int.Parse throw before the scene starts.
        Start(args.Length > 0 ? args[0] : "Main", args.Length > 1 ? int.Parse(args[1]) : 0, args.Length > 2 ? int.Parse(args[2]) : 0);
        Console.WriteLine(Status());
        string line;
        // Runs until standard input ends, printing one status after each line, including a line
        // that threw.
        while ((line = Console.ReadLine()) != null) {
            try {
                Do(line);
            } catch (Exception e) {
                // A missing word, a bad number or a null reference inside a line is printed as
                // type and message, and the loop goes on with the next line.
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
            Console.WriteLine(Status());
        }
    }

    public static void Start(string scene, int level, int truck) {
        LevelSelectionScript.levelNumber = level;
        VehicleSelectionScript.vehicleIndex = truck;
        Host.scenes = new[] { "MainMenu", "Main", "FreeMode" };
        Host.buildScene = Build;
        Host.Begin(scene);
    }

    // drive, hit N, tap Method, wait S.
    public static void Do(string line) {
        // Empty entries are dropped, so "hit  30" still gives two words; a blank line gives no
        // words, FirstOrDefault returns null and the default case reports it.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The player is null while no GameManager exists, as in MainMenu, so "drive" throws there
        // and Main prints the exception.
        GameObject player = GameManager.instance == null ? null : GameManager.instance.player;
        switch (words.FirstOrDefault()) {
            case "drive":
                // Moves the truck onto the arrow's current target and fires the trigger with that
                // target's collider, as if the truck had driven there; it throws when the arrow
                // has no target.
                Transform target = player.GetComponentInChildren<LookAtTargetController>().Target;
                player.transform.position = target.position;
                Host.Send("OnTriggerEnter", player, target.GetComponent<Collider>());
                break;
            case "hit":
                // The relative velocity lies only along z, so its magnitude is the absolute value
                // of N: "hit -30" and "hit 30" both reach CalculateDamage through
                // TriggerController as 30.
                Host.Send("OnCollisionEnter", player, new Collision { gameObject = obstacle, relativeVelocity = new Vector3(0f, 0f, Number(words[1])) });
                break;
            case "tap":
                // A "tap", "hit" or "wait" with no second word throws IndexOutOfRangeException at
                // words[1].
                if (!Host.Send(words[1])) {
                    Console.WriteLine("No script in the scene has " + words[1]);
                }
                break;
            case "wait":
                Host.Run(Number(words[1]));
                break;
            default:
                Console.WriteLine("Unknown line, skipped: " + line);
                break;
        }
    }

    /// <summary>
    /// The invariant culture makes "2.5" parse the same under any machine locale; a comma decimal
    /// or a non-number throws FormatException.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    public static string Status() {
        // The save is loaded again on every call, so earnings show the stored values rather than a
        // copy kept here.
        PlayerData save = DataManager.instance.Load();
        string status = SceneManager.GetActiveScene().name + " | earnings " + save.totalEarning + ", unlocked " + save.unlockedLevel;
        GameManager gm = GameManager.instance;
        if (gm == null) {
            return status;
        }
        Transform truck = gm.player.transform;
        Transform target = gm.player.GetComponentInChildren<LookAtTargetController>().Target;
        // Only panels active right now are listed, by GameObject name, for example "shown [Help
        // Park]".
        var shown = new[] { gm.help, gm.parkingImage.gameObject, gm.pauseMenuPanel, gm.levelCompleteDialog, gm.levelFialedDialog, gm.loading }.Where(ui => ui.activeSelf);
        return status + " | level " + LevelSelectionScript.levelNumber + ", target " + (target == null ? "none" : target.gameObject.name)
            + ", shown [" + string.Join(" ", shown.Select(ui => ui.name)) + "], health " + gm.vehicleHealthSlider.value
            + ", cargo " + (truck.GetChild(truck.childCount - 1).gameObject.CompareTag("Material") ? "on" : "off")
            + ", time scale " + Time.timeScale + ", slider " + (InputController.instance.isPressed ? "pressed" : "up");
    }

    static void Build(string scene) {
        // The DataManager and ad script are made only while no DataManager instance exists;
        // everything after the MainMenu check is built again for each non-menu scene.
        if (DataManager.instance == null) {
            var data = Make("DataManager").AddComponent<DataManager>();
            // Index 0 and 1 here are the values VehicleSelectionScript.vehicleIndex can pick; both
            // trucks start unlocked.
            data.playerData = new PlayerData { vehiclesData = new[] { Truck(90f, 2000f, 3000f), Truck(110f, 2600f, 3500f) } };
            var ads = Make("AdmobScript").AddComponent<AdmobScript>();
            ads.admobAndroidBannerID = AdsIdScript.m_androidAdmobBannerId;
            ads.admobAndroidIntertestialID = AdsIdScript.m_androidAdmobInterstitalId;
            ads.admobAndroidRewadedAdID = "ca-app-pub-XXXXXXXXXXXXXXXX/ZZZZZZZZZZ";
        }
        if (scene == "MainMenu") {
            return;
        }
        var prefabs = Make("Prefabs");
        // The trucks and smoke puff live under this inactive root, so they stay inactive like
        // prefabs.
        prefabs.SetActive(false);
        var trucks = new List<GameObject>();
        for (int i = 0; i < 2; i++) {
            var truck = Make("Truck " + i, prefabs);
            truck.AddComponent<RCC_CarControllerV3>();
            // Make takes y before z, so the MaterialPoint sits 2 units up and 3 behind the truck's
            // origin, and the Arrow 3 units up.
            truck.AddComponent<TriggerController>().materialInstantiatePoint = Make("MaterialPoint", truck, 2f, -3f).transform;
            Make("Arrow", truck, 3f).AddComponent<LookAtTargetController>();
            trucks.Add(truck);
        }
        // Eleven levels, 0 to 10, each with its root 1000 units further along x so their routes
        // never overlap; levels[i] is level number i.
        var levels = new LevelInfo[11];
        for (int i = 0; i < levels.Length; i++) {
            var root = Make("Level " + i, null, 0f, 0f, i * 1000f);
            var pickup = Make("Pickup", root);
            var delivery = Make("Delivery", root);
            // Three checkpoints per route, 100 units apart along z and every odd one 80 to the
            // side: pickup at z 100, 200, 300 with x 80, 0, 80, delivery at z 600, 700, 800, then
            // parking at 400 and 900.
            for (int j = 1; j <= 3; j++) {
                Point("Checkpoint", "Pickup " + j, pickup, j * 100f, j % 2 * 80f);
                Point("Checkpoint", "Delivery " + j, delivery, 500f + j * 100f, j % 2 * 80f);
            }
            Point("Parking", "Pickup Parking", pickup, 400f, 0f);
            var cargo = Point("Material", "Cargo", pickup, 420f, 0f);
            Point("Parking", "Delivery Parking", delivery, 900f, 0f);
            levels[i] = new LevelInfo { levelName = "Level " + i, vehicleInstantiatePoint = Make("Spawn", root).transform, objectToTransport = cargo, startingPathparent = pickup, endingpathParent = delivery };
            root.SetActive(false);
        }
        // Placed at z 50 and tagged "Obstacle", the tag TriggerController checks before counting
        // damage.
        obstacle = Make("Obstacle", null, 0f, 50f);
        obstacle.tag = "Obstacle";
        var canvas = Make("Canvas");
        var complete = Make("LevelComplete", canvas);
        var buttons = Make("Buttons", complete);
        Make("Home", buttons);
        Make("Restart", buttons);
        Make("Next", buttons);
        var health = Make("HealthSlider", canvas);
        Make("Background", health);
        Make("Fill", Make("FillArea", health)).AddComponent<Image>().color = Color.green;
        var gm = Make("GameManager");
        gm.AddComponent<AudioSource>().isPlaying = true;
        var manager = gm.AddComponent<GameManager>();
        manager.trucks = trucks;
        manager.smokePuffparticles = Make("SmokePuff", prefabs);
        manager.pauseMenuPanel = Make("PauseMenu", canvas);
        manager.levelCompleteDialog = complete;
        manager.levelFialedDialog = Make("LevelFailed", canvas);
        manager.loading = Make("Loading", canvas);
        manager.help = Make("Help", canvas);
        manager.inputSlider = Make("InputSlider", canvas).AddComponent<Slider>();
        manager.vehicleHealthSlider = health.AddComponent<Slider>();
        // The slider clamps to 0..maxValue, so maxValue must be raised first; setting value to 100
        // while maxValue is still 1 would leave it at 1.
        manager.vehicleHealthSlider.maxValue = 100f;
        manager.vehicleHealthSlider.value = 100f;
        manager.parkingImage = Make("Park", canvas).AddComponent<Image>();
        manager.clickSound = new AudioClip { name = "click" };
        manager.levelInfo = levels;
        // All panels start hidden, so a new scene's status shows "shown []".
        foreach (var panel in new[] { complete, manager.pauseMenuPanel, manager.levelFialedDialog, manager.loading, manager.help, manager.parkingImage.gameObject }) {
            panel.SetActive(false);
        }
        gm.AddComponent<AdsController>();
        gm.AddComponent<InputController>();
        gm.AddComponent<TestAds>();
    }

    static VehicleData Truck(float maxSpeed, float torque, float brake) =>
        new VehicleData { isUnlocked = true, engineValues = new Engine { maxSpeed = maxSpeed, maxEngineTorque = torque, brakeTorque = brake } };

    /// <summary>
    /// Position is the parent's world position plus the offset: in level 2 (root at x 2000), Point
    /// with z 100 and x 80 puts a checkpoint at (2080, 0, 100).
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float y = 0f, float z = 0f, float x = 0f) {
        var go = new GameObject(name);
        go.transform.SetParent(parent == null ? null : parent.transform);
        go.transform.position = (parent == null ? new Vector3() : parent.transform.position) + new Vector3(x, y, z);
        return go;
    }

    // A trigger on a route, off until the route reaches it.
    static GameObject Point(string tag, string name, GameObject route, float z, float x) {
        var point = Make(name, route, 0f, z, x);
        point.tag = tag;
        // The collider is what "drive" hands to OnTriggerEnter when the arrow points at this
        // point.
        point.AddComponent<Collider>();
        point.SetActive(false);
        return point;
    }
}
