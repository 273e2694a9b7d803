/*
 * Holds static input checks for IPv4 format, blank values, digit-only strings and a trailing
 * comma. IsNull is the shared blank test that the other string checks build on.
 */
using System;
using System.Text.RegularExpressions;

namespace CalraNor.Common
{
    public class DataValid
    {
        private const float E = 0.0000000001f;

        public static bool IsIPAddr(string ip)
        {
            if (ip == null || ip.Equals(""))
            {
                return false;
            }
            else
            {
                // Accepts exactly four dot-separated numbers from 0 to 255. An octet with a
                // leading zero, such as 01, fails, and so does any leading whitespace.
                Regex ipAddrRegex =
                    new Regex(
                        @"^((?:(?:25[0-5]|2[0-4]\d|((1\d{2})|([1-9]?\d)))\.){3}(?:25[0-5]|2[0-4]\d|((1\d{2})|([1-9]?\d))))$");
                if (ipAddrRegex.IsMatch(ip))
                    return true;
                else
                    return false;
            }
        }

        public static bool IsNull(object obj)
        {
            if (obj == null)
                return true;
            if (obj is string)
            {
                var value = (string)obj;
                // A string made only of whitespace counts as null, while any non-string object
                // does not.
                return string.IsNullOrEmpty(value.Trim());
            }

            return false;
        }

        /// <summary>
        /// 是否为int
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsInt(string value)
        {
            //传递的参数必须为数字
            if (IsNull(value))
                return false;
            for (int i = 0; i < value.Length; i++)
            {
                // char.IsNumber also accepts non-ASCII numeric characters, and there is no sign or
                // range check, so -5 returns false while a 20-digit string returns true.
                if (!char.IsNumber(value, i))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// 字符是否以逗号结尾
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsEndWithComma(string str)
        {
            str = str?.Trim();
            if (IsNull(str))
                return false;
            // A lone comma is shorter than two characters, so it returns false.
            if (str.Length < 2)
                return false;
            if (str.Substring(str.Length - 1, 1).Equals(","))
                return true;
            return false;
        }
    }
}
