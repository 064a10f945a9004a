/*
 * Builds a playable scene without a scene file and drives it from text commands. Build hooks
 * quitting, then Make creates each root object inactive and hangs the four screens and their
 * widgets under MainCanvas. It fills the scripts' public fields, and through reflection their
 * private serialized ones, and only at the end switches the roots on in list order. Execute uses
 * Takes to check that the screen a command belongs to is open to clicks, calls that screen's
 * method and then advances game time by one second; Show prints what is open.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the game: builds the scene the scripts expect (objects made inactive, the
/// fields the scripts read wired, then activated), runs its frames and takes the player's commands.
/// Each object is named after the field that holds it; missing art is blank.
/// </summary>
public class HostScene
{
	/// <summary>
	/// Given to Application.productName in Build before anything is made.
	/// </summary>
	public const string ProductName = "CrowdArena";
	/// <summary>
	/// Number of roaming NPCs, handed to GameCtrl.Count in MakeGame.
	/// </summary>
	public const int Wanderers = 80;

	public Transform MainCanvas;
	public TitleScene Title;
	public GameScene Game;
	public FinishScene Finish;
	public RateScene Rate;
	public PlayerCtrl Touch;
	public GameCtrl Ctrl;
	/// <summary>
	/// Set by the Application.quitting handler attached in Build; the command loop in host/Program
	/// stops reading once it is true.
	/// </summary>
	public bool Quit;

	/// <summary>
	/// The quitting handler is attached before Make runs, so a quit raised while the scene is being
	/// built, or at any time later, still sets Quit.
	/// </summary>
	public static HostScene Build()
	{
		Application.productName = ProductName;
		var host = new HostScene();
		Application.quitting += () => host.Quit = true;
		host.Make();
		return host;
	}

	/// <summary>
	/// A parentless object always starts inactive, whatever active says, so every root waits for
	/// Make to switch it on; a child is deactivated only when active is false and otherwise follows
	/// its parent. SetParent comes before zeroing localPosition so the child sits on its parent's
	/// origin.
	/// </summary>
	static GameObject Make(string name, Transform parent, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent);
			go.transform.localPosition = Vector3.zero;
		}
		if (parent == null || !active) go.SetActive(false);
		return go;
	}
	static T Make<T>(string name, Transform parent, bool active = true) where T : Component
	{
		return Make(name, parent, active).AddComponent<T>();
	}
	/// <summary>Sets a private [SerializeField] field, as the scene file would.</summary>
	static void SetSerialized(Component target, string field, object value)
	{
		// GetField searches the runtime type with NonPublic and Instance only, so a private field
		// declared on a base class is not found; a name that is not found gives null and SetValue
		// then throws NullReferenceException.
		target.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(target, value);
	}
	static Text Label(string name, Transform parent, string text, bool active = true)
	{
		var label = Make<Text>(name, parent, active);
		label.text = text;
		return label;
	}

	/// <summary>
	/// Every root goes into roots as it is made and stays inactive until the last line, so the
	/// scripts' fields, including those of GameCtrl filled in MakeGame, are all set before any root
	/// is switched on.
	/// </summary>
	void Make()
	{
		var roots = new List<GameObject>();
		roots.Add(Make<GameManager>("GameManager", null).gameObject);

		var audio = Make<AudioManager>("AudioManager", null);
		// Seven blank clips of 44100 samples at 44100 Hz, so each lasts 44100 / 44100 = 1 second.
		audio.AudioCp = Enumerable.Range(0, 7).Select(i => AudioClip.Create("AudioCp" + i, 44100, 1, 44100, false)).ToArray();
		roots.Add(audio.gameObject);

		var canvas = Make<Canvas>("MainCanvas", null);
		canvas.gameObject.AddComponent<FitScreen>();
		canvas.gameObject.AddComponent<LanguageManager>();
		MainCanvas = canvas.transform;
		roots.Add(canvas.gameObject);

		var sceneManager = Make<SceneManager>("SceneManager", null);
		sceneManager.MainCanvas = MainCanvas;
		sceneManager.URAnchor = Make("URAnchor", sceneManager.transform).transform;
		// Placed at the screen centre: on a 1280 by 720 screen that is (640, 360, 0).
		sceneManager.URAnchor.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		roots.Add(sceneManager.gameObject);

		var uicam = Make<Camera>("uicam", null);
		uicam.transform.position = new Vector3(0, 0, -10);
		roots.Add(uicam.gameObject);

		// The four screens are children made with active false, so activating MainCanvas at the
		// end leaves them inactive.
		Title = Make<TitleScene>("Title", MainCanvas, false);
		Title.inputField = Make<InputField>("inputField", Title.transform);
		Title.adBtn = Make("adBtn", Title.transform);
		SetSerialized(Title, "titleNameImage", Make<Image>("titleNameImage", Title.transform));
		Title.soundopen = Make("soundopen", Title.transform);
		// Only the closed-sound icon and the hasPay marker start inactive; the other Title widgets
		// start active.
		Title.soundClose = Make("soundClose", Title.transform, false);
		Title.hasPay = Make("hasPay", Title.transform, false);
		Title.PayBtn = Make("PayBtn", Title.transform);

		// GameCtrl must exist before MakeGame runs, because MakeGame parents the NPC holders and
		// prefabs under it and fills its fields.
		Ctrl = Make<GameCtrl>("GameCtrl", null);
		roots.Add(Ctrl.gameObject);
		MakeGame(uicam);

		Finish = Make<FinishScene>("Finish", MainCanvas, false);
		Finish.Rank = Label("Rank", Finish.transform, "");
		Finish.Score = Label("Score", Finish.transform, "");
		Finish.KillCount = Label("KillCount", Finish.transform, "");
		SetSerialized(Finish, "titleNameImage", Make<Image>("titleNameImage", Finish.transform));

		Rate = Make<RateScene>("Rate", MainCanvas, false);
		Rate.Tran_Board = Make("Tran_Board", Rate.transform).transform;

		// Activation follows the order the roots were added: GameManager, AudioManager,
		// MainCanvas, SceneManager, uicam, then GameCtrl.
		foreach (var root in roots) root.SetActive(true);
	}

	void MakeGame(Camera uicam)
	{
		Game = Make<GameScene>("Game", MainCanvas, false);
		Transform g = Game.transform;
		// The timer label starts at two minutes; the three score labels start empty.
		Game.TextTime = Label("TextTime", g, "02:00");
		Game.TextScore = Enumerable.Range(0, 3).Select(i => Label("TextScore" + i, g, "")).ToArray();
		Game.TeachCG = Make<CanvasGroup>("TeachCG", g);
		Game.HatTran = Make("HatTran", g).transform;
		Game.SizeUp = Label("SizeUp", g, "体型增大", false).gameObject;
		Game.SizeUp.AddComponent<LanguageCtrl>().ID = 13;
		// myScore is a label inside myScoreLine, and it is the inactive line object that keeps it
		// hidden.
		Game.myScore = Label("myScore", Make("myScoreLine", g, false).transform, "");
		Game.startCroot = Make("startCroot", g);
		// startCount0 to startCount2 show 1, 2 and 3 in index order.
		Game.startCount = Enumerable.Range(0, 3).Select(i => Label("startCount" + i, Game.startCroot.transform, (i + 1).ToString()).gameObject).ToArray();
		Game.leftCroot = Make("leftCroot", g, false);
		Transform left = Game.leftCroot.transform;
		Game.left60 = Label("left60", left, "60").gameObject;
		Game.left30 = Label("left30", left, "30").gameObject;
		Game.left10 = Label("left10", left, "10").gameObject;
		Game.left3 = Label("left3", left, "3").gameObject;
		Game.left2 = Label("left2", left, "2").gameObject;
		Game.left1 = Label("left1", left, "1").gameObject;
		Game.killRoot = Make("killRoot", g, false);
		Game.aName = Label("aName", Game.killRoot.transform, "");
		Game.bName = Label("bName", Game.killRoot.transform, "");
		// Six arrow images, as many as the opponents made below, each with an empty child label
		// named Text.
		Game.ArrayArrow = Enumerable.Range(0, 6).Select(i =>
		{
			var arrow = Make<Image>("ArrayArrow" + i, g);
			Label("Text", arrow.transform, "");
			return (RectTransform)arrow.transform;
		}).ToArray();
		// MainCanvas carries a Canvas, which is marked as requiring a RectTransform, so this cast
		// holds.
		Game.canvasRect = (RectTransform)MainCanvas;
		Game.uicam = uicam;
		Game.canvas = MainCanvas.GetComponent<Canvas>();

		Ctrl.Count = Wanderers;
		// One grey material, shared by the NPC template's model below.
		Ctrl.NpcMaterial = new Material { name = "NpcMaterial", color = new Color(0.6f, 0.6f, 0.6f) };
		Ctrl.ArrayCircleColor = new[] {
			new Color(1, 0.2f, 0.2f), new Color(0.2f, 0.6f, 1), new Color(0.2f, 0.8f, 0.2f), new Color(1, 0.8f, 0.1f), new Color(0.7f, 0.3f, 1),
			new Color(1, 0.5f, 0), new Color(0, 0.8f, 0.8f), new Color(1, 0.4f, 0.7f), new Color(0.5f, 0.3f, 0.1f), new Color(0.1f, 0.1f, 0.5f) };
		// Eight empty holders under GameCtrl.
		Ctrl.NPCParentTran = Enumerable.Range(0, 8).Select(i => Make("NPCParentTran" + i, Ctrl.transform).transform).ToArray();

		// Prefabs is inactive, so PrefMap and PrefNode stay inactive in the hierarchy even though
		// their own flags are active.
		var prefabs = Make("Prefabs", Ctrl.transform, false).transform;
		Ctrl.PrefMap = Make("PrefMap", prefabs);
		var node = Make<NPC>("PrefNode", prefabs);
		var model = Make<Animator>("model", node.transform);
		model.gameObject.AddComponent<SkinnedMeshRenderer>().material = Ctrl.NpcMaterial;
		node.bornEffect = Make<BornEffect>("bornEffect", node.transform);
		node.bornEffect.gameObject.AddComponent<SpriteRenderer>();
		node.love = Make("love", node.transform);
		Ctrl.PrefNode = node.gameObject;

		// The main player, id 0, stands at the origin; opponents 1 to 6 stand on a circle of
		// radius 10, one every 60 degrees. ArrayOppos1 (i = 1) is at (10·cos 60°, 0, 10·sin 60°) ≈
		// (5, 0, 8.66).
		Ctrl.MainPlayer = MakePlayer("MainPlayer", 0, Vector3.zero);
		Ctrl.ArrayOppos = Enumerable.Range(0, 6).Select(i =>
			MakePlayer("ArrayOppos" + i, i + 1, new Vector3(10 * Mathf.Cos(i * 60 * Mathf.Deg2Rad), 0, 10 * Mathf.Sin(i * 60 * Mathf.Deg2Rad)))).ToList();

		// The touch area lies under Game and steers the main player's container Rigidbody and its
		// RoleTran. GetComponentInChildren is passed true because the container is parentless and
		// so still inactive here.
		Touch = Make<PlayerCtrl>("TouchArea", g);
		Touch.TargetCamera = uicam;
		Touch.Target = Ctrl.MainPlayer.GetComponent<Rigidbody>();
		Touch.Role = Ctrl.MainPlayer.GetComponentInChildren<Player>(true).RoleTran;
	}

	/// <summary>A container with the Rigidbody, holding the Player object with its trigger collider, model, name and range circle.</summary>
	GameObject MakePlayer(string name, int id, Vector3 position)
	{
		// The container is parentless, so it starts inactive, and it is not in the roots list that
		// Make activates.
		var container = Make(name, null);
		container.transform.position = position;
		var player = Make<Player>("Player", container.transform);
		// The Rigidbody sits on the container, so moving the container carries the Player child
		// and its trigger collider along with it.
		player.PlayerRig = container.AddComponent<Rigidbody>();
		player.gameObject.AddComponent<MeshCollider>().isTrigger = true;
		player.PlayerID = id;
		player.isOpponent = id > 0;
		player.RoleTran = Make("RoleTran", player.transform).transform;
		player.matmesh = Make<Animator>("matmesh", player.RoleTran).gameObject;
		player.matmesh.AddComponent<SkinnedMeshRenderer>().material = new Material { name = name };
		player.mName = Make<TextMesh>("mName", player.transform);
		player.RangeCircle = Make<SpriteRenderer>("RangeCircle", player.transform);
		// Only the main player gets the direction arrow and the camera. The camera is tagged
		// MainCamera, which Camera.main looks for; it sits 12 units above the player and is turned
		// 90 degrees about x to look straight down.
		if (id == 0)
		{
			player.Arrow = Make<SpriteRenderer>("Arrow", player.transform).transform;
			var cam = Make<Camera>("FollowCamera", container.transform);
			cam.gameObject.tag = "MainCamera";
			cam.transform.localPosition = new Vector3(0, 12, 0);
			cam.transform.localEulerAngles = new Vector3(90, 0, 0);
			player.FollowCamera = cam.gameObject.AddComponent<tk2dCamera>();
		}
		return container;
	}

	/// <summary>Lets game time pass at the engine's fixed step.</summary>
	public void Wait(float seconds) { EngineHost.Run(seconds); }

	/// <summary>
	/// A screen takes clicks when it is active in the hierarchy, accepts a raycast at the screen
	/// centre through Game.uicam, and the ForbidClick object under MainCanvas is not active itself.
	/// ForbidClick must exist whenever the first two checks pass. Game.uicam is used for every
	/// screen.
	/// </summary>
	bool Takes(SceneCtrl screen, TextWriter output)
	{
		var forbid = MainCanvas.Find("ForbidClick");
		if (screen.gameObject.activeInHierarchy && screen.IsRaycastLocationValid(new Vector2(Screen.width / 2f, Screen.height / 2f), Game.uicam) && !forbid.gameObject.activeSelf)
			return true;
		output.WriteLine("(the " + screen.name + " screen is not open to clicks)");
		return false;
	}

	/// <summary>Runs one typed command, then lets one second of game time pass.</summary>
	public void Execute(string line, TextWriter output)
	{
		// Words are split on runs of spaces. Numbers are read with the invariant culture and any
		// word that does not parse counts as 0, so "drag 100 x 2" gives 100, 0, 2.
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string command = words.Length == 0 ? "" : words[0];
		float[] numbers = words.Skip(1).Select(w => { float f; return float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0; }).ToArray();
		switch (command)
		{
			// The name is the trimmed line after its first four characters, so inner spaces
			// survive: "name  Big Bob" submits "Big Bob".
			case "name": if (Takes(Title, output)) { Title.inputField.text = line.Trim().Substring(4).Trim(); Title.Submit(); } break;
			case "random": if (Takes(Title, output)) Title.RandomName(); break;
			case "start": if (Takes(Title, output)) Title.StartGame(); break;
			case "super": if (Takes(Title, output)) Title.SuperStart(); break;
			case "sound": if (Takes(Title, output)) Title.SoundSwith(); break;
			case "pay": if (Takes(Title, output)) Title.PayMan(); break;
			case "drag":
				// With fewer than three numbers nothing is dragged, but after the break the
				// closing second still passes.
				if (numbers.Length < 3 || !Takes(Game, output)) break;
				var centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
				// The press starts at the screen centre; the pointer then moves by DX, DY and is
				// held for SECONDS before release. With the Wait(1) after the switch, "drag 50 0
				// 2" lets 3 seconds pass.
				Input.mousePosition = centre;
				Touch.OnPointerDown(new PointerEventData());
				Input.mousePosition = centre + new Vector3(numbers[0], numbers[1], 0);
				Wait(numbers[2]);
				Touch.OnPointerUp(new PointerEventData());
				break;
			case "wait": if (numbers.Length > 0) Wait(numbers[0]); break;
			case "title": if (Takes(Finish, output)) Finish.ChangeToTitle(); break;
			case "rate": if (Takes(Rate, output)) Rate.RateUS(); break;
			case "close": if (Takes(Rate, output)) Rate.Close(); break;
			// Escape is pressed without any screen check.
			case "back": Input.PressKey(KeyCode.Escape); break;
			// show and unknown commands return before Wait(1), so no game time passes for them.
			case "show": Show(output); return;
			default: output.WriteLine("commands: name TEXT, random, start, super, sound, pay, drag DX DY SECONDS, wait SECONDS, title, rate, close, back, show"); return;
		}
		Wait(1);
	}

	/// <summary>The open screens, each active object under them with its text, and during a match the players.</summary>
	public void Show(TextWriter output)
	{
		output.WriteLine("screens: " + string.Join(" ", SceneManager.SceneList));
		foreach (var name in SceneManager.SceneList)
			ShowTree(MainCanvas.Find(name.ToString()), name.ToString(), output);
		if (!SceneManager.SceneList.Contains(SceneManager.SceneName.Game)) return;
		foreach (var p in GameCtrl.ListPlayers)
			output.WriteLine(string.Format(CultureInfo.InvariantCulture, "player {0}: score {1}, size {2:F1}, {3}, followers {4}, at {5}",
				p.mName.text, p.PlayerScore, p.Size, p.isAlive ? "alive" : "eliminated", p.ListNPC.Count, p.transform.position));
	}
	/// <summary>
	/// An object that is inactive by its own flag is skipped together with all its children. Each
	/// printed line shows the object's path and the text of its Text component, or, failing that,
	/// of its InputField.
	/// </summary>
	static void ShowTree(Transform t, string path, TextWriter output)
	{
		if (!t.gameObject.activeSelf) return;
		var text = t.GetComponent<Text>();
		var input = t.GetComponent<InputField>();
		output.WriteLine(path + (text != null ? ": " + text.text : input != null ? ": " + input.text : ""));
		for (int i = 0; i < t.childCount; i++) ShowTree(t.GetChild(i), path + "/" + t.GetChild(i).name, output);
	}
}
