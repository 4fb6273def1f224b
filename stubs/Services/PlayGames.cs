// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi): activation and incremental achievements, kept in a dictionary and printed.
using System;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;

        static PlayGamesPlatform instance;

        // Steps reported so far for each incremental achievement id.
        Dictionary<string, int> achievementSteps = new Dictionary<string, int>();

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            Debug.Log("[PlayGames] initialized");
        }

        public static PlayGamesPlatform Activate()
        {
            Debug.Log("[PlayGames] activated");
            return Instance;
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            int total;
            achievementSteps.TryGetValue(achievementID, out total);
            total += steps;
            achievementSteps[achievementID] = total;
            Debug.Log("[PlayGames] achievement " + achievementID + " +" + steps + " (total " + total + ")");
            if (callback != null)
            {
                callback(true);
            }
        }
    }
}
