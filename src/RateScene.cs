/*
 * Rating prompt screen: opening shows the board at full size, and the rate button maps
 * TJApp.channel to the matching RateApp.Channel before calling TJSDKBase.Instance.RateGame. Half a
 * second later it records the rating in PlayerPrefs and closes itself through SceneManager.
 */
using DG.Tweening;
using VELMENEX.DevKit.Anal;
using BelviNia.Rate;
using UnityEngine;

public class RateScene : SceneCtrl
{
    public Transform Tran_Board;
    
    private void OnEnable()
    {
        // Resets the board on every open so it always appears at full scale.
        Tran_Board.gameObject.SetActive(true);
        Tran_Board.localScale = Vector3.one;
        gameObject.SetActive(true);
    }

    public void RateUS()
    {
        AudioManager.PlaySound(5);

        // A channel string with no case here makes no rating call, but the delayed save and close
        // below still run.
        switch (TJApp.channel)
        {
            case "taptap":
                TJSDKBase.Instance.RateGame(RateApp.Channel.taptap);
                break;
            case "haoyou":
                TJSDKBase.Instance.RateGame(RateApp.Channel.haoyou);
                break;
            case "baidu":
                TJSDKBase.Instance.RateGame(RateApp.Channel.baidu);
                break;
            case "oppo":
                TJSDKBase.Instance.RateGame(RateApp.Channel.oppo);
                break;
            case "vivo":
                TJSDKBase.Instance.RateGame(RateApp.Channel.vivo);
                break;
            case "lenovo":
                TJSDKBase.Instance.RateGame(RateApp.Channel.lenovo);
                break;
            case "xiaomi":
                TJSDKBase.Instance.RateGame(RateApp.Channel.xiaomi);
                break;
            case "qihoo":
                TJSDKBase.Instance.RateGame(RateApp.Channel.qihoo);
                break;
            case "4399":
                TJSDKBase.Instance.RateGame(RateApp.Channel.m4399);
                break;
            case "meizu":
                TJSDKBase.Instance.RateGame(RateApp.Channel.meizu);
                break;
            case "huawei":
                TJSDKBase.Instance.RateGame(RateApp.Channel.huawei);
                break;
            case "jiuyou":
                TJSDKBase.Instance.RateGame(RateApp.Channel.jiuyou);
                break;
            case "wandoujia":
                TJSDKBase.Instance.RateGame(RateApp.Channel.jiuyou);
                break;
        }

        // Stores Rate = 1 and closes after 0.5 s, whether or not a rating call was made.
        TimerManager.AddDelayTimer("delayGet", 0.5f, delegate (object[] args)
        {
            PlayerPrefs.SetInt("Rate", 1);
            Close();
        });

    }

    public void Close()
    {
        // Closes through SceneManager by the Rate name rather than deactivating this object
        // directly.
        SceneManager.instance.CloseScene(SceneManager.SceneName.Rate);
    }
}
