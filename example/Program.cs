// The start: it does the engine's and the BattleField scene's part. It builds the scene as the scene
// file would, plays the mission given on the command line, and reads commands from standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GlobalScripts;
using UnityEngine;

public static class Battle
{
    /// <summary>
    /// Each frame the start plays covers 1/30 s, so "wait 1" runs 30 frames and "wait 0.1" runs 3.
    /// </summary>
    public const float FrameLength = 1f / 30;
    public static GameManager gm;
    static GameObject controller;

    /// <summary>
    /// The object starts at the world's origin, so a parent given here leaves it at world (0, 0,
    /// 0), and any local offset must be set after this call, as Ship does.
    /// </summary>
    static GameObject Obj(string name, bool active = true, GameObject parent = null)
    {
        GameObject o = new GameObject(name);
        if (parent != null)
        {
            o.transform.parent = parent.transform;
        }
        o.SetActive(active);
        return o;
    }

    static T Widget<T>(string name) where T : Component, new() => Obj(name).AddComponent<T>();

    /// <summary>
    /// The ship and its RadarSystem and DestroyShip are built switched off; the tests expect
    /// GameManager to switch on the right ones. MountTurn finds the mount by the path "&lt;ship
    /// name&gt;/CameraParent", so these child names must stay as they are.
    /// </summary>
    static GameObject Ship(string name)
    {
        GameObject ship = Obj(name, false);
        Obj("CameraParent", true, ship);
        Obj("CameraPosition", true, ship).transform.localPosition = new Vector3(0, 1, -3);
        ship.AddComponent<RadarSystem>().enabled = false;
        ship.AddComponent<ShipController>();
        ship.AddComponent<DestroyShip>().enabled = false;
        return ship;
    }

    /// <summary>The BattleField scene, every public field of GameManager wired to a named object.</summary>
    static void Build()
    {
        // Camera.main looks for the "MainCamera" tag, and Screen and the tests reach this camera's
        // field of view, parent and SmoothFollow through it.
        GameObject mainCamera = Obj("MainCamera");
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<SmoothFollow>();
        GameObject uiCamera = Obj("UICamera", false);
        // With the button at local (100, 50, 10), its world position is (100, -950, 10). A ray
        // from UICamera at screen point (100, 50) starts at (100, -950, 0) and heads along +z, so
        // it passes through the 80 by 40 by 1 box, whose x runs 60 to 140 and y -970 to -930. A
        // ray at (400, 300) misses it.
        uiCamera.transform.position = new Vector3(0, -1000, 0);
        GameObject button = Obj("UIButton", true, uiCamera);
        button.transform.localPosition = new Vector3(100, 50, 10);
        button.AddComponent<Collider>().size = new Vector3(80, 40, 1);
        // No GameManager field holds this object, so it is kept here for Screen to list.
        controller = Obj("Controller");

        gm = Obj("GameManager").AddComponent<GameManager>();
        gm.Lisenter = Obj("Listener");
        gm.mainNGUIcamera = uiCamera;
        gm.NGUIcamera = uiCamera.AddComponent<Camera>();
        gm.briefingcamera = Obj("BriefingCamera");
        gm.briefingcamera.AddComponent<Camera>();
        gm.smallMyship = Ship("SmallShip");
        gm.bigMyship = Ship("BigShip");
        gm.ingame = Obj("InGame");
        gm.missionCom = Obj("MissionComplete", false);
        gm.complete = Obj("AllComplete", false);
        gm.missionFail = Obj("MissionFail", false);
        gm.pauseMenu = Obj("PauseMenu", false);
        gm.Restart_Window = Obj("RestartWindow", false);
        gm.BackMain_Window = Obj("BackMainWindow", false);
        gm.addbullet = Obj("AddBullet", false);
        gm.good = Obj("Good", false);
        gm.getted = Obj("Getted", false);
        gm.lookfor = Obj("LookFor", false);
        gm.re = Obj("re");
        gm.pl = Obj("pl");
        gm.ho = Obj("ho");
        gm.slight = Obj("Light");
        gm.gav3 = Widget<GoogleAnalyticsV3>("Analytics");
        gm.firebutton = Widget<UISprite>("FireButton");
        gm.multifirebutton = Widget<UISprite>("MultiFireButton");
        gm.myHealth = Widget<UISprite>("HealthBar");
        gm.slider = Widget<UISlider>("ZoomSlider");
        gm.timelabel = Widget<UILabel>("TimeLabel");
        gm.bullettxt = Widget<UILabel>("BulletLabel");
        gm.Mission = new GameObject[5];
        gm.myshippos = new Transform[5];
        gm.briefingLabel = new GameObject[5];
        // Index i stands for mission i + 1. For example, mission 3 starts at (1000, 0, 200),
        // turned 60 degrees about the vertical, and its briefing voice is the AudioSource on
        // "Briefing3".
        for (int i = 0; i < 5; i++)
        {
            gm.Mission[i] = Obj("Mission" + (i + 1), false);
            gm.myshippos[i] = Obj("StartPoint" + (i + 1)).transform;
            gm.myshippos[i].position = new Vector3(500 * i, 0, 100 * i);
            gm.myshippos[i].rotation = Quaternion.Euler(0, 30 * i, 0);
            gm.briefingLabel[i] = Obj("Briefing" + (i + 1), false);
            gm.briefingLabel[i].AddComponent<AudioSource>().enabled = false;
        }
        // The targets per mission; the tests expect GameManager.childcount to start at the
        // mission's entry and Finish to sink that many.
        gm.MissionNumber = new[] { 2, 2, 3, 3, 4 };
    }

    /// <summary>Puts the mission in GlobalInfo as the main menu would, loads BattleField and plays its first frame.</summary>
    public static void Begin(int mission)
    {
        // Set before the load and frame below, so the first Start already sees the chosen mission.
        GlobalInfo.levelnumber = mission;
        // A second registration only replaces the same entry, so Begin can run once per test;
        // without any registration the load prints a message and builds nothing.
        Engine.Register("BattleField", Build);
        Application.LoadLevel("BattleField");
        Engine.Frame(FrameLength);
    }

    /// <summary>
    /// Per the tests, the small ship is active in missions 1 and 2 and the big ship in 3 to 5; when
    /// neither is active this gives the big ship.
    /// </summary>
    public static GameObject Ship() => gm.smallMyship.activeSelf ? gm.smallMyship : gm.bigMyship;

    /// <summary>The turn of the camera mount (CameraParent) about the vertical, in degrees.</summary>
    public static float MountTurn()
    {
        Quaternion q = GameObject.Find(Ship().name + "/CameraParent").transform.localRotation;
        // For a turn about y alone, q is (0, sin(a/2), 0, cos(a/2)), so 2·atan2(y, w) gives back a
        // in degrees. For example, 10° gives y ≈ 0.0872 and w ≈ 0.9962, which come back as 10.
        return (float)(2 * Math.Atan2(q.y, q.w) * 180 / Math.PI);
    }

    /// <summary>Carries out one typed command; false when it is no command.</summary>
    public static bool Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Each word after the first becomes a number, or NaN when it does not parse with a dot as
        // the decimal point, so "wait 1,5" fails Takes.
        float[] v = words.Skip(1).Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
        // True only for exactly n arguments, all numbers: "wait" and "wait 1 2" both fail
        // Takes(1).
        bool Takes(int n) => v.Length == n && !v.Any(float.IsNaN);
        // Outside BattleField, for example after BackMainOK has loaded MainMenu, only "wait" is
        // taken.
        if (words.Length == 0 || (Engine.loadedLevel != "BattleField" && words[0] != "wait"))
        {
            return false;
        }
        switch (words[0])
        {
            case "wait" when Takes(1):
                // The time is rounded to whole frames: 0.1 s runs 3 frames and 14.5 s runs 435.
                // Zero or negative waits run none.
                for (int i = (int)Math.Round(v[0] / FrameLength); i > 0; i--)
                {
                    Engine.Frame(FrameLength);
                }
                return true;
            case "slider" when Takes(1):
                gm.slider.value = v[0];
                return true;
            case "mouse" when Takes(2):
                Input.mousePosition = new Vector3(v[0], v[1], 0);
                return true;
            case "hit" when Takes(1):
                Ship().GetComponent<ShipController>().myhealthbar = v[0];
                return true;
            case "sink" when Takes(0):
                // A sunk target is imitated by two changes: one fewer target in childcount, and
                // DestroyShip.des raised for GameManager.Update.
                GameManager.childcount--;
                DestroyShip.des = true;
                return true;
        }
        // A button press: NGUI calls the handler wired to the button by its name.
        MethodInfo handler = typeof(GameManager).GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, Type.EmptyTypes);
        if (handler == null || !Takes(0))
        {
            return false;
        }
        GameManager pressed = gm;
        // With DoNotWrapExceptions, an exception from the handler surfaces as itself, not inside a
        // TargetInvocationException.
        handler.Invoke(gm, BindingFlags.DoNotWrapExceptions, null, null, null);
        // A reload runs Build again, which puts a new GameManager in gm; that new instance is how
        // a reload is detected here.
        if (gm != pressed)
        {
            // The press loaded BattleField anew: its first frame starts it, as the engine's next frame would.
            Engine.Frame(FrameLength);
        }
        return true;
    }

    public static string Screen()
    {
        string scene = "scene " + Engine.loadedLevel + ", mission " + GlobalInfo.levelnumber + ", saved " + PlayerPrefs.GetInt("WarShipMissile");
        if (Engine.loadedLevel != "BattleField")
        {
            return scene;
        }
        GameObject ship = Ship();
        string On(bool on) => on ? "on" : "off";
        // Public GameManager fields that hold a GameObject or an array of them are flattened into
        // one sequence. Other fields give null and drop out, as do objects not active in the
        // hierarchy.
        var shown = typeof(GameManager).GetFields()
            .SelectMany(f => f.GetValue(gm) is GameObject[] all ? all : new[] { f.GetValue(gm) as GameObject })
            .Append(controller).Where(o => o != null && o.activeInHierarchy).Select(o => o.name);
        // Invariant formatting keeps a dot as the decimal point whatever the machine's culture.
        return FormattableString.Invariant($"{gm.timelabel.text} | missiles {gm.bullettxt.text} | fire {gm.firebutton.fillAmount:0.00} multi {gm.multifirebutton.fillAmount:0.00} | health {gm.myHealth.fillAmount:0.00} | fov {Camera.main.fieldOfView:0} | timeScale {Time.timeScale:0.00} | {scene}\n")
            + FormattableString.Invariant($"camera {(Camera.main.GetComponent<SmoothFollow>().enabled ? "chase" : "on mount")}, mount {MountTurn():0}° | pointer on UI {(GameManager.isslider ? "yes" : "no")} | radar {On(ship.GetComponent<RadarSystem>().enabled)} | voice {On(gm.briefingLabel.Any(l => l.GetComponent<AudioSource>().enabled))} | DestroyShip {On(ship.GetComponent<DestroyShip>().enabled)}\n")
            + "shows: " + string.Join(" ", shown);
    }

    static int Main(string[] args)
    {
        if (args.Length != 1 || !int.TryParse(args[0], out int mission) || mission < 1 || mission > 5)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- N   (N: the mission, 1 to 5)");
            return 2;
        }
        Begin(mission);
        Console.WriteLine(Screen());
        // Each line of standard input is one command and is followed by a new screen; the loop
        // ends at the end of input.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            if (!Command(line))
            {
                Console.WriteLine("no command: " + line);
            }
            Console.WriteLine(Screen());
        }
        return 0;
    }
}
