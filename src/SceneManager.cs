/*
 * Manages UI screens as children of MainCanvas, one SceneCtrl per SceneName, found by child name
 * and stored in enum order. SceneList is a stack of open screens: CurrentScene is the last entry
 * and LastScene the one before it. ChangeTo fades in a full-screen click blocker, swaps screens
 * after 0.5 s, runs the callback, then fades the blocker out and hides it. OpenScene also blocks
 * clicks for 0.2 s, unless the blocker is already visible.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class SceneManager : MonoBehaviour {
	public static SceneManager instance;

	public Transform URAnchor;
	public Transform MainCanvas;

	public static List<SceneName> SceneList = new List<SceneName>();
	[HideInInspector]
	public SceneCtrl[] Scenes;
	GameObject ForbidClickObj;

	void Awake () {
		instance = this;

		// none is the last value and serves as the count; every other name must match a child of
		// MainCanvas, or Find returns null and GetComponent throws.
		Scenes = new SceneCtrl[(int)SceneName.none];
		for (int i = 0; i < (int)SceneName.none; i++)
		{
			Scenes[i] = MainCanvas.Find(((SceneName)i).ToString()).GetComponent<SceneCtrl>();
		}
		// The canvas, and the blocker below, are sized to twice URAnchor's x and y: an anchor at
		// (540, 960) gives 1080×1920.
		MainCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2(URAnchor.position.x, URAnchor.position.y) * 2;

		ForbidClickObj = new GameObject();
		ForbidClickObj.name = "ForbidClick";
		ForbidClickObj.AddComponent<Image>().color = new Color(0, 0, 0, 0);
		ForbidClickObj.GetComponent<RectTransform>().sizeDelta = new Vector2(URAnchor.position.x, URAnchor.position.y) * 2;
		ForbidClickObj.transform.SetParent(MainCanvas);
		// The blocker stays the last sibling; OpenScene inserts screens at childCount − 2, just
		// below it.
		ForbidClickObj.transform.SetAsLastSibling();
		DateSetting.SetLocalPositionZ(ForbidClickObj.transform, -9.5f);
		ForbidClickObj.SetActive(false);
	}

	#region 场景切换
	public enum SceneName
	{
		Title = 0,
		Game = 1,
		Finish = 2,
		Rate = 3,
		none = 4,
	}
	public static SceneName NextScene;
	public static SceneName LastChangeScene;
	public static SceneName CurrentScene {
		get {
			if (SceneList.Count == 0) {
				return SceneName.none;
			}
			return SceneList[SceneList.Count - 1];
		}
	}
	public static SceneName LastScene {
		get {
			if (SceneList.Count <= 1) {
				return SceneName.none;
			}
			return SceneList[SceneList.Count - 2];
		}
	}

	public void ChangeTo(SceneName scenename, System.Action _action = null)
	{
		StartCoroutine(IE_ChangeScene(scenename, _action));
	}
	IEnumerator IE_ChangeScene(SceneName scenename, System.Action _action = null)
	{
		ForbidClick(true);
		// v drives the blocker's alpha from 0 to 1 over 0.4 s; the 0.5 s wait lets that fade
		// finish before the screens swap.
		float v = 0;
		DOTween.To(() => { return v; }, x => { v = x; }, 1f, 0.4f).OnUpdate(() =>
			{
				DateSetting.SetImageA(ForbidClickObj.GetComponent<Image>(), v);
			});
		yield return new WaitForSeconds(0.5f);
		// Read before CloseAll empties SceneList, so it records the screen shown before the
		// change.
		LastChangeScene = CurrentScene;
		CloseAll();
		OpenScene(scenename);
		if (_action != null)
		{
			_action();
		}
		// The fade back starts after a 0.1 s delay and lasts 0.5 s; the blocker is hidden only on
		// completion, so clicks stay blocked the whole time.
		DOTween.To(() => { return v; }, x => { v = x; }, 0, 0.5f).SetEase(Ease.Linear).SetDelay(0.1f).OnUpdate(() =>
			{
				DateSetting.SetImageA(ForbidClickObj.GetComponent<Image>(), v);
			}).OnComplete(() => {
				ForbidClick(false);
			});
	}

	public void OpenScene(SceneName scenename) {
		SceneList.Add(scenename);
		// z steps by −2 for each open screen: 0 for the first, −2 for the second.
		DateSetting.SetPositionZ(Scenes[(int)scenename].transform, -SceneList.Count * 2 + 2);
		Scenes[(int)scenename].transform.SetSiblingIndex(MainCanvas.childCount - 2);

		StartCoroutine(CantClick(0.2f));
		Scenes[(int)scenename].OpenScene();
	}
	IEnumerator CantClick(float t) {
		// With the blocker already visible mid-fade, the short lock is skipped so it cannot hide
		// the blocker early.
		if (ForbidClickObj.GetComponent<Image>().color.a > 0)
		{
			yield break;
		}
		ForbidClick(true);
		yield return new WaitForSeconds(t);
		ForbidClick(false);
	}
	public void ForbidClick(bool isforbid) {
		ForbidClickObj.SetActive(isforbid);
	}

	public void CloseScene(SceneName scenename) {
		// Closing a screen that is not open does nothing; Remove drops only the first matching
		// entry.
		if (!SceneList.Contains(scenename))
			return;
		Scenes[(int)scenename].CloseScene();
		SceneList.Remove(scenename);
	}
	public void CloseAll() {
		// Every open entry is closed before the list is cleared.
		foreach (SceneName scenename in SceneList)
		{
			Scenes[(int)scenename].CloseScene();
		}
		SceneList.Clear();
	}
	#endregion
}
