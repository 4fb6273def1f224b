using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Gerencia os textos localizados do jogo.
/// Le a tabela Resources/localization (separada por tab): a primeira linha e o cabecalho
/// ("key", depois os codigos de idioma pt en es fr de it, na ordem de Global.speechLang),
/// e cada linha seguinte e uma chave com a palavra em cada idioma.
/// </summary>
public static class LanguageManager
{
	/// <summary>Nome do arquivo da tabela dentro de Resources.</summary>
	const string TABLE_NAME = "localization";

	/// <summary>Codigo do idioma atual (ex.: "en").</summary>
	public static string currentLanguage = string.Empty;

	/// <summary>Indice do idioma atual em loadedLanguages.</summary>
	public static int currentLanguageIndex = 0;

	/// <summary>Codigos dos idiomas carregados, na ordem das colunas da tabela.</summary>
	public static List<string> loadedLanguages = new List<string>();

	/// <summary>Fica true depois que um idioma foi definido por SetLanguage.</summary>
	public static bool ready = false;

	// chave -> palavra em cada idioma (mesma ordem de loadedLanguages)
	static Dictionary<string, string[]> _words = new Dictionary<string, string[]>();

	// eventos chamados quando o idioma muda
	static List<Action> _langChangeEvents = new List<Action>();

	static bool _initialized = false;

	//==========================================================================================
	// Carregar a tabela (so uma vez)
	//==========================================================================================
	public static void Init()
	{
		if (_initialized)
			return;
		_initialized = true;

		loadedLanguages.Clear();
		_words.Clear();

		TextAsset asset = Resources.Load<TextAsset>(TABLE_NAME);
		if (asset == null || string.IsNullOrEmpty(asset.text))
		{
			Debug.Log("LanguageManager: localization table '" + TABLE_NAME + "' not found or empty.");
			return;
		}

		string raw = asset.text;
		// remove BOM, se houver
		if (raw.Length > 0 && raw[0] == '\uFEFF')
			raw = raw.Substring(1);

		List<List<string>> table = SpreadsheetReader.Read(raw, '\t');
		if (table.Count == 0)
		{
			Debug.Log("LanguageManager: localization table is empty.");
			return;
		}

		// cabecalho: key, pt, en, es, fr, de, it
		List<string> header = table[0];
		for (int col = 1; col < header.Count; col++)
		{
			loadedLanguages.Add(header[col].Trim().ToLower());
		}

		for (int row = 1; row < table.Count; row++)
		{
			List<string> line = table[row];
			if (line.Count == 0)
				continue;

			string key = line[0].Trim();
			if (key == string.Empty)
				continue;

			string[] values = new string[loadedLanguages.Count];
			for (int lang = 0; lang < loadedLanguages.Count; lang++)
			{
				int col = lang + 1;
				values[lang] = col < line.Count ? line[col] : string.Empty;
			}
			_words[key] = values;
		}

		// ate SetLanguage ser chamado, o idioma atual e o primeiro da tabela
		if (loadedLanguages.Count > 0)
		{
			currentLanguageIndex = 0;
			currentLanguage = loadedLanguages[0];
		}
	}

	//==========================================================================================
	// Mudar o idioma atual (indice fora dos limites da a volta: -1 -> ultimo, Count -> 0)
	//==========================================================================================
	public static void SetLanguage(int index)
	{
		Init();

		int count = loadedLanguages.Count;
		if (count == 0)
		{
			Debug.Log("LanguageManager: no languages loaded, cannot set language " + index + ".");
			return;
		}

		index = ((index % count) + count) % count;

		currentLanguageIndex = index;
		currentLanguage = loadedLanguages[index];
		ready = true;

		// copia da lista: um evento pode registrar/remover eventos enquanto a lista roda
		List<Action> events = new List<Action>(_langChangeEvents);
		for (int i = 0; i < events.Count; i++)
		{
			// pula eventos removidos por um evento anterior desta mesma rodada
			if (!_langChangeEvents.Contains(events[i]))
				continue;
			CallEvent(events[i]);
		}
	}

	//==========================================================================================
	// Pegar palavras
	//==========================================================================================
	/// <summary>Palavra no idioma atual; devolve a propria chave se nao existir.</summary>
	public static string GetWord(string key)
	{
		return GetWord(currentLanguageIndex, key);
	}

	/// <summary>Palavra no idioma de indice languageIndex; devolve a chave se a chave ou o idioma nao existirem.</summary>
	public static string GetWord(int languageIndex, string key)
	{
		if (key == null)
			return string.Empty;

		Init();

		string[] values;
		if (languageIndex < 0 || languageIndex >= loadedLanguages.Count || !_words.TryGetValue(key, out values))
			return key;

		string word = languageIndex < values.Length ? values[languageIndex] : null;
		return string.IsNullOrEmpty(word) ? key : word;
	}

	/// <summary>Palavra no idioma de codigo languageCode (ex.: "en"; aceita tambem "en-US" e maiusculas).</summary>
	public static string GetWord(string languageCode, string key)
	{
		return GetWord(GetLanguageIndex(languageCode), key);
	}

	/// <summary>Indice do codigo de idioma em loadedLanguages, ou -1.</summary>
	static int GetLanguageIndex(string languageCode)
	{
		if (string.IsNullOrEmpty(languageCode))
			return -1;

		Init();

		string code = languageCode.Trim().ToLower();
		int index = loadedLanguages.IndexOf(code);
		if (index < 0)
		{
			// "pt-br" / "en_us" -> "pt" / "en"
			int cut = code.IndexOfAny(new char[] { '-', '_' });
			if (cut > 0)
				index = loadedLanguages.IndexOf(code.Substring(0, cut));
		}
		return index;
	}

	//==========================================================================================
	// Eventos de troca de idioma
	//==========================================================================================
	/// <summary>
	/// Registra um evento chamado a cada SetLanguage. Se um idioma ja estiver definido,
	/// o evento e chamado na hora. Registrar o mesmo evento duas vezes nao o duplica.
	/// </summary>
	public static void RegisterLangChangeEvent(Action callback)
	{
		if (callback == null)
			return;

		if (!_langChangeEvents.Contains(callback))
			_langChangeEvents.Add(callback);

		if (ready)
			CallEvent(callback);
	}

	/// <summary>Remove um evento registrado (nada acontece se nao estiver registrado).</summary>
	public static void UnregisterLangChangeEvent(Action callback)
	{
		if (callback == null)
			return;

		_langChangeEvents.Remove(callback);
	}

	static void CallEvent(Action callback)
	{
		// um evento com erro nao impede os outros de rodar
		try
		{
			callback();
		}
		catch (Exception e)
		{
			Debug.Log("LanguageManager: language change event failed: " + e);
		}
	}
}
