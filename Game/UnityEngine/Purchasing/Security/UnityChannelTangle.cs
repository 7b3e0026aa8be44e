namespace UnityEngine.Purchasing.Security
{
    public class UnityChannelTangle
    {
        /// <summary>
        /// Packed receipt-check data for this store.
        /// </summary>
        private static byte[] data = System.Convert.FromBase64String("");
        private static int[] order = new int[] { 0, 1 };
        private static int key = 78;

        /// <summary>
        /// Always true, so Data always runs the unpacking.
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
