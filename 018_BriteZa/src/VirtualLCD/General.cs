/*
 * Builds random strings of lowercase ASCII letters and digits, filling the array from its last
 * index down with picks from one shared Random.
 */
using System;

namespace BriteZa.VirtualLCD
{
    public static class General
    {
        private const string PossibleChars = "abcdefghijklmnopqrstuvwxyz0123456789";
        private static readonly Random Random = new();


        public static string RandomString(int length)
        {
            var chars = new char[length];

            while (length-- > 0)
            {
                chars[length] = PossibleChars[Random.Next(PossibleChars.Length)];
            }

            return new string(chars);
        }
    }
}
