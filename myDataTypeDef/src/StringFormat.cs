/*
 * Static string helpers in three groups: per-character and e-mail validators, reversible encodings
 * (hyphenated hex, Base64 and a URL-safe Base64 variant), and text rewriting that turns http links
 * into HTML anchors or strips listed words. Each encode method needs its decode partner to get the
 * same Encoding, which is UTF-8 when none is passed. The second link overload stores each link
 * with GetUrlBase64String, so GetUrlBase64StringSource turns that query value back into the
 * address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace myDataTypeDef
{
    public static class StringFormat
    {
        /// <summary>
        /// Each character is tested alone against a one-character range, the common CJK ideograph
        /// block, so a character stored as two chars fails; an empty string returns true and null
        /// throws in the foreach.
        /// </summary>
        public static bool MatchZh(string str)
        {
            foreach (var item in str)
            {
                if (!new Regex("^[一-龥]$").IsMatch(item.ToString()))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The pattern is applied to one char at a time, so its + never matters and an empty string
        /// passes; MatchNumberOrLetter and MatchCommonReg repeat this loop with wider sets.
        /// </summary>
        public static bool MatchNumber(string str)
        {
            Regex regex = new Regex("^[0-9]+$");
            foreach (var item in str)
            {
                if (!regex.IsMatch(item.ToString()))
                {
                    return false;
                }
            }
            return true;
        }

        public static bool MatchNumberOrLetter(string str)
        {
            Regex regex = new Regex("^[A-Za-z0-9]+$");
            foreach (var item in str)
            {
                if (!regex.IsMatch(item.ToString()))
                {
                    return false;
                }
            }
            return true;
        }

        public static bool MatchCommonReg(string str)
        {
            Regex regex = new Regex("^[A-Za-z0-9_]+$");
            foreach (var item in str)
            {
                if (!regex.IsMatch(item.ToString()))
                {
                    return false;
                }
            }
            return true;
        }

        public static bool MatchEmail(string str)
        {
            return Regex.IsMatch(str, @"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
        }

        /// <summary>
        /// Bytes come out as uppercase hex pairs joined by hyphens, e.g. "AB" in UTF-8 gives
        /// "41-42".
        /// </summary>
        public static string GetByteString(this string source, Encoding encode = null)
        {
            Encoding encoding = Encoding.UTF8;
            if (encode != null)
            {
                encoding = encode;
            }
            return BitConverter.ToString(encoding.GetBytes(source));
        }

        public static string GetByteStringSource(this string byteString, Encoding encode = null)
        {
            Encoding encoding = Encoding.UTF8;
            if (encode != null)
            {
                encoding = encode;
            }
            // Empty parts are dropped, so "41--42" also decodes to "AB"; a part that is not hex or
            // is above FF makes Convert.ToByte throw.
            IEnumerable<string> split = byteString.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
            var bytes = split.Select(x => Convert.ToByte(x, 16)).ToArray();
            return encoding.GetString(bytes);
        }

        public static string GetBase64String(this string source, Encoding encode = null)
        {
            Encoding encoding = Encoding.UTF8;
            if (encode != null)
            {
                encoding = encode;
            }
            return Convert.ToBase64String(encoding.GetBytes(source));
        }

        public static string GetBase64StringSource(this string base64String, Encoding encode = null)
        {
            Encoding encoding = Encoding.UTF8;
            if (encode != null)
            {
                encoding = encode;
            }
            return encoding.GetString(Convert.FromBase64String(base64String));
        }

        public static string GetUrlBase64String(this string source, Encoding encode = null)
        {
            Encoding encoding = Encoding.UTF8;
            if (encode != null)
            {
                encoding = encode;
            }
            // Swaps the two Base64 characters that clash in URLs for - and _ but keeps the =
            // padding, which is why the decoder below only has to swap them back.
            return Convert.ToBase64String(encoding.GetBytes(source)).Replace('+', '-').Replace('/', '_');
        }

        public static string GetUrlBase64StringSource(this string base64String, Encoding encode = null)
        {
            Encoding encoding = Encoding.UTF8;
            if (encode != null)
            {
                encoding = encode;
            }
            return encoding.GetString(Convert.FromBase64String(base64String.Replace('-', '+').Replace('_', '/')));
        }

        public static string ReplaceLinkForHtml(this string sourceString, string target)
        {
            string linkReg = @"http://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?";
            string resultString = sourceString;
            int index = 0;
            // Works from the last "http" backwards: each run is cut from the working copy
            // sourceString so the next LastIndexOf finds an earlier one, and since resultString
            // only changes at or after index, earlier positions still line up between the two
            // strings.
            while (index != -1)
            {
                index = sourceString.LastIndexOf("http");
                if (index != -1)
                {
                    int j = index;
                    // The "h" of "http" always matches, so every pass removes at least one
                    // character and the outer loop ends.
                    while (j < sourceString.Length && Regex.IsMatch(sourceString[j].ToString(), @"[\w-:./?%&=]"))
                    {
                        j++;
                    }
                    string url = sourceString.Substring(index, j - index);
                    sourceString = sourceString.Remove(index, j - index);
                    if (Regex.IsMatch(url, linkReg, RegexOptions.IgnoreCase))
                    {
                        resultString = resultString.Remove(index, j - index).Insert(index, "<a href=\"" + url + "\" target=\"" + target + "\">" + url + "</a>");
                    }
                }
            }
            return resultString;
        }

        public static string ReplaceLinkForHtml(this string sourceString, string target, string transferUrl, string idValue = null, string idKey = "k", string uriKey = "u")
        {
            string linkReg = @"http://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?";
            string resultString = sourceString;
            int index = 0;
            while (index != -1)
            {
                index = sourceString.LastIndexOf("http");
                if (index != -1)
                {
                    int j = index;
                    while (j < sourceString.Length && Regex.IsMatch(sourceString[j].ToString(), @"[\w-:./?%&=]"))
                    {
                        j++;
                    }
                    string url = sourceString.Substring(index, j - index);
                    sourceString = sourceString.Remove(index, j - index);
                    if (Regex.IsMatch(url, linkReg, RegexOptions.IgnoreCase))
                    {
                        // Builds transferUrl?idKey=idValue&uriKey=value, leaving out the id pair
                        // when idValue is blank; with transferUrl "/go" and no id the href is
                        // /go?u= followed by the URL-safe Base64 of the link in UTF-8.
                        string tempUrl = transferUrl + "?";
                        if (!string.IsNullOrWhiteSpace(idValue))
                        {
                            tempUrl += idKey + "=" + idValue + "&";
                        }
                        string transfstr = tempUrl + uriKey + "=" + url.GetUrlBase64String();
                        resultString = resultString.Remove(index, j - index).Insert(index, "<a href=\"" + transfstr + "\" target=\"" + target + "\">" + url + "</a>");
                    }
                }
            }
            return resultString;
        }

        /// <summary>
        /// Each entry is used as a case-insensitive regex pattern, so characters such as . or * in
        /// an entry act as pattern syntax.
        /// </summary>
        public static string ReplaceBlackWorld(this string sourceString, List<string> blackList, string replaceMent = "")
        {
            if (blackList == null)
            {
                return sourceString;
            }
            foreach (var item in blackList)
            {
                string replaceMentTem = replaceMent;
                // When the replacement equals the entry, ignoring case, the entry is removed
                // instead of being swapped for itself.
                if (replaceMent != null && replaceMent.ToLower() == item.ToLower())
                {
                    replaceMentTem = "";
                }
                string linkReg = "http://" + item + @"(/[\w- ./?%&=]*)?";
                sourceString = Regex.Replace(sourceString, linkReg, replaceMentTem, RegexOptions.IgnoreCase);
                sourceString = Regex.Replace(sourceString, item, replaceMentTem, RegexOptions.IgnoreCase);
            }
            return sourceString;
        }
    }
}
