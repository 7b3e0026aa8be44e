namespace UnityEngine.Purchasing.Security
{
    public class AppleTangle
    {
        private static byte[] data = System.Convert.FromBase64String("");
        private static int[] order = new int[] { 44, 35, 50, 33, 18, 26, 39, 24, 51, 38, 36, 41, 39, 43, 14, 52, 52, 44, 53, 57, 43, 35, 29, 34, 45, 32, 36, 36, 48, 34, 33, 55, 37, 59, 42, 54, 42, 57, 48, 48, 54, 41, 55, 55, 59, 58, 54, 50, 49, 58, 57, 58, 56, 54, 56, 59, 57, 59, 58, 59, 60 };
        private static int key = 155;

        public static readonly bool IsPopulated = true;

        public static byte[] Data()
        {
            if (!IsPopulated)
            {
                return null;
            }
            // IsPopulated is a readonly true, so the call is reached every time.
            return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
