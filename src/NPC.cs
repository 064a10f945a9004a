/*
 * A crowd member that wanders while free and follows a Player once captured. Draw decides whether
 * a player may take it from its current master, and Devour moves it onto that player's list,
 * score, material and parent. CheckPos, called from outside, pulls it toward its master or
 * releases it past distance 5; Update steers a free NPC on a random walk only while the game runs.
 * For the first 0.2 s after Awake, touching layer 8 destroys it, and GameClearEvent destroys it
 * too.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(MeshCollider))]
public class NPC : MonoBehaviour
{
    Rigidbody mRigidbody;

    public Player Master;
	Animator ani;
	public BornEffect bornEffect;

	public GameObject love;

	Vector3 _dir;
	float _dis;
	float OpponentAngle;
	/// <summary>
	/// True only during the first 0.2 s; the timer name includes the instance id, so each NPC has
	/// its own timer.
	/// </summary>
	bool checkInbuilding = true;

	void Awake() {
		TimerManager.AddDelayTimer("waitCheck" + GetInstanceID(), 0.2f, (args) =>
		{
			checkInbuilding = false;
		});
		mRigidbody = GetComponent<Rigidbody>();
		DateSetting.SetEulerAnglesY(transform, UnityEngine.Random.Range(0, 360));
		// Free NPCs weigh 150 and captured ones 1, so followers can hardly push a free one.
		mRigidbody.mass = 150f;
		ani = GetComponentInChildren<Animator>();

		SetSpeed(-1f);
	}
	void SetSpeed(float speed) {
		ani.SetFloat("speed", speed);
	}

	void OnEnable() {
		love.gameObject.SetActive(false);
		bornEffect.Close();
		GameCtrl.GameClearEvent += GameClear;
	}
	void OnDisable() {
		love.gameObject.SetActive(false);
		bornEffect.Close();
		GameCtrl.GameClearEvent -= GameClear;
	}
	void GameClear() {
		Destroy(gameObject);
	}

	/// <summary>
	/// 检测跟随点
	/// </summary>
	public void CheckPos() {
		if (Master != null) {
			_dir = Master.transform.position - transform.position;
			_dis = _dir.magnitude;
			if (_dis > 5f) {
				RemoveMaster();
			} else if (_dis > Master.Size / 2f) {
				mRigidbody.velocity = _dir * 3f;
				DateSetting.SetEulerAnglesY(transform, Master.RoleTran.eulerAngles.y);
			} else {
				DateSetting.SetEulerAnglesY(transform, Master.RoleTran.eulerAngles.y);
			}
		}

		SetSpeed(mRigidbody.velocity.magnitude);
	}

	public void Update () {
		if (Master == null && GameCtrl.isStart) {
			// The heading drifts by 0.1 rad each frame, left or right with equal odds, and becomes
			// a direction on the xz plane at speed 0.5.
			OpponentAngle += 0.1f * (UnityEngine.Random.Range(0,100)<50?-1:1);
			_dir.x = Mathf.Cos(OpponentAngle);
			_dir.z = Mathf.Sin(OpponentAngle);
            mRigidbody.velocity = _dir * 0.5f;
            // Vector3.Angle only gives 0 to 180, so the sign taken from x extends the facing to
            // -180..180 to match the heading.
            DateSetting.SetEulerAnglesY(transform, Vector3.Angle(_dir, Vector3.forward) * (_dir.x < 0 ? -1 : 1));
			SetSpeed(-1.1f);
		}
	}

	/// <summary>
	/// 解绑玩家
	/// </summary>
	public void RemoveMaster() {
        if (Master != null)
        {
            // Release takes back the Score and PlayerScore points that Devour added.
            Master.ListNPC.Remove(this);
            Master.Score--;
			Master.PlayerScore--;
			Master = null;
        }
        mRigidbody.velocity = Vector3.zero;
        GetComponentInChildren<SkinnedMeshRenderer>().material = GameCtrl.instance.NpcMaterial;
        transform.SetParent(GameCtrl.instance.NPCParentTran[0]);
		SetSpeed(-1f);
		mRigidbody.mass = 150;
		Collider _collider = GetComponent<Collider>();
		// The collider stays off until waitOpen re-enables it 0.1 s later, so no collision reaches
		// the NPC in that gap.
		_collider.enabled = false;
		StartCoroutine(waitOpen());
	}
	IEnumerator waitOpen() {
		yield return new WaitForSeconds(0.1f);
		Collider _collider = GetComponent<Collider>();
		_collider.enabled = true;
	}


	public void Draw (Player _p) {
		// A free NPC, or one whose master is dead, goes to anyone. Otherwise the challenger must
		// be more than 0.3 bigger, or within 0.3 with a higher score: sizes 1.7 and 1.3 win
		// outright, while 1.5 and 1.3 need the higher score. A difference of exactly 0.3 passes
		// neither test.
		if (Master == null || !Master.isAlive) {
			Devour(_p);
		} else {
			if (Master != _p) {
				if (_p.Size - Master.Size > 0.3f || 
				(_p.Size - Master.Size < 0.3f && _p.Size - Master.Size > -0.3f && _p.Score > Master.Score)) {
					// The old master loses its points here; Devour only removes the NPC from the
					// old master's list.
					Master.Score--;
					Master.PlayerScore--;
					Devour(_p);
				}
			}
		}
	}
	public void Devour(Player _p) {
		mRigidbody.mass = 1f;
		if (Master != null)
		{
			Jump();
			Master.ListNPC.Remove(this);
		}
		else {
			// When the main player catches a free NPC, up to 7 minus its Rank random opponents
			// (index 1 and up) get AddChild, each only if its ArrayArrow entry at index minus one
			// is active and initAdd is false. Rank 3 gives 4 draws, and the same opponent can be
			// drawn more than once.
			int _addc = 7 - GameCtrl.ListPlayers[0].Rank;
			if (_p == GameCtrl.ListPlayers[0]) {
				for (int i = 0; i < _addc; i++)
				{
					int _s = UnityEngine.Random.Range(1, GameCtrl.ListPlayers.Count);
					if (GameScene.instance.ArrayArrow[_s-1].gameObject.activeSelf && !Player.initAdd)
					{
						GameCtrl.ListPlayers[_s].AddChild();
					}
				}
			}
		}

		Master = _p;
		_p.ListNPC.Add(this);
		_p.Score++;
		_p.PlayerScore++;
		GetComponentInChildren<SkinnedMeshRenderer>().material = _p.mMaterial;
		// Parent index is PlayerID plus 1 because index 0 is the free-NPC parent.
		transform.SetParent(GameCtrl.instance.NPCParentTran[_p.PlayerID + 1]);
		if (_p.isOpponent == false)
		{
			AudioManager.PlaySound(3);
		}

		// Turning it off first means the activation happens even when the object was already
		// active.
		love.SetActive(false);
		love.SetActive(true);

		bornEffect.gameObject.SetActive(false);
		bornEffect.ShwoEffect(_p.mColor);
		bornEffect.gameObject.SetActive(true);
	}
	public void Jump() {
		transform.DOMoveY(0.5f, 0.2f).OnComplete(()=>{transform.DOMoveY(0f, 0.2f);});
	}

    public void OnCollisionEnter(Collision collision)
    {
        // Layer 8 hits count only while checkInbuilding is true; the timer is removed before the
        // object is destroyed.
        if (collision.gameObject.layer == 8 && checkInbuilding)
		{
			TimerManager.Destroy("waitCheck" + GetInstanceID());
			if (Master != null)
			{
				Master.ListNPC.Remove(this);
				Master.Score--;
				Master.PlayerScore--;
			}
			Destroy(gameObject);
		}
    }
}
