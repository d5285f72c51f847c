/*
 * Runs one battle scene. Start reads the chosen level from GlobalInfo, turns on that mission's
 * objects, places the small ship (levels 1–2) or the big ship (3–5) at its spawn point, sets the
 * timer and starts the briefing coroutines. Each frame, Update drains the fire-button cooldowns,
 * maps the slider to field of view and copies ship health into the health sprite. It then checks
 * end states in order: every enemy counted down (childcount zero), health zero, then time zero.
 * Button handlers pause and resume through GlobalInfo flags and Time.timeScale, and Replay,
 * NextLevel and returnHome reload scenes.
 */
using UnityEngine;
using System.Collections;
using GlobalScripts;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
    public GameObject Lisenter;

    //move camera position
    public Vector3 smallShipCamerapos = new Vector3(0f, 0.15f, -0.35f);
    /// <summary>
    /// Both offsets are local positions under the ship's CameraParent, applied by CameraTrans: the
    /// small one for levels 1 and 2, this one for every other level.
    /// </summary>
    public Vector3 bigShipCamerapos = new Vector3(0f, 0.2f, -0.4f);

    /// <summary>
    /// fillAmount doubles as the cooldown display: TankShoot sets it to 1 and Update drains it to
    /// 0, at which point the shot is ready.
    /// </summary>
    public UISprite firebutton;
    public UISprite multifirebutton;

    public GameObject smallMyship;
    public GameObject bigMyship;

    //mission end
    public GameObject ingame;
    public GameObject missionCom;
    public GameObject complete;
    public GameObject missionFail;
    public GameObject pauseMenu;

    /// <summary>
    /// Seconds Update waits after childcount reaches 0 before showing the complete screen; it
    /// counts down in scaled time.
    /// </summary>
    private float completeTime = 3f;

    //shell status
    private bool isShellReady = false;
    /// <summary>
    /// Both flags start false, so each button must drain once from its initial fill before the
    /// first shot.
    /// </summary>
    private bool isMultiShellReady = false;

    public GameObject slight;
    public UISlider slider;
    public UnityEngine.Camera NGUIcamera;
    public UISprite myHealth;
    /// <summary>
    /// Mission, myshippos and MissionNumber are read at index levelnumber − 1 in Start, so each
    /// needs an entry for every level from 1 to 5 that can be loaded.
    /// </summary>
    public GameObject[] Mission;
    public Transform[] myshippos;
    public int[] MissionNumber;
    /// <summary>
    /// Set from MissionNumber in Start, and Update treats 0 as mission complete. Being static, it
    /// keeps its value across scene loads until Start overwrites it.
    /// </summary>
    public static int childcount = 0;

    /// <summary>
    /// Found by path under the active ship; the arrow buttons yaw it, and CameraTrans parents the
    /// camera to it.
    /// </summary>
    Transform CameraTransParent;

    /// <summary>
    /// A copy taken once in Start for the briefing index. Update, Replay and the ship selection
    /// read GlobalInfo.levelnumber instead, and that value moves ahead when a mission is completed.
    /// </summary>
    int levelnumber = 0;

    GameObject Tcontroller;
    Transform shippos = null;

    /// <summary>
    /// Remaining mission time in seconds: 90, 120 or 150 by level, counted down only after the
    /// briefing and clamped at 0 by Update.
    /// </summary>
    private float secTime;
    public UILabel timelabel;
    public GameObject mainNGUIcamera;
    /// <summary>
    /// Cleared after the first pass through an end branch, so the level increment, save and ad run
    /// once even though Update enters that branch every frame afterwards.
    /// </summary>
    private bool admobflag = true;
    private bool admobflag1 = true;
    /// <summary>
    /// Starts false, so a Replay before any completion does not step levelnumber back.
    /// </summary>
    private bool isnextlevel;
    public GoogleAnalyticsV3 gav3;
    public GameObject[] briefingLabel;
    public GameObject briefingcamera;

    public static GameManager instance;

    public GameObject Restart_Window;
    public GameObject BackMain_Window;
    public GameObject pl;
    public GameObject re;
    public GameObject ho;
    public UILabel bullettxt;
    /// <summary>
    /// Shared ammo: a single shot costs 1, a multi shot costs 2, and AddBulletOK adds 10.
    /// </summary>
    public int fullbullet = 10;
    public GameObject addbullet;
    public GameObject good;
    public GameObject getted;
    public GameObject lookfor;
    /// <summary>
    /// Set once health falls below half, so that warning popup appears only one time per scene.
    /// </summary>
    public bool half;

    /// <summary>
    /// True while the pointer ray from the NGUI camera hits any collider; public and static, so any
    /// script can read it without a GameManager reference.
    /// </summary>
    public static bool isslider = false;

    void Start()
    {
        // During the briefing the listener sits offset by (1, 1, 1) from the UI camera; Skip or
        // ActionCamera moves it to the main camera later.
        if (GlobalInfo.isSound)
        {
            Lisenter.transform.position = mainNGUIcamera.transform.position + new Vector3(1f, 1f, 1f);
        }
        bullettxt.text = "" + fullbullet;
        // These statics survive scene loads, so each mission clears them before it starts.
        GlobalInfo.cameraFlag = false;
        GlobalInfo.cameraTrans = false;
        GlobalInfo.isPause = false;
        GlobalInfo.isStartlauch = false;
        GlobalInfo.isstart = false;
        levelnumber = GlobalInfo.levelnumber;
        Tcontroller = GameObject.Find("Controller");
        // GlobalInfo.levelnumber must be at least 1 here; a value of 0 would index −1 and throw.
        briefingLabel[levelnumber - 1].SetActive(true);

        //mission 1
        if (levelnumber == 1)
        {
            Mission[0].SetActive(true);

            shippos = myshippos[0];
            childcount = MissionNumber[0];

            // Levels 1 and 2 use the small ship, and the ship-specific branches elsewhere test the
            // same two numbers.
            smallMyship.SetActive(true);

            smallMyship.transform.position = shippos.position;
            smallMyship.transform.rotation = shippos.rotation;
            // Matching the camera to the ship's rotation makes the follow camera start facing the
            // same way as the ship.
            UnityEngine.Camera.main.transform.rotation = smallMyship.transform.rotation;

            // GameObject.Find only returns active objects, which is why the ship is activated
            // before its CameraParent and CameraPosition children are looked up.
            CameraTransParent = GameObject.Find(smallMyship.name + "/CameraParent").transform;

            UnityEngine.Camera.main.transform.GetComponent<SmoothFollow>().target = GameObject.Find(smallMyship.name + "/CameraPosition").transform;

            secTime = 90f;

            // The controller stays hidden during the briefing; ActionCamera or Skip shows it
            // again.
            Tcontroller.SetActive(false);

            // ActionCamera ends the briefing after 15 seconds unless Skip ends it first.
            StartCoroutine(ActionCamera());
            StartCoroutine(actionlabel());

        }
        //mission 2
        else if (levelnumber == 2)
        {
            Mission[1].SetActive(true);

            shippos = myshippos[1];
            childcount = MissionNumber[1];

            smallMyship.SetActive(true);

            smallMyship.transform.position = shippos.position;
            smallMyship.transform.rotation = shippos.rotation;
            UnityEngine.Camera.main.transform.rotation = smallMyship.transform.rotation;

            CameraTransParent = GameObject.Find(smallMyship.name + "/CameraParent").transform;

            UnityEngine.Camera.main.transform.GetComponent<SmoothFollow>().target = GameObject.Find(smallMyship.name + "/CameraPosition").transform;

            secTime = 90f;

            Tcontroller.SetActive(false);

            StartCoroutine(ActionCamera());
            StartCoroutine(actionlabel());

        }
        //mission 3
        else if (levelnumber == 3)
        {
            Mission[2].SetActive(true);

            // Levels 3 to 5 use the big ship.
            bigMyship.SetActive(true);

            shippos = myshippos[2];
            childcount = MissionNumber[2];

            bigMyship.transform.position = shippos.position;
            bigMyship.transform.rotation = shippos.rotation;
            UnityEngine.Camera.main.transform.rotation = bigMyship.transform.rotation;

            CameraTransParent = GameObject.Find(bigMyship.name + "/CameraParent").transform;
            UnityEngine.Camera.main.transform.GetComponent<SmoothFollow>().target = GameObject.Find(bigMyship.name + "/CameraPosition").transform;
            secTime = 120f;

            Tcontroller.SetActive(false);

            StartCoroutine(ActionCamera());
            StartCoroutine(actionlabel());
        }
        //mission 4
        else if (levelnumber == 4)
        {
            Mission[3].SetActive(true);

            bigMyship.SetActive(true);

            Tcontroller.SetActive(false);

            // Starting the coroutines before the ship is placed does no harm: each first yields on
            // a wait, so the rest of Start runs before them.
            StartCoroutine(ActionCamera());
            StartCoroutine(actionlabel());

            shippos = myshippos[3];
            childcount = MissionNumber[3];

            bigMyship.transform.position = shippos.position;
            bigMyship.transform.rotation = shippos.rotation;

            UnityEngine.Camera.main.transform.rotation = bigMyship.transform.rotation;

            CameraTransParent = GameObject.Find(bigMyship.name + "/CameraParent").transform;

            UnityEngine.Camera.main.transform.GetComponent<SmoothFollow>().target = GameObject.Find(bigMyship.name + "/CameraPosition").transform;

            secTime = 120f;
        }
        //mission 5
        else if (levelnumber == 5)
        {
            Mission[4].SetActive(true);

            bigMyship.SetActive(true);

            Tcontroller.SetActive(false);

            StartCoroutine(ActionCamera());
            StartCoroutine(actionlabel());

            shippos = myshippos[4];
            childcount = MissionNumber[4];

            bigMyship.transform.position = shippos.position;
            bigMyship.transform.rotation = shippos.rotation;

            UnityEngine.Camera.main.transform.rotation = bigMyship.transform.rotation;

            CameraTransParent = GameObject.Find(bigMyship.name + "/CameraParent").transform;

            UnityEngine.Camera.main.transform.GetComponent<SmoothFollow>().target = GameObject.Find(bigMyship.name + "/CameraPosition").transform;

            // 150 seconds, which the timer label shows as 02:30.
            secTime = 150f;
        }
    }

    void Update()
    {
        // Another script raises this static flag. Clearing it first makes the popup show once per
        // raise.
        if (DestroyShip.des)
        {
            DestroyShip.des = false;
            good.SetActive(true);
            AndroidUnity.Instance.ShowAd();
            Pause2();
        }
        //myship damage
        if ((myHealth.fillAmount < 0.5) && (!half))
        {
            lookfor.SetActive(true);
            AndroidUnity.Instance.ShowAd();
            Pause2();
            half = true;
        }

        //ship turn by input
        if (GlobalInfo.isLeftArrow)
        {
            // Yaws the camera mount at 10 degrees per second while the button is held; the press
            // and release handlers set the flags.
            CameraTransParent.Rotate(0, 10 * Time.deltaTime, 0);
        }
        if (GlobalInfo.isRightArrow)
        {
            CameraTransParent.Rotate(0, -10 * Time.deltaTime, 0);
        }

        if (!isShellReady)
        {
            // The drain is per frame and not scaled by deltaTime, so it also runs while
            // Time.timeScale is 0. A full button empties in about 72 frames (1 / 0.014), or about
            // 1.2 s at 60 fps.
            firebutton.fillAmount -= 0.014f;

            if (firebutton.fillAmount <= 0)
            {
                firebutton.fillAmount = 0;
                // TankShoot clears isShellReady and refills the button.
                isShellReady = true;
            }
        }

        if (!isMultiShellReady)
        {
            // About 167 frames (1 / 0.006), or about 2.8 s at 60 fps, before a multi shot is
            // ready.
            multifirebutton.fillAmount -= 0.006f;

            if (multifirebutton.fillAmount <= 0)
            {
                multifirebutton.fillAmount = 0;
                isMultiShellReady = true;
            }
        }

        // Slider 1 gives 60°, slider 0.5 gives 35° and slider 0 gives 10°, so a lower slider value
        // zooms in.
        UnityEngine.Camera.main.fieldOfView = 60f - 50f * (1f - slider.value);

        //UI blocking
        RaycastHit hit;
        Ray ray = NGUIcamera.ScreenPointToRay(Input.mousePosition);

        // The return value is ignored. hit keeps a null collider when nothing is hit, and the
        // check below relies on that.
        Physics.Raycast(ray, out hit, Mathf.Infinity);

        //Floating on UI
        if (hit.collider == null)
        {
            isslider = false;

        }
        else {
            isslider = true;
        }

        //Mission Complete
        if (childcount == 0)
        {
            ingame.SetActive(false);
            Tcontroller.SetActive(false);

            if (GlobalScripts.GlobalInfo.levelnumber == 1 || GlobalScripts.GlobalInfo.levelnumber == 2)
            {
                smallMyship.transform.GetComponent<RadarSystem>().enabled = false;
            }
            else {
                bigMyship.transform.GetComponent<RadarSystem>().enabled = false;
            }
            GlobalInfo.cameraFlag = false;
            GlobalInfo.istankshell = false;
            GlobalInfo.isPause = true;

            // The complete screen waits for completeTime to pass 0, about 3 seconds of scaled
            // time.
            if (completeTime < 0)
            {
                if (admobflag)
                {
                    if (GlobalInfo.isSound)
                    {
                        Lisenter.transform.position = mainNGUIcamera.transform.position;
                    }
                    GlobalScripts.GlobalInfo.levelnumber++;

                    // After the increment, 2 to 5 means another mission remains, and 6 means the
                    // last one was just cleared.
                    if (GlobalScripts.GlobalInfo.levelnumber <= 5)
                    {
                        missionCom.SetActive(true);

                        AndroidUnity.Instance.ShowAd();

                    }
                    else {
                        complete.SetActive(true);
                        AndroidUnity.Instance.ShowAd();
                    }

                    // Completing mission 3 makes levelnumber 4. If the stored value is below 4, 3
                    // is saved, which is the number of the mission just finished.
                    if (GlobalScripts.GlobalInfo.levelnumber > PlayerPrefs.GetInt("WarShipMissile"))
                    {

                        PlayerPrefs.SetInt("WarShipMissile", (GlobalScripts.GlobalInfo.levelnumber - 1));
                    }
                    // After the last mission levelnumber is held at 5, once the progress is saved, so
                    // a later load still finds a valid briefing index; Replay then reloads mission 5.
                    isnextlevel = GlobalScripts.GlobalInfo.levelnumber <= 5;
                    if (!isnextlevel)
                    {
                        GlobalScripts.GlobalInfo.levelnumber = 5;
                    }
                    admobflag = false;
                }
                // From now on Update leaves here every frame, so the timer label and health sprite
                // stop updating behind the complete screen.
                return;
            }
            else {
                completeTime -= Time.deltaTime;
            }
        }
        //Mission Fail
        else if (myHealth.fillAmount == 0)
        {
            ingame.SetActive(false);
            Tcontroller.SetActive(false);

            GlobalScripts.GlobalInfo.istankshell = false;
            GlobalScripts.GlobalInfo.cameraFlag = false;
            GlobalScripts.GlobalInfo.isPause = true;

            if (GlobalScripts.GlobalInfo.levelnumber == 1 || GlobalScripts.GlobalInfo.levelnumber == 2)
            {
                smallMyship.transform.GetComponent<RadarSystem>().enabled = false;
                smallMyship.transform.GetComponent<DestroyShip>().enabled = true;
            }
            else {
                bigMyship.transform.GetComponent<RadarSystem>().enabled = false;
                bigMyship.transform.GetComponent<DestroyShip>().enabled = true;
            }

            // Slow motion: deltaTime is already scaled, so the scale shrinks by a factor each
            // frame. At 60 fps it drops from 1 below 0.1 in about 137 frames, roughly 2.3 s.
            if (Time.timeScale < 0.1f)
            {
                if (admobflag)
                {
                    admobflag = false;
                    AndroidUnity.Instance.ShowAd();
                }
                // Once frozen at 0 the branch keeps entering here, so missionFail is set active
                // again every frame.
                Time.timeScale = 0;

                missionFail.SetActive(true);

                if (GlobalInfo.isSound)
                {
                    Lisenter.transform.position = mainNGUIcamera.transform.position;
                }
            }
            else {
                Time.timeScale -= Time.deltaTime;
            }
        }
        //Mission Fail---time over
        else if (secTime == 0)
        {
            ingame.SetActive(false);
            Tcontroller.SetActive(false);

            GlobalScripts.GlobalInfo.istankshell = false;
            GlobalScripts.GlobalInfo.cameraFlag = false;
            GlobalScripts.GlobalInfo.isPause = true;

            if (GlobalScripts.GlobalInfo.levelnumber == 1 || GlobalScripts.GlobalInfo.levelnumber == 2)
            {
                smallMyship.transform.GetComponent<RadarSystem>().enabled = false;
            }
            else {
                bigMyship.transform.GetComponent<RadarSystem>().enabled = false;
            }
            if (Time.timeScale < 0.1f)
            {
                if (admobflag)
                {
                    admobflag = false;
                    AndroidUnity.Instance.ShowAd();
                }
                Time.timeScale = 0;
                missionFail.SetActive(true);

                if (GlobalInfo.isSound)
                {
                    Lisenter.transform.position = mainNGUIcamera.transform.position;
                }
            }
            else {
                Time.timeScale -= Time.deltaTime;
            }
        }

        if (GlobalScripts.GlobalInfo.levelnumber == 1 || GlobalScripts.GlobalInfo.levelnumber == 2)
        {
            // Health is mirrored from the active ship's ShipController, small or big, by level.
            myHealth.fillAmount = smallMyship.transform.GetComponent<ShipController>().myhealthbar;
        }
        else {
            myHealth.fillAmount = bigMyship.transform.GetComponent<ShipController>().myhealthbar;
        }

        if (GlobalInfo.isstart)
        {
            // The timer runs only after the briefing ends, and in scaled time, so pausing stops
            // it.
            secTime -= Time.deltaTime;
        }

        if (secTime <= 0)
        {
            secTime = 0;
        }

        // Example: 125.7 s floors to 125, so min is 2 and secTmp is 5, and the label reads
        // "02:05". The minute has no leading zero only at 600 s or more.
        int secTmp = Mathf.FloorToInt(secTime);
        int min = secTmp / 60;
        secTmp = secTmp % 60;

        if (min < 10)
        {
            if (secTmp >= 10)
            {
                timelabel.text = "0" + min.ToString() + ":" + secTmp.ToString();
            }
            else {
                timelabel.text = "0" + min.ToString() + ":" + "0" + secTmp.ToString();
            }
        }
        else {

            if (secTmp >= 10)
            {
                timelabel.text = min.ToString() + ":" + secTmp.ToString();
            }
            else {
                timelabel.text = min.ToString() + ":" + "0" + secTmp.ToString();
            }
        }
    }

    public void AddBulletOK()
    {

        // The lambda is the callback passed to ShowVideoAd. It grants 10 rounds and shows the
        // getted popup, and the game stays paused until CloseGetted calls Resume.
        AndroidUnity.Instance.ShowVideoAd(() =>
        {
            addbullet.SetActive(false);

            fullbullet += 10;//＋１０
            bullettxt.text = "" + fullbullet;
            getted.SetActive(true);

            AndroidUnity.Instance.ShowAd();
        });

    }
    /// <summary>
    /// Declining the ammo offer hides it and resumes play with the ammo unchanged.
    /// </summary>
    public void AddBulletNO()
    {
        addbullet.SetActive(false);

        Resume();
    }
    public void CloseGood()
    {

        good.SetActive(false);

        Resume();
    }
    public void Closelook()
    {
        lookfor.SetActive(false);

        Resume();
    }
    public void CloseGetted()
    {
        getted.SetActive(false);

        Resume();
    }

    public void TankShoot()
    {
        // When the cooldown is still running and ammo remains, the press does nothing. The shot is
        // signalled only through the GlobalInfo flags.
        if (isShellReady && fullbullet > 0)
        {
            GlobalScripts.GlobalInfo.istankshell = true;
            GlobalScripts.GlobalInfo.isStartlauch = true;
            isShellReady = false;
            firebutton.fillAmount = 1;
            fullbullet -= 1;
            bullettxt.text = "" + fullbullet;
        }
        else if (fullbullet == 0) {
            addbullet.SetActive(true);

            Pause2();
            AndroidUnity.Instance.ShowAd();
            Time.timeScale = 0;
        }
    }

    public void MultiTankShoot()
    {
        // A multi shot needs at least 2 rounds.
        if (isMultiShellReady && fullbullet > 1)
        {
            GlobalScripts.GlobalInfo.isMultishell = true;
            GlobalScripts.GlobalInfo.isStartlauch = true;
            isMultiShellReady = false;
            multifirebutton.fillAmount = 1;
            fullbullet -= 2;
            bullettxt.text = "" + fullbullet;
        }
        else if (fullbullet <= 1)
        {
            addbullet.SetActive(true);

            Pause2();
            AndroidUnity.Instance.ShowAd();
            Time.timeScale = 0;
        }
    }

    /// <summary>
    /// levelnumber was already moved ahead when the mission was completed, so reloading BattleField
    /// starts the next mission. Time.timeScale carries across scene loads, so it is reset to 1
    /// first.
    /// </summary>
    public void NextLevel()
    {
        GlobalScripts.GlobalInfo.istankshell = false;
        Time.timeScale = 1f;
        Application.LoadLevel("BattleField");
    }

    /// <summary>
    /// Hides the re, pl and ho objects together; open shows the same three again.
    /// </summary>
    public void hide()
    {
        re.SetActive(false);

        pl.SetActive(false);

        ho.SetActive(false);

    }
    public void open()
    {
        re.SetActive(true);

        pl.SetActive(true);

        ho.SetActive(true);
    }
    /// <summary>
    /// Shows the back-to-menu confirmation. BackMainOK leaves the scene, and CloseBackMain only
    /// hides the window.
    /// </summary>
    public void ShowBackMain()
    {
        BackMain_Window.SetActive(true);

        AndroidUnity.Instance.ShowAd();
    }

    public void BackMainOK()
    {
        BackMain_Window.SetActive(false);

        returnHome();
    }
    public void CloseBackMain()
    {
        BackMain_Window.SetActive(false);

    }
    /// <summary>
    /// Shows the restart confirmation. RestartOK replays the mission, and CloseRestart only hides
    /// the window.
    /// </summary>
    public void ShowRestart()
    {
        Restart_Window.SetActive(true);

        AndroidUnity.Instance.ShowAd();
    }
    public void RestartOK()
    {
        Restart_Window.SetActive(false);

        Replay();
    }
    public void CloseRestart()
    {
        Restart_Window.SetActive(false);

    }

    /// <summary>
    /// Completing a mission already moved levelnumber ahead; stepping back reloads the same
    /// mission. After the last mission it is held at 5 and not stepped back, so this reloads mission 5.
    /// </summary>
    public void Replay()
    {
        if (isnextlevel && GlobalScripts.GlobalInfo.levelnumber != 10)
        {
            GlobalScripts.GlobalInfo.levelnumber--;
        }
        GlobalScripts.GlobalInfo.istankshell = false;
        Time.timeScale = 1;
        Application.LoadLevel("BattleField");
    }

    /// <summary>
    /// Undoes Pause and Pause2: it clears the pause flag, restores time, moves the listener to the
    /// main camera, and turns the radar, HUD and controller back on.
    /// </summary>
    public void Resume()
    {
        GlobalScripts.GlobalInfo.isPause = false;
        if (GlobalInfo.isSound)
        {
            Lisenter.transform.position = UnityEngine.Camera.main.transform.position;
        }

        Time.timeScale = 1;

        if (GlobalScripts.GlobalInfo.levelnumber == 1 || GlobalScripts.GlobalInfo.levelnumber == 2)
        {
            smallMyship.transform.GetComponent<RadarSystem>().enabled = true;
        }
        else {
            bigMyship.transform.GetComponent<RadarSystem>().enabled = true;
        }
        pauseMenu.SetActive(false);

        ingame.SetActive(true);
        Tcontroller.SetActive(true);

    }

    /// <summary>
    /// The full pause: it freezes time, turns off the radar, HUD and controller, and shows the
    /// pause menu.
    /// </summary>
    public void Pause()
    {
        GlobalScripts.GlobalInfo.isPause = true;
        if (GlobalInfo.isSound)
        {
            Lisenter.transform.position = mainNGUIcamera.transform.position;
        }
        admobflag1 = true;
        if (admobflag1)
        {
            admobflag1 = false;
        }
        Time.timeScale = 0;
        GlobalScripts.GlobalInfo.istankshell = false;
        if (GlobalScripts.GlobalInfo.levelnumber == 1 || GlobalScripts.GlobalInfo.levelnumber == 2)
        {
            smallMyship.transform.GetComponent<RadarSystem>().enabled = false;
        }
        else {
            bigMyship.transform.GetComponent<RadarSystem>().enabled = false;
        }

        ingame.SetActive(false);
        Tcontroller.SetActive(false);
        pauseMenu.SetActive(true);

        AndroidUnity.Instance.ShowAd();
    }
    /// <summary>
    /// The same as Pause but without the pause menu or the ad call. It is used by popups that show
    /// their own window and close through Resume.
    /// </summary>
    public void Pause2()
    {
        Debug.Log("1............");
        GlobalScripts.GlobalInfo.isPause = true;
        Debug.Log("2............");
        if (GlobalInfo.isSound)
        {
            Lisenter.transform.position = mainNGUIcamera.transform.position;
        }

        admobflag1 = true;
        if (admobflag1)
        {
            admobflag1 = false;
        }
        Time.timeScale = 0;
        Debug.Log("3............");
        GlobalScripts.GlobalInfo.istankshell = false;
        if (GlobalScripts.GlobalInfo.levelnumber == 1 || GlobalScripts.GlobalInfo.levelnumber == 2)
        {
            smallMyship.transform.GetComponent<RadarSystem>().enabled = false;
        }
        else {
            bigMyship.transform.GetComponent<RadarSystem>().enabled = false;
        }

        ingame.SetActive(false);
        Tcontroller.SetActive(false);
        Debug.Log("4............");
    }

    /// <summary>
    /// Restores Time.timeScale before loading, because pausing or failing leaves it at 0 and the
    /// value carries into the next scene.
    /// </summary>
    public void returnHome()
    {
        Time.timeScale = 1;
        Application.LoadLevel("MainMenu");
    }

    /// <summary>
    /// Toggles between the SmoothFollow camera and a fixed mount under CameraTransParent, tilted
    /// 20° down. In fixed mode the arrow buttons turn the view by rotating that parent.
    /// </summary>
    public void CameraTrans()
    {
        GlobalScripts.GlobalInfo.cameraTrans = !GlobalScripts.GlobalInfo.cameraTrans;

        //fix camera position
        if (GlobalScripts.GlobalInfo.cameraTrans)
        {
            UnityEngine.Camera.main.transform.GetComponent<SmoothFollow>().enabled = false;
            UnityEngine.Camera.main.transform.parent = CameraTransParent;

            if (GlobalScripts.GlobalInfo.levelnumber == 1 || GlobalScripts.GlobalInfo.levelnumber == 2)
            {
                UnityEngine.Camera.main.transform.localPosition = smallShipCamerapos;
            }
            else {
                UnityEngine.Camera.main.transform.localPosition = bigShipCamerapos;
            }
            UnityEngine.Camera.main.transform.localRotation = Quaternion.Euler(20, 0, 0);
        }
        //return initial position
        else
        {
            // Detaching the camera before re-enabling SmoothFollow leaves the camera free to
            // follow its target again.
            UnityEngine.Camera.main.transform.parent = null;
            UnityEngine.Camera.main.transform.GetComponent<SmoothFollow>().enabled = true;
        }
    }

    /// <summary>
    /// Ends the briefing early with the same steps as ActionCamera. That coroutine is not stopped,
    /// so its steps run again at 15 seconds.
    /// </summary>
    public void Skip()
    {
        GlobalScripts.GlobalInfo.isstart = true;
        briefingcamera.SetActive(false);
        mainNGUIcamera.SetActive(true);

        Tcontroller.SetActive(true);
        if (GlobalInfo.isSound)
        {
            Lisenter.transform.position = UnityEngine.Camera.main.transform.position;
        }

        if (GlobalScripts.GlobalInfo.levelnumber == 1 || GlobalScripts.GlobalInfo.levelnumber == 2)
        {
            smallMyship.transform.GetComponent<RadarSystem>().enabled = true;
        }
        else {
            bigMyship.transform.GetComponent<RadarSystem>().enabled = true;
        }
    }

    public void OnPressLeftArrow()
    {
        GlobalInfo.isLeftArrow = true;
    }

    public void OnReleaseLeftArrow()
    {
        GlobalInfo.isLeftArrow = false;
    }

    public void OnPressRightArrow()
    {
        GlobalInfo.isRightArrow = true;
    }

    public void OnReleaseRightArrow()
    {
        GlobalInfo.isRightArrow = false;
    }

    /// <summary>
    /// Silences the briefing voice, which actionlabel turns on 0.3 seconds after Start.
    /// </summary>
    public void disableSound()
    {
        briefingLabel[levelnumber - 1].transform.GetComponent<AudioSource>().enabled = false;
    }

    IEnumerator actionlabel()
    {
        yield return new WaitForSeconds(0.3f);
        briefingLabel[levelnumber - 1].transform.GetComponent<AudioSource>().enabled = true;
    }

    IEnumerator ActionCamera()
    {
        // WaitForSeconds uses scaled time, so a pause during the briefing delays the switch to
        // play.
        yield return new WaitForSeconds(15.0f);

        GlobalScripts.GlobalInfo.isstart = true;
        briefingcamera.SetActive(false);
        mainNGUIcamera.SetActive(true);
        Tcontroller.SetActive(true);
        if (GlobalInfo.isSound)
        {
            Lisenter.transform.position = UnityEngine.Camera.main.transform.position;
        }

        if (GlobalScripts.GlobalInfo.levelnumber == 1 || GlobalScripts.GlobalInfo.levelnumber == 2)
        {
            smallMyship.transform.GetComponent<RadarSystem>().enabled = true;
        }
        else {
            bigMyship.transform.GetComponent<RadarSystem>().enabled = true;
        }
    }
}
