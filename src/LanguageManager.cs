/*
 * Loads a tab-separated text table from Resources and tracks the current language as a column
 * index into each row. Init does nothing when localization is off; otherwise it loads the table
 * and sets Type from the settings or from the system language. Setting Type raises ChangeLanguage,
 * which LanguageCtrl components use to refresh their Text. CheckLanguageCtrl and
 * RemoveLanguageCtrl add or remove LanguageCtrl on child Text objects, matching each text against
 * column 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageManager : MonoBehaviour {

	public enum LanguageType
	{
		中文 = 0,
		英语 = 1,
		自适配 = 2
	}

	static public LanguageType type;
	static public LanguageType Type {
		get {
			return type;
		}
		// Raises ChangeLanguage on every set, even when the value does not change.
		set {
			type = value;
			if (ChangeLanguage != null)
			{
				ChangeLanguage();
			}
		}
	}
	static public int LanguageID{
		get{
			// The enum's int value is the column read from each row, so 中文 reads column 0, which
			// is also the key column that GetTextID matches.
			return (int)Type;
		}
	}

	static public string[][] Array;

	static public System.Action ChangeLanguage;

	static public void Init() {
		if (DataManager.mGameSettings.Localization == false) {
			return;
		}
		LoadTextAsset();
		CheckLanguage();
	}
	static void LoadTextAsset() {
		TextAsset textAsset = Resources.Load("Language") as TextAsset;
		// One row per line and one cell per tab; a literal backslash-n in a cell becomes a real
		// newline.
		string[] strs = textAsset.text.Split("\n"[0]);
		Array = new string[strs.Length][];
		for (int i = 0; i < strs.Length; i++)
		{
			Array[i] = strs[i].Replace("\\n", "\n").Split("\t"[0]);
		}
	}

	static void CheckLanguage() {
		// A fixed type in the settings wins. Only 自适配 consults the system language, and any
		// language other than a Chinese variant or English falls back to 中文.
		if (DataManager.mGameSettings.LanguageType != LanguageType.自适配) {
			Type = DataManager.mGameSettings.LanguageType;
			return;
		}

		switch (Application.systemLanguage) {
		case SystemLanguage.ChineseSimplified: Type = LanguageType.中文;break;
		case SystemLanguage.ChineseTraditional: Type = LanguageType.中文; break;
		case SystemLanguage.Chinese: Type = LanguageType.中文; break;
		case SystemLanguage.English: Type = LanguageType.英语; break;
		default:Type = LanguageType.中文;break;
		}
	}

	static public int GetTextID(string _str) {
		for (int i = 0; i < Array.GetLength(0) - 1; i++)
		{
			if (_str == Array[i][0]) {
				return i;
			}
		}
		Debug.Log("本地化索引匹配错误：" + _str);
		return -1;
	}

	public void CheckLanguageCtrl() {
		Debug.Log("----------初始化本地化设置----------");
		LoadTextAsset();
		Text[] list = GetComponentsInChildren<Text>(true);
		foreach (var item in list)
		{
			int i;
			// Texts that carry ShowGameData, and texts that parse as an int, get no LanguageCtrl.
			if (item.gameObject.GetComponent<ShowGameData>() != null || int.TryParse(item.text, out i))
				continue;
			if (item.gameObject.GetComponent<LanguageCtrl>() == null)
			{
				item.gameObject.AddComponent<LanguageCtrl>();
			}
			LanguageCtrl LC = item.gameObject.GetComponent<LanguageCtrl>();
			// A text with no matching row gets ID -1.
			LC.ID = GetTextID(LC.gameObject.GetComponent<Text>().text);
		}
		Debug.Log("----------本地化设置结束----------");
	}
	
	public void RemoveLanguageCtrl() {
		Text[] list = GetComponentsInChildren<Text>(true);
		foreach (var item in list)
		{
			LanguageCtrl LC = item.gameObject.GetComponent<LanguageCtrl>();
			if (LC != null)
			{
				// DestroyImmediate removes the component at once rather than at the end of the
				// frame.
				DestroyImmediate(LC);
			}
		}
		Debug.Log("移除本地化");
	}
}
