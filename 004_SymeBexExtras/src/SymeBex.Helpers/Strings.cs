using System;

namespace SymeBex.Helpers
{
    public static class Strings
    {
        /// <summary>
        /// The bytes as upper-case hex pairs separated by spaces.
        /// </summary>
        public static string ByteArrayToHexString(byte[] bytes)
            => BitConverter.ToString(bytes).Replace("-", " ");

        public static string ToHexString(byte value)
            => value.ToString("X2");
    }
}
