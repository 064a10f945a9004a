using UnityEngine.UI;
using UnityEngine;

public class LanguageCtrl : MonoBehaviour {

	private Text ShowText;
	public int ID = -1;

	void Awake() {
		ShowText = GetComponent<Text>();
	}

	void OnEnable() {
		LanguageManager.ChangeLanguage += Check;
		Check();
	}

	void OnDisable() {
		LanguageManager.ChangeLanguage -= Check;
	}

	void Check() {
		// -1 marks a text with no match; it is left unchanged, as is every text while no table is
		// loaded (localization off).
		if (ID == -1 || LanguageManager.Array == null)
			return;
		// Array rows are text keys; column 0 is the key, so LanguageID picks a later column per
		// language.
		ShowText.text = LanguageManager.Array[ID][LanguageManager.LanguageID];
	}
}
