/*
 * Title screen. Awake picks the title sprite whose name equals Application.productName from
 * Resources/Title and, for three channels, restores purchase state from PlayerPrefs and a purchase
 * query. Start plays sound 0, fills the name field and starts checking whether a rewarded ad is
 * ready for the ad button. Buttons save or randomise the player name, start a game with
 * StartNPCCount 0 (or 5 after a rewarded ad), toggle sound and buy the paid item. A purchase, like
 * a restored one, sets the Pay flag and swaps PayBtn for the hasPay marker.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using VELMENEX.DM;
using UnityEngine;
using UnityEngine.UI;

public class TitleScene : SceneCtrl
{
    public InputField inputField;
    public GameObject adBtn;

    public static int StartNPCCount = 0;
    Dictionary<string, Sprite> titleDic = new Dictionary<string, Sprite>();

    [SerializeField]
    private Image titleNameImage;

    public GameObject soundopen, soundClose, hasPay, PayBtn;

    private void Awake()
    {
        // Sprites are keyed by name; two sprites with the same name make Dictionary.Add throw.
        Sprite[] array = Resources.LoadAll<Sprite>("Title");

        foreach (var item in array)
        {
            titleDic.Add(item.name, item);
        }

        if (titleDic.ContainsKey(Application.productName))
        {
            titleNameImage.sprite = titleDic[Application.productName];
            titleNameImage.SetNativeSize();
        }
        else
        {
            Debug.LogError(string.Format("没有找到[{0}]对应的图片!",Application.productName));
        }

        // hasPay and PayBtn always show opposite states of the Pay flag.
        if (TJApp.channel.Equals("huawei") || TJApp.channel.Equals("meizu") || TJApp.channel.Equals("xiaomi"))
        {
            hasPay.SetActive(PlayerPrefs.GetInt("Pay", 0) == 1);
            PayBtn.SetActive(!(PlayerPrefs.GetInt("Pay", 0) == 1));

            TJIap.Param p = new TJIap.Param();
            // Every returned purchase is consumed; either of two named products sets Pay to 1 and
            // refreshes both markers.
            p.cbi.Add<List<TJIap.Param>>(VELMENEX.DevKit.EventType.结束, delegate (List<TJIap.Param> list)
            {
                foreach (var item in list)
                {
                    Debug.Log("恢复购买：" + item.product.name);
                    TJIap.Consume(item);
                    if (item.product.name.Equals("测试"))
                    {
                        PlayerPrefs.SetInt("Pay",1);
                        hasPay.SetActive(PlayerPrefs.GetInt("Pay", 0) == 1);
                        PayBtn.SetActive(!(PlayerPrefs.GetInt("Pay", 0) == 1));
                    }
                    if (item.product.name.Equals("真土豪"))
                    {
                        PlayerPrefs.SetInt("Pay", 1);
                        hasPay.SetActive(PlayerPrefs.GetInt("Pay", 0) == 1);
                        PayBtn.SetActive(!(PlayerPrefs.GetInt("Pay", 0) == 1));
                    }
                }
            });
            TJIap.QueryAll(p);
        }
    }

    /// <summary>
    /// After one frame, the ad button mirrors whether a rewarded ad is ready; one channel also
    /// requires TJCfg.adOpen. If none is ready, a 0.5 s repeat timer runs the same check and
    /// destroys itself once one is.
    /// </summary>
    IEnumerator WaitAdbtn()
    {
        yield return 1;
        if (!string.IsNullOrEmpty(TJApp.channel) && TJApp.channel.Equals("vivo1"))
        {
            if (TJCfg.adOpen)
            {
                adBtn.SetActive(TJAds.RewardReady());
            }
            else
            {
                adBtn.SetActive(false);
            }
        }
        else
        {
            adBtn.SetActive(TJAds.RewardReady());
        }
        if (!TJAds.RewardReady())
        {
            // Destroying first keeps a single LoopCheck timer if this coroutine runs again.
            TimerManager.Destroy("LoopCheck");
            TimerManager.AddTimerRepeat("LoopCheck", 0.5f, delegate (object[] args)
            {
                if (!string.IsNullOrEmpty(TJApp.channel) && TJApp.channel.Equals("vivo1"))
                {
                    if (TJCfg.adOpen)
                    {
                        adBtn.SetActive(TJAds.RewardReady());
                    }
                    else
                    {
                        adBtn.SetActive(false);
                    }
                }
                else
                {
                    adBtn.SetActive(TJAds.RewardReady());
                }

                if (TJAds.RewardReady())
                {
                    TimerManager.Destroy("LoopCheck");

                }
            });
        }
    }

    public void Start()
    {
        AudioManager.PlaySound(0, true);
        inputField.text = NameCreater.GetPlayerName();
        StartAdButtonCheck();
    }

    /// <summary>
    /// Empty or sensitive names are replaced by a generated one and not saved; only a valid name is
    /// stored before the ad call.
    /// </summary>
    public void Submit()
    {
        if (string.IsNullOrEmpty(inputField.text))
        {
            inputField.text = NameCreater.GetPlayerName();
            Debug.Log("名字不能为空");
            return;
        }
        if (NameCreater.CheckInSensitiveList(inputField.text))
        {
            inputField.text = NameCreater.GetPlayerName();
            Debug.Log("名字包含敏感词汇");
            return;
        }
        NameCreater.SetPlayerName(inputField.text);
        TJAds.ShowNormal();
    }

    public void RandomName()
    {
        AudioManager.PlaySound(1);

        // Takes the first name GetName returns and saves it at once.
        string name = NameCreater.GetName(1, 0)[0];
        inputField.text = name;
        NameCreater.SetPlayerName(name);

        TJAds.ShowNormal();
    }

    public void StartGame()
    {
        AudioManager.PlaySound(2);
        // Cleared so a plain start does not keep the 5 set by SuperStart.
        StartNPCCount = 0;
        SceneManager.instance.ChangeTo(SceneManager.SceneName.Game);
    }

    public void SuperStart()
    {
        AudioManager.PlaySound(1);
        // Only the reward callback starts the game, with StartNPCCount 5; when no ad is available
        // it just logs and stays on this screen.
        TJAds.Param p = new TJAds.Param();

        p.cbi.Add(VELMENEX.DevKit.EventType.发放奖励, delegate ()
        {
            StartNPCCount = 5;
            SceneManager.instance.ChangeTo(SceneManager.SceneName.Game);
        });
        p.extraAd = false;
        p.cbi.Add(VELMENEX.DevKit.EventType.没有广告, delegate ()
        {
            Debug.Log("没有广告");
        });
        TJAds.ShowReward(p);
    }

    public void SoundSwith()
    {
        // Sound 0 is restarted or stopped to match the new switch value, and the two icons show
        // the resulting state.
        AudioManager.SoundSwitch = !AudioManager.SoundSwitch;
        if (AudioManager.SoundSwitch)
        {
            AudioManager.PlaySound(0, true);
        }
        else
        {
            AudioManager.Stop(0);
        }
        soundopen.SetActive(AudioManager.SoundSwitch);
        soundClose.SetActive(!AudioManager.SoundSwitch);
    }

    public void PayMan()
    {
        // Success sets Pay to 1 and swaps the markers; failure only shows a toast.
        TJIap.Param p = new TJIap.Param();
        p.product = Product._真土豪;
        p.cbi.Add(VELMENEX.DevKit.EventType.发放奖励, delegate ()
        {
            PlayerPrefs.SetInt("Pay", 1);
            hasPay.SetActive(PlayerPrefs.GetInt("Pay", 0) == 1);
            PayBtn.SetActive(!(PlayerPrefs.GetInt("Pay", 0) == 1));
        });
        p.cbi.Add(VELMENEX.DevKit.EventType.不发奖励, delegate ()
        {
            TJSDKBase.Instance.ShowToast("支付失败");
        });
        TJIap.Purchase(p);
    }

    private void StartAdButtonCheck()
    {
        StartCoroutine(WaitAdbtn());
    }
}
