/*
 * Holds the settings asset that Init loads from Resources under the name in name, along with a
 * static list of string rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataManager
{
    public static GameSettings mGameSettings;

    public static List<string[]> List_GameData = new List<string[]>();

    static public string Path = "Assets/Resources";
    static public string name = "GameSettings";

    static public void Init()
    {
        mGameSettings = Resources.Load(name, typeof(GameSettings)) as GameSettings;
    }
}
