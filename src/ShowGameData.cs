/*
 * Ties a Text to one GameManager.DataType: it checks once on enable and again on each
 * CheckDataEvent, ignoring events for other types.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowGameData : MonoBehaviour {

	Text _showtext;
	Text ShowText
	{
		get {
			if (_showtext == null)
			{
				_showtext = GetComponent<Text>();
			}
			return _showtext;
		}
	}

	public GameManager.DataType Type;

	void OnEnable() {
		CheckData(Type);
		GameManager.CheckDataEvent += CheckData;
	}
	void OnDisable() {
		GameManager.CheckDataEvent -= CheckData;
	}
	void CheckData(GameManager.DataType _dt) {
		if (_dt != Type)
		{
			return;
		}
	}

}
