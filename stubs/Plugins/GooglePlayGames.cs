// Stand-in for the Google Play Games sign-in plug-in (not the real one): once activated,
// Social.localUser signs in with the account id in PLAY_GAMES_ACCOUNT_ID and answers on the next
// frame; with no such id, sign-in fails.
using System;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance { get; private set; }
        public static bool DebugLogEnabled { get; set; }

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration)
        {
            if (Instance == null) Instance = new PlayGamesPlatform();
        }

        internal static void Reset() { Instance = null; Social.Active = null; }

        public static PlayGamesPlatform Activate()
        {
            InitializeInstance(null);
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => this;
        public string id { get; private set; } = "";
        public string userName => id;
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            var account = Environment.GetEnvironmentVariable("PLAY_GAMES_ACCOUNT_ID");
            Engine.NextFrame(() =>
            {
                authenticated = !string.IsNullOrEmpty(account);
                id = authenticated ? account : "";
                callback(authenticated);
            });
        }
    }
}
