/*
 * Each test starts a mission with Battle.Begin, then types commands through Battle.Command, each
 * of which must be accepted. It then checks GameManager's objects, GlobalInfo, PlayerPrefs,
 * Time.timeScale and the ad lines printed to standard output. Standard output goes to a
 * StringWriter from the constructor to Dispose, so Ads can count those lines. Battle.gm, Engine
 * and the globals are static, so tests run one at a time, and the next Begin rebuilds the scene.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using GlobalScripts;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// GameManager's battle, played through the start's BattleField scene and frame loop with
/// commands as a player types them; each test sets back GlobalInfo, PlayerPrefs and Time.
/// </summary>
public class GameManagerTests : IDisposable
{
    static readonly FieldInfo[] globals = typeof(GlobalInfo).GetFields();
    static readonly TextWriter console = Console.Out;
    /// <summary>
    /// xUnit makes a new instance for each test, so this snapshot of GlobalInfo is taken before
    /// each test and put back field by field in Dispose.
    /// </summary>
    readonly object[] saved = globals.Select(f => f.GetValue(null)).ToArray();
    readonly StringWriter output = new StringWriter();

    public GameManagerTests()
    {
        Console.SetOut(output);
    }

    public void Dispose()
    {
        for (int i = 0; i < globals.Length; i++)
        {
            globals[i].SetValue(null, saved[i]);
        }
        // GetInt gives 0 for a key never set, so the next test starts as if nothing was saved.
        PlayerPrefs.SetInt("WarShipMissile", 0);
        Time.timeScale = 1;
        Input.mousePosition = new Vector3(0, 0, 0);
        Console.SetOut(console);
    }

    /// <summary>
    /// Read anew each time, since Replay, RestartOK and NextLevel put a new GameManager in
    /// Battle.gm.
    /// </summary>
    static GameManager gm => Battle.gm;

    static void Play(int mission, params string[] commands)
    {
        Battle.Begin(mission);
        Do(commands);
    }

    static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            // The command is the failure message, so a failing assertion names the command that
            // was not taken.
            Assert.True(Battle.Command(command), command);
        }
    }

    /// <summary>
    /// Multiline makes ^ match at each line start, so every "Ad: " line printed since this test
    /// began counts, interstitial or video.
    /// </summary>
    int Ads => Regex.Matches(output.ToString(), "^Ad: ", RegexOptions.Multiline).Count;

    // Sinks every target, closing each popup, and plays the 3 s before the result screen.
    static void Finish(int mission)
    {
        Play(mission, "Skip");
        for (int i = gm.MissionNumber[mission - 1]; i > 0; i--)
        {
            // "wait 0.1" gives GameManager three frames to show the popup, which CloseGood then
            // shuts.
            Do("sink", "wait 0.1", "CloseGood");
        }
        // 3.2 s is 96 frames, just past the 3 s the result screen waits.
        Do("wait 3.2");
    }

    // Each mission's branch of Start.
    [Theory]
    [InlineData(1, "01:30")]
    [InlineData(2, "01:30")]
    [InlineData(3, "02:00")]
    [InlineData(4, "02:00")]
    [InlineData(5, "02:30")]
    public void A_mission_starts_at_its_point_with_its_ship_briefing_and_clock(int mission, string clock)
    {
        Play(mission);
        GameObject ship = mission <= 2 ? gm.smallMyship : gm.bigMyship;
        Assert.True(ship.activeSelf);
        Assert.False((mission <= 2 ? gm.bigMyship : gm.smallMyship).activeSelf);
        Assert.Equal(gm.myshippos[mission - 1].position.x, ship.transform.position.x);
        Assert.Equal(gm.myshippos[mission - 1].position.z, ship.transform.position.z);
        // Only the y parts are compared, to 4 decimals: after the first frame the main camera
        // faces as the ship does.
        Assert.Equal(ship.transform.rotation.y, Camera.main.transform.rotation.y, 4);
        Assert.Equal(new[] { mission - 1 }, Enumerable.Range(0, 5).Where(i => gm.Mission[i].activeSelf));
        Assert.True(gm.briefingLabel[mission - 1].activeSelf);
        // Find sees only active objects, so null means the controls are hidden during the
        // briefing.
        Assert.Null(GameObject.Find("Controller"));
        Assert.Equal(clock, gm.timelabel.text);
        Assert.Equal(gm.MissionNumber[mission - 1], GameManager.childcount);
    }

    [Fact]
    public void Mission_3_fixes_the_camera_at_the_big_ships_offset()
    {
        Play(3, "Skip", "CameraTrans");
        Assert.Same(GameObject.Find("BigShip/CameraParent").transform, Camera.main.transform.parent);
        Assert.Equal(gm.bigShipCamerapos.z, Camera.main.transform.localPosition.z, 4);
    }

    [Fact]
    public void The_briefing_voice_starts_after_0_3_s_and_the_briefing_ends_after_15_s()
    {
        // Begin's own frame adds 1/30 s. The voice is still off at 0.233 s and on at 0.433 s. The
        // briefing still shows at 14.833 s and is over at 15.133 s.
        Play(1, "wait 0.2");
        Assert.False(gm.briefingLabel[0].GetComponent<AudioSource>().enabled);
        Do("wait 0.2");
        Assert.True(gm.briefingLabel[0].GetComponent<AudioSource>().enabled);
        Do("wait 14.4");
        Assert.True(gm.briefingcamera.activeSelf);
        Do("wait 0.3");
        Assert.False(gm.briefingcamera.activeSelf);
        Assert.True(gm.mainNGUIcamera.activeSelf);
        Assert.NotNull(GameObject.Find("Controller"));
        Assert.True(gm.smallMyship.GetComponent<RadarSystem>().enabled);
        Assert.True(GlobalInfo.isstart);
    }

    [Fact]
    public void Skip_ends_the_briefing_at_once_and_disableSound_mutes_the_voice()
    {
        Play(3, "Skip");
        Assert.False(gm.briefingcamera.activeSelf);
        Assert.True(gm.mainNGUIcamera.activeSelf);
        Assert.NotNull(GameObject.Find("Controller"));
        Assert.True(gm.bigMyship.GetComponent<RadarSystem>().enabled);
        Do("wait 0.5", "disableSound");
        Assert.False(gm.briefingLabel[2].GetComponent<AudioSource>().enabled);
    }

    [Fact]
    public void The_clock_counts_down_as_mm_ss_only_after_the_briefing()
    {
        // The clock holds 01:30 through the briefing. After Skip, 14.5 s leave 75.5 s, shown as
        // 01:15; 66 s more leave 9.5 s, shown as 00:09. Part seconds are dropped.
        Play(1, "wait 5");
        Assert.Equal("01:30", gm.timelabel.text);
        Do("Skip", "wait 14.5");
        Assert.Equal("01:15", gm.timelabel.text);
        Do("wait 66");
        Assert.Equal("00:09", gm.timelabel.text);
    }

    [Fact]
    public void Fire_costs_one_or_two_missiles_once_the_button_has_recharged()
    {
        // The press straight after Skip leaves 10, as the button has not recharged; after 6 s a
        // press costs one missile.
        Play(1, "Skip", "TankShoot");
        Assert.Equal("10", gm.bullettxt.text);
        Do("wait 6", "TankShoot");
        Assert.Equal("9", gm.bullettxt.text);
        Assert.Equal(1f, gm.firebutton.fillAmount);
        Assert.True(GlobalInfo.istankshell && GlobalInfo.isStartlauch);
        // With no frame between them, these two presses end at 7, and another multi press at once
        // changes nothing.
        Do("TankShoot", "MultiTankShoot");
        Assert.Equal("7", gm.bullettxt.text);
        Assert.True(GlobalInfo.isMultishell);
        Do("MultiTankShoot");
        Assert.Equal("7", gm.bullettxt.text);
    }

    [Fact]
    public void Out_of_missiles_the_video_adds_ten()
    {
        Play(1, "Skip");
        gm.fullbullet = 0;
        Do("TankShoot");
        Assert.True(gm.addbullet.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // The refill offer pauses the game and brings one ad; AddBulletOK runs the stub's video,
        // which finishes and gives ten missiles at once.
        Assert.Equal(1, Ads);
        Do("AddBulletOK");
        Assert.Contains("rewarded video played", output.ToString());
        Assert.False(gm.addbullet.activeSelf);
        Assert.Equal("10", gm.bullettxt.text);
        Assert.True(gm.getted.activeSelf);
        Do("CloseGetted");
        Assert.False(gm.getted.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void The_multi_shot_with_one_missile_left_offers_more_and_No_resumes()
    {
        // 6 s lets the multi shot recharge, so with one missile left the press opens the offer;
        // AddBulletNO keeps that missile.
        Play(1, "Skip", "wait 6");
        gm.fullbullet = 1;
        Do("MultiTankShoot");
        Assert.True(gm.addbullet.activeSelf);
        Assert.Equal(1, Ads);
        Do("AddBulletNO");
        Assert.False(gm.addbullet.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, gm.fullbullet);
    }

    [Fact]
    public void A_target_sunk_shows_the_popup_and_one_ad_per_kill()
    {
        // The popup sets the time scale to 0, so the rest of the 1 s wait passes no game time.
        Play(1, "Skip", "sink", "wait 1");
        Assert.True(gm.good.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(1, Ads);
        Do("CloseGood");
        Assert.False(gm.good.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void The_health_bar_follows_the_ship_and_warns_once_under_half()
    {
        // The bar follows the ship's health within a frame. At 0.4, under half, the warning shows
        // and pauses the game. After Closelook, a drop to 0.3 does not show it again, so there is
        // one ad in all.
        Play(1, "Skip", "hit 0.7", "wait 0.1");
        Assert.Equal(0.7f, gm.myHealth.fillAmount);
        Assert.False(gm.lookfor.activeSelf);
        Do("hit 0.4", "wait 0.1");
        Assert.True(gm.lookfor.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Do("Closelook", "hit 0.3", "wait 0.2");
        Assert.False(gm.lookfor.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, Ads);
    }

    [Fact]
    public void The_arrows_turn_the_mount_while_held_and_CameraTrans_switches_views()
    {
        Play(1, "Skip", "OnPressLeftArrow", "wait 1", "OnReleaseLeftArrow", "wait 1");
        // Holding an arrow turns the mount 10° a second: 1 s left gives 10, the second after
        // release adds nothing, and 0.5 s right takes off 5. Precision 1 compares to one decimal.
        Assert.Equal(10, Battle.MountTurn(), 1);
        Do("OnPressRightArrow", "wait 0.5", "OnReleaseRightArrow");
        Assert.Equal(5, Battle.MountTurn(), 1);
        // The first CameraTrans fixes the camera on the mount with SmoothFollow off; the second
        // brings back the chase camera with no parent.
        Do("CameraTrans");
        Assert.False(Camera.main.GetComponent<SmoothFollow>().enabled);
        Assert.Same(GameObject.Find("SmallShip/CameraParent").transform, Camera.main.transform.parent);
        Assert.Equal(gm.smallShipCamerapos.z, Camera.main.transform.localPosition.z, 4);
        Do("CameraTrans");
        Assert.True(Camera.main.GetComponent<SmoothFollow>().enabled);
        Assert.Null(Camera.main.transform.parent);
    }

    [Fact]
    public void The_slider_zooms_from_60_to_10_degrees()
    {
        // The zoom works during the briefing, with no Skip: 0 gives 10° and 1 gives 60°.
        Play(1, "slider 0", "wait 0.1");
        Assert.Equal(10f, Camera.main.fieldOfView);
        Do("slider 1", "wait 0.1");
        Assert.Equal(60f, Camera.main.fieldOfView);
    }

    [Fact]
    public void The_pointer_is_on_the_UI_only_over_a_UI_collider()
    {
        // Under UICamera's ray, UIButton's box spans x 60 to 140 around y -950, so (100, 50) is on
        // it and (400, 300) is not.
        Play(1, "Skip", "mouse 100 50", "wait 0.1");
        Assert.True(GameManager.isslider);
        Do("mouse 400 300", "wait 0.1");
        Assert.False(GameManager.isslider);
    }

    [Fact]
    public void Mission_complete_3_s_after_the_last_target_saves_it_and_NextLevel_loads_the_next()
    {
        Finish(3);
        Assert.True(gm.missionCom.activeSelf);
        // Three targets give three kill ads and the complete screen one more. NextLevel adds none
        // and moves the level from 3 to 4.
        Assert.Equal(3 + 1, Ads);
        Assert.Equal(3, PlayerPrefs.GetInt("WarShipMissile"));
        Do("wait 1", "NextLevel", "wait 0.1");
        Assert.Equal(3 + 1, Ads);
        Assert.Equal(4, GlobalInfo.levelnumber);
        Assert.True(gm.Mission[3].activeSelf);
    }

    [Fact]
    public void The_complete_screen_waits_3_s()
    {
        // Mission 1 has two targets. The result screen is not shown 2.8 s after the last popup
        // closes, and is shown 3.2 s after.
        Play(1, "Skip", "sink", "wait 0.1", "CloseGood", "sink", "wait 0.1", "CloseGood", "wait 2.8");
        Assert.False(gm.missionCom.activeSelf);
        Do("wait 0.4");
        Assert.True(gm.missionCom.activeSelf);
    }

    [Fact]
    public void Replay_after_a_finished_mission_reloads_it()
    {
        Finish(3);
        GameManager finished = gm;
        Do("Replay");
        Assert.NotSame(finished, gm);
        Assert.Equal(3, GlobalInfo.levelnumber);
    }

    [Fact]
    public void After_mission_5_the_all_complete_screen_saves_5_and_Replay_reloads_5()
    {
        // After the last mission AllComplete shows in place of MissionComplete, and Replay stays
        // on mission 5.
        Finish(5);
        Assert.True(gm.complete.activeSelf);
        Assert.False(gm.missionCom.activeSelf);
        Assert.Equal(5, PlayerPrefs.GetInt("WarShipMissile"));
        Assert.Equal(5, GlobalInfo.levelnumber);
        Do("Replay", "wait 0.1");
        Assert.Equal(5, GlobalInfo.levelnumber);
        Assert.True(gm.Mission[4].activeSelf);
    }

    [Fact]
    public void Health_0_slows_to_a_stop_then_the_fail_screen_sinks_the_ship_with_one_ad()
    {
        // At health 0 time slows rather than stopping: after 0.5 s the time scale lies between 0.1
        // and 0.99. Within 3 s more the fail screen stops it and switches on the big ship's
        // DestroyShip.
        Play(3, "Skip", "hit 0.4", "wait 0.1", "Closelook", "hit 0", "wait 0.5");
        int ads = Ads;
        Assert.InRange(Time.timeScale, 0.1f, 0.99f);
        Assert.False(gm.missionFail.activeSelf);
        Do("wait 3");
        Assert.True(gm.missionFail.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(gm.bigMyship.GetComponent<DestroyShip>().enabled);
        Assert.Equal(ads + 1, Ads);
        GameManager failed = gm;
        Do("Replay");
        Assert.NotSame(failed, gm);
        Assert.Equal(3, GlobalInfo.levelnumber);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Time_over_ends_on_the_fail_screen_without_sinking_the_ship()
    {
        // 94 s runs past mission 1's 90 s clock; the ad is counted only after one more second of
        // frames.
        Play(1, "Skip", "wait 94");
        Assert.Equal("00:00", gm.timelabel.text);
        Assert.True(gm.missionFail.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(gm.smallMyship.GetComponent<DestroyShip>().enabled);
        Do("wait 1");
        Assert.Equal(1, Ads);
    }

    [Fact]
    public void Pause_freezes_the_game_and_Resume_undoes_it()
    {
        // While paused, the clock holds 01:30, the radar is off and the controls are hidden; 2 s
        // after Resume the clock reads 01:28.
        Play(1, "Skip", "Pause", "wait 2");
        Assert.True(gm.pauseMenu.activeSelf);
        Assert.Equal(1, Ads);
        Assert.Equal("01:30", gm.timelabel.text);
        Assert.False(gm.smallMyship.GetComponent<RadarSystem>().enabled);
        Assert.Null(GameObject.Find("Controller"));
        Do("Resume", "wait 2");
        Assert.False(gm.pauseMenu.activeSelf);
        Assert.Equal("01:28", gm.timelabel.text);
        Assert.True(gm.smallMyship.GetComponent<RadarSystem>().enabled);
        Assert.NotNull(GameObject.Find("Controller"));
    }

    [Fact]
    public void The_restart_dialog_reloads_the_mission_or_closes()
    {
        Play(2, "Skip", "ShowRestart");
        Assert.True(gm.Restart_Window.activeSelf);
        Assert.Equal(1, Ads);
        Do("CloseRestart");
        Assert.False(gm.Restart_Window.activeSelf);
        GameManager before = gm;
        Do("ShowRestart", "RestartOK");
        Assert.NotSame(before, gm);
        Assert.Equal(2, GlobalInfo.levelnumber);
    }

    [Fact]
    public void The_back_to_main_dialog_loads_MainMenu_or_closes()
    {
        Play(1, "Skip", "ShowBackMain");
        Assert.True(gm.BackMain_Window.activeSelf);
        Assert.Equal(1, Ads);
        Do("CloseBackMain");
        Assert.False(gm.BackMain_Window.activeSelf);
        // No scene named MainMenu is registered, so Engine builds nothing, and only "wait" is
        // taken afterwards.
        Do("ShowBackMain", "BackMainOK");
        Assert.Equal("MainMenu", Engine.loadedLevel);
    }

    [Fact]
    public void Hide_and_open_toggle_the_corner_buttons()
    {
        // hide works during the briefing; open brings re, pl and ho back.
        Play(1, "hide");
        Assert.False(gm.re.activeSelf || gm.pl.activeSelf || gm.ho.activeSelf);
        Do("open");
        Assert.True(gm.re.activeSelf && gm.pl.activeSelf && gm.ho.activeSelf);
    }
}
