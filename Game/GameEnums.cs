/// <summary>
/// Card kinds; the value indexes the card sprites. Start cards are 0-4, random cards 5-10, and 11 is
/// the disguised witch a gem reports. Some cards are read under a second name.
/// </summary>
public enum CardType
{
    TheBegin = 0,
    Witch = 1,
    MagicServant = 2,
    Allegations = 3,
    Argument = 4,
    WitchTemptation = 5,
    CountryPeople = 6,
    Panic = 7,
    Whisper = 8,
    DevilsDeal = 9,
    Judgment = 10,
    Devil = 11,

    None = TheBegin,
    WitchControl = MagicServant,
    Villager = CountryPeople,
    IdentityConversion = DevilsDeal,
}

/// <summary>Random cards dealt beside the start cards, so that each of 3 to 8 seats holds four.</summary>
public enum RoomRandomCards
{
    Level1 = 8,
    Level2 = 11,
    Level3 = 14,
    Level4 = 16,
    Level5 = 19,
}

public enum GameStatus
{
    TheFirstCard = 0,
    Gaming,
    EndGame,
}

/// <summary>A player is a villager until a card says otherwise.</summary>
public enum GamePlayerKind
{
    CountryPeople = 0,
    Witch,
    MagicServant,
}

/// <summary>This round's points by role; the order is that of the role codes sent in a match record.</summary>
public enum ThisPointName
{
    CountryThisPoint = 0,
    WitchThisPoint = 1,
    MagicThisPoint = 2,
    PeopleThisPoint = 3,
    JudgmentThisPoint = 4,
    AllegationsThisPoint = 5,
}

/// <summary>Points over all rounds, in the same order as ThisPointName.</summary>
public enum TotalPointName
{
    CountryTotalPoint = 0,
    WitchTotalPoint = 1,
    MagicTotalPoint = 2,
    PeopleTotalPoint = 3,
    JudgmentTotalPoint = 4,
    AllegationsTotalPoint = 5,
}

/// <summary>How a round ended; an accusation that finds the witch is scored as KillWinWitch.</summary>
public enum WinKind
{
    KillWinWitch,
    JudgmentWin,
    WitchWin,

    AllegationsWin = KillWinWitch,
}
