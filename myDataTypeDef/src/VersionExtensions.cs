/*
 * Parses text into System.Version, appending ".0" to a bare number such as "3", since Version
 * needs at least two parts.
 */
using System;
using System.Linq;

namespace myDataTypeDef
{
    public static class VersionExtensions
    {
        public static Version GetVersion(string data)
        {
            if (!data.Contains("."))
            {
                data += ".0";
            }
            return new Version(data);
        }
    }
}
