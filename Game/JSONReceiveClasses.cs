/*
 * Holds plain data shapes for JSON exchanged with a server and between players. Many types share a
 * wrapper of data, server_time and code, where data carries the payload for that exchange, while
 * the Send types hold bodies with no wrapper. RecordInfo, RecordPlayers and RecordGemList make up
 * the round record that GameEvent turns into JSON bytes with Tool.ToJsonByte before raising it.
 */
using UnityEngine;

public class announcementFileInfo{
		public announcementinfo data { get; set; }
		public int server_time { get; set; }
		public int code { get; set; }


}

public class announcementinfo{

		public string post { get; set; }
}

public class downloadFileInfo{
		public downloadinfo data { get; set; }
		public int server_time { get; set; }
		public int code { get; set; }


}

public class downloadinfo{
		public fileinfo[] AUDIO { get; set; }
		public fileinfo[] MUSIC{ get; set; }
		public fileinfo[] IMAGE{ get; set; }
}

public class fileinfo{
		public string name { get; set; }
		public string url { get; set; }
		public string md5 { get; set; }
}

public class requestInfo{
		public playerID data { get; set; }
		public int server_time { get; set; }
		public int code { get; set; }
}

public class playerID{
		public string id{ get; set; }
}

/// <summary>
/// SendGoogleID and SendAppleID share the same name and id shape; SendLoginID carries only the id.
/// </summary>
public class SendGoogleID{
		public string name { get; set; }
		public string id { get; set; }
}

public class SendAppleID{
		public string name { get; set; }
		public string id { get; set; }
}

public class SendLoginID{
		public string id { get; set; }
}

public class LoginrequestInfo{
		public LoginInfo data { get; set; }
		public int server_time { get; set; }
		public int code { get; set; }
}

public class LoginInfo
{
		public string id { get; set; }
		public string token { get; set; }
		public string name { get; set; }
		/// <summary>
		/// gem_list and equip are untyped object arrays, and equip is jagged, so callers must cast
		/// each element themselves.
		/// </summary>
		public object[] gem_list { get; set; }
		public object[][] equip { get; set; }
}

public class SendnewName{
		public string name { get; set; }
}
public class NameRequest{
		public int code {get;set;}
}

public class RankrequestInfo{
		public Rankdata data { get; set; }
		public int server_time { get; set; }
		public int code { get; set; }
}

public class Rankdata{
		public RankMeinfo me { get; set; }
		public Rankinfo[] rank{ get; set; }
}

public class RankMeinfo{
		/// <summary>
		/// rank is typed as a string here, while score is an int, and Rankinfo entries in the list
		/// carry no rank at all.
		/// </summary>
		public string rank{ get; set; }
		public int score { get; set; }
}

public class Rankinfo{
		public string name{ get; set; }
		public int score { get; set; }
}

public class RecordInfo
{
		public string room_id { get; set; }
		public int round { get; set; }
		public RecordPlayers[] players { get; set; }
}

public class RecordPlayers
{
		public string player_id { get; set; }
		public int role { get; set; }
		public RecordGemList gem { get; set; }
		public int score { get; set; }
}
public class RecordGemList
{
		/// <summary>
		/// These gem counts are public fields, unlike the properties used everywhere else in this
		/// file; the five keys match those of Gems.
		/// </summary>
		public int c101;
		public int b101;
		public int b102;
		public int c102;
		public int c103;

}

public class requestGemInfo{
		public GemCount data { get; set; }
		public int server_time { get; set; }
		public int code { get; set; }

}

public class GemCount{
		public int count { get; set; }
}

public class requestGemsInfo{
		public Gems data { get; set; }
		public int server_time { get; set; }
		public int code { get; set; }
}

public class Gems{
		public int b101 { get; set; }
		public int b102 { get; set; }
		public int c101 { get; set; }
		public int c102 { get; set; }
		public int c103 { get; set; }
}

/// <summary>
/// Google purchases send product, transaction and purchase token separately, while SendreceiptApple
/// sends a single token.
/// </summary>
public class SendreceiptGoogle{
		public string productID{ get; set; }
		public string transactionID{ get; set; }
		public string purchaseToken{ get; set; }
}
public class SendreceiptApple{
		public string token{ get; set; }
}
