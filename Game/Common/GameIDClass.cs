/*
 * Declares enums of numeric codes: event keys, default keys and parameter keys for game, login and
 * bet data, plus a child action. All but ChildAction are byte-backed, so their values must fit in
 * 0 to 255.
 */
using System;
namespace Common
{
    /// <summary>
    /// Codes run from 10 to 26, so they never collide with DefaultKey's 0 and 1.
    /// </summary>
    public enum GameEventKey : byte
    {
        Frame =10,
        LeaveGame =11,
        StartGame=12,
        GameSetting=13,
        InGameRoom=14,
        GameTimer=15,
        MoveDir=16,
        SyncClient=17,
        CloseObj=18,
        RestObj=19,
        Shoot=20,
        Split=21,
        Puncture=22,
        EatChild=23,
        DeathChild=24,
        Resurrection=25,
        GameFinsh=26
    }//事件ID

    public enum DefaultKey: byte
    {
        Broadcast =0,
        RoomComplete=1
    }

    public enum GameParameterKey : byte
    {
        X=10,
        Y=11,
        Z=12,
        PlayerID=13,
        ViewID=14,
        SkinID=15,
        FinakSkinID=16,
        VariationID=17,
        BullectSkinID=18,
        ApertureSkinID=19,
        PlayerInfo=20,
        GameSettingInfo=21,
        MoveDir=22,
        OtherPlayerInfo=23,
        Obstacle=24,
        Food=25,
        Bullect=26,
        Position=27,
        EatChild=28,
        DeathChild=29,
        Rank=30,
        GameTimer=31,
        GameFinshInfo=32,
        Headicon=33,
        star_level=34
    }//参数ID

    /// <summary>
    /// Codes 0 to 2 sit below the 10-and-up range of the other parameter enums.
    /// </summary>
    public enum DefaultParameterKey : byte
    {
        Bool =0,
        Int=1,
        String=2
    }//默认参数

    /// <summary>
    /// Codes 10 to 13 overlap GameParameterKey and BetParameterKey, so 10 reads as Account, X or
    /// PlayerList depending on which enum it is cast to.
    /// </summary>
    public enum LoginParameterKey : byte
    {
        Account=10,
        Password=11,
        Ballwarsid=12,
        PlayerDBInfo=13
    }

    public enum BetParameterKey : byte
    {
        PlayerList=10,
        RoomList=11,
        RemoveRoom=12,
        BetPlayerID=13,
        SupPlayerID=14,
        BetMoney=15
    }//下注游戏

    /// <summary>
    /// Int-backed, numbered 0 to 4.
    /// </summary>
    public enum ChildAction : int//玩家Action
    {
        Move=0,
        Popup=1,
        Near=2,
        Fusion=3,
        Death=4,
    }
}
