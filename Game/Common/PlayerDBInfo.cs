/*
 * Holds one player's account record as a serializable set of string and int get/set properties,
 * with no logic of its own.
 */
using System;

namespace Common
{
    [Serializable]
    public class PlayerDBInfo
    {
        public string Ballwarsid { get; set; }
        public string Account { get; set; }
        public string Password { get; set; }
        public string Nickname { get; set; }
        public int Rank { get; set; }
        public string Email { get; set; }
        public int Gold { get; set; }
        public int Shopgold { get; set; }
        public string Facebookid { get; set; }
        public string Watchid { get; set; }
    }
}
