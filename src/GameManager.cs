/*
 * Starts the app. Awake fixes input and frame rate, loads settings through DataManager.Init and
 * then language data, which reads those settings. Start runs the first-launch and daily checks,
 * then opens the Title screen. The daily check reads a date from the local clock or a web time
 * service, turns midnight of that day into an int with MyFunction.ConvertDateTimeInt, and calls
 * DailyInit when that value is larger than the one stored in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏总类
/// </summary>
public partial class GameManager : MonoBehaviour {

    public static GameManager instance;

    public GameObject GUI_FPS;

    //-----------------------------检测事件---------------------------
    public static Action<DataType> CheckDataEvent;
    string timeURL = "http://cgi.im.qq.com/cgi-bin/cgi_svrtime"; // 腾讯的时间接口
    int year;
    int month;
    int day;
    int hour;
    int min;
    int sec;
    //-----------------------------检测事件---------------------------

    void Awake () {
        instance = this;
        
        Debug.Log(TJSDKBase.Instance);
        Debug.Log(TJ.DevKit.TJDK.GO);

        Input.multiTouchEnabled = false;
        Application.targetFrameRate = 60;
        DataManager.Init();
        // LanguageManager.Init reads DataManager.mGameSettings, so it has to come after
        // DataManager.Init.
        LanguageManager.Init();
    }

    void Start () {
        CheckCommonEvents();

        SceneManager.instance.OpenScene(SceneManager.SceneName.Title);
    }

    void Update () {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            TJApp.Quit();
        }
	}

    /// <summary>
    /// 检测基础事件
    /// </summary>
    void CheckCommonEvents() {
        if (!PlayerPrefs.HasKey("FirstGame")) {
            FirstGame();
        }

        // true means the local clock, so the web request branch of GetTime is not taken from here.
        CheckDailyInit(true);
    }
    /// <summary>
    /// 检测是否是第二天
    /// </summary>
    /// <param name="local">是否获取本机时间</param>
    void CheckDailyInit(bool local = true) {
        StartCoroutine(GetTime(local));
    }
    IEnumerator GetTime(bool local) {
        if (!local) {
            WWW www = new WWW(timeURL);
            // The coroutine waits for the request; on an error it falls back to the local clock.
            yield return www;
            if (www.error == null) {
                SplitTime(www.text); //分割取得的时间
            }else{
                SplitTime(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));//当获取网络时间失败是调用系统的时间
            }
        } else {
            SplitTime(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
        }
        // Only the date counts, since the time is set to 00:00:00: two launches on the same day
        // give the same value and DailyInit runs once, while the next day's midnight is larger and
        // triggers it again.
        int _i = MyFunction.ConvertDateTimeInt(new DateTime(year, month, day, 0, 0, 0));
        if (_i > PlayerPrefs.GetInt("DailyInit", 0))
        {
            DailyInit();
            PlayerPrefs.SetInt("DailyInit", _i);
        }
    }
    void SplitTime(string dateTime) {
        // Expects year-month-day hour:min:sec; each separator becomes '|', so the split yields six
        // fields in that order. Fewer fields or non-numeric parts throw.
        dateTime = dateTime.Replace("-", "|");
        dateTime = dateTime.Replace(" ", "|");
        dateTime = dateTime.Replace(":", "|");
        string[] times = dateTime.Split('|');
        year = int.Parse(times[0]);
        month = int.Parse(times[1]);
        day = int.Parse(times[2]);
        hour = int.Parse(times[3]);
        min = int.Parse(times[4]);
        sec = int.Parse(times[5]);
    }
    /// <summary>
    /// 第一次游戏
    /// </summary>
    void FirstGame() {
        // CheckCommonEvents tests only whether this key exists, not its value.
        PlayerPrefs.SetInt("FirstGame", 1);
    }
    /// <summary>
    /// 每天第一次登录初始化
    /// </summary>
    void DailyInit() {
    }
}
