/*
 * A ScriptableObject asset holding the FPS display flag, the localization switch and language that
 * LanguageManager.Init reads, and per-level data.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameSettings : ScriptableObject
{
	public bool ShowFPS;
	public bool Localization;

	public LanguageManager.LanguageType LanguageType;
	public List<LvData> LvDataList;

	[System.Serializable]
	public class LvData {
		public int KnifeCount = 0;
		public int Difficulty = 0;
		public bool IsBoss = false;
	}
}
