/*
 * Keeps a fixed table of ten three-byte color rows and returns each lookup as a fresh
 * three-element copy, so callers cannot alter the table through the result.
 */
namespace Common
{
    public static class ColorData
    {
        public static byte[,] Data = new byte[,]{
            {60,177,209},
            {255,240,80},
            {255,115,252},
            {46,113,235},
            {251,165,63},
            {126,235,46},
            {238,109,105},
            {186,105,238},
            {0,230,185},
            {245,50,44},
        };
        public static byte[] GetColor(int index)
        {
            byte[] color = new byte[3];
            // GetLength(0) is the row count, 10; an index such as -1 or 10 falls back to row 0
            // instead of throwing.
            if (index >= 0 && index < Data.GetLength(0))
            {
                color[0] = Data[index, 0];
                color[1] = Data[index, 1];
                color[2] = Data[index, 2];
            }
            else
            {
                color[0] = Data[0, 0];
                color[1] = Data[0, 1];
                color[2] = Data[0, 2];
            }
            return color;
        }
    }
}
