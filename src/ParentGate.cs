/*
 * A parent gate popup: it shows three randomly drawn words for the current language and takes the
 * answer as three presses on a numbered keypad. The word lists load from a parentGate JSON
 * resource on every enable. A correct sequence runs the success callback once and hides the popup;
 * a wrong one runs the failure callback once. Disabling the popup clears both callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ParentGate : SimplePopup 
{
	public Text sortedNumbersText, resultText;

	public Transform containerButtons;

	public Delegates.Simple callbackSuccess;
	public Delegates.Simple callbackFail;
	bool isInitialized = false;

	public ParentGateLocalized numLocalized = new ParentGateLocalized();

	List<int> _sortedIndex = new List<int>();
	List<int> _typedIndex = new List<int>();

	public UnityEngine.Events.UnityEvent onReturn;

	void OnEnable()
	{
		resultText.text = string.Empty;
		_sortedIndex.Clear ();
		_typedIndex.Clear ();

		string jsonString = Resources.Load<TextAsset>("parentGate").ToString();
		numLocalized = JsonUtility.FromJson<ParentGateLocalized>(jsonString);

		setButtonsText ();
		sortWords ();
	}

	void setButtonsText ()
	{
		if (isInitialized)
			return;
		
		// Labels are set only once: the first nine buttons show their sibling index plus one, and
		// any later button shows 0.
		for (int i = 0; i < containerButtons.childCount; i++) {
			Transform button = containerButtons.GetChild (i);
			Text tempText = button.GetChild (0).GetComponent<Text> ();
			tempText.text = (i < 9) ? (button.GetSiblingIndex () + 1).ToString () : "0";
		}
		isInitialized = true;
	}

	/// <summary>
	/// Falls back to the first language entry when the current language is missing. The three
	/// indices are drawn independently, so repeats are possible.
	/// </summary>
	void sortWords()
	{
		int index = 0;
		for (int i = 0; i < numLocalized.Languages.Count; i++) {

			if (numLocalized.Languages [i].language == LanguageManager.currentLanguage) {

				index = i;
				break;
			}
		}
		_sortedIndex.Add (Random.Range (0, numLocalized.Languages [index].values.Count));
		_sortedIndex.Add (Random.Range (0, numLocalized.Languages [index].values.Count));
		_sortedIndex.Add (Random.Range (0, numLocalized.Languages [index].values.Count));
		sortedNumbersText.text = numLocalized.Languages [index].values [_sortedIndex [0]] + ", " + numLocalized.Languages [index].values [_sortedIndex [1]] + ", " + numLocalized.Languages [index].values [_sortedIndex [2]];

    }

	public void onClickBtn(Transform t)
	{

        if (_typedIndex.Count == 3)
        {
           return;
        }

		resultText.text += t.GetChild (0).GetComponent<Text> ().text;
		_typedIndex.Add (t.GetSiblingIndex());

		// Each pressed button's sibling index must equal the drawn index in the same position. For
		// drawn indices 2, 0, 9 the player presses the buttons labelled 3, 1 and 0.
		if (_typedIndex.Count >= 3) {
			bool isCorrect = true;
			for (int i = 0; i < _typedIndex.Count; i++) {
				if (_typedIndex [i] != _sortedIndex [i]) {
					isCorrect = false;
				}
			}
			callResult (isCorrect);
		}
	}

	public void callResult(bool isCorrect)
	{
		if (isCorrect) {
			if (callbackSuccess != null) {
				callbackSuccess ();
				callbackSuccess = null;
			}
			gameObject.SetActive (false);
		} else {
			if (callbackFail != null) {
				callbackFail ();
				callbackFail = null;

			}
		}
	}


    public override void onClickBack()
    {
        gameObject.SetActive(false);
        onReturn.RemoveAllListeners();
    }

 /// <summary>
 /// Clearing here means a gate closed without an answer never runs callbacks left over from an
 /// earlier request.
 /// </summary>
 void OnDisable()
    {
        callbackSuccess = null;
        callbackFail = null;
    }



}

[System.Serializable]
public class ParentGateLocalized
{
	public List<ParentGateNumbersLanguage> Languages;
}


[System.Serializable]
public class ParentGateNumbersLanguage
{
	public string language;
	public List<string> values;
}
