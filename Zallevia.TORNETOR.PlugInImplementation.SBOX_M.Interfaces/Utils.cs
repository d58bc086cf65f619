/*
 * Static helpers that convert between byte values and hex text. Parsing strips every non-hex
 * character and demands an exact digit count, and the long variant reads the first byte as most
 * significant; formatting writes two upper-case digits per byte and inserts a separator only when
 * it is exactly one character long.
 */
using System;
using System.Text.RegularExpressions;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    public class Utils
    {
        //Methoden
        public static byte[] FormatedHexToByteArray(string strFormatedHex, int iExpectedNumberOfByte)
        {
            string strAllHexDigits;
            // The result length is fixed by the caller's expected byte count, not by the input.
            byte[] baReturnArray = new byte[iExpectedNumberOfByte];

            //Alle nicht ( 0-9 A-F  ) rausfiltern
            strAllHexDigits = Regex.Replace(strFormatedHex, "[^0-9A-Fa-f]", "");

            // Every character that is not a hex digit is removed first, so any separator is
            // accepted: "AB-CD:EF" becomes "ABCDEF", six digits, which passes for an expected
            // count of 3; any other digit count throws ArgumentException.
            if (strAllHexDigits.Length !=(iExpectedNumberOfByte*2))
            {
                throw new ArgumentException("Value must be " + (iExpectedNumberOfByte * 2).ToString() + "digits of 0-9, A-F, a-f characters in length.");
            }

            for (int i = 0; i < baReturnArray.Length; i++)
            {
                // Digits are taken in pairs from the left, so "ABCDEF" gives the bytes 171, 205
                // and 239.
                string sTmpString = new string(new char[2] { strAllHexDigits[i * 2], strAllHexDigits[i * 2 + 1] });
                baReturnArray[i] = byte.Parse(sTmpString, System.Globalization.NumberStyles.HexNumber);
            }

            return baReturnArray;
        }

        public static Int64 FormatedHexToLong(string strFormatedHex, int iExpectedNumberOfByte)
        {
            // An Int64 holds 8 bytes, so any larger count is rejected before parsing.
            if (iExpectedNumberOfByte > 8)
            {
                throw new ArgumentException("iExpectedNumberOfByte must not be longer than 8");
            }

            byte[] baReturnArray = FormatedHexToByteArray(strFormatedHex, iExpectedNumberOfByte);

            byte[] baTmpArray = new byte[8];
            
            // Copies the parsed bytes in reverse so the first hex pair becomes the most
            // significant byte: "01-02" with 2 bytes gives {01,02}, then tmp[1]=01 and tmp[0]=02,
            // and on a little-endian machine ToInt64 returns 0x0102 = 258. Unused high bytes stay
            // 0, and a full 8-byte input whose first pair is 80 or above comes out negative.
            for (int i = 7; i >= 0; i--)
            {
                if (((baReturnArray.Length - 1) - i) >= 0)
                {
                    baTmpArray[i] = baReturnArray[(baReturnArray.Length - 1) - i];
                }
            }

            return BitConverter.ToInt64(baTmpArray, 0);
        }

        public static string ByteArrayToFormatedHex(byte[] baValue, string strSeparator)
        {
            string strReturnString;

            // Null and empty arrays both give an empty string.
            if (baValue == null)
            {
                 return "";
            }
            if (baValue.Length == 0)
            {
                return "";
            }


            strReturnString = "";


            for (int i = 0; i < baValue.Length; i ++)
            {
                strReturnString += String.Format("{0:X2}", baValue[i]);   //mit führenden 0 immer 2 Stellen groß
                // Only a separator of exactly one character is inserted: {0x0A,0xFF} with "-"
                // gives "0A-FF", while "" or "::" gives "0AFF".
                if ((i < (baValue.Length-1)) && ((strSeparator.Length == 1)))
                {
                    strReturnString += strSeparator;
                }
            }
            return strReturnString;
        }

        public static string LongToFormatedHex(Int64 lValue, string strSeparator, int iUseNumberOfByte)
        {
            string strReturnString;

            strReturnString = "";
            Int64 lTmpValue = lValue;

            // Each pass takes the lowest byte and prepends it, so output reads most significant
            // first: 258 with "-" and 2 bytes gives "02", then "01-02". Fewer bytes than the value
            // needs drop the high bytes, a count of 0 or less gives "", and because >> keeps the
            // sign, counts above 8 pad negative values with FF and others with 00.
            for (int i = 0; i < iUseNumberOfByte; i ++)
            {
                byte bTmpValue = (byte)(lTmpValue & 0xFF);
 
                if ((i > 0) && ((strSeparator.Length == 1)))
                {
                    strReturnString = strSeparator + strReturnString;
                }
                strReturnString = String.Format("{0:X2}", bTmpValue) + strReturnString;
                lTmpValue = (lTmpValue >> 8);
            } 
            return strReturnString;
        }
    }
}
