using UnityEngine;
using UnityEngine.UI;


public class MenuTTS : SimplePopup {

	public Toggle ttsToggle;
	public Transform _containerBtn;
	public GameObject _prefabBtn;

	public override void OnShow()
	{
		
		base.OnShow();
		ttsToggle.isOn = GameController.CAN_USE_TTS;
		EasyTTSUtil.Initialize (GameController.instance.Global.speechLang [GameController.instance.Global.gameLanguage], null);
		Debug.Log (EasyTTSUtil.GetDefaultEngineName ());
		string[] engineNames = EasyTTSUtil.GetEngineNameArray();

		foreach (string s in engineNames)
		{
			GameObject go = Instantiate (_prefabBtn);
			go.transform.SetParent (_containerBtn);
			go.transform.localScale = Vector3.one;
			Text t = go.transform.GetChild (0).GetComponent<Text> ();
			t.text = s;
			Debug.Log ("-> " + s);
		}

	}

	public void OnClickToggle ()
	{
		GameController.CAN_USE_TTS = ttsToggle.isOn;
		int useTTS = (GameController.CAN_USE_TTS) ? 1 : 0;
		PlayerPrefs.SetInt ("CAN_USE_TTS", useTTS);
		PlayerPrefs.Save ();
	}

	public override void OnClose()
	{
		base.OnClose();
		AnalyticsController.sendEvent("Options_TTS", new AParameter("usingTTS", (ttsToggle.isOn) ? 1 : 0));

		for (int i = 0; i < _containerBtn.childCount; i++) {
			Destroy (_containerBtn.GetChild(i).gameObject);
		}
	}

	public void OnDestroyThis()
	{
		Destroy (gameObject);
	}

	public void OnSelectTTS(Transform t)
	{
        #if !UNITY_IPHONE
		string[] enginePkgArray = EasyTTSUtil.GetEnginePkgArray();
		string pkg = enginePkgArray [t.GetSiblingIndex ()];
		EasyTTSUtil.Initialize (GameController.instance.Global.speechLang[GameController.instance.Global.gameLanguage], pkg);
        #endif
    }
}
