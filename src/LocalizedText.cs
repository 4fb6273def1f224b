/*
 * Turns a label's starting text into a lookup key and, whenever LanguageManager raises its
 * language change event, replaces the label with the word for that key in the current or a forced
 * language.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class LocalizedText : MonoBehaviour
{
	public bool forceUpper;
	private string key = string.Empty;
	public string forceLanguage = string.Empty;

	/// <summary>
	/// Reads Text first, else TextMesh, else empty; writes to both when both exist.
	/// </summary>
	private string text
	{
		get
		{
			Text _text = GetComponent<Text>();
			if (_text != null)
				return _text.text;

			TextMesh _textMesh = GetComponent<TextMesh>();
			if (_textMesh != null)
				return _textMesh.text;

			return string.Empty;
		}
		set
		{
			Text _text = GetComponent<Text>();
			if (_text != null)
				_text.text = value;

			TextMesh _textMesh = GetComponent<TextMesh>();
			if (_textMesh != null)
				_textMesh.text = value;
		}
	}

	void Awake()
	{
		// Taken before any translation is written, so the key is the text set on the component.
		key = text;
		LanguageManager.Init();
		LanguageManager.RegisterLangChangeEvent(SetText);
	}

	void OnDestroy()
	{
		LanguageManager.UnregisterLangChangeEvent(SetText);
	}

	public void SetText()
	{
		string word;

		if (string.IsNullOrEmpty(forceLanguage))
			word = LanguageManager.GetWord(key);
		else
			word = LanguageManager.GetWord(forceLanguage.ToLower(), key);

		if (forceUpper)
			word = word.ToUpper();

		text = word;
	}

	public void SetKey(string newKey)
	{
		key = newKey;
		if (LanguageManager.ready == true)
		{
			SetText();
		}
	}
}
