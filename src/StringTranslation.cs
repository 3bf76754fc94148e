/*
 * Loads a case-insensitive table of term translations from an XML file and maps input strings to
 * their translated text. Each rec element supplies a source term in its first child, stored
 * lower-cased, and its translation in its second; a repeated term overwrites the earlier entry. A
 * file that cannot be loaded is reported in a message box and leaves the table null, after which
 * lookups return the input unchanged or false. A self-test runs fixed terms through both lookup
 * overloads and logs mismatches to a writer.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.IO;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Encapsulates string translation tables.  Originally created to take the incoming DataPackage standard into ToolboxLibrary format.
    /// </summary>
    public class StringTranslation
    {
        /// <summary>
        /// Loads a translation XML table into a dictionary.
        /// </summary>
        /// <param name="sTransXmlFilename">Full path, name and extension to an XML formatted translation table</param>
        public StringTranslation(string sTransXmlFilename)
        {
            try
            {
                XmlDocument xmlTrans = new XmlDocument();
                // With no resolver, external entities and DTD references in the file are not
                // fetched.
                xmlTrans.XmlResolver = null;
                xmlTrans.Load(sTransXmlFilename);
                XmlNodeList xmlTransRecords = xmlTrans.SelectNodes("//rec");

                _translations = new Dictionary<string, string>();

                //  Import translations:
                string sFrom = "";
                string sTo = "";
                foreach (XmlNode trans in xmlTransRecords)
                {
                    // Keys are lower-cased here and lookups lower-case their input, so "M_DIM" and
                    // "m_dim" find the same entry, while the translation keeps its case.
                    sFrom = trans.ChildNodes[0].InnerText.ToLower();
                    sTo = trans.ChildNodes[1].InnerText;
                    _translations[sFrom] = sTo;
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show("Failed to load translation file, " + e.Message);
            }
        }

        public string TranslateString(string sInput)
        {
            string sOutput = sInput;
            if (_translations != null)
            {
                try
                {
                    // A missing key throws KeyNotFoundException, which is caught so the input
                    // comes back in its original case.
                    sOutput = _translations[sInput.ToLower()];
                }
                catch (KeyNotFoundException)
                {
                }
            }
            return sOutput;
        }

        public bool TranslateString(string sInput, ref string sOutput)
        {
            // False means only that no table was loaded.
            if (_translations == null)
                return false;

            try
            {
                // Returns true whenever the table exists, even if the input is absent; sOutput
                // changes only when an entry is found, so otherwise the caller's value stays.
                if (_translations.ContainsKey(sInput.ToLower()))
                {
                    sOutput = _translations[sInput.ToLower()];
                }
                return true;
            }
            catch (KeyNotFoundException)
            {
            }
            return false;
        }

        private bool attemptTrans(string goesin, string comesout, StreamWriter sw)
        {
            string sOutput = "";
            // Both overloads must give the expected text; sOutput starts empty so the second check
            // fails when no entry exists.
            if (this.TranslateString(goesin) != comesout)
            {
                sw.WriteLine(goesin + " not translated correctly");
                return false;
            }
            else
            {
                this.TranslateString(goesin, ref sOutput);
                if (sOutput != comesout)
                {
                    sw.WriteLine(goesin + " not translated correctly");
                    return false;
                }
            }
            return true;
        }


        internal bool Test(StreamWriter sw)
        {
            try
            {
                // Stops at the first term that fails, so later terms are not checked or logged.
                if (!attemptTrans("FORMING_TAPDRILL", "Forming Tap Drill", sw)) return false;
                if (!attemptTrans("M_DIM", "M Dimension", sw)) return false;
                if (!attemptTrans("OD1", "Outside Diameter 1", sw)) return false;
                if (!attemptTrans("BR_GROOVE_WD", "BR Groove Diameter", sw)) return false;
                if (!attemptTrans("MINOR_DIA", "Minor Diameter", sw)) return false;
                if (!attemptTrans("xxSLOT_WID", "Slot Width", sw)) return false;
                if (!attemptTrans("RING_FREE_DIA", "Ring Free Diameter", sw)) return false;
                if (!attemptTrans("Coeff_2", "Coefficient 2", sw)) return false;
                if (!attemptTrans("POINT_LG", "Point LG", sw)) return false;
                return true;
            }
            catch (Exception e)
            {
                sw.WriteLine("ERROR:  Caught exception in Translation, " + e.Message);
                return false;
            }
        }

        private Dictionary<string, string> _translations;
    }
}
