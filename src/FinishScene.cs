/*
 * Drives the end-of-round screen. Awake loads every sprite under Resources/Title into a name-keyed
 * dictionary and shows the one named after the product, or logs an error. Each enable fills in the
 * rank, score and kill count from GameCtrl and calls TJAds.ShowNormal, on the "meizu" channel only
 * every third time. Every third finish it may open the Rate scene. The justShown flag, cleared by
 * a 0.2 s timer, makes enables inside that window do nothing.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FinishScene : SceneCtrl
{
    public Text Rank;
    public Text Score;
    public Text KillCount;
    /// <summary>
    /// Static, so the show counter is shared by every instance and lasts only for the running
    /// session.
    /// </summary>
    private static int count;
    [SerializeField] private UnityEngine.UI.Image titleNameImage;
    private bool justShown;
    Dictionary<string, Sprite> titleDic = new Dictionary<string, Sprite>();
    private void Awake()
    {
        // 资源加载
        Sprite[] sprites = Resources.LoadAll<Sprite>("Title");
        foreach (var sprite in sprites)
        {
            // Dictionary.Add throws if two sprites in the folder share a name.
            titleDic.Add(sprite.name, sprite);
        }

        // 应用名检测
        if (titleDic.ContainsKey(Application.productName))
        {
            titleNameImage.sprite = titleDic[Application.productName];
            titleNameImage.SetNativeSize();
        }
        else
        {
            Debug.LogError(string.Format("没有找到[{0}]对应的图片!", Application.productName));
        }
    }
    private void OnEnable()
    {
        if (!justShown)
        {
            justShown = true;
            TimerManager.AddDelayTimer("DelayJustShown", 0.2f, (object[] args) =>
            {
                justShown = false;
            });
            count++;
            var param = new TJAds.Param();
            if (TJApp.channel.Equals("meizu"))
            {
                if (count % 3 == 0)
                {
                    TJAds.ShowNormal(param);
                }
            }
            else
            {
                TJAds.ShowNormal(param);
            }
            if (GameCtrl.ListPlayers[0].isAlive)
            {
                Rank.text = GameCtrl.ListPlayers[0].Rank.ToString();
                AudioManager.PlaySound(6);
            }
            else
            {
                // When the player is dead, the rank is one past the number of players still alive,
                // e.g. 3 alive gives rank 4.
                int aliveCount = 0;
                foreach (var item in GameCtrl.ListPlayers)
                {
                    if (item.isAlive)
                    {
                        aliveCount++;
                    }
                }
                Rank.text = (aliveCount + 1).ToString();
                AudioManager.PlaySound(5);
            }
            Score.text = GameCtrl.ListPlayers[0].PlayerScore.ToString();
            KillCount.text = GameCtrl.KillCount.ToString();
            int rateCount = PlayerPrefs.GetInt("rateCount", 0);
            rateCount += 1;
            // rateCount is saved to PlayerPrefs after the check, so the every-third count carries
            // across sessions; the Rate scene opens only while the "Rate" pref is still 0.
            if (rateCount % 3 == 0 && PlayerPrefs.GetInt("Rate", 0) == 0 && TJCfg.adOpen)
            {
                SceneManager.instance.OpenScene(SceneManager.SceneName.Rate);
            }
            PlayerPrefs.SetInt("rateCount", rateCount);
        }
    }
    public void ChangeToTitle()
    {
        SceneManager.instance.ChangeTo(SceneManager.SceneName.Title);
    }
}
