/*
 * Reinterprets 16-bit bit patterns, so short -1 becomes ushort 65535.
 */
namespace RENVOLOR.GameLogic
{
    public static class ShortExtensions
    {
        public static ushort ToUnsigned(this short value)
        {
            return unchecked((ushort)value);
        }

        public static short ToSigned(this ushort value)
        {
            return unchecked((short)value);
        }
    }
}
