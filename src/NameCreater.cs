/*
 * Names come from four fixed pools of ten. GetName copies the chosen pool and removes each pick
 * from the copy, so one call never repeats a name. GetPlayerName prefers the name saved in
 * PlayerPrefs; otherwise it generates one from pool 0 once and caches it. SetPlayerName sets both
 * the cache and PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 名字生成：从名字库按类型随机取名（0 为玩家名，1 到 3 为对手名），检测敏感词，保存玩家名。
/// </summary>
public class NameCreater
{
	static string[][] NameList = {
		new string[] { "快乐小熊", "奔跑的土豆", "星星点灯", "追风少年", "棉花糖", "小橘子", "大白兔", "闪电侠客", "月光宝盒", "彩虹糖" },
		new string[] { "张伟", "王芳", "李娜", "刘洋", "陈静", "杨帆", "赵磊", "黄晓", "周杰", "吴敏" },
		new string[] { "Jack", "Lucy", "Tom", "Emma", "Leo", "Mia", "Sam", "Lily", "Max", "Zoe" },
		new string[] { "吃货大王", "夜猫子", "小可爱", "无敌风火轮", "佛系青年", "柠檬精", "咸鱼翻身", "奶茶控", "懒羊羊", "打工人" },
	};

	static string[] SensitiveList = { "傻逼", "妈的", "操你", "fuck", "shit" };

	static string playerName;

	/// <summary>
	/// 从第 type 类名字中随机取 count 个不同的名字
	/// </summary>
	public static List<string> GetName(int count, int type)
	{
		List<string> pool = new List<string>(NameList[type]);
		List<string> names = new List<string>();
		for (int i = 0; i < count; i++)
		{
			// Random.Range with ints excludes the upper bound; a count above 10 empties the copy,
			// and the next pick throws.
			int index = Random.Range(0, pool.Count);
			names.Add(pool[index]);
			pool.RemoveAt(index);
		}
		return names;
	}

	/// <summary>
	/// 玩家名：已保存的名字，没有保存时生成一个，在 SetPlayerName 之前一直相同
	/// </summary>
	public static string GetPlayerName()
	{
		if (PlayerPrefs.HasKey("PlayerName"))
		{
			return PlayerPrefs.GetString("PlayerName");
		}
		if (playerName == null)
		{
			playerName = GetName(1, 0)[0];
		}
		return playerName;
	}

	public static void SetPlayerName(string name)
	{
		playerName = name;
		PlayerPrefs.SetString("PlayerName", name);
	}

	/// <summary>
	/// 是否包含敏感词
	/// </summary>
	public static bool CheckInSensitiveList(string text)
	{
		foreach (string word in SensitiveList)
		{
			// Lower-casing the text lets upper-case input match the lower-case list, and a match
			// anywhere inside the text counts.
			if (text.ToLower().Contains(word))
			{
				return true;
			}
		}
		return false;
	}
}
