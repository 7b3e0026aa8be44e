// Stand-in for the anti-cheat plug-in's ObscuredPrefs and ObscuredBool (not the real ones): a small
// working replacement that keeps the values in PlayerPrefs without obscuring them.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public static bool HasKey(string key) => PlayerPrefs.HasKey(key);
        public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
        public static string GetString(string key, string defaultValue = "") => PlayerPrefs.GetString(key, defaultValue);
        public static void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);
        public static float GetFloat(string key, float defaultValue = 0f) => PlayerPrefs.GetFloat(key, defaultValue);
        public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
        public static bool GetBool(string key, bool defaultValue = false) => PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        public static void SetByteArray(string key, byte[] value) => PlayerPrefs.SetString(key, Convert.ToBase64String(value ?? new byte[0]));
        /// <summary>A missing key gives an empty array.</summary>
        public static byte[] GetByteArray(string key) => Convert.FromBase64String(PlayerPrefs.GetString(key, ""));
    }

    [Serializable]
    public struct ObscuredBool
    {
        /// <summary>
        /// Holds the bool as it is, with no encoding, unlike the plug-in's ObscuredBool, which
        /// keeps its value encoded in memory.
        /// </summary>
        [SerializeField] bool value;
        ObscuredBool(bool value) { this.value = value; }
        public static implicit operator ObscuredBool(bool value) => new ObscuredBool(value);
        public static implicit operator bool(ObscuredBool value) => value.value;
        public override string ToString() => value.ToString();
    }
}
