/*
 * Draws a two-player split-screen race HUD with immediate-mode GUI. Start caches the Race_Manager
 * and its registered racer list. Update looks up both players' racer details once they exist,
 * rebuilds every window rectangle from the current screen size and advances the image-countdown
 * hide delay. OnGUI, on repaint events only, advances the GO window delay and draws each window
 * whose flag is set, reading live racer data. Setting CurrentCount and ShowCountdownWindow drives
 * the start countdown windows, and RaceFinished swaps the HUD for the results table.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using RacingGameKit;

[AddComponentMenu("Racing Game Kit/UI/Race UI - Split Screen")]
[RequireComponent(typeof(Race_Manager))]
public class RaceUI_SplitScreen : MonoBehaviour, RacingGameKit.Interfaces.IRGKUI
{
    private float iScreenWidth;
    private float iScreenHeight;

    Rect windowPlacementP1;
    Rect windowPlacementP2;


    Rect windowTimeP1;
    Rect windowTimeP2;

    Rect windowCountdownCharacter;
    /// <summary>
    /// Raised by ShowCountdownWindow in Character style and cleared by RenderCountdownWindow once
    /// the count reads 0.
    /// </summary>
    public bool _ShowCharacterCountdown = false;
    /// <summary>
    /// Decides which countdown window ShowCountdownWindow controls.
    /// </summary>
    public enum enumCoundownStyle { Character=1, Images=2 };
    public enumCoundownStyle CountdownWindowStyle = enumCoundownStyle.Character;
    Rect windowCountdownImage;
    public bool _ShowImageCountdown = false;
    /// <summary>
    /// Set when the image countdown is hidden, so processHideTimers keeps the lights up for
    /// ImageCountdownDelay more seconds before clearing it.
    /// </summary>
    bool StartHideTimerForImageCoutdown = false;
    public Texture2D StartRedTexture;
    public Texture2D StartGreenTexture;
    public Texture2D StartYellowTexture;
    public Texture2D StartBlankTexture;
    public int ImageCountdownDelay = 1;//after countdown reaches 0 pause (in seconds) and then hide
    /// <summary>
    /// Whole seconds the GO window stays up, counted down by CountDownForGoWindow.
    /// </summary>
    public int GoHideWindowDelay = 1;

    Rect windowResults;
    public bool _ShowResults = false;

    Rect windowCheckPointTimer;
    public bool _ShowCheckPointTimer = false;

    public bool _ShowPlacementWindow = true;
    public bool _ShowTimeWindow = true;

    Rect windowWrongP1;
    Rect windowWrongP2;
    public Texture2D WrongWayTexture;
    public bool _ShowWrongWay = false;

    Rect windowGo;
    public bool _ShowGoWindow = false;


    Race_Manager _RaceManager;
    /// <summary>
    /// Start replaces this with the manager's own list, so the results follow that list's current
    /// order.
    /// </summary>
    private List<Racer_Detail> RacerList = new List<Racer_Detail>();
    private float currentCount = 0;

    public GUISkin UISkin;
    private Racer_Detail Player1;
    private Racer_Detail Player2;

    /// <summary>
    /// Set once both players exist, even if a Racer_Register is missing; in that case that player
    /// stays null and its windows are skipped.
    /// </summary>
    bool racersFound = false;
    /// <summary>
    /// Set when the character countdown hits 0; it keeps CountDownForGoWindow running until the GO
    /// window is hidden.
    /// </summary>
    bool isGoShowing = false;

    /// <summary>
    /// Both processHideTimers and CountDownForGoWindow decrement this one timer.
    /// </summary>
    private float countdown_internal_timer = 1f;//this is used as a 1 sec countdown interval
    void Start()
    {
        iScreenWidth = Screen.width;
        iScreenHeight = Screen.height;

        _RaceManager = this.GetComponent(typeof(Race_Manager)) as Race_Manager;
        RacerList = _RaceManager.RegisteredRacers;

    }
    void Update()
    {
        // The lookup is attempted only until both players exist and is not retried afterwards.
        if (!racersFound)
        {
            if (_RaceManager.Player1 != null && _RaceManager.Player2 != null)
            {
                //we want to look up the racer_register (thats the class that makes a unit an racer car) and get its racerdetail
                Racer_Register reg1 = _RaceManager.Player1.gameObject.GetComponent(typeof(Racer_Register)) as Racer_Register;
                if (reg1 != null)
                {
                    Player1 = reg1.RacerDetail;
                }
                Racer_Register reg2 = _RaceManager.Player2.gameObject.GetComponent(typeof(Racer_Register)) as Racer_Register;
                if (reg2 != null)
                {
                    Player2 = reg2.RacerDetail;
                }
                racersFound = true;
            }
        }
        // Rectangles are rebuilt every frame so they follow resolution changes. Player 2's windows
        // sit half a screen lower: at 1280x720 its placement window is at (1080, 380).
        iScreenWidth = Screen.width;
        iScreenHeight = Screen.height;

        windowPlacementP1 = new Rect(iScreenWidth - 200f, 20, 300, 300);
        windowPlacementP2 = new Rect(iScreenWidth - 200f, (iScreenHeight/2)+20, 300, 300);

        windowTimeP1 = new Rect(10, 20, 350, 215);
        windowTimeP2 = new Rect(10, (iScreenHeight/2)+20, 350, 215);

        windowCountdownCharacter = new Rect((iScreenWidth / 2) - 300f, (iScreenHeight / 2) - 100f, 600, 200);
        windowCountdownImage = new Rect((iScreenWidth / 2) - 150f, (iScreenHeight / 2) - 50f, 300, 150);
        windowGo = new Rect((iScreenWidth / 2) - 300f, (iScreenHeight / 2) - 100f, 600, 200);

        windowResults = new Rect((iScreenWidth / 2) - 200f, (iScreenHeight / 2) - 125, 400, 250);

        windowCheckPointTimer = new Rect((iScreenWidth / 2) - 150f, 20, 300, 215);

        // Wrong-way icons sit in the middle of each half: at a height of 720, player 1's is at y
        // 80 and player 2's at y 440.
        windowWrongP1 = new Rect((iScreenWidth / 2) - 20f, (iScreenHeight /4)-100f, 100, 100);
        windowWrongP2 = new Rect((iScreenWidth / 2) - 20f, ((iScreenHeight / 4)*3)-100f, 100, 100);

        processHideTimers();

    }
    /// <summary>
    /// Steps ImageCountdownDelay down by one each time the timer drops below 0.1, then reloads the
    /// timer to 1, so each step lasts about 0.9 seconds. When the delay reaches 0, the image
    /// countdown is hidden and the timer flag is cleared, so a delay of 1 hides the lights about
    /// 0.9 seconds after the hide request.
    /// </summary>
    void processHideTimers()
    {
        //This is for the hide delay used by Image countdown
        if (StartHideTimerForImageCoutdown)
        {
            countdown_internal_timer -= Time.deltaTime;
            if (ImageCountdownDelay > 0)
            {
                if (countdown_internal_timer < 0.1f)
                {
                    ImageCountdownDelay -= 1;
                    countdown_internal_timer = 1f;
                }
                _ShowImageCountdown = true;
            }
            else
            {
                _ShowImageCountdown = false;
                StartHideTimerForImageCoutdown = false;
            }

        }   
    }
    void OnGUI()
    {
        // Drawing and the GO delay run only on Repaint events, so the delay advances once per
        // rendered frame instead of once per GUI event.
        if (Event.current.type.Equals(EventType.Repaint))
        {
            if (isGoShowing)
            {
                CountDownForGoWindow();
            }
            if (UISkin != null)
            {
                GUI.skin = UISkin;
            }
            if (_ShowPlacementWindow)
            {
                // Player windows use paired ids: 800/801 for placement, 850/851 for lap times and
                // 900/901 for wrong way.
                if (Player1 != null) windowPlacementP1 = GUI.Window(800, windowPlacementP1, RenderPlacementWindowP1, string.Empty, "PlacementWindowStyle");
                if (Player2 != null) windowPlacementP2 = GUI.Window(801, windowPlacementP2, RenderPlacementWindowP2, string.Empty, "PlacementWindowStyle");
            }
            if (_ShowTimeWindow)
            {
                if (Player1 != null) windowTimeP1 = GUI.Window(850, windowTimeP1, RenderLapWindowP1, string.Empty, "LapWindowStyle");
                if (Player2 != null) windowTimeP2 = GUI.Window(851, windowTimeP2, RenderLapWindowP2, string.Empty, "LapWindowStyle");
            }
            if (_ShowCharacterCountdown)
            {
                windowCountdownCharacter = GUI.Window(999, windowCountdownCharacter, RenderCountdownWindow, string.Empty, "CountDownWindowStyle");
            }
            if (_ShowImageCountdown)
            {
                windowCountdownImage = GUI.Window(999, windowCountdownImage, RenderCountDownWindowImages, string.Empty, "TransparentWindow");
            }
            if (_ShowGoWindow)
            {
                windowGo = GUI.Window(999, windowGo, RenderGoWindow, string.Empty, "CountDownWindowStyle");
            }

            if (_ShowResults)
            {
                windowResults = GUI.Window(4, windowResults, RenderResultsWindow, "RACE RESULTS", "ResultsWindowStyle");
            }
            if (_ShowCheckPointTimer)
            {
                windowCheckPointTimer = GUI.Window(5, windowCheckPointTimer, RenderCheckPointTimer, string.Empty, "LapWindowStyle");
            }

            // Player1 and Player2 stay null until Update finds the racers, so their windows wait
            // for that lookup.
            if (_ShowWrongWay && Player1 != null && Player1.RacerWrongWay)
            {
                windowWrongP1 = GUI.Window(900, windowWrongP1, RenderWrongWayWindowP1, string.Empty, "TransparentWindow");
            }
            if (_ShowWrongWay && Player2 != null && Player2.RacerWrongWay)
            {
                windowWrongP2 = GUI.Window(901, windowWrongP2, RenderWrongWayWindowP2, string.Empty, "TransparentWindow");
            }
        }
    }
    #region Properties
    /// <summary>
    /// The countdown number: the character window shows "Ready!" while it equals the manager's
    /// TimerCountdownFrom, and the light images key off 1 and 0.
    /// </summary>
    public float CurrentCount
    {
        get { return currentCount; }
        set { currentCount = value; }
    }
    /// <summary>
    /// The getter reports only the character window flag, whatever the style.
    /// </summary>
    public bool ShowCountdownWindow
    {
        get
        {
            return _ShowCharacterCountdown;
        }
        set
        {
            // Character style shows or hides at once; Images style shows at once but hides through
            // the delay in processHideTimers.
            if (CountdownWindowStyle == enumCoundownStyle.Character)
            {
                _ShowCharacterCountdown = value;
            }
            else if(value)//if we re-show the window we want our hide timer to override the hide process
            {
                _ShowImageCountdown = value;
            }
            else //otherwise start the hide delay process
            {
                StartHideTimerForImageCoutdown = true;
            }

        }
    }
    public bool ShowPlacementWIndow
    {
        get
        {
            return _ShowPlacementWindow;
        }
        set
        {
            _ShowPlacementWindow = value;
        }
    }
    public bool ShowTimeWindow
    {
        get
        {
            return _ShowTimeWindow;
        }
        set
        {
            _ShowTimeWindow = value;
        }
    }
    public bool ShowCheckPointWindow
    {
        get
        {
            return _ShowCheckPointTimer;
        }
        set
        {
            _ShowCheckPointTimer = value;
        }
    }
    public bool ShowWrongWayWindow
    {
        get
        {
            return _ShowWrongWay;
        }
        set
        {
            _ShowWrongWay = value;
        }
    }

    #endregion
    #region Render Windows
    /// <summary>
    /// Turns off the placement, time and checkpoint windows and turns on results.
    /// </summary>
    public void ShowResultsWindow()
    {
        _ShowPlacementWindow = false;
        _ShowTimeWindow = false;
        _ShowPlacementWindow = false;
        _ShowResults = true;
        _ShowCheckPointTimer = false; //just in case...to prevent overlapping windows
    }
    #region User Renderws
    /// <summary>
    /// Counting from 3 shows Ready!, 2, 1 and 0; the frame that draws 0 also hides this window and
    /// starts the GO window delay.
    /// </summary>
    void RenderCountdownWindow(int windowID)
    {
    	string CurrentValue=currentCount.ToString();
    	if (currentCount == _RaceManager.TimerCountdownFrom)
    	{
    		CurrentValue = "Ready!";
    	}
    	else if (CurrentValue == "0")
    	{
    		_ShowCharacterCountdown = false;
            isGoShowing = true; //this window will also show some GO text so set that window up to show
    	}
        GUI.Label(new Rect(280, 70, 35, 20), CurrentValue, "CountDownText");
    }
    /// <summary>
    /// Three lights sit side by side: red always, yellow once the count is 1 or less, green at 0,
    /// and blanks otherwise. Count 2 shows red only, 1 shows red and yellow, and 0 shows all three.
    /// All four textures must be set, or a text warning is drawn instead.
    /// </summary>
    void RenderCountDownWindowImages(int WindowID)
    {
        if (StartBlankTexture != null && StartRedTexture != null && StartYellowTexture != null && StartGreenTexture != null)
        {
            GUI.DrawTexture(new Rect(0, 0, 100f, 100f), StartRedTexture);
            if (currentCount <= 1)
            {
                GUI.DrawTexture(new Rect(100f, 0, 100f, 100f), StartYellowTexture);
            }
            else
            {
                GUI.DrawTexture(new Rect(100f, 0, 100f, 100f), StartBlankTexture);
            }
            if (currentCount == 0)
            {
                GUI.DrawTexture(new Rect(200f, 0, 100f, 100f), StartGreenTexture);
            }
            else
            {
                GUI.DrawTexture(new Rect(200f, 0, 100f, 100f), StartBlankTexture);
            }
        }
        else
        {
            GUI.Label(new Rect(280, 70, 35, 20), "MISSING TEXTURE!", "CountDownText");
        }
    }
    void RenderGoWindow(int windowID)
    {
        GUI.Label(new Rect(280, 70, 35, 20), "GO!", "CountDownText");
    }
    /// <summary>
    /// Uses the same one-second stepping as processHideTimers, applied to GoHideWindowDelay. While
    /// the delay is above zero the GO window stays shown, then both GO flags are cleared.
    /// </summary>
    void CountDownForGoWindow()
    {
        if (isGoShowing)
        {
            countdown_internal_timer -= Time.deltaTime;
            if (GoHideWindowDelay > 0)
            {
                if (countdown_internal_timer < 0.1f)
                {
                    GoHideWindowDelay -= 1;
                    countdown_internal_timer = 1f;
                }
                _ShowGoWindow = true;
            }
            else
            {
                _ShowGoWindow = false;
                isGoShowing = false;
            }
        }
    }

    /// <summary>
    /// Shows the lap as current over RaceLaps, plus the current, last and best times with two
    /// decimals; once the racer has finished, the current time reads zero.
    /// </summary>
    void RenderLapWindowP1(int windowID)
    {
        GUI.Label(new Rect(5, 0, 90, 20), "Player 1", "PL_LapLabel_Gray");
        GUI.Label(new Rect(5, 15, 90, 20), "LAP", "PL_LapLabel_Gray");
        GUI.Label(new Rect(100, 10, 70, 20), Player1.RacerLap + "/" + _RaceManager.RaceLaps, "PL_LapLabelBig_White");

        GUI.Label(new Rect(5, 55, 90, 20), "CURRENT", "PL_LapLabel_Gray");
        if (!Player1.RacerFinished) GUI.Label(new Rect(100, 50, 70, 20),FormatTime(Player1.RacerCurrentLapTime,true,2), "PL_LapLabelBig_White");
        else GUI.Label(new Rect(100, 50, 70, 20), FormatTime(0f,true,2), "PL_LapLabelBig_White");

        GUI.Label(new Rect(5, 95, 90, 20), "LAST", "PL_LapLabel_Gray");
        GUI.Label(new Rect(100, 90, 70, 20), FormatTime(Player1.RacerLastTime,true,2), "PL_LapLabelBig_White");

        GUI.Label(new Rect(5, 135, 90, 20), "BEST", "PL_LapLabel_Gray");
        GUI.Label(new Rect(100, 130, 70, 20), FormatTime(Player1.RacerBestTime,true,2),"PL_LapLabelBig_White");
    }
    /// <summary>
    /// Same layout as player 1's lap window, reading Player2.
    /// </summary>
    void RenderLapWindowP2(int windowID)
    {
        GUI.Label(new Rect(5, 0, 90, 20), "Player 2", "PL_LapLabel_Gray");
        GUI.Label(new Rect(5, 15, 90, 20), "LAP", "PL_LapLabel_Gray");
        GUI.Label(new Rect(100, 10, 70, 20), Player2.RacerLap + "/" + _RaceManager.RaceLaps, "PL_LapLabelBig_White");

        GUI.Label(new Rect(5, 55, 90, 20), "CURRENT", "PL_LapLabel_Gray");
        if (!Player2.RacerFinished) GUI.Label(new Rect(100, 50, 70, 20),FormatTime(Player2.RacerCurrentLapTime,true,2), "PL_LapLabelBig_White");
        else GUI.Label(new Rect(100, 50, 70, 20), FormatTime(0f,true,2), "PL_LapLabelBig_White");

        GUI.Label(new Rect(5, 95, 90, 20), "LAST", "PL_LapLabel_Gray");
        GUI.Label(new Rect(100, 90, 70, 20), FormatTime(Player2.RacerLastTime,true,2), "PL_LapLabelBig_White");

        GUI.Label(new Rect(5, 135, 90, 20), "BEST", "PL_LapLabel_Gray");
        GUI.Label(new Rect(100, 130, 70, 20), FormatTime(Player2.RacerBestTime,true,2),"PL_LapLabelBig_White");

    }
    /// <summary>
    /// Position reads as standing over the number of registered racers, e.g. 2/6.
    /// </summary>
    void RenderPlacementWindowP1(int windowID)
    {
        
        GUI.Label(new Rect(5, 15, 90, 20), "POS", "PL_LapLabel_Gray");
        GUI.Label(new Rect(100, 10, 70, 20), Player1.RacerStanding + "/" + _RaceManager.RegisteredRacers.Count, "PL_LapLabelBig_White");
    }
    void RenderPlacementWindowP2(int windowID)
    {
        
        GUI.Label(new Rect(5, 15, 90, 20), "POS", "PL_LapLabel_Gray");
        GUI.Label(new Rect(100, 10, 70, 20), Player2.RacerStanding + "/" + _RaceManager.RegisteredRacers.Count, "PL_LapLabelBig_White");
    }
    /// <summary>
    /// Each racer takes two 20-pixel rows starting at y 60, a status row and a lap-times row, so
    /// the third racer starts at y 140. Finished racers show their total time, destroyed ones DNF,
    /// and the rest their distance in whole metres, with negatives clamped to 0. The place number
    /// is the list index plus one.
    /// </summary>
    void RenderResultsWindow(int windowID)
    {
        float iHeight = 60;
        for (int i = 0; i < RacerList.Count; i++)
        {

            float distance = RacerList[i].RacerDistance;
            if (distance < 0) { distance = 0; }

            if (RacerList[i].RacerFinished)
            {
                GUI.Label(new Rect(10, iHeight, 55, 20), FormatTime(RacerList[i].RacerTotalTime,true,2), "PL_Time_White");
            }
            else if (RacerList[i].RacerDestroyed)
            {
                GUI.Label(new Rect(10, iHeight, 55, 20), "DNF", "PL_Time_White");
            }
            else
            {

                GUI.Label(new Rect(10, iHeight, 55, 20), String.Format("{0:0}m", distance), "PL_Time_White");

            }
            GUI.Label(new Rect(65, iHeight, 20, 20), (i + 1) + ".", "PL_Time_White");
            GUI.Label(new Rect(90, iHeight, 150, 20), RacerList[i].RacerName.ToString(), "PL_Label_White");

            // Lap times use one decimal and each is followed by a separator: 62.35 and 61.85
            // seconds give "[01:02:3 - 01:01:8 - ]".
            string times = string.Empty;
            foreach (float LapTime in RacerList[i].RacerLapTimes)
            {
                times += FormatTime(LapTime,true,1) + " - ";
            }
            iHeight += 20;
            GUI.Label(new Rect(90, iHeight, 450, 20), "[" + times + "]", "PL_Label_White");

            iHeight += 20;
        }
    }
    void RenderCheckPointTimer(int windowID)
    {
        GUI.Label(new Rect(85, 30, 335, 20), "Next Checkpoint", "PL_Label_White");
        // Shows the manager's TimeNextCheckPoint with one decimal.
        GUI.Label(new Rect(0, 60, 335, 20), FormatTime(_RaceManager.TimeNextCheckPoint, true, 1), "CountDownText");
    }

    void RenderWrongWayWindowP1(int windowID)
    {
        if (WrongWayTexture != null)
        {
            // Centres the 75-pixel icon in the 100-pixel window: 50 - 37.5 gives a 12.5 offset.
            GUI.DrawTexture(new Rect(windowWrongP1.width/2 - 37.5f, 0, 75, 75), WrongWayTexture);
        }
        else
        {
            GUI.Label(new Rect(0, 0, 75, 75), "Wrong Way!", "PL_Label_White");
        }
    }
    void RenderWrongWayWindowP2(int windowID)
    {
        if (WrongWayTexture != null)
        {
            GUI.DrawTexture(new Rect(windowWrongP2.width / 2 - 37.5f, 0, 75, 75), WrongWayTexture);
        }
        else
        {
            GUI.Label(new Rect(0, 0, 75, 75), "Wrong Way!", "PL_Label_White");
        }
    }
    #endregion
    #endregion
    #region Subscribed events
    /// <summary>
    /// RaceType is not used; any finish shows the results table.
    /// </summary>
    public void RaceFinished(string RaceType)
    {
        ShowResultsWindow();
    }
    public void PlayerCheckPointPassed(CheckPointItem PassedCheckPointItem)
    {
    }
    #endregion
    /// <summary>
    /// Minutes and seconds come from the TimeSpan parts, and zero or negative input returns
    /// "00:00:00" whatever the flags. A FractionDecimals of exactly 2 gives hundredths; any other
    /// value gives tenths. For 75.5 the result is 01:15:50 with two decimals, 01:15:5 with one, and
    /// 01:15 without a fraction.
    /// </summary>
    public string FormatTime(float TimeValue, bool ShowFraction, float FractionDecimals)
    {
        string time = "00:00:00";
        if (TimeValue > 0)
        {
            TimeSpan t = TimeSpan.FromSeconds(TimeValue);
            float minutes = t.Minutes;
            float seconds = t.Seconds;
            // Hundredths from the fractional part, cut like the seconds: 12.345 gives 34, and 12.996
            // gives 99, never 100.
            float fraction = Mathf.FloorToInt((TimeValue * 100) % 100);
            if (ShowFraction)
            {
                if (FractionDecimals == 2)
                {
                    time = String.Format("{0:00}:{1:00}:{2:00}", minutes, seconds, fraction);
                }
                else
                {
                    // With one decimal the tenths digit is shown: 12.345 gives "00:12:3".
                    time = String.Format("{0:00}:{1:00}:{2:0}", minutes, seconds, Mathf.FloorToInt(fraction / 10));
                }
            }
            else
            {
                time = String.Format("{0:00}:{1:00}", minutes, seconds);
            }
        }
        return time;
    }
}
