/*
 * Tints every child sprite to the given color, then activates the object; Close hides it again.
 */
using UnityEngine;

/// <summary>
/// NPC 被吸收时的出生特效。
/// </summary>
public class BornEffect : MonoBehaviour
{
	public void Close()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 以吸收者的颜色显示特效。
	/// </summary>
	public void ShwoEffect(Color color)
	{
		// Passing true also reaches inactive children, which matters while this object is still
		// hidden.
		foreach (var item in GetComponentsInChildren<SpriteRenderer>(true))
		{
			item.color = color;
		}
		gameObject.SetActive(true);
	}
}
