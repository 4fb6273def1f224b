/*
 * Shows the pause overlay for a game and resumes that game whenever the overlay is disabled. This
 * includes after leaving or restarting, because both hide the overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseUI : MonoBehaviour {

	public DoodleGame _gameController;

	public SimpleToggle _btnMute;

	void Awake()
	{

	}

	public void OnDisable()
	{
		AnalyticsController.sendEvent("Pause_Resume");
		_gameController.onResumeGame();
	}

	public void OnBack()
	{
		AnalyticsController.sendEvent("Pause_Leave");
		_gameController.onLeave();
		_gameController.onBack();
		gameObject.SetActive(false);
	}

	public void OnRestart()
	{
		_gameController.onResetMatch();
		gameObject.SetActive(false);
	}

	public void onSetGC(DoodleGame game)
	{
		AnalyticsController.sendEvent("Pause");
		_gameController = game;
		_btnMute.isOn = !GameController.IS_MUTE;
		// The overlay is not shown once the game is over.
		if(!DoodleGame.GAME_OVER)
		{
			gameObject.SetActive(true);
		}
	}

	public void onClickMute()
	{
		BGM.instance.SetMuteState(!_btnMute.isOn);
	}
}
