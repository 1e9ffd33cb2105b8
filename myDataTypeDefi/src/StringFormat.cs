using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;

namespace myDataTypeDefi
{
    public static class StringFormat
    {
        /// <summary>
        /// Each character must fall between 一 and 龥, the common CJK ideograph range; letters,
        /// digits and punctuation fail.
        /// </summary>
        public static bool MatchZh(string str)
        {
            foreach (char c in str)
                if (!new Regex("^[一-龥]$").IsMatch(c.ToString()))
                    return false;
            return true;
        }

        /// <summary>
        /// Accepts ASCII digits only, so "123" passes while "-1" and "1.5" fail.
        /// </summary>
        public static bool MatchNumber(string str)
        {
            Regex regex = new Regex("^[0-9]+$");
            foreach (char c in str)
                if (!regex.IsMatch(c.ToString()))
                    return false;
            return true;
        }

        /// <summary>
        /// Accepts only ASCII letters and digits, e.g. "ab12" passes and "ab 12" fails on the
        /// space.
        /// </summary>
        public static bool MatchNumberOrLetter(string str)
        {
            Regex regex = new Regex("^[A-Za-z0-9]+$");
            foreach (char c in str)
                if (!regex.IsMatch(c.ToString()))
                    return false;
            return true;
        }

        /// <summary>
        /// Same as MatchNumberOrLetter but also allows the underscore, e.g. "user_1" passes.
        /// </summary>
        public static bool MatchCommonReg(string str)
        {
            Regex regex = new Regex("^[A-Za-z0-9_]+$");
            foreach (char c in str)
                if (!regex.IsMatch(c.ToString()))
                    return false;
            return true;
        }

        public static bool MatchEmail(string str)
        {
            // Anchored, so the check passes only when the whole of str looks like an address.
            return Regex.IsMatch(str, @"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
        }

        /// <summary>
        /// Writes the encoded bytes as hyphen-separated uppercase hex pairs, e.g. "AB" in UTF-8
        /// becomes "41-42".
        /// </summary>
        public static string GetByteString(this string source, Encoding encode = null)
        {
            Encoding temp = Encoding.UTF8;
            if (encode != null)
                temp = encode;

            return BitConverter.ToString(temp.GetBytes(source));
        }

        public static string GetByteStringSource(this string byteString, Encoding encode = null)
        {
            Encoding temp = Encoding.UTF8;
            if (encode != null)
                temp = encode;

            // Splits on '-' and parses each piece as base 16, so "41-42" yields bytes 0x41 and
            // 0x42; a piece that is not hex or exceeds FF makes Convert.ToByte throw.
            byte[] arr = byteString.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries).Select(x => Convert.ToByte(x, 16)).ToArray();

            return temp.GetString(arr);
        }

        public static string GetBase64String(this string source, Encoding encode = null)
        {
            Encoding temp = Encoding.UTF8;
            if (encode != null)
                temp = encode;

            return Convert.ToBase64String(temp.GetBytes(source));
        }

        public static string GetBase64StringSource(this string base64String, Encoding encode = null)
        {
            Encoding temp = Encoding.UTF8;
            if (encode != null)
                temp = encode;

            return temp.GetString(Convert.FromBase64String(base64String));
        }

        public static string GetUrlBase64String(this string source, Encoding encode = null)
        {
            Encoding temp = Encoding.UTF8;
            if (encode != null)
                temp = encode;
            // Swaps '+' for '-' and '/' for '_' so the value can sit in a URL; '=' padding is
            // kept.
            return Convert.ToBase64String(temp.GetBytes(source)).Replace('+', '-').Replace('/', '_');
        }


        public static string GetUrlBase64StringSource(this string base64String, Encoding encode = null)
        {
            Encoding temp = Encoding.UTF8;
            if (encode != null)
                temp = encode;

            // Undoes the character swap before decoding; the padding must still be present or
            // FromBase64String throws.
            return temp.GetString(Convert.FromBase64String(base64String.Replace('-', '+').Replace('_', '/')));
        }


        public static string ReplaceLinkForHtml(this string sourceString, string target)
        {
            string regStr = @"http://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?";
            string text = sourceString;
            string result = "";
            // Marks where already converted output begins in text; it moves only when a run
            // becomes a link.
            int tailStart = text.Length;
            int identifyHead = 0;

            while (identifyHead != -1) //循环查找字符串中的Url
            {
                identifyHead = sourceString.LastIndexOf("http");
                if (identifyHead != -1)
                {
                    int identifyEnd = identifyHead;

                    while (identifyEnd < sourceString.Length && Regex.IsMatch(sourceString[identifyEnd].ToString(), "[\\w-:./?%&=]"))
                    {
                        identifyEnd++;
                    }

                    string subUrlString = sourceString.Substring(identifyHead, identifyEnd - identifyHead);

                    // Removing the run even when it is not linked ensures progress: at least the
                    // four letters of "http" go each pass, so the loop ends.
                    sourceString = sourceString.Remove(identifyHead, identifyEnd - identifyHead);
                    if (Regex.IsMatch(subUrlString, regStr, RegexOptions.IgnoreCase))
                    {
                        result = "<a href=\"" + WebUtility.HtmlEncode(subUrlString) + "\" target=\"" + WebUtility.HtmlEncode(target) + "\">" + WebUtility.HtmlEncode(subUrlString) + "</a>"
                            + WebUtility.HtmlEncode(text.Substring(identifyEnd, tailStart - identifyEnd)) + result;
                        tailStart = identifyHead;
                    }
                }
            }

            // Whatever precedes the first link, or the whole input if none was linked, is encoded
            // as plain text.
            result = WebUtility.HtmlEncode(text.Substring(0, tailStart)) + result;

            return result;
        }

        /// <summary>
        /// Same scan as the first overload; only the href differs, pointing at transferUrl with the
        /// found URL as a parameter instead of at the URL itself.
        /// </summary>
        public static string ReplaceLinkForHtml(this string sourceString, string target, string transferUrl, string idValue = null, string idKey = "k", string uriKey = "u")
        {
            string regStr = @"http://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?";
            string text = sourceString;
            string result = "";
            int tailStart = text.Length;
            int identifyHead = 0;

            while (identifyHead != -1) //循环查找字符串中的Url
            {
                identifyHead = sourceString.LastIndexOf("http");
                if (identifyHead != -1)
                {
                    int identifyEnd = identifyHead;

                    while (identifyEnd < sourceString.Length && Regex.IsMatch(sourceString[identifyEnd].ToString(), "[\\w-:./?%&=]"))
                    {
                        identifyEnd++;
                    }

                    string subUrlString = sourceString.Substring(identifyHead, identifyEnd - identifyHead);

                    sourceString = sourceString.Remove(identifyHead, identifyEnd - identifyHead);
                    if (Regex.IsMatch(subUrlString, regStr, RegexOptions.IgnoreCase))
                    {
                        string url = transferUrl + "?";
                        // The id pair is added only when idValue has non-blank text, e.g.
                        // transferUrl "/go" and idValue "7" give "/go?k=7&u=" followed by the
                        // encoded link.
                        if (!string.IsNullOrWhiteSpace(idValue))
                        {
                            url = url + idKey + "=" + idValue + "&";
                        }
                        // URL-safe Base64 keeps '+' and '/' out of the query value; the whole href
                        // is then HTML-encoded for the attribute.
                        url = url + uriKey + "=" + GetUrlBase64String(subUrlString);
                        result = "<a href=\"" + WebUtility.HtmlEncode(url) + "\" target=\"" + WebUtility.HtmlEncode(target) + "\">" + WebUtility.HtmlEncode(subUrlString) + "</a>"
                                + WebUtility.HtmlEncode(text.Substring(identifyEnd, tailStart - identifyEnd)) + result;
                        tailStart = identifyHead;
                    }
                }
            }

            result = WebUtility.HtmlEncode(text.Substring(0, tailStart)) + result;

            return result;
        }

        /// <summary>
        /// Each entry is used as a regular expression pattern, not literal text, and matched
        /// case-insensitively; entries apply in list order, each to the result of the previous one.
        /// A null list returns the input unchanged.
        /// </summary>
        public static string ReplaceBlackWorld(this string sourceString, List<string> blackList, string replaceMent = "")
        {
            if (blackList == null)
                return sourceString;

            foreach (var black in blackList)
            {
                var replace = replaceMent;
                // Only an exact case-insensitive match between replacement and entry is caught
                // here; that entry is then deleted instead.
                if (replaceMent != null && replaceMent.ToLower() == black.ToLower()) //屏蔽词包含本来的词组，这样会引起死循环
                    replace = "";
                string s = "http://" + black + @"(/[\w- ./?%&=]*)?";

                sourceString = Regex.Replace(sourceString, s, replace, RegexOptions.IgnoreCase);
                // Then replaces every remaining occurrence of the entry itself.
                sourceString = Regex.Replace(sourceString, black, replace, RegexOptions.IgnoreCase);
            }

            return sourceString;
        }
    }
}
