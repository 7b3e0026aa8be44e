/*
 * Adds extension methods for Unity vector conversion, JSON byte conversion, chunking of sequences
 * and human-readable byte sizes, plus a disposable timing struct. Split checks its arguments at
 * once and leaves the chunking to a separate lazy iterator. Measure logs the elapsed time when its
 * using block ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;

namespace Common.Tool
{
    public static class Extensions
    {
        /// <summary> Vector3 轉成 Vector2 </summary>
        public static Vector2 ToVector2(this Vector3 v3)
        {
            // Drops z; ToVector3 below takes z explicitly.
            return new Vector2(v3.x, v3.y);
        }
        /// <summary> Vector2 轉成 Vector3 </summary>
        public static Vector3 ToVector3(this Vector2 v2, float z)
        {
            return new Vector3(v2.x, v2.y, z);
        }

        /// <summary> 轉成Json的Byte[] </summary>
        public static byte[] ToJsonByte(this object obj)
        {
            return Tool.ToJsonByte(obj);
        }

        public static IEnumerable<IEnumerable<T>> Split<T>(this IEnumerable<T> source, int size)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (size < 1) throw new ArgumentOutOfRangeException("size", "size must be greater than 0");

            // Split itself is not an iterator, so bad arguments throw at the call instead of at
            // the first MoveNext on the result.
            return SplitIterator(source, size);
        }

        private static IEnumerable<IEnumerable<T>> SplitIterator<T>(IEnumerable<T> source, int size) {
            var chunk = new T[size];
            var count = 0;
            using (var e = source.GetEnumerator()) {
                while (e.MoveNext()) {
                    chunk[count] = e.Current;
                    count++;
                    
                    if (count == size) {
                        yield return chunk;
                        // A fresh buffer after each yield keeps chunks already handed out from
                        // being overwritten; 7 items with size 3 give [a,b,c], [d,e,f], [g].
                        chunk = new T[size];
                        count = 0;
                    }
                }
            }
            
            if (count > 0) {
                if (count == size) {
                    yield return chunk;
                }
                else {
                    // The trailing partial chunk is copied into an array of exactly count items,
                    // so the last chunk is never padded with default values.
                    var held = new T[count];
                    Array.Copy(chunk, held, count);
                    yield return held;
                }
            }
        }

        public static string ToReadableSize(this byte[] source)
        {
            return ToReadableSize(source.Length);
        }

        private static string ToReadableSize(long? size)
        {
            if (size == null)
                return "NULL";

            double tmpByte = (double)size;
            // Each step keeps the smaller unit up to and including 1024, so 1024 bytes prints
            // "1024.00 B" and 1536 prints "1.50 KB".
            if (tmpByte <= 1024) // B
                return tmpByte.ToString("f2") + " B";

            tmpByte = tmpByte / 1024; // KB
            if (tmpByte <= 1024)
                return tmpByte.ToString("f2") + " KB";

            tmpByte = tmpByte / 1024; // MB
            if (tmpByte <= 1024)
                return tmpByte.ToString("f2") + " MB";

            tmpByte = tmpByte / 1024; // GB
            if (tmpByte <= 1024)
                return tmpByte.ToString("f2") + " GB";

            tmpByte = tmpByte / 1024; // TB
            if (tmpByte <= 1024)
                return tmpByte.ToString("f2") + " TB";

            tmpByte = tmpByte / 1024; // PB
            if (tmpByte <= 1024)
                return tmpByte.ToString("f2") + " PB";

            tmpByte = tmpByte / 1024; // EB
            if (tmpByte <= 1024)
                return tmpByte.ToString("f2") + " EB";

            tmpByte = tmpByte / 1024; // ZB
            // The ZB case skips the "f2" format and prints the raw double.
            return tmpByte + " ZB";
        }
    }

    public struct Measure : IDisposable
    {
        private string label;
        private Stopwatch s;

        public Measure(string label)
        {
            this.label = label;
            // Timing starts at construction; create it through the label constructor, since
            // Dispose relies on the stopwatch started here.
            s = Stopwatch.StartNew();
        }

        public void Dispose()
        {
            s.Stop();
            UnityEngine.Debug.Log(label + " " + s.Elapsed.TotalMilliseconds + " ms");
        }
    }
}
