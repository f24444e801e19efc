/*
 * Formats and parses decimal numbers as text. ConvertIntToDecimalString scales a byte count to
 * units of 1024 and hands the non-negative magnitude to ConvertUintToDecimalString, which builds
 * the digits with comma grouping; ConvertDecimalStringToInt reads back only the digit characters
 * of a string. The first two swallow any exception and return the text built so far.
 */
using System;
using System.Text.RegularExpressions;

namespace SoftwareDownloadManager
{
    public class MyStringClass
    {
        /// <summary>
        /// Values from 1 to 1022 become 1; others are divided by 1024 with truncation, e.g. 5000
        /// gives 4, so "4", and -5000 gives -4, then 4, then "-4".
        /// </summary>
        public static string ConvertIntToDecimalString(long iNumber)
        {
            long iTemp;
            string strTemp = "", strReturn = "";

            try
            {
                iTemp = iNumber;
                if (0 < iTemp && iTemp < 1023)
                {
                    iTemp = 1;
                }
                else
                {
                    iTemp = iTemp / 1024;
                }
                if (iNumber < 0)
                {
                    iTemp = Math.Abs(iTemp);
                }

                strTemp = ConvertUintToDecimalString(iTemp);
                if (iNumber < 0)
                {
                    strReturn = string.Format("-{0:s}", strTemp);
                }
                else
                {
                    strReturn = strTemp;
                }
            }
            catch (Exception)
            {
            }

            return strReturn;
        }

        /// <summary>
        /// Builds digits from the right, adding a comma after every third digit when more remain:
        /// 1234567 gives "1,234,567"; 0 gives "0".
        /// </summary>
        public static string ConvertUintToDecimalString(long iNumber)
        {
            long iTemp;
            int iDigitCount;
            long iDigit;
            string strReturn = "";

            try
            {
                iTemp = iNumber;
                if (iTemp != 0)
                {
                    iDigitCount = 0;
                    while (iTemp != 0)
                    {
                        iDigitCount++;

                        iDigit = iTemp % 10;
                        iTemp = iTemp / 10;

                        strReturn = string.Format("{0:d}{1:s}", iDigit, strReturn);
                        if (iTemp != 0 && iDigitCount % 3 == 0)
                        {
                            strReturn = string.Format(",{0:s}", strReturn);
                        }
                    }
                }
                else
                {
                    strReturn = "0";
                }
            }
            catch (Exception)
            {
            }

            return strReturn;
        }

        /// <summary>
        /// Skips every non-digit character, so "1,234" gives 1234 and "-5" gives 5; an empty string
        /// gives 0.
        /// </summary>
        public static int ConvertDecimalStringToInt(string dstring)
        {
            int iValue = 0;

            string strTemp = "";
            for (int i = 0; i < dstring.Length; i++)
            {
                strTemp = dstring.Substring(i, 1);
                if (Regex.Match(strTemp, "[0-9]").Success)
                {
                    iValue = iValue * 10 + Convert.ToInt32(strTemp);
                }
            }

            return iValue;
        }
    }
}
