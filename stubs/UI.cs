// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems) and for the scene-management
// namespace that the scripts import: the members the game's scripts call. Not Unity's code.
using UnityEngine;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		/// <summary>Sizes the rectangle to the sprite's pixels.</summary>
		public void SetNativeSize()
		{
			if (sprite != null) ((RectTransform)transform).sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class InputField : Behaviour
	{
		public string text = "";
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }

	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>The scripts import this namespace and call nothing in it.</summary>
	public enum LoadSceneMode { Single, Additive }
}
