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
	/// <summary>Codigo do idioma atual (ex.: "en").</summary>
	public static string currentLanguage = string.Empty;

	/// <summary>Indice do idioma atual em loadedLanguages.</summary>
	public static int currentLanguageIndex = 0;

	/// <summary>Codigos dos idiomas carregados, na ordem das colunas da tabela.</summary>
	public static List<string> loadedLanguages = new List<string>();

	/// <summary>Fica true depois que um idioma foi definido por SetLanguage.</summary>
	public static bool ready = false;

	// chave -> palavra em cada idioma (mesma ordem de loadedLanguages)
	static Dictionary<string, List<string>> _words = new Dictionary<string, List<string>>();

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

		List<List<string>> table = SpreadsheetReader.Read(Resources.Load<TextAsset>("localization").text, '\t');

		// cabecalho: key, pt, en, es, fr, de, it
		for (int col = 1; col < table[0].Count; col++)
		{
			loadedLanguages.Add(table[0][col]);
		}

		for (int row = 1; row < table.Count; row++)
		{
			_words[table[row][0]] = table[row];
		}

		currentLanguage = loadedLanguages[0];
	}

	//==========================================================================================
	// Mudar o idioma atual (indice fora dos limites da a volta: -1 -> ultimo, Count -> 0)
	//==========================================================================================
	public static void SetLanguage(int index)
	{
		Init();

		int count = loadedLanguages.Count;
		currentLanguageIndex = ((index % count) + count) % count;
		currentLanguage = loadedLanguages[currentLanguageIndex];
		ready = true;

		// copia da lista: um texto pode sair da lista enquanto ela roda
		foreach (Action callback in _langChangeEvents.ToArray())
		{
			callback();
		}
	}

	//==========================================================================================
	// Pegar palavras (a propria chave volta se nao existir)
	//==========================================================================================
	public static string GetWord(string key)
	{
		return GetWord(currentLanguageIndex, key);
	}

	public static string GetWord(int languageIndex, string key)
	{
		Init();

		List<string> line;
		if (!_words.TryGetValue(key, out line) || languageIndex < 0 || languageIndex + 1 >= line.Count || line[languageIndex + 1] == string.Empty)
			return key;

		return line[languageIndex + 1];
	}

	public static string GetWord(string languageCode, string key)
	{
		Init();

		return GetWord(loadedLanguages.IndexOf(languageCode), key);
	}

	//==========================================================================================
	// Eventos de troca de idioma: um evento registrado depois de um idioma definido roda na hora
	//==========================================================================================
	public static void RegisterLangChangeEvent(Action callback)
	{
		_langChangeEvents.Add(callback);

		if (ready)
			callback();
	}

	public static void UnregisterLangChangeEvent(Action callback)
	{
		_langChangeEvents.Remove(callback);
	}
}
