/*
 * Reads and writes per-user application settings in the Windows registry under
 * software\<root>\<version>\<subkey>. The root name comes from an OEM entry in a reg.ini beside
 * the executable, or defaults to "solidworks". Every typed getter goes through GetVersionKey,
 * which tries the current user's key, then the machine key, then a series of older version keys,
 * and returns the first non-null value. The setters turn each value into text and write only to
 * the current user's key, creating it when needed. Two standalone checks read flags under fixed
 * current-user paths.
 */
using SolidWorks.Interop.sldworks;
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;
using System.Security.AccessControl;
using System.Security.Principal;

namespace ToolboxConfiguration
{
    public class TbReg
    {
        /// <summary>
        /// Registry root under software\; the test-harness constructor fills it from the cached OEM
        /// name, and it is empty otherwise.
        /// </summary>
        private string _appname;
        private string _version;
        private string _subkey;
        /// <summary>
        /// Shared by all instances; getRootRegistryName fills it on first use and returns the
        /// cached value afterwards.
        /// </summary>
        static string sRootRegistryName = "";

        /// <summary>
        /// Reads one key from an INI file into retVal, copying def when the section or key is
        /// absent; here it reads the OEM registry name from reg.ini.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section,
           string key, string def, StringBuilder retVal,
           int size, string filePath);

        //Constructor for test harness
        public TbReg(string sSubKey)
        {
            // Sets the root, version and subkey that make up the key path used by every get and
            // set call.
            _appname = getRootRegistryName();
            _version = "solidworks 2026";
            _subkey = sSubKey;
        }

        /// <summary>
        /// Root and version stay empty for the life of this object, because only the subkey has a
        /// setter.
        /// </summary>
        public TbReg()
        {
            _appname = "";
            _version = "";
            _subkey = "";
        }
        /// <summary>
        /// Returns true only when the PLMMode value exists under the fixed current-user key and
        /// equals 0; a missing key or value gives false. The value is cast straight to int, so it
        /// is expected to be stored as a DWORD.
        /// </summary>
        public bool isNoPlmMode()
        {
            bool isNoPlm = false;
            string keyName;
            int mode = 0;

            keyName = "Software\\"
            + "Tellenix Systemes\\"
            + "SolidWorks Shared\\Servers\\3DEXPERIENCE";
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(keyName);
            if (rk != null)
            {
                string keyValue = "PLMMode";
                // check if the key keyValue is in the registry
                object obj = rk.GetValue(keyValue);
                if (obj != null)
                {
                    // key keyValue is in the registry
                    // query the value
                    mode = (int)rk.GetValue(keyValue);
                    if (mode == 0)
                    {
                        isNoPlm = true;
                    }
                }
            }
            return isNoPlm;
        }

        //If PDM release
        public bool isUESAddinLoaded()
        {
            bool isUesLoaded = false;
            String keyName;
            String keyValue;
            int mode = 0;
            String registrypath;

            keyName = "Software\\"
               + "Tellenix Systemes\\"
               + "SOLIDWORKSPDM\\Servers\\3DEXPERIENCE";
            keyValue = "UESAddInLoaded";

            registrypath = keyName + keyValue;
            try
            {
                RegistryKey rk = Registry.CurrentUser.OpenSubKey(keyName);
                if (rk != null)
                {
                    mode = (int)rk.GetValue(keyValue);
                    if (1 == mode)
                    {
                        isUesLoaded = true;
                    }
                }
            }
            catch (Exception)
            {
                isUesLoaded = false;
            }
            return isUesLoaded;
        }



        /// <summary>
        /// Resolves the registry root name once per process. The default is stored before any file
        /// checks, so even a missing reg.ini leaves a cached value and later calls skip the work.
        /// When Sldworks.exe sits two folders above the running executable, reg.ini is looked for
        /// there instead of beside the executable.
        /// </summary>
        private string getRootRegistryName()
        {
            if (string.IsNullOrEmpty(sRootRegistryName))
            {
                sRootRegistryName = "solidworks";
                String sInstallDir = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
                if (File.Exists(sInstallDir + "\\..\\..\\Sldworks.exe"))
                {
                    sInstallDir += "\\..\\..";
                }
                String regini = sInstallDir + "\\reg.ini";
                if (File.Exists(regini))
                {
                    StringBuilder temp = new StringBuilder(255);
                    GetPrivateProfileString("OEMNAME",
                         "OEMREGISTRYNAME",
                         "", temp,
                         255, regini);
                    string s = temp.ToString();
                    // Only names longer than three characters replace the default, so an empty
                    // read (the def value) or a short entry such as "abc" keeps "solidworks".
                    if (s.Length > 3)
                    {
                        sRootRegistryName = s;
                    }
                }
            }
            return sRootRegistryName;
        }

        /// <summary>
        /// Self-test against the current user's registry. It expects specific preset values,
        /// overwrites each one, checks the read-back and then writes the original back. Failures
        /// are written to sw and make the result false. An exception after a set skips the
        /// remaining restores.
        /// </summary>
        internal bool Test(StreamWriter sw)
        {
            bool testStatus = true;

            try
            {
                // Test getting string, integer and bool values
                string sValue = "";
                if (!this.GetStringValue("Custom property used as description", ref sValue) ||
                    String.Compare(sValue, "Description") != 0)
                {
                    testStatus = false;
                    sw.WriteLine("ERROR:  Didn't get expected string value from registry");
                }

                int nValue = 0;
                if (!this.GetIntValue("Modal Commands", ref nValue) ||
                    nValue != 1)
                {
                    testStatus = false;
                    sw.WriteLine("ERROR:  Didn't get expected int value from registry");
                }

                Boolean bValue = false;
                if (!this.GetBoolValue("Ask Regen", ref bValue) ||
                    bValue != false)
                {
                    testStatus = false;
                    sw.WriteLine("ERROR:  Didn't get expected bool value from registry");
                }

                // Test setting string, integer and bool registry values
                this.SetValue("Custom property used as description", "Description2");
                if (!this.GetStringValue("Custom property used as description", ref sValue) ||
                    String.Compare(sValue, "Description2") != 0)
                {
                    testStatus = false;
                    sw.WriteLine("ERROR:  Didn't get expected set string value from registry");
                }

                // Restore the original value
                this.SetValue("Custom property used as description", "Description");

                this.SetValue("Modal Commands", 2);
                if (!this.GetIntValue("Modal Commands", ref nValue) ||
                    nValue != 2)
                {
                    testStatus = false;
                    sw.WriteLine("ERROR:  Didn't get expected set int value from registry");
                }

                // Restore the original value
                this.SetValue("Modal Commands", 1);

                this.SetValue("Ask Regen", true);
                if (!this.GetBoolValue("Ask Regen", ref bValue) ||
                    bValue != true)
                {
                    testStatus = false;
                    sw.WriteLine("ERROR:  Didn't get expected set bool value from registry");
                }

                // Restore the original value
                this.SetValue("Ask Regen", false);
            }
            catch (Exception ex)
            {
                sw.WriteLine("ERROR:  Caught exception in TbReg, " + ex.Message);
                testStatus = false;
            }
            return testStatus;
        }

        /// <summary>
        /// Looks up sKeyName under an older version key in the current user's hive only. It returns
        /// true, with oKeyValue filled, only when both the key and a non-null value exist.
        /// </summary>
        private bool GetPreviousVersionKey(string sPreviousVersion,
            string sKeyName, bool bReadOnly, ref object oKeyValue)
        {
            string keyName = "software\\" + _appname + "\\" + sPreviousVersion
               + "\\" + _subkey;

            RegistryKey rk = Registry.CurrentUser.OpenSubKey(keyName, !bReadOnly);

            if (rk != null)
            {
                oKeyValue = rk.GetValue(sKeyName);
                if (oKeyValue != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Searches in order: the current user's key, the machine-wide key, then the current user's
        /// keys for six older versions from newest to oldest. It returns the first non-null value,
        /// so a value present only under an older version key is still found when neither current
        /// key has it. Any exception, such as a denied open, ends the search with null.
        /// </summary>
        private object GetVersionKey(string sKeyName, bool bReadOnly)
        {
            RegistryKey rk = null;
            object oKeyValue = null;


            string keyName = "software\\" + _appname + "\\" + _version + "\\" + _subkey;

            //Return user level value if it exists
            try
            {
                rk = Registry.CurrentUser.OpenSubKey(keyName, !bReadOnly);
                if (rk != null)
                {
                    oKeyValue = rk.GetValue(sKeyName);
                    if (oKeyValue != null)
                    {
                        return oKeyValue;
                    }
                }

                //Figure out where the default install value is
                rk = Registry.LocalMachine.OpenSubKey(keyName, !bReadOnly);
                if (rk != null)
                {
                    oKeyValue = rk.GetValue(sKeyName);
                    if (oKeyValue != null)
                    {
                        return oKeyValue;
                    }
                }

                //Some defaults exist only under previous version keys:
                if (GetPreviousVersionKey("solidworks 2011", sKeyName, !bReadOnly, ref oKeyValue))
                {
                    return oKeyValue;
                }
                if (GetPreviousVersionKey("solidworks 2010", sKeyName, !bReadOnly, ref oKeyValue))
                {
                    return oKeyValue;
                }
                if (GetPreviousVersionKey("solidworks 2009", sKeyName, !bReadOnly, ref oKeyValue))
                {
                    return oKeyValue;
                }
                if (GetPreviousVersionKey("solidworks 2008", sKeyName, !bReadOnly, ref oKeyValue))
                {
                    return oKeyValue;
                }
                if (GetPreviousVersionKey("solidworks 2007", sKeyName, !bReadOnly, ref oKeyValue))
                {
                    return oKeyValue;
                }
                if (GetPreviousVersionKey("solidworks 2006", sKeyName, !bReadOnly, ref oKeyValue))
                {
                    return oKeyValue;
                }
            }
            catch (System.Exception)
            {
            }
            return null;
        }

        public bool GetStringValue(string sKeyName, ref string sValue)
        {
            // Any stored type is turned into text, so a DWORD 5 comes back as "5".
            object value = GetVersionKey(sKeyName, true);
            if (value != null)
            {
                sValue = value.ToString();
                return true;
            }
            return false;
        }

        public bool GetBoolValue(string sKeyName, ref bool bValue)
        {
            // done temporarily to avoid hitting optimized registry
            // that doesn't support blocking access for this reg key.
            if (sKeyName == "UseSQLITEDB")
            {
                bValue = true;
                return bValue;
            }
            object value = GetVersionKey(sKeyName, true);
            if (value != null)
            {
                // Only the text "0" means false; "1", "yes", an empty string or a DWORD 2 all give
                // true.
                bValue = (value.ToString() == "0") ? false : true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false and leaves nValue unchanged when the setting is missing. If the stored
        /// text does not parse, TryParse sets nValue to 0 and false is returned. For example "12"
        /// gives 12 and true, while "1.5" gives 0 and false.
        /// </summary>
        public bool GetIntValue(string sKeyName, ref int nValue)
        {
            object value = GetVersionKey(sKeyName, true);
            if (value != null)
            {
                try
                {
                    return int.TryParse(value.ToString(), out nValue);
                }
                catch (System.Exception)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Parses with the current culture, as SetValue(double) formats with it. A value written
        /// under one culture may not parse under another.
        /// </summary>
        public bool GetDoubleValue(string sKeyName, ref double nValue)
        {
            object value = GetVersionKey(sKeyName, true);
            if (value != null)
            {
                try
                {
                    return double.TryParse(value.ToString(), out nValue);
                }
                catch (System.Exception)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Writes only to the current user's key, creating it when absent, and always stores text.
        /// Because GetVersionKey checks the current user first, a value set here overrides
        /// machine-wide and older-version values on later reads.
        /// </summary>
        public void SetValue(string sKeyName, string sValue)
        {
            // done temporarily to avoid hitting optimized registry
            // that doesn't support blocking access for this reg key.
            if (sKeyName == "UseSQLITEDB")
            {
                return;
            }

            string keyName = "software\\" + _appname + "\\" + _version + "\\" + _subkey;

            RegistryKey rk = Registry.CurrentUser.OpenSubKey(keyName, true);

            //Key doesn't exist, create it
            if (rk == null)
            {
                rk = Registry.CurrentUser.CreateSubKey(keyName);
            }

            rk.SetValue(sKeyName, sValue);
        }

        public void SetValue(string sKeyName, int nValue)
        {
            this.SetValue(sKeyName, nValue.ToString());
        }

        public void SetValue(string sKeyName, double nValue)
        {
            this.SetValue(sKeyName, nValue.ToString());
        }

        /// <summary>
        /// Stores "1" or "0", which GetBoolValue reads back as true or false.
        /// </summary>
        public void SetValue(string sKeyName, bool bValue)
        {
            this.SetValue(sKeyName, bValue ? "1" : "0");
        }

        /// <summary>
        /// Opens the current key writable and returns null when it does not exist; the caller is
        /// responsible for closing the returned key.
        /// </summary>
        public RegistryKey GetKey()
        {
            string keyName = "software\\" + _appname + "\\" + _version + "\\" + _subkey;
            return Registry.CurrentUser.OpenSubKey(keyName, true);
        }

        /// <summary>
        /// Write-only; a new value redirects every later get and set to that subkey.
        /// </summary>
        public string SubKey
        {
            set { _subkey = value; }
        }
    }
}
