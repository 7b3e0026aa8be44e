/*
 * Converts objects to and from UTF-8 bytes, either as plain text through ToString and
 * Convert.ChangeType or as JSON through LitJson's JsonMapper, and reads typed values out of
 * dictionaries and hashtables. Every lookup converts the stored value with Convert.ChangeType and
 * returns default(TOut) when the key is absent.
 */
using ExitGames.Client.Photon;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Common.Tool
{
    /// <summary>
    /// 前、後端 共用的工具
    /// </summary>
    public class Tool
    {
        /// <summary>
        /// 轉成Byte[]
        /// </summary>
        public static byte[] ToByte(object obj)
        {
            // Throws if obj is null, since ToString is called on it.
            return Encoding.UTF8.GetBytes(obj.ToString());
        }

        /// <summary>
        /// 轉成Json的Byte[]
        /// </summary>
        public static byte[] ToJsonByte(object obj)
        {
            var data_s = JsonMapper.ToJson(obj);
            return Encoding.UTF8.GetBytes(data_s);
        }
        /// <summary>
        /// byte[]轉成某一類型
        /// </summary>
        public static TOut ToData<TOut>(byte[] bytes)
        {
            // Parses the decoded text, so the bytes of "42" read as int give 42; text that cannot
            // be converted throws.
            return (TOut)Convert.ChangeType(Encoding.UTF8.GetString(bytes), typeof(TOut));
        }
        /// <summary>
        /// byte[]轉成Json
        /// </summary>
        public static TOut ToJsonData<TOut>(byte[] bytes)
        {
            var data_s = Encoding.UTF8.GetString(bytes);
            // Inverse of ToJsonByte; JSON keys must match TOut's member names for values to be
            // filled in.
            return JsonMapper.ToObject<TOut>(data_s);
        }
        /// <summary>
        /// PhotonClient 取得Hashtable的數值
        /// </summary>
        public static TOut DictionaryValue<TOut>(object dict, byte key)
        {
            object value;
            // The as cast yields null for any other dictionary type, so TryGetValue then throws
            // rather than returning default.
            bool success = (dict as Dictionary<byte, object>).TryGetValue(key, out value);
            if (success)
            {
                return (TOut)Convert.ChangeType(value, typeof(TOut));
            }
            else
            {
                // A missing key gives 0 for int or false for bool, which cannot be told apart from
                // a stored zero or false.
                return default(TOut);// false
            }
        }
        public static TOut DictionaryValue<TKey, TValue, TOut>(object dict, TKey key)
        {
            TValue value;
            bool success = (dict as Dictionary<TKey, TValue>).TryGetValue(key, out value);
            if (success)
            {
                return (TOut)Convert.ChangeType(value, typeof(TOut));
            }
            else
            {
                return default(TOut);// false
            }
        }
        /// <summary>
        /// PhotonServer 取得Hashtable的數值
        /// </summary>
        public static TOut ServerHashtableValue<TOut>(object table, object key)
        {
            // Only System.Collections.Hashtable is read; any other table type returns default.
            if (table is System.Collections.Hashtable)
            {
                System.Collections.Hashtable hashtable = table as System.Collections.Hashtable;
                if (hashtable.ContainsKey(key))
                {
                    return (TOut)Convert.ChangeType(hashtable[key], typeof(TOut));
                }
            }
            return default(TOut);
        }
        /// <summary>
        /// PhotonClient 取得Hashtable的數值
        /// </summary>
        public static TOut ClinetHashtableValue<TOut>(object table, object key)
        {
            if (table is System.Collections.Hashtable)
            {
                System.Collections.Hashtable hashtable = table as System.Collections.Hashtable;
                if (hashtable.ContainsKey(key))
                {
                    return (TOut)Convert.ChangeType(hashtable[key], typeof(TOut));
                }
            }
            else if (table is ExitGames.Client.Photon.Hashtable)
            {
                // A Photon client Hashtable is read the same way as the System.Collections one
                // above.
                ExitGames.Client.Photon.Hashtable hashtable = table as ExitGames.Client.Photon.Hashtable;
                if (hashtable.ContainsKey(key))
                {
                    return (TOut)Convert.ChangeType(hashtable[key], typeof(TOut));
                }
            }
            return default(TOut);
        }
    }
}
