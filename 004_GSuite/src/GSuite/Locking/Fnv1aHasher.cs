/*
 * Computes a 32-bit FNV-1a hash over a string's UTF-16 chars, starting from the FNV offset basis.
 * A null string hashes to 0. Level declares three ordered values.
 */
using Google.Apis.Drive.v3;
using Google.Apis.Drive.v3.Data;
using System.Security.Cryptography;
using Google.Apis.Download;
using Google.Apis.Requests;
using Google.Apis.Util;

namespace GSuite.Locking
{
    internal enum Level
    {
        Low,
        Medium,
        High
    }

    internal sealed class Fnv1aHasher
    {
        internal static uint ComputeHash(string t)
        {
            uint num = 0;
            if (t != null)
            {
                num = 2166136261U;
                for (int i = 0; i < t.Length; i++)
                {
                    // Uint multiplication wraps modulo 2^32, which the hash depends on.
                    num = (t[i] ^ num) * 16777619U;
                }
            }
            return num;
        }
    }
}
