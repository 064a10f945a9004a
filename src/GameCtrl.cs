/*
 * Runs one round through four static events. Init builds the map, draws seven distinct colour
 * numbers and new names; Start spawns Count free NPCs and shows the players; Over stops play and
 * moves to the Finish screen; Clear destroys the map and hides the players. Handlers are attached
 * in OnEnable, so the events reach this object only while it is enabled. ListPlayers keeps the
 * main player at index 0, followed by the opponents in ArrayOppos order, an order NPC.Devour
 * depends on.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;

public class GameCtrl : MonoBehaviour {

	public static GameCtrl instance;

	public int Count;
	public GameObject PrefNode;
	public Texture2D[] ArrayRoleSkin;
	public Material NpcMaterial;
	public GameObject MainPlayer;
	public List<GameObject> ArrayOppos;
	public GameObject PrefMap;
	public Color[] ArrayCircleColor;
	public Transform[] NPCParentTran;
	public GameObject MapObj;

	/// <summary>
	/// Filled in Start: index 0 is the main player, then one entry per opponent.
	/// </summary>
	public static List<Player> ListPlayers = new List<Player>();
	public static List<int> ListColor = new List<int>();
	public static List<string> ListName = new List<string>();

	public static int KillCount = 0;
	public static bool isStart = false;

	//-------------------------------------------检测事件---------------------------------------------
	public static System.Action GameInitEvent;//游戏初始化
	public static System.Action GameStartEvent;//游戏开始
	public static System.Action GameOverEvent;//游戏结束
	public static System.Action GameClearEvent;//游戏清除
	//-------------------------------------------检测事件---------------------------------------------

	void Awake(){
		instance = this;
	}

	private void Start() {
		// Passing true finds the Player even on inactive objects, which matters because players
		// stay hidden between rounds.
		ListPlayers.Add(MainPlayer.GetComponentInChildren<Player>(true));
		for (int i = 0; i < ArrayOppos.Count; i++)
		{
			ListPlayers.Add(ArrayOppos[i].GetComponentInChildren<Player>(true));
		}
	}
	void OnEnable(){
		GameClearEvent += GameClear;
		GameInitEvent += GameInit;
		GameStartEvent += GameStart;
		GameOverEvent += GameOver;
	}
	void OnDisable(){
		GameClearEvent -= GameClear;
		GameInitEvent -= GameInit;
		GameStartEvent -= GameStart;
		GameOverEvent -= GameOver;
	}

	public void GameClear() {
		if (MapObj != null)
		{
			Destroy(MapObj);
		}

		MainPlayer.SetActive(false);
		foreach (var item in ArrayOppos)
		{
			item.SetActive(false);
		}
	}

	private void GameInit() {
		MapObj = Instantiate(PrefMap, new Vector3(-20, 0.5f, -8), Quaternion.identity, transform);

		// Draws 7 distinct values from 1 to 10 by removing each pick from the pool; if 4 comes up
		// first, it is removed and cannot repeat. The int Random.Range excludes its upper bound,
		// so the index stays valid as the pool shrinks.
		List<int> _ctemp = new List<int>();
		for (int i = 1; i <= 10; i++)
		{
			_ctemp.Add(i);
		}
		ListColor.Clear();
		for (int i = 0; i < 7; i++)
		{
			int _ct = _ctemp[Random.Range(0, _ctemp.Count)];
			ListColor.Add(_ct);
			_ctemp.Remove(_ct);
		}

		ListName.Clear();
		// The list is replaced by a new one from NameCreater, so the Clear above only empties the
		// old list; the second argument is 1, 2 or 3.
		ListName = NameCreater.GetName(6, Random.Range(1, 4));

		KillCount = 0;
	}

	private void GameStart() {
		for (int i = 0; i < Count; i++)
		{
			// NPCs spawn at random x and z within ±20 under the first NPC parent, the same parent
			// an NPC returns to when it loses its master.
			GameObject _obj = Instantiate(PrefNode, new Vector3(Random.Range(-20f, 20f), 0, Random.Range(-20f, 20f)), Quaternion.identity, NPCParentTran[0]);
		}

		MainPlayer.SetActive(true);
		foreach (var item in ArrayOppos)
		{
			item.SetActive(true);
		}
	}

	private void GameOver() {
		isStart = false;

		// While initAdd is true, NPC.Devour gives opponents no extra AddChild calls.
		Player.initAdd = true;

		SceneManager.instance.ChangeTo(SceneManager.SceneName.Finish);
	}
}
