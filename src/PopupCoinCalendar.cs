/*
 * Runs a daily login reward that pays coins only when today is exactly the calendar day after the
 * stored last visit. The stored combo counter picks the amount from dailyValue. After the seventh
 * day it wraps back to zero and increments a count of completed weeks. The very first show only
 * sets a flag and returns. In every other path, OnShow decides whether a reward is pending, and
 * OnClose pays it and writes today's date and the combo back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupCoinCalendar : SimplePopup
{
    public Transform[] dayChecks;

    /// <summary>
    /// February is fixed at 28 days, and CheckDate adds the leap day itself.
    /// </summary>
    private int[] daysInMonth = new int[] { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
    int lastDay;
    int lastMonth;
    int lastYear;
    int curDay;
    int curMonth;
    int curYear;

    int diffDay;
    int diffMonth;
    int diffYear;

    int dailyComboCount;

    public int[] dailyValue = new int[] { 50, 80, 120, 160, 210, 300, 500 };
    bool availableReward;

    public override void OnShow()
    {
        // The first call only records this flag, so no dates or combo are stored until a later
        // show.
        if (AppPrefs.GetInt("Calendar_FirstTime", 0) == 0)
        {
            AppPrefs.SetInt("Calendar_FirstTime", 1);
            return;
        }

        GetDates();

        if (hasOpenToday())
        {
            Debug.Log("No reward, already oppened today");
            OnClose();
        }
        else
        {
            OnConfig();
            // A missing combo key also qualifies, so a player with no saved progress still gets a
            // reward.
            if (CheckDate() || !AppPrefs.HasKey("DailyComboCount"))
            {
                availableReward = true;
                base.OnShow();
            }
            else
            {
                Debug.Log("No reward, Lost combo");
                AnalyticsController.sendEvent("DailyReward_Popup", new AParameter("Lost_combo_day", dailyComboCount));
                // A broken streak resets both the completed-week count and the current combo, and
                // OnClose then saves combo 0 with today's date.
                completedComboCount = 0;
                dailyComboCount = 0;
                OnClose();
            }
        }
    }

    void OnConfig()
    {
        // dayChecks and dailyValue are indexed together, so dayChecks must not be longer than
        // dailyValue. Children 3 and 4 are toggled in opposite ways: days up to and including the
        // combo index show child 4, and later days show child 3. Example: combo 2 marks days 0 to
        // 2.
        for (int i = 0; i < dayChecks.Length; i++)
        {
            dayChecks[i].GetChild(1).GetComponent<Text>().text = dailyValue[i].ToString();

            if (i <= dailyComboCount)
            {
                dayChecks[i].GetChild(3).gameObject.SetActive(false);
            }
            else
            {
                dayChecks[i].GetChild(3).gameObject.SetActive(true);
            }

            if (i <= dailyComboCount)
            {
                dayChecks[i].GetChild(4).gameObject.SetActive(true);
            }
            else
            {
                dayChecks[i].GetChild(4).gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Accepts only a one-day step: the same month with diffDay 1; the next month when today is day
    /// 1 and the last visit was the last day of the previous month; or 1 January after 31 December.
    /// Example: last visit 28 Feb 2023 and today 1 Mar 2023 give diffDay 1-28 = -27, which matches.
    /// </summary>
    public bool CheckDate()//returns if interval is valid, meaning if reward for combo is available
    {
        if (diffYear == 0)
        {
            if (diffMonth == 0)
            {
                if (diffDay == 1)
                {
                    return true;
                }
            }
            else if (diffMonth == 1)
            {
                // curMonth is at least 2 here because the year is the same and diffMonth is 1, so
                // index curMonth-2 is the previous month.
                int previousMonthDays = daysInMonth[curMonth - 2];
                if (curMonth == 3 && DateTime.IsLeapYear(curYear))
                    previousMonthDays++;

                if (diffDay == 1 - previousMonthDays && curDay == 1)
                {
                    return true;
                }
            }
        }
        else if (diffYear == 1)
        {
            if (diffMonth == -11)
            {
                // A move from 31 December to 1 January gives diffDay 1-31 = -30 and diffMonth 1-12
                // = -11.
                if (curMonth == 1 && curDay == 1 && diffDay == -30)
                {
                    return true;
                }
            }
        }

        return false;
    }

    bool hasOpenToday()
    {
        // True only when the day, month and year all equal the stored date.
        if (diffDay == 0 && diffMonth == 0 && diffYear == 0)
        {
            return true;
        }

        return false;
    }

    private void GetDates()
    {
        dailyComboCount = GameController.OnDecrypt(AppPrefs.GetString("DailyComboCount", string.Empty));
        lastDay = GameController.OnDecrypt(AppPrefs.GetString("LastDay", string.Empty));
        lastMonth = GameController.OnDecrypt(AppPrefs.GetString("LastMonth", string.Empty));
        lastYear = GameController.OnDecrypt(AppPrefs.GetString("LastYear", string.Empty));

        curDay = DateTime.Now.Day;
        curMonth = DateTime.Now.Month;
        curYear = DateTime.Now.Year;

        // Each field is subtracted separately rather than as a date span, so the three differences
        // only have meaning together in CheckDate.
        diffDay = curDay - lastDay;
        diffMonth = curMonth - lastMonth;
        diffYear = curYear - lastYear;
    }

    /// <summary>
    /// Does the same as GetDates but takes a supplied date in place of the clock.
    /// </summary>
    private void GetDates(int day, int month, int year)
    {
        dailyComboCount = GameController.OnDecrypt(AppPrefs.GetString("DailyComboCount", string.Empty));
        lastDay = GameController.OnDecrypt(AppPrefs.GetString("LastDay", string.Empty));
        lastMonth = GameController.OnDecrypt(AppPrefs.GetString("LastMonth", string.Empty));
        lastYear = GameController.OnDecrypt(AppPrefs.GetString("LastYear", string.Empty));

        curDay = day;
        curMonth = month;
        curYear = year;

        diffDay = curDay - lastDay;
        diffMonth = curMonth - lastMonth;
        diffYear = curYear - lastYear;
    }

    private void SetDates()
    {
        AppPrefs.SetString("LastDay", GameController.OnEncrypt(curDay));
        AppPrefs.SetString("LastMonth", GameController.OnEncrypt(curMonth));
        AppPrefs.SetString("LastYear", GameController.OnEncrypt(curYear));
        AppPrefs.SetString("DailyComboCount", GameController.OnEncrypt(dailyComboCount));
    }

    string AnalyticsComboCount()
    {
        // Counts of six or more are reported as the single value "6+".
        return completedComboCount < 6 ? completedComboCount.ToString() : "6+";
    }

    int completedComboCount
    {
        get { return AppPrefs.GetInt("CompletedComboCount", 0); }
        set { AppPrefs.SetInt("CompletedComboCount", value); }
    }

    void GiveReward()
    {
        // The combo is incremented first, so the reward index is combo minus one: combo 0 pays
        // dailyValue[0] = 50. Going from 6 to 7 pays 500, counts a completed week and wraps the
        // combo to 0.
        dailyComboCount++;
        Debug.Log("Give Daily Reward: " + dailyValue[dailyComboCount - 1]);
        AnalyticsController.sendEvent("DailyReward_Popup", new AParameter("Give_Reward_day", dailyComboCount));

        CoinController.AddCoins(dailyValue[dailyComboCount - 1]);
        if (dailyComboCount >= 7)
        {
            completedComboCount++;
            AnalyticsController.sendEvent("DailyReward_Popup", new AParameter("Completed_Daily_combo", completedComboCount));
            dailyComboCount = 0;
        }

        // Swallowing playback exceptions keeps OnClose running on to SetDates.
        try
        {
            SoundManager.PlaySound("FS_Moedas_Ganhas_Loop", true, 1f, -1, null);
        }
        catch
        {

        }
    }

    public override void OnClose()
    {
        // Cleared before paying, so a second close does not pay twice.
        if (availableReward)
        {
            availableReward = false;
            GiveReward();
        }

        // Runs on every close, including after a lost combo or a same-day visit, and stamps today
        // as the last visit.
        SetDates();
        base.OnClose();
    }
}
