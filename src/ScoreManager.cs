using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Holds the single player score and the coroutines that make score and coin texts count up.
/// Every counter writes the exact final number when its time is over.
/// </summary>
public static class ScoreManager
{

	/// <summary>
	/// Score of the current single player game.
	/// </summary>
	public static int currScore;

	const string DEFAULT_FORMAT = "0000";

	public static void InitializeScore()
	{
		currScore = 0;
	}

	/// <summary>
	/// Adds points to currScore right away (so stopping the coroutine never loses points) and
	/// counts the text up from the old score to the new one over seconds, as "0000".
	/// </summary>
	public static IEnumerator onAddNumericScore(Text target, float seconds, int points)
	{
		int start = currScore;
		currScore += points;
		return countNumber(start, currScore, target, seconds, DEFAULT_FORMAT);
	}

	/// <summary>
	/// Counts the text from 0 up to total over seconds, as "0000".
	/// </summary>
	public static IEnumerator onAddNumericScore(int total, Text target, float seconds)
	{
		return countNumber(0, total, target, seconds, DEFAULT_FORMAT);
	}

	/// <summary>
	/// Counts the text from 0 up to total over seconds, written with format (like "00").
	/// </summary>
	public static IEnumerator onAddNumericScore(int total, Text target, float seconds, string format)
	{
		return countNumber(0, total, target, seconds, format);
	}

	/// <summary>
	/// Counts the text from start up to start + add over seconds, as "0000".
	/// </summary>
	public static IEnumerator onAddNumericScore(int start, int add, Text target, float seconds)
	{
		return countNumber(start, start + add, target, seconds, DEFAULT_FORMAT);
	}

	/// <summary>
	/// Shows a random number between min and max (both included) every frame while seconds run,
	/// then the final value, as "0000".
	/// </summary>
	public static IEnumerator onRandomNumericScore(int min, int max, int final, Text target, float seconds)
	{
		float elapsed = 0f;
		while (elapsed < seconds)
		{
			setText(target, Random.Range(min, max + 1), DEFAULT_FORMAT);
			yield return null;
			elapsed += Time.deltaTime;
		}

		setText(target, final, DEFAULT_FORMAT);
	}

	static IEnumerator countNumber(int from, int to, Text target, float seconds, string format)
	{
		float elapsed = 0f;
		while (elapsed < seconds)
		{
			double t = elapsed / seconds;
			setText(target, from + (int)((to - (double)from) * t), format);
			yield return null;
			elapsed += Time.deltaTime;
		}

		setText(target, to, format);
	}

	static void setText(Text target, int value, string format)
	{
		if (target == null)
		{
			return;
		}

		target.text = string.IsNullOrEmpty(format) ? value.ToString() : value.ToString(format);
	}
}
