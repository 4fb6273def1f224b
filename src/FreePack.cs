/*
 * Date and time helpers for the free-pack offers: current and future times as tick counts, a
 * countdown string for a stored target tick, and pack indices that rotate by week of year and day
 * of month. Both index methods share one lazily created calendar taken from the current culture.
 */
using UnityEngine;
using System;
using System.Globalization;

public class FreePack 
{
    /// <summary>
    /// Created on first use by getWeekFreePackID or getDayFreePackID and then reused by both.
    /// </summary>
    static Calendar cal;
    //==========================================================================================
    // Pegar ticks atual
    //==========================================================================================
    public static long ticks { get { return DateTime.Now.Ticks; } }
    /// <summary>
    /// Local midnight at the start of tomorrow, built from today's date at 00:00:00 plus one day.
    /// For example, any time on the 9th gives the ticks of the 10th at 00:00.
    /// </summary>
    public static long nextDay { get { return new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day,0,0,0,DateTime.Now.Kind).AddDays(1).Ticks; } }
    //==========================================================================================
    // Calcular ticks futura
    //==========================================================================================
    public static long CalcFutureTicks(long seconds){ return DateTime.Now.AddSeconds(seconds).Ticks; }

    //==========================================================================================
    // Printar tempo
    //==========================================================================================
    public static string PrintDeltaTime (long targetTick)
	{
		// The span is negative once the target has passed, so none of the positive checks below
		// match and the expired text is returned.
		TimeSpan timeSpan        = (new DateTime (targetTick)).Subtract(DateTime.Now);
		string timeString        = string.Empty;

        // The largest non-zero unit decides the format. For example, 1 h 5 m 3 s prints "1h 5m
        // 3s", and 45 s prints "45s".
        if (timeSpan.Hours > 0)      { timeString += timeSpan.Hours.ToString() + "h "; timeString += timeSpan.Minutes.ToString() + "m "; timeString += timeSpan.Seconds.ToString() + "s";}
		else if (timeSpan.Minutes > 0)    { timeString += timeSpan.Minutes.ToString() + "m "; timeString += timeSpan.Seconds.ToString() + "s"; }
        else if (timeSpan.Seconds > 0)    { timeString += timeSpan.Seconds.ToString() + "s"; }
		else timeString += LanguageManager.GetWord("txt_time_expired");
		
		return timeString;
	}

    //==========================================================================================
    // freepack Weekly Offer
    //==========================================================================================
    public static int getWeekFreePackID()
    {
        if (cal == null) { cal = DateTimeFormatInfo.CurrentInfo.Calendar; }
        // Under the FirstDay rule, week 1 is the week that contains January 1, and weeks begin on
        // Sunday.
        int weekNumber = cal.GetWeekOfYear(DateTime.Now, CalendarWeekRule.FirstDay, DayOfWeek.Sunday);
        
        // Gives a value from 0 to 5. For example, week 14 gives 2.
        return weekNumber % 6;
    }

    //==========================================================================================
    // freepack Daily Offer
    //==========================================================================================
    public static int getDayFreePackID()
    {
        if (cal == null) { cal = DateTimeFormatInfo.CurrentInfo.Calendar; }
        int dayNumber = cal.GetDayOfMonth(DateTime.Now);
        // The remainder is 0 to 4. For example, day 10 gives 0 and day 9 gives 4, which the next
        // line turns into 5.
        int FreePackID = dayNumber % 5;
        // The method returns 0, 1, 2, 3 or 5 and never 4.
        if (FreePackID == 4) { FreePackID = 5; }
        return FreePackID;
    }
    //==========================================================================================
    // real time
    //==========================================================================================

    public static string remainTimeToNextPack()
    {
        string outstring;
        DateTime date = System.DateTime.Now;
        // Time left until local midnight, with each unit padded to two digits. For example,
        // 13:20:45 gives 10h 39m 14s.
        int hour = (24 - date.Hour) - 1;
        int minute = (60 - date.Minute) - 1;
        int second = (60 - date.Second) - 1;

        outstring = hour.ToString("00") + "h " + minute.ToString("00") + "m " + second.ToString("00") + "s";
        return outstring ;
    }
}
