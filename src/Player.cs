/*
 * Runs one blob, the human player or an AI opponent. Its Size, the transform's x scale from 1 to
 * 5, sets the model scale, name label, mass, arrow and camera zoom. Score fills up toward a
 * size-dependent threshold; crossing it tweens Size up by 0.5, and a negative value tweens it
 * down. Trigger contacts either hand NPCs to Draw or kill a rival at least 0.3 smaller that has no
 * NPCs. Opponents steer themselves in Update by fleeing bigger rivals, chasing smaller ones, or
 * wandering. OnEnable resets everything through Init and subscribes to GameCtrl.GameOverEvent;
 * OnDisable unsubscribes.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    public bool isAlive = true;
    public tk2dCamera FollowCamera;

    public Transform RoleTran;
    public Rigidbody PlayerRig;
    public bool isOpponent;
    public int PlayerID;

    public Material mMaterial;
    public TextMesh mName;

    public Transform Arrow;
    public SpriteRenderer RangeCircle;
    public int Rank;
    public Animator animator;

    [HideInInspector]
    public List<NPC> ListNPC = new List<NPC>();
    /// <summary>
    /// x is the starting size and y the cap that the Size setter clamps to; the camera zoom lerps
    /// across this range.
    /// </summary>
    Vector2 SizeRange = new Vector2(1, 5);


    private float _playerscore;
    private float _score;
    /// <summary>
    /// Maps size to a step count, one per 0.5 of size: size 1 gives 1, 1.5 gives 2, and the cap of
    /// 5 gives 9.
    /// </summary>
    public float SizeStage
    {
        get
        {
            return (transform.localScale.x - 1) / 0.5f + 1;
        }
    }
    public float PlayerScore
    {
        get
        {
            return _playerscore;
        }
        set
        {
            // Negative values are stored as 0.
            _playerscore = value < 0 ? 0 : value;
        }
    }
    public float Score
    {
        get
        {
            return _score;
        }
        set
        {
            // Before the round starts, positive gains are ignored, while zero and negative values
            // still go through, so the reset in Init works.
            if (!GameCtrl.isStart && value>0)
            {
                return;
            }
            // The threshold is 20·Size − 10: 10 at size 1 and 20 at size 1.5. Reaching it starts
            // Grow and empties the bar, dropping any excess.
            if (value >= (this.Size * 10 + (this.Size - 1) * 10))
            {
               Grow();
               _score = 0;
            }
            else if (value < 0)
            {
                // At the smallest step, a loss just empties the bar. Otherwise Smaller starts, and
                // the bar is set one short of the threshold of the size below: if Size reads 2,
                // temWidth is 1.5 and the score becomes 19, one below that size's 20.
                if (Size < 1.5f)
                {
                    _score = 0;
                }
                else
                {
                    Smaller();
                    float temWidth = (Size - 0.5f);
                    _score = temWidth * 10 + (temWidth - 1) * 10 - 1;
                }
            }
            else
            {
                _score = value;
            }

        }
    }
    public float Size
    {
        get
        {
            return transform.localScale.x;
        }
        set
        {
            // Only the upper bound is clamped; the model is drawn at 4 + size, e.g. size 1 gives a
            // model scale of 5, and the name label rides at 0.18 of that height.
            float temSize = Mathf.Min(SizeRange.y, value);
            RoleTran.localScale = Vector3.one * (4 + temSize);

            mName.transform.SetLocalPositionY(RoleTran.localScale.y / 5f * 0.9f);
            mName.transform.localScale = Vector3.one * RoleTran.localScale.y / 50f;
            // The y scale is a fifth of the others; Size reads x back, so the stored size equals
            // the clamped value.
            transform.localScale =new Vector3 (temSize, temSize/5f, temSize);
            // Mass grows with the step count, e.g. 15 at size 1 and 135 at the cap.
            PlayerRig.mass = 15 * SizeStage;
            if (!isOpponent)
            {
                Arrow.SetLocalPositionZ(0.1f+Mathf.Lerp(0.03f, 0.023f, SizeStage/8f) * SizeStage);
                // Only the human player moves its arrow and camera; zoom goes from 5 at size 1 to
                // 3 at size 5, e.g. 4 at size 3.
                FollowCamera.ZoomFactor = Mathf.Lerp(5, 3, (temSize - SizeRange.x) / (SizeRange.y - SizeRange.x));
            }
        }
    }

    void Awake()
    {
        // Captures the scene placement as the spawn point that Init and OnDisable return to.
        StartPos = this.gameObject.transform.position;
        animator = RoleTran.GetComponentInChildren<Animator>();
        mMaterial = matmesh.GetComponent<SkinnedMeshRenderer>().materials[0];
    }
    void SetSpeed(float speed)
    {
        animator.SetFloat("speed", speed);
    }
    void OnEnable()
    {
        // Init runs on every enable, so re-enabling the object restarts this player from scratch.
        Init();
        GameCtrl.GameOverEvent += GameOver;
    }
    void OnDisable()
    {
        GameCtrl.GameOverEvent -= GameOver;
        if (isOpponent)
        {
            // Only opponents are moved back to the spawn point when disabled.
            PlayerRig.transform.position = StartPos;
        }
    }
    /// <summary>
    /// 游戏结束后操作
    /// </summary>
    void GameOver()
    {
        // Cancels this component's pending Invoke calls and freezes physics so nothing moves after
        // the round ends.
        CancelInvoke();
        PlayerRig.isKinematic = true;
    }
    /// <summary>
    /// With n NPCs, one random NPC jumps with a chance of n in 50, e.g. 5 NPCs give 10%.
    /// </summary>
    private void ScenedRepeat()
    {
        if (ListNPC.Count>0&&UnityEngine.Random.Range(0,50)<ListNPC.Count)
            ListNPC[UnityEngine.Random.Range(0, ListNPC.Count)].Jump();
    }
    Vector3 checkingdis;
    bool checkingConner;
    /// <summary>
    /// A 0.3 s sample: if the opponent moved less than 0.3 units in that time it counts as stuck.
    /// It is then made to take a quarter turn next frame and wander for 0.5 s. The checkingConner
    /// flag stops a new sample from starting while one is pending, and timer keys carry the
    /// instance ID so each player has its own.
    /// </summary>
    void CheckInConner()
    {
        if (checkingConner)
        {
            return;
        }
        checkingdis = transform.position;
        checkingConner = true;
        TimerManager.AddDelayTimer(gameObject.GetInstanceID() + "CheckInConner", 0.3f, (object[] args) =>
        {
            checkingConner = false;
            if (Vector3.Distance(checkingdis, gameObject.transform.position) < 0.3f)
            {
                needChangeDir = true;
                FreeSeek = true;
                TimerManager.AddDelayTimer(gameObject.GetInstanceID() + "FreeSeek", 0.5f, (object[] args1) =>
                {
                    FreeSeek = false;
                });
            }
        });
    }
    float OpponentAngle;
    bool needChangeDir;
    bool FreeSeek;
    static TimerManager.TimerManagerHandler gt;
    /// <summary>
    /// Of the active rivals within 5 units whose score is above 10 and above this one's, returns
    /// the position of the highest scorer. Vector3.zero means none was found.
    /// </summary>
    Vector3 GetBiggerEnemyDir()
    {
        float LargeSize = 0;
        Vector3 BiggerEnemyPos = Vector3.zero;
        foreach (var item in GameCtrl.ListPlayers)
        {
            if (item != this && item.transform.parent.gameObject.activeInHierarchy && item.PlayerScore > 10 && item.PlayerScore > PlayerScore && Vector3.Distance(item.transform.position, this.transform.position) < 5f)
            {
                if (LargeSize < item.PlayerScore)
                {
                    LargeSize = item.PlayerScore;
                    BiggerEnemyPos = item.transform.position;
                }
            }
        }
        return BiggerEnemyPos;
    }
    /// <summary>
    /// Returns the first active rival within 8 units that scores below this one, but only once this
    /// player's own score is above 10. Vector3.zero means none was found.
    /// </summary>
    Vector3 GetSmallerEnemyDir()
    {
        Vector3 SmallerEnemyDir = Vector3.zero;
        foreach (var item in GameCtrl.ListPlayers)
        {

            if (item != this && item.transform.parent.gameObject.activeInHierarchy && PlayerScore > 10 && item.PlayerScore < PlayerScore && Vector3.Distance(item.transform.position, this.transform.position) < 8f)
            {
                return item.transform.position;
            }
        }
        return SmallerEnemyDir;
    }
    public bool isAcc;
    public Color mColor;

    Vector3 _dir = Vector3.zero;
    /// <summary>
    /// The steering block runs only for opponents during a round while their parent is active. Its
    /// cases are checked in order: quarter turn when stuck, then wandering when there are no rivals
    /// in range or FreeSeek is set, then fleeing, then chasing.
    /// </summary>
    void Update()
    {
        if (isOpponent)
        {
            if (GameCtrl.isStart)
            {
                if (transform.parent.gameObject.activeInHierarchy)
                {
                    CheckInConner();
                    if (needChangeDir)
                    {
                        needChangeDir = false;
                        // A quarter turn either way, in radians as Mathf.Cos and Mathf.Sin take them.
                        OpponentAngle += (UnityEngine.Random.Range(0, 100) < 50 ? -90 : 90) * Mathf.Deg2Rad;
                        _dir.x = Mathf.Cos(OpponentAngle);
                        _dir.z = Mathf.Sin(OpponentAngle);
                    }
                    else
                     if (GetBiggerEnemyDir().Equals(Vector3.zero) && GetSmallerEnemyDir().Equals(Vector3.zero) || FreeSeek)
                    {
                        // Wandering nudges the heading by 0.1 radian left or right each frame.
                        OpponentAngle += 0.1f * (UnityEngine.Random.Range(0, 100) < 50 ? -1 : 1);
                        _dir.x = Mathf.Cos(OpponentAngle);
                        _dir.z = Mathf.Sin(OpponentAngle);

                    }
                    else
                    {
                        // Flees directly away from the biggest threat; fleeing wins over chasing
                        // when both are in range.
                        if (!GetBiggerEnemyDir().Equals(Vector3.zero))
                        {
                            Vector3 _tempdir = GetBiggerEnemyDir() - transform.position;
                            _dir.x = -_tempdir.normalized.x;
                            _dir.z = -_tempdir.normalized.z;
                        }
                        else
                        {
                            if (!GetSmallerEnemyDir().Equals(Vector3.zero))
                            {
                                // Each chasing frame schedules a timer that, after 3, 4 or 5 s,
                                // sets FreeSeek for 4 s, breaking off the chase into wandering;
                                // the heading gets a little random jitter.
                                TimerManager.AddDelayTimer(gameObject.GetInstanceID() + "stopChase", UnityEngine.Random.Range(3, 6), (object[] args) =>
                                {
                                    FreeSeek = true;
                                    TimerManager.AddDelayTimer(gameObject.GetInstanceID() + "FreeSeek1", 4f, (object[] args1) =>
                                    {
                                        FreeSeek = false;
                                    });
                                });
                                Vector3 _tempdir = GetSmallerEnemyDir() - transform.position;
                                _dir.x = _tempdir.normalized.x + UnityEngine.Random.Range(-0.05f, 0.05f);
                                _dir.z = _tempdir.normalized.z + UnityEngine.Random.Range(-0.05f, 0.05f);
                            }
                        }

                    }
                    // Opponents move at 3 units per second in the x/z plane; the model's y
                    // rotation is the signed angle from world forward, negative when heading
                    // toward −x.
                    PlayerRig.velocity = _dir * 3;
                    RoleTran.SetEulerAnglesY(Vector3.Angle(_dir, Vector3.forward) * (_dir.x < 0 ? -1 : 1));
                }
            }
        }

        // The animator's "speed" follows the actual rigidbody speed for both kinds of player.
        SetSpeed(PlayerRig.velocity.magnitude);
        for (int i = 0; i < ListNPC.Count; i++)
        {
            if (isOpponent)
            {
                // Opponents more than 7 units from the human player hide their NPCs; coming back
                // in range moves each hidden NPC to the opponent before showing it again.
                if ((GameCtrl.ListPlayers[0].transform.position - transform.position).magnitude > 7f)
                {
                    if (ListNPC[i].gameObject != null && (ListNPC[i].gameObject.activeSelf))
                    {
                        ListNPC[i].gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (ListNPC[i].gameObject != null && !(ListNPC[i].gameObject.activeSelf))
                    {
                        ListNPC[i].transform.position = transform.position;
                        ListNPC[i].gameObject.SetActive(true);
                    }
                    ListNPC[i].CheckPos();
                }
            }
            else
                ListNPC[i].CheckPos();
        }

    }

    public Color[] OpponentColor;
    public Vector3 StartPos;
    public GameObject matmesh;
    /// <summary>
    /// Restores a fresh state for a new round. Colours come from ArrayCircleColor at index
    /// ListColor[PlayerID] − 1, so ListColor values start at 1, and opponents index the UI arrows
    /// and names with PlayerID − 1. Score is reset before Size so the bar starts empty at size 1.
    /// </summary>
    void Init()
    {
        PlayerRig.transform.position = StartPos;
        PlayerRig.transform.localScale = Vector3.one;
        isAlive = true;
        PlayerRig.isKinematic = false;

        mColor = GameCtrl.instance.ArrayCircleColor[GameCtrl.ListColor[PlayerID] - 1];
        mMaterial.SetColor("_Color", GameCtrl.instance.ArrayCircleColor[GameCtrl.ListColor[PlayerID] - 1]);
        RangeCircle.color = GameCtrl.instance.ArrayCircleColor[GameCtrl.ListColor[PlayerID] - 1];
        if (Arrow != null)
        {
            Arrow.GetComponent<SpriteRenderer>().color = GameCtrl.instance.ArrayCircleColor[GameCtrl.ListColor[PlayerID] - 1];
        }
        if (isOpponent)
        {
            GameScene.instance.ArrayArrow[PlayerID - 1].GetComponent<Image>().color = GameCtrl.instance.ArrayCircleColor[GameCtrl.ListColor[PlayerID] - 1];
            mName.text = GameCtrl.ListName[PlayerID - 1];
        }
        else
        {
            mName.text = NameCreater.GetPlayerName();
        }
        mName.color = GameCtrl.instance.ArrayCircleColor[GameCtrl.ListColor[PlayerID] - 1];
        //重新开始前，相关数值重置
        ListNPC.Clear();
        PlayerScore = 0;
        Score = 0;
        Size = SizeRange.x;
        // Random.Range with int arguments gives a whole number 0–359, used as the starting heading
        // in radians.
        OpponentAngle = UnityEngine.Random.Range(0, 360);
        if (!isOpponent || (isOpponent && UnityEngine.Random.Range(0, 100) < 10))
            for (int i = 0; i < TitleScene.StartNPCCount; i++)
            {
                // Starting NPCs always go to the human player, but to an opponent only with a 10
                // in 100 chance.
                AddChild();
            }
        // The static initAdd flag is shared by all players and switches off 0.2 s after any
        // player's Init.
        TimerManager.AddDelayTimer("waitinitAdd", 0.2f, delegate (object[] args)
        {
            Player.initAdd = false;
        });
        // The human player gets 2 extra starting NPCs when the "Rate" pref is 1, and 7 more when
        // the "Pay" pref is 1.
        if (PlayerPrefs.GetInt("Rate", 0) == 1 && !isOpponent)
        {
            for (int i = 0; i < 2; i++)
            {
                AddChild();
            }
        }
        if (PlayerPrefs.GetInt("Pay", 0)==1&&!isOpponent)
        {
            for (int i = 0; i < 7; i++)
            {
                AddChild();
            }
        }

    }

    public static bool initAdd = true;
    /// <summary>
    /// Runs every physics step while overlapping, so a kill also happens if the size gap opens up
    /// during contact rather than only on entry.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (!isAlive)
        {
            return;
        }
        NPC pickUp = other.transform.GetComponent<NPC>();
        if (pickUp != null)
        {
            pickUp.Draw(this);
            return;
        }
        else
        {
            Player rival = other.transform.GetComponent<Player>();
            if (rival != null && rival.isAlive)
            {
                // A kill needs a size gap above 0.3, so one 0.5 step is enough, and the smaller
                // side must have no NPCs; only the human player's kills add to KillCount.
                if (this.Size - rival.Size > 0.3f && rival.ListNPC.Count == 0)
                {
                    rival.BeKilled(this);
                    GameScene.instance.ShowKillInfo(mName, rival.mName);
                    if (!isOpponent)
                    {
                        GameCtrl.KillCount++;
                    }
                }
                else if (rival.Size - this.Size > 0.3f && ListNPC.Count == 0)
                {
                    BeKilled(rival);
                    GameScene.instance.ShowKillInfo(rival.mName, mName);
                }
            }
        }
    }
    /// <summary>
    /// Same checks as OnTriggerStay, for the first frame of contact; the isAlive checks keep a
    /// rival from being killed twice.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (!isAlive)
        {
            return;
        }
        NPC pickUp = other.transform.GetComponent<NPC>();
        if (pickUp != null)
        {
            pickUp.Draw(this);
            return;
        }
        else
        {
            Player rival = other.transform.GetComponent<Player>();
            if (rival != null && rival.isAlive)
            {
                if (this.Size - rival.Size > 0.3f && rival.ListNPC.Count == 0)
                {
                    rival.BeKilled(this);
                    GameScene.instance.ShowKillInfo(mName, rival.mName);
                    if (!isOpponent)
                    {
                        GameCtrl.KillCount++;
                    }
                }
                else if (rival.Size - this.Size > 0.3f && ListNPC.Count == 0)
                {
                    BeKilled(rival);
                    GameScene.instance.ShowKillInfo(rival.mName, mName);
                }
            }
        }
    }
    /// <summary>
    /// Tweens Size up by 0.5 over 0.5 s with an overshooting ease; each tween step writes through
    /// the Size setter, so mass, label and camera follow, and the cap of 5 clips both the overshoot
    /// and any growth past it.
    /// </summary>
    void Grow()
    {
        if (!GameCtrl.isStart)
        {
            return;
        }
        float _tempWidth = Size;
        DOTween.To(delegate () { return _tempWidth; }, delegate (float x) { _tempWidth = x; }, Size + 0.5f, 0.5f).OnUpdate(delegate ()
        {
            Size = _tempWidth;
        }).SetEase(Ease.OutBack);
        if (!isOpponent)
        {
            GameScene.instance.ShowSizeUp();
        }
    }
    void Smaller()
    {
        if (!GameCtrl.isStart)
        {
            return;
        }
        float _tempWidth = Size;
        // Shrinks by 0.5 with an ease that dips before moving; the bar value was already set by
        // the Score setter.
        DOTween.To(delegate () { return _tempWidth; }, delegate (float x) { _tempWidth = x; }, Size - 0.5f, 0.5f).OnUpdate(delegate ()
        {
            Size = _tempWidth;
        }).SetEase(Ease.InBack);
        // The collider is off for 0.1 s, so trigger checks pause while the shrink begins; waitOpen
        // turns it back on.
        Collider _collider = GetComponent<Collider>();
        _collider.enabled = false;
        StartCoroutine(waitOpen());
    }
    IEnumerator waitOpen()
    {
        yield return new WaitForSeconds(0.1f);
        Collider _collider = GetComponent<Collider>();
        _collider.enabled = true;
    }
    /// <summary>
    /// Marks the player dead and frozen, shrinks the rigidbody's object to nothing over 0.5 s and
    /// then deactivates it. Only the human player's death fires GameOverEvent, which ends the round
    /// for every subscriber.
    /// </summary>
    void BeKilled(Player _killer)
    {
        isAlive = false;
        PlayerRig.isKinematic = true;
        PlayerScore = 0;
        CancelInvoke();
        PlayerRig.transform.DOScale(0, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            PlayerRig.gameObject.SetActive(false);
        }); 
        if (!isOpponent)
        {
            GameCtrl.GameOverEvent();
        }
        AudioManager.PlaySound(4);
    }
    /// <summary>
    /// Dead players spawn nothing. The new node is parented under the first NPC parent at this
    /// player's position, and for the human player it is scattered up to 0.3 units in x and z.
    /// </summary>
    public void AddChild()
    {
        if (!isAlive)
        {
            return;
        }
        GameObject _follower = Instantiate(GameCtrl.instance.PrefNode, this.transform.position, Quaternion.identity, GameCtrl.instance.NPCParentTran[0]);
        if (!isOpponent)
        {
            _follower.transform.position = this.transform.position + new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), 0, UnityEngine.Random.Range(-0.3f, 0.3f));
        }
    }
}
