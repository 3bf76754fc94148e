namespace ToolboxConfiguration
{
    class CPWEncrypt
    {
        /// <summary>
        /// Reorders the text with Scramble, then shifts each character up by the text's length plus
        /// its index. For example, "ab" scrambles to "ba", then 'b'+2+0 and 'a'+2+1 give "dd". A
        /// null input throws in Scramble.
        /// </summary>
        public static string EncryptString(string sText)
        {
            // takes decrypted text string sText and returns encrypted text
            string sTemp = "", sOut = "";

            // scramble
            sTemp = Scramble(sText);
            int length = sTemp.Length;

            // encrypt
            for (int i = 0; i < sTemp.Length; i++)
            {

                // obfuscate char value
                char chr = ((char)(sTemp[i] + length + i));
                sOut += chr.ToString();
            }
            return sOut;
        }

        /// <summary>
        /// Exact inverse of EncryptString. The shifts use the encrypted text's length, which equals
        /// the original length.
        /// </summary>
        public static string DecryptString(string sText)
        {
            // takes encrypted sText and decrypts it
            string sTemp = "", sOut = "";

            int length = sText.Length;
            for (int i = 0; i < length; i++)
            {
                // extract original character value
                char chr = (char)(sText[i] - length - i);
                sTemp += chr.ToString();
            }

            // unscramble
            sOut = UnScramble(sTemp);
            return (sOut);
        }

        private static string Scramble(string sValue)
        {
            // scrambles sValue such that every oddly-positioned character (starting at 0)
            // is placed at the front of the string, followed by the evenly-positioned characters
            // ex: a,b,c,d,e,f becomes b,d,f,a,c,e

            string sRet = sValue, sEven = "", sOdd = "";

            for (int i = 0; i < sValue.Length; i++)
            {
                if (i % 2 == 0)
                {
                    sEven = sEven + (sRet.Substring(i, 1));
                }
                else
                {
                    sOdd = sOdd + (sRet.Substring(i, 1));
                }
            }
            sRet = sOdd + sEven;

            return (sRet);
        }

        private static string UnScramble(string sValue)
        {
            // simply reverses the process performed by Scramble above.
            // The string holds odd chars followed by even chars which must then be rearranged
            // back to their original order

            string sTmp = sValue, sRet = "";
            int nOdd = 0, nEven = 0;

            int len = sTmp.Length;
            // Scramble puts floor(n/2) odd-position characters first, so the split falls at len /
            // 2. For example, "abc" was stored as "bac", which splits into "b" and "ac".
            int dividor = len / 2;

            //Split the encrypted string into the odd and even chars   
            string sOdd = sTmp.Substring(0, dividor);
            string sEven = sTmp.Substring(dividor);

            //clear string
            sRet = "";

            for (int i = 0; i < len; i++)
            {
                if ((i % 2) == 0)
                {
                    // even letters are stored in the _last_ part of 
                    // the string, grab each character and put it back into its
                    // proper place
                    sRet += (sEven[nEven]).ToString();
                    nEven += 1;
                }
                else
                {
                    // save odd letters back into correct positions
                    sRet += (sOdd[nOdd]).ToString();
                    nOdd += 1;
                }
            }

            // return the unscrambled string
            return (sRet);
        }
    }
}
