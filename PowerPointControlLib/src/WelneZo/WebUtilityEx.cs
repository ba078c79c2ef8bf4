/*
 * Decodes the %-escapes of a file URL's path; a '+' stays a plus, as it does in file names.
 */
using System;

namespace WelneZo
{
    public static class WebUtilityEx
    {
        public static string UrlDecode(string value)
        {
            return string.IsNullOrEmpty(value) ? value : Uri.UnescapeDataString(value);
        }
    }
}
