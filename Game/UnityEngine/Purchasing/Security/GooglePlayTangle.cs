namespace UnityEngine.Purchasing.Security
{
    public class GooglePlayTangle
    {
        /// <summary>
        /// Packed Google Play receipt-check data.
        /// </summary>
        private static byte[] data = System.Convert.FromBase64String("");
        private static int[] order = new int[] { 3, 1, 7, 6, 7, 9, 12, 13, 13, 12, 13, 11, 12, 13, 14 };
        private static int key = 131;

        /// <summary>
        /// Always true here, so the null branch is never taken.
        /// </summary>
        public static readonly bool IsPopulated = true;

        public static byte[] Data()
        {
            if (!IsPopulated)
            {
                return null;
            }
            return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
