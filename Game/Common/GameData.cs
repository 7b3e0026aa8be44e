/*
 * Declares the serializable property bags for room settings, per-player state on entry and at game
 * end, and child-object move, split, shoot and collision events. They carry no logic; every value
 * is a public get/set property, so a mapper that works on public properties, such as the LitJson
 * mapper behind Tool.ToJsonByte, can write and read them. ChildObj inherits Direction and Ticks
 * from MoveDir, and positions, sizes and directions all use VectorData.
 */
using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// 遊戲房間設定
    /// </summary>
    [Serializable]
    public class GameSettingInfo
    {
        /// <summary>
        /// VectorData, declared in LobbyData.cs, holds two doubles, x and y.
        /// </summary>
        public VectorData FarmSize { get; set; }
        public int GameTime { get; set; }
        public int MinShFood { get; set; }
        public int MinSpFood { get; set; }
        public int EatPlPercent { get; set; }
        public int MaxScale { get; set; }
        public int InvincibleTime { get; set; }
    }
    /// <summary>
    /// 進房間顯示玩家訊息
    /// </summary>
    [Serializable]
    public class PlayerGameInfo
    {
        public int ViewID { get; set; }
        public string PlayerID { get; set; }
        public string NickName { get; set; }
        public int Headicon { get; set; }
        public int star_level { get; set; }
        public int Food { get; set; }
        /// <summary>
        /// Reference-typed properties here start as null, so a receiver can get no list at all when
        /// the sender never set one.
        /// </summary>
        public List<ChildObj> ChildObj_list { get; set; }

    }
    /// <summary>
    /// 玩家所有獲得資料
    /// </summary>
    [Serializable]
    public class GameFinshInfo
    {
        public int ViewID { get; set; }
        public string SurvivalTime { get; set; }
        public int Food { get; set; }
        public string GameRank { get; set; }
        public int MyAllStar { get; set; }
        public string UpLevel { get; set; }
        /// <summary>
        /// 是否通關
        /// </summary>
        public int Live { get; set; }
    }
    /// <summary>
    /// 子物件資訊
    /// </summary>
    [Serializable]
    public class ChildObj : MoveDir
    {
        public ChildAction ChildAction { get; set; }
        public bool Active { get; set; }
        public int ChildID { get; set; }
        public int Food { get; set; }
        public double Speed { get; set; }
        public VectorData Position { get; set; }
    }
    /// <summary>
    /// 方向
    /// </summary>
    [Serializable]
    public class MoveDir
    {
        /// <summary>
        /// Base class of ChildObj, so every ChildObj also carries Direction and Ticks.
        /// </summary>
        public VectorData Direction { get; set; }
        public int Ticks { get; set; }
    }
    /// <summary>
    /// 物件資訊
    /// </summary>
    [Serializable]
    public class ObjClass
    {
        public bool Active { get; set; }
        /// <summary>
        /// With a name-based mapper such as LitJson, the spelling ObjTyep is the key in the
        /// serialized form, so renaming the property changes what is written and read.
        /// </summary>
        public int ObjTyep { get; set; }
        public int ObjID { get; set; }
        public int Food { get; set; }
        public VectorData Position { get; set; }
        public int ColorIndex { get; set; }
        public double Radius { get; set; }
    }
    [Serializable]
    public class SplitData
    {
        public ChildAction ChildAction { get; set; }
        public int ViewID { get; set; }
        public int ChildID { get; set; }
        public int Food { get; set; }
        /// <summary>
        /// Each SplitChild pairs a new child ID with its position.
        /// </summary>
        public List<SplitChild> Splitchilds { get; set; }
    }

    [Serializable]
    public class SplitChild
    {
        public int NewChildID { get; set; }
        public VectorData Position { get; set; }
    }
    /// <summary>
    /// 射擊
    /// </summary>
    [Serializable]
    public class ShootData
    {
        public int ViewID { get; set; }
        public int ChildID { get; set; }
        public int BullectID { get; set; }
        public VectorData FromPosition { get;  set; }
        public VectorData ToPosition { get; set; }
        public int Food { get; set; }
    }
    /// <summary>
    /// 子物件碰撞
    /// </summary>
    [Serializable]
    public class EatChildData
    {
        public int EatViewID { get; set; }
        public int EatChildID { get; set; }
        public int BeEatViewID { get; set; }
        public int BeEatChildID { get; set; }
    }

}
