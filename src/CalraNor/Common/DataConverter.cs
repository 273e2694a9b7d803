/*
 * Converts between hexadecimal text and bytes: one method decodes hex into a string in an encoding
 * the caller chooses, and the other returns the raw bytes. Both remove dashes and spaces first, so
 * forms like AB-CD and AB CD are accepted.
 */
using System;
using System.Text;

namespace CalraNor.Common
{
    public class DataConverter
    {
        /// <summary>
        /// 支持字符中空格隔开和没有空格紧凑型表示
        /// </summary>
        /// <param name="hexstr"></param>
        /// <returns></returns>
        public static string HexStrToStr(string hexstr, Encoding encode)
        {
            string sResult = "";

            hexstr = hexstr.Trim();
            hexstr = hexstr.Replace("-", "");
            hexstr = hexstr.Replace(" ", "");

            // Integer halving drops an unpaired last digit, so A1B yields the single byte 0xA1. A
            // pair that is not hex makes Convert.ToByte throw.
            byte[] BArray = new byte[hexstr.Length / 2];
            for (int i = 0; i < hexstr.Length / 2; i++)
            {
                sResult = hexstr.Substring(i * 2, 2);
                BArray[i] = Convert.ToByte(sResult, 16);
            }

            return encode.GetString(BArray);
        }

        /// <summary>
        /// 提供一下方法由用户选择转换编码格式
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static byte[] StrToHexByte(string hexString)
        {
            hexString = hexString.Replace("-", "");
            hexString = hexString.Replace(" ", "");
            // An odd length gets a 0 inserted before its last digit, so ABC becomes AB0C and
            // yields 0xAB and 0x0C.
            if (hexString.Length % 2 != 0) hexString = hexString.Insert(hexString.Length - 1, "0");
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return returnBytes;
        }
    }
}
