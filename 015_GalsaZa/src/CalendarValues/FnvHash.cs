/*
 * Computes a 32-bit FNV-1a hash over a string's UTF-16 chars, returning 0 for null. An empty
 * string gives the offset basis, 2166136261.
 */
using GalsaZa.Collab.Calendar;

namespace CalendarValues
{
    internal sealed class FnvHash
    {
        internal static uint ComputeFnv1a(string text)
        {
            uint num = 0U;
            if (text != null)
            {
                num = 2166136261U;
                for (int i = 0; i < text.Length; i++)
                {
                    num = ((uint)text[i] ^ num) * 16777619U;
                }
            }
            return num;
        }
    }
}
