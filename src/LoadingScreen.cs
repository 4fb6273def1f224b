/*
 * Registers itself with the game controller as the active screen on start and, on each enable,
 * shows the logo sprite for the current language.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour {
	public Image _myLogo;
	public System.Collections.Generic.List<Sprite> _logoImages;

	// Use this for initialization
	void Start () {
		GameController.instance._currentActive = gameObject;
	}

	void OnEnable()
	{
		_myLogo.sprite = _logoImages [LanguageManager.currentLanguageIndex];
	}

	void OnDestroy()
	{
		_myLogo = null;
		_logoImages.Clear();
		_logoImages = null;
	}
}
