/*
 * Builds random strings of lowercase letters and digits from one shared Random instance;
 * VirtualLCD uses them to make unique window names.
 */
using System;

namespace _cyvaTor
{
    public static class General
    {
        public static string possibleChars = "abcdefghijklmnopqrstuvwxyz0123456789";
        public static char[] possibleCharsArray = possibleChars.ToCharArray();
        public static int possibleCharsAvailable = possibleChars.Length;
        public static Random random = new Random();

        public static string RandomString(int length)
        {
            var result = new char[length];
            // Fills the array from the last index down to zero; a length of zero returns an empty
            // string.
            while (length-- > 0)
                result[length] = possibleChars[random.Next(possibleChars.Length)];
            return new String(result);
        }
    }
}
