using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// 下注場大廳列表資料
    /// </summary>
    [Serializable]
    public class RankData
    {
        public int Rank { get; set; }
        public int ViewID { get; set; }
        public string Nickname { get; set; }
    }
    /// <summary>
    /// One row of the betting lobby list; PlayerCount against MaxPlayers tells whether the room is
    /// full.
    /// </summary>
    [Serializable]
    public class BetRoomListData
    {
        public string Roomname { get; set; }
        public int BetTimer { get; set; }
        public int PlayerCount { get; set; }
        public int MaxPlayers { get; set; }
        public int RoomType { get; set; }
    }
    [Serializable]
    public class BetPlayerListData
    {
        public int Rank { get; set; }
        public string Nickname { get; set; }
        public string PlayerID { get; set; }
        public int Headicon { get; set; }
        public int star_level { get; set; }
    }

    [Serializable]
    public class VectorData
    {
        /// <summary>
        /// Lowercase names are the JSON field names, so renaming them breaks data already exchanged
        /// between client and server.
        /// </summary>
        public double x { get; set; }
        public double y { get; set; }
    }
    /// <summary>
    /// 自定義訊息
    /// </summary>
    public class CustomKey
    {
        /// <summary>
        /// Byte keys are room properties read and written as numbers; string keys are custom
        /// properties, so the two kinds must not be mixed.
        /// </summary>
        public static string BetPlugin { get { return _BetPlugin; } }
        public static string GameRoomPlugin { get { return _GameRoomPlugin; } }
        public static byte MaxPlayers { get { return _MaxPlayers; } }
        public static byte IsVisible { get { return _IsVisible; } }
        public static byte IsOpen { get { return _IsOpen; } }
        public static byte PlayerCount { get { return _PlayerCount; } }
        public static byte Removed { get { return _Removed; } }
        public static byte PropsListedInLobby { get { return _PropsListedInLobby; } }
        public static byte CleanupCacheOnLeave { get { return _CleanupCacheOnLeave; } }
        public static byte MasterClientId { get { return _MasterClientId; } }
        public static string RoomType { get { return _RoomType; } }
        public static string IsClose { get { return _IsClose; } }
        public static string SkinID { get { return _SkinID; } }
        public static string FinalSkinID { get { return _FinalSkinID; } }
        public static string VariationSkinID { get { return _VariationSkinID; } }
        public static string ApertureSkinID { get { return _ApertureSkinID; } }
        public static string BullectSkinID { get { return _BullectSkinID; } }

        private static string _BetPlugin = "BetPlugin";
        private static string _GameRoomPlugin = "GameRoomPlugin";
        /// <summary>
        /// The byte values 255 down to 248 must match the values the networking layer uses for its
        /// own room properties.
        /// </summary>
        private static byte _MaxPlayers = 255;                 // Max number of players. Then room is full.
        private static byte _IsVisible = 254;                  // Is the room visible for matchmaking (should usually be true).
        private static byte _IsOpen = 253;                     // Is the room still open for people to join (it only shows if a matchmaking search includes closed rooms).
        private static byte _PlayerCount = 252;                // Current number of players in the room. Using this over PlayerCount saves traffic.
        private static byte _Removed = 251;
        private static byte _PropsListedInLobby = 250;         // Defines the List of lobby properties (custom room properties) that get sent to the lobby.
        private static byte _CleanupCacheOnLeave = 249;        // Autocleanup of properties and messages can be turned off.
        private static byte _MasterClientId = 248;             // ID of the Master Client (or 0 if no Master Client is set)
        /// <summary>
        /// The string keys are matched by exact spelling, so changing one stops it matching values
        /// set under the old text.
        /// </summary>
        private static string _RoomType = "RoomType";               // RoomType 0:現金模式 1:闘志模式
        private static string _IsClose = "IsClose";                // 房間關閉
        /// <summary>
        /// These backing fields are public, unlike the ones above, so they can be reassigned and
        /// change the matching property getters.
        /// </summary>
        public static string _SkinID = "SkinID";                // 裝備皮膚預設
        public static string _FinalSkinID = "FinalSkinID";                // 可以裝備的終極皮膚
        public static string _VariationSkinID = "VariationSkinID";                // 可以裝備的變形皮膚
        public static string _ApertureSkinID = "ApertureSkinID";                // 可以裝備的光圈皮膚
        public static string _BullectSkinID = "BullectSkinID";                // 可以裝備的子彈皮膚
    }
}
