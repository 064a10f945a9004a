/*
 * Runs the in-match HUD: a 120-second clock, a three-step start countdown that keeps players'
 * rigidbodies kinematic until it ends, a leaderboard re-sorted about every 0.2 seconds, and arrows
 * on the screen edge pointing at off-screen opponents. OnEnable resets the clock, raises
 * GameCtrl's clear, init and start events, and schedules the countdown through TimerManager.
 * ReduceTime then ticks once a second until reaching zero raises the game-over event. Update ranks
 * the shared ListPlayers, moves the hat onto the leader and fills the score rows. Every frame it
 * also calls SyncPos, which projects an opponent into canvas space through GetCGameObjPosOnCanvas
 * and clamps it to the canvas border.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameScene : SceneCtrl
{
    /// <summary>
    /// Assigned in Awake, so a later GameScene replaces it.
    /// </summary>
    public static GameScene instance;
    public Text TextTime;
    public Text[] TextScore;
    public CanvasGroup TeachCG;
    public Transform HatTran;
    public GameObject SizeUp;

    /// <summary>
    /// Static ranking list copied from GameCtrl.ListPlayers in Start; Update sorts it in place and
    /// writes each player's Rank from it.
    /// </summary>
    public static List<Player> ListPlayers = new List<Player>();

    /// <summary>
    /// Seconds left in the match; OnEnable sets it to 120 and ReduceTime counts it down to 0.
    /// </summary>
    static int GameTime;

    Vector3 tempPos;
    Vector3 targetPos;

    Vector3 temprotate;

    public Text myScore;
    /// <summary>
    /// Countdown images indexed by the number they stand for; the countdown shows the element whose
    /// index equals its current step.
    /// </summary>
    public GameObject[] startCount;
    public GameObject startCroot, leftCroot;
    public GameObject left60, left30, left10, left3, left2, left1;
    public GameObject killRoot;
    public Text aName, bName;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Fills the two labels from the given TextMeshes' text and colour, then pops the kill banner
    /// in from zero scale; the tweens use unscaled time, so they still play when Time.timeScale is
    /// 0. The pending hide timer is destroyed first, so a new kill restarts the 3-second window
    /// instead of an older timer shrinking the new banner early.
    /// </summary>
    public void ShowKillInfo(TextMesh a, TextMesh b)
    {
        aName.text = a.text;
        aName.color = a.color;

        bName.text = b.text;
        bName.color = b.color;

        killRoot.transform.localScale = Vector3.zero;
        killRoot.SetActive(true);

        killRoot.transform.DOScale(Vector3.one, 0.4f).SetUpdate(true).SetEase(Ease.OutBack);

        TimerManager.Destroy("waitShowKillInfo");
        TimerManager.AddDelayTimer("waitShowKillInfo", 3f, delegate (object[] args)
        {
            killRoot.transform.DOScale(Vector3.zero, 0.2f).SetUpdate(true).SetEase(Ease.InBack);
        });
    }
    public void ShowSizeUp()
    {
        SizeUp.SetActive(true);
        TimerManager.AddDelayTimer("waitShowSizeUp", 1f, delegate (object[] args)
        {
            SizeUp.SetActive(false);
        });
    }

    private void OnEnable()
    {
        TJAds.ShowBanner(new TJAds.Param { place = TJAds.Place.BOTTOM });

        // Reset on every enable; the first ReduceTime call runs at once (delay 0), so the clock
        // already reads 01:59.
        GameTime = 120;

        InvokeRepeating("ReduceTime", 0, 1);

        // GameCtrl's clear, init and start events are raised in this order, before the countdown
        // begins.
        GameCtrl.GameClearEvent();
        GameCtrl.GameInitEvent();
        GameCtrl.GameStartEvent();

        TeachCG.gameObject.SetActive(true);
        TeachCG.alpha = 1;

        leftCroot.SetActive(false);
        startCroot.SetActive(true);


        // Only element 2 is visible at first; the countdown steps down from it.
        for (int i = 0; i < startCount.Length; i++)
        {
            startCount[i].SetActive(i == 2);
        }

        // Players stay kinematic until the countdown below finishes.
        foreach (var item in GameCtrl.ListPlayers)
        {
            item.PlayerRig.isKinematic = true;
        }

        // Trace: after 0.5 s, a 1 s repeat timer lowers countindex 2→1→0 and shows the matching
        // image on each tick. The next tick sees -1, sets GameCtrl.isStart, hides the countdown,
        // destroys its own timer and makes every rigidbody dynamic again.
        TimerManager.AddDelayTimer("delay", 0.5f, delegate (object[] args)
        {

            int countindex = 2;

            TimerManager.AddTimerRepeat("countindex", 1, delegate (object[] args1)
            {
                countindex--;
                if (countindex >= 0)
                {
                    for (int i = 0; i < startCount.Length; i++)
                    {
                        startCount[i].SetActive(countindex == i);
                    }
                }
                else
                {
                    GameCtrl.isStart = true;
                    startCroot.SetActive(false);

                    TimerManager.Destroy("countindex");
                    foreach (var item in GameCtrl.ListPlayers)
                    {
                        item.PlayerRig.isKinematic = false;
                    }
                }
            });

        });

        // Arrow j takes the name and colour of GameCtrl's opponent j, so ArrayOppos needs at least
        // as many entries as ArrayArrow, each with a Player child.
        for (int j = 0; j < ArrayArrow.Length; j++)
        {
            ArrayArrow[j].GetComponentInChildren<Text>(true).text = GameCtrl.instance.ArrayOppos[j].GetComponentInChildren<Player>().mName.text;
            ArrayArrow[j].GetComponentInChildren<Text>(true).color = GameCtrl.instance.ArrayOppos[j].GetComponentInChildren<Player>().mName.color;
        }
    }

    private void OnDisable()
    {
        // Cancels the ReduceTime repetition started in OnEnable, so re-enabling the scene does not
        // stack a second one.
        CancelInvoke();
    }

    private void Start()
    {
        foreach (var item in GameCtrl.ListPlayers)
        {
            ListPlayers.Add(item);
        }
    }


    /// <summary>
    /// After one frame, shows only the notice matching second. For 60, 30 and 10 the root is hidden
    /// again after 2 s; 3, 2 and 1 leave it up, so each following call just swaps the visible
    /// child.
    /// </summary>
    IEnumerator showLeft(int second)
    {
        leftCroot.SetActive(true);

        yield return 0;

        left60.SetActive(second == 60);
        left30.SetActive(second == 30);
        left10.SetActive(second == 10);
        left3.SetActive(second == 3);
        left2.SetActive(second == 2);
        left1.SetActive(second == 1);

        if (second > 3)
        {
            yield return new WaitForSeconds(2);
            leftCroot.SetActive(false);
        }
    }

    public void FadeOutTeach()
    {
        // Fades the tutorial overlay out over 1.5 s and only then deactivates it; OnEnable
        // restores alpha 1.
        TeachCG.DOFade(0, 1.5f).OnComplete(delegate ()
        {
            TeachCG.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// At zero the game-over event fires and the repetition is cancelled; GameTime stays 0, so no
    /// notice starts. Otherwise the count drops first, so a notice appears when the new value is
    /// 60, 30, 10, 3, 2 or 1. The display is mm:ss, e.g. 75 gives 01:15.
    /// </summary>
    void ReduceTime()
    {
        if (GameTime == 0)
        {
            GameCtrl.GameOverEvent();
            CancelInvoke();
        }
        else
        {
            GameTime--;
        }

        if (GameTime == 60 || GameTime == 30 || GameTime == 10 || GameTime == 3 || GameTime == 2 || GameTime == 1)
        {
            StartCoroutine(showLeft(GameTime));
        }
        TextTime.text = (GameTime / 60).ToString("00") + ":" + (GameTime % 60).ToString("00");
    }

    /// <summary>
    /// Throttle accumulator: ranking and score text refresh about five times a second, while arrows
    /// update every frame.
    /// </summary>
    float cd = 0;

    void Update()
    {
        cd += Time.deltaTime;
        if (cd > 0.2f)
        {
            cd = 0;

            // Descending by score*10 + PlayerID: score 5 with ID 7 gives 57 and ranks above score
            // 5 with ID 3 at 53.
            ListPlayers.Sort(delegate (Player x, Player y)
            {
                return y.PlayerScore * 10 + y.PlayerID > x.PlayerScore * 10 + x.PlayerID ? 1 : (y.PlayerScore * 10 + y.PlayerID < x.PlayerScore * 10 + x.PlayerID ? -1 : 0);
            });
            for (int i = 0; i < ListPlayers.Count; i++)
            {
                ListPlayers[i].Rank = i + 1;
            }

            // The hat follows the current leader's name label. It is re-parented only when the
            // leader changes, and its local position is reset so it sits on the label.
            if (HatTran.parent != ListPlayers[0].mName.transform)
            {
                HatTran.SetParent(ListPlayers[0].mName.transform);
                HatTran.localPosition = Vector3.zero;
            }

            // Fills one row per TextScore entry from the top of the ranking, so ListPlayers needs
            // at least that many players; name colours are multiplied by 2.5 to brighten them.
            for (int i = 0; i < TextScore.Length; i++)
            {
                TextScore[i].text = (i + 1).ToString() + "." + ListPlayers[i].mName.text + "：" + ListPlayers[i].PlayerScore.ToString();
                TextScore[i].color = ListPlayers[i].mName.color * 2.5f;
            }

            Player player = GameCtrl.instance.MainPlayer.GetComponentInChildren<Player>();
            int index = ListPlayers.IndexOf(player);

            // The local player's own row appears only at rank four or lower; a player not in the
            // list gives -1 and hides the row.
            if (index >= 3)
            {
                myScore.text = (index + 1).ToString() + "." + player.mName.text + "：" + player.PlayerScore.ToString();
                myScore.color = player.mName.color * 2.5f;
                myScore.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                myScore.transform.parent.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < ArrayArrow.Length; i++)
        {
            SyncPos(ArrayArrow[i], GameCtrl.instance.ArrayOppos[i]);
        }
    }

    public RectTransform[] ArrayArrow;
    public RectTransform canvasRect;
    public Camera uicam;
    public Canvas canvas;

    Vector3 tempdis;
    /// <summary>
    /// Places arrow Tip on the canvas border in the direction of target, or hides it when target is
    /// inactive or already on screen.
    /// </summary>
    public void SyncPos(RectTransform Tip, GameObject target)
    {
        if (!target.activeSelf)
        {
            Tip.gameObject.SetActive(false);
            return;
        }

        // A point farther than 40 units from the main player is pulled in to 40 units along the
        // same direction before projection.
        tempdis = target.transform.position - GameCtrl.instance.MainPlayer.transform.position;

        if (tempdis.magnitude > 40)
        {
            tempdis = GameCtrl.instance.MainPlayer.transform.position + tempdis.normalized * 40;
        }
        else
        {
            tempdis = target.transform.position;
        }

        tempPos = GetCGameObjPosOnCanvas(Camera.main.WorldToScreenPoint(tempdis), Vector3.zero, false);

        // Stays zero when the projected point is inside the canvas on both axes, which hides the
        // arrow below.
        targetPos = Vector3.zero;

        // Positions are relative to the canvas pivot. When only x overflows, the point is scaled
        // onto the side edge keeping its direction, e.g. width 800 and (800, 200) give (400, 100).
        // When both axes overflow, each is clamped to the nearer of its own edge and the
        // edge-scaled value; vertical edges use height minus 4.
        if (Mathf.Abs(tempPos.x) > canvasRect.rect.width / 2)
        {
            if (Mathf.Abs(tempPos.y) > canvasRect.rect.height / 2)
            {
                if (tempPos.y > 0)
                {
                    targetPos.y = Mathf.Min((canvasRect.rect.height - 4) / 2 * (tempPos.y / Mathf.Abs(tempPos.y)), canvasRect.rect.width / 2 / Mathf.Abs(tempPos.x) * tempPos.y);
                }
                else
                {
                    targetPos.y = Mathf.Max((canvasRect.rect.height - 4) / 2 * (tempPos.y / Mathf.Abs(tempPos.y)), canvasRect.rect.width / 2 / Mathf.Abs(tempPos.x) * tempPos.y);
                }

                if (tempPos.x > 0)
                {
                    targetPos.x = Mathf.Min(canvasRect.rect.width / 2 * (tempPos.x / Mathf.Abs(tempPos.x)), canvasRect.rect.height / 2 / Mathf.Abs(tempPos.y) * tempPos.x);
                }
                else
                {
                    targetPos.x = Mathf.Max(canvasRect.rect.width / 2 * (tempPos.x / Mathf.Abs(tempPos.x)), canvasRect.rect.height / 2 / Mathf.Abs(tempPos.y) * tempPos.x);
                }
            }
            else
            {
                targetPos.y = canvasRect.rect.width / 2 / Mathf.Abs(tempPos.x) * tempPos.y;
                targetPos.x = canvasRect.rect.width / 2 * (tempPos.x / Mathf.Abs(tempPos.x));
            }
        }
        else
        {
            if (Mathf.Abs(tempPos.y) > canvasRect.rect.height / 2)
            {
                targetPos.x = (canvasRect.rect.height - 4) / 2 / Mathf.Abs(tempPos.y) * tempPos.x;
                targetPos.y = (canvasRect.rect.height - 4) / 2 * (tempPos.y / Mathf.Abs(tempPos.y));
            }
        }

        if (targetPos.Equals(Vector3.zero) || !target.activeSelf)
        {
            Tip.gameObject.SetActive(false);
        }
        else
        {
            Tip.anchoredPosition3D = targetPos;


            temprotate = Vector3.zero;

            // The arrow angle comes from atan(y/x), offset by ±90 degrees by side so the arrow
            // points outward; e.g. (400, 0) gives -90.
            if (targetPos.x > 0) { temprotate.z = Mathf.Atan(targetPos.y / targetPos.x) * Mathf.Rad2Deg - 90; } else { temprotate.z = Mathf.Atan(targetPos.y / targetPos.x) * Mathf.Rad2Deg + 90; }


            Tip.eulerAngles = temprotate;


            Tip.gameObject.SetActive(true);
        }
    }


    public Vector3 GetCGameObjPosOnCanvas(Vector3 objpos, Vector2 offset, bool fitScreen)
    {
        Vector2 localObjPos = Vector2.zero;
        // Converts the screen point into local coordinates of the canvas RectTransform as seen
        // through uicam.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, objpos, uicam, out localObjPos);
        return localObjPos;
    }
}
