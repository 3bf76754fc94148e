/*
 * Discovers add-ins registered as GUID-named subkeys under a fixed HKLM registry path, then brings
 * up the browser DLL clients, an application proxy wrapping the caller's callback, and the
 * add-ins, in that order. Initialize drives the sequence: FindAddInRegistrations fills m_addins,
 * ConnectSwBrowserDllClients fetches the PDM driver and application holder, ConnectAppProxy
 * attaches the proxy to the holder, and LoadAddins loads each add-in and connects it to that
 * proxy. Shutdown releases the same pieces in reverse order. Only the first valid registration is
 * kept, and add-ins can reach the PDM driver through PdmDriver while it is connected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using Microsoft.Win32;

using sldtoolboxconfigureaddin;

namespace ToolboxConfiguration
{
	/// <summary>
	/// Summary description for AddInManager.
	/// </summary>
	public class tbcAddinManager 
	{
        /// <summary>
        /// Builds the registry path that FindAddInRegistrations reads; the fixed suffix appended
        /// here decides which set of registrations is seen.
        /// </summary>
        public tbcAddinManager()
        {
            m_addins = new List<tbcAddin>();
            m_strAddinRegistrationKeyName =  "SOFTWARE\\SolidWorks\\Applications\\SolidWorks Toolbox Browser\\Addins\\";
            m_strAddinRegistrationKeyName += "2026";
        }

        ~tbcAddinManager()
        {
        }

        #region initialize add-ins

        /// <summary>
        /// Iinitialize
        /// </summary>
        /// <param name="appcallback"></param>
        public bool Initialize(IToolboxConfigureAppCallback appcallback)
        {
            // look for tbcAddins
            FindAddInRegistrations();

            // With no registrations nothing is connected and the method returns true.
            if (m_addins.Count > 0)
            {
                bool success = true;
                // connect appproxy/callback to tbbrowserdll
                if (ConnectSwBrowserDllClients())
                {
                    // success stays true when the proxy did not attach or LoadAddins connected no
                    // add-in, and either way everything is shut down and false returned; e.g. one
                    // registration whose Connect fails makes LoadAddins false, so success is true
                    // and Shutdown runs.
                    if (ConnectAppProxy(appcallback)) // -> load add-ins
                    {
                        success = !LoadAddins();
                    }

                    if (success)
                    {
                        Shutdown();
                        return false;
                    }
                }
            }

            // Also reached when a browser DLL client could not be obtained, in which case nothing
            // is shut down here.
            return true;
        }

        /// <summary>
        /// Shutdown
        /// </summary>
        public bool Shutdown()
        {
            // disconnect/unload addins first
            UnloadAddins();
            // The proxy is detached before the DLL clients are disposed because it was attached to
            // the application holder; both steps null their fields, so a second Shutdown finds
            // nothing left to release.
            DisconnectAppProxy();
            DisconnectSwBrowserDllClients();
            return true;
        }

        #endregion

        #region services for addins

        /// <summary>
        /// Null until ConnectSwBrowserDllClients has run and again after Shutdown.
        /// </summary>
        public tbcSwBrowserDllPdmDriver PdmDriver
        {
            get { return m_swbrowserpdmdriver; }
        }

        #endregion

        #region private

        // load/unload
        protected bool LoadAddins()
        {
            // find and load the SwTbcAddinUtility
            //
            #region SldToolbox5.0a


            // should only be one ??? but let it try to load what it finds as long as there is at least one
            // we do not know what to expect from someone elses addin!
            int iNumItemsLoaded = 0;
            // An add-in counts only if both Load and Connect succeed; one whose Connect fails is
            // unloaded at once while the rest still get their turn, and the result is true when at
            // least one ended up connected.
            foreach (tbcAddin addin in m_addins)
            {

                if (addin.Load())
                {
                    if (!addin.Connect(m_appproxy))
                    {
                        addin.Unload();	// assymetrically unload if anything fails
                    }
                    else
                    {
                        iNumItemsLoaded++;
                    }
                }
            }

            return (iNumItemsLoaded > 0);
            #endregion
        }

        protected bool UnloadAddins()
        {
            // Disconnect and Unload are called on every registered add-in, including ones whose
            // Load or Connect failed earlier.
            foreach (tbcAddin addin in m_addins)
            {
                addin.Disconnect();
                addin.Unload();
            }
            return true;
        }

        // helpers
        protected void FindAddInRegistrations()
        {
            RegistryKey regKey = Registry.LocalMachine;

            string subKey = m_strAddinRegistrationKeyName;


            // A missing key, or one without subkeys, leaves m_addins empty.
            RegistryKey addinkey = regKey.OpenSubKey(subKey);
            if ((addinkey != null) && (addinkey.SubKeyCount > 0))
            {
                string[] interestedKeys = addinkey.GetSubKeyNames();
                if ((interestedKeys != null) && (interestedKeys.Length > 0))
                {
                    foreach (string key in interestedKeys)
                    {

                        Guid? addinguid = null;

                        try
                        {
                            // Subkeys whose names do not parse as a GUID are skipped; the parse
                            // exception is swallowed.
                            addinguid = new Guid(key);
                        }
                        catch (Exception)
                        {
                            addinguid = null;
                        }
                        if (addinguid.HasValue && (addinguid.HasValue == true))
                        {
                            bool enabled = true;
                            String title = "";
                            String description = "";

                            RegistryKey addinsubkey = addinkey.OpenSubKey(key);

                            // find addin info
                            if (addinsubkey != null)
                            {
                                string[] addinValues = addinsubkey.GetValueNames();

                                if ((addinValues != null) && (addinValues.Length > 0))
                                {
                                    foreach (String sValue in addinValues)
                                    {
                                        // Value names are matched case-insensitively.
                                        switch (sValue.ToLower())
                                        {
                                            case "description":
                                                description = (string)addinsubkey.GetValue(sValue, "");
                                                break;

                                            case "title":
                                                // The subkey name is only a fallback inside
                                                // GetValue; if the subkey has no title value at all,
                                                // title stays empty.
                                                title = (string)addinsubkey.GetValue(sValue, key);
                                                break;

                                            case "":
                                                // The unnamed default value holds the enabled flag,
                                                // and zero disables the add-in; the cast requires it
                                                // to be stored as a 32-bit integer value.
                                                enabled = ((int)addinsubkey.GetValue(sValue, 1) != 0);
                                                break;

                                            default:
                                                break;
                                        }
                                    }
                                }
                            }

                            // Cookies are handed out from 1 upward, one per accepted registration
                            // in the order the subkeys are listed.
                            tbcAddin addin = new tbcAddin(m_nextcookie++, addinguid.Value, title, description, enabled);

                            if (null != addin)
                            {
                                m_addins.Add(addin);
                            }

                            // don't keep going if we have found the allowed number
                            if (m_addins.Count == m_iNumAllowedAddins)
                            {
                                // With m_iNumAllowedAddins at 1 the loop ends after the first
                                // GUID-named subkey, so later registrations are never read.
                                break;
                            }

                        }
                    }
                }
            }
        }

        protected bool ConnectSwBrowserDllClients()
        {
            // pdm driver
            bool bSuccess = true;

            // Both instances are requested even if the first is null; &= makes the result false if
            // either is missing, and whatever was obtained stays in its field for
            // DisconnectSwBrowserDllClients to release.
            m_swbrowserpdmdriver = tbcSwBrowserDllPdmDriver.GetInstance();
            bSuccess &= (m_swbrowserpdmdriver != null);

            m_swbrowserappholder = tbcSwBrowserDllApplicationHolder.GetInstance();
            bSuccess &= (m_swbrowserappholder != null);

            return bSuccess;
        }

        protected bool DisconnectSwBrowserDllClients()
        {
            if (m_swbrowserappholder != null)
            {
                m_swbrowserappholder.Dispose();
                m_swbrowserappholder = null;
            }
            if (m_swbrowserpdmdriver != null)
            {
                m_swbrowserpdmdriver.Dispose();
                m_swbrowserpdmdriver = null;
            }
            return true;
        }

        protected bool ConnectAppProxy(IToolboxConfigureAppCallback appcallback)
        {
            m_appproxy = new tbcToolboxConfiguratorAppProxy();
            // The proxy is attached to the application holder, so ConnectSwBrowserDllClients must
            // run first; this method always reports success.
            m_appproxy.Attach(appcallback, m_swbrowserappholder);

            return true;
        }

        protected bool DisconnectAppProxy()
        {
            if (m_appproxy != null)
            {
                m_appproxy.Detach();
                m_appproxy = null;
            }
            return true;
        }

        // members
        private List<tbcAddin> m_addins;

        private tbcSwBrowserDllPdmDriver m_swbrowserpdmdriver;
        private tbcSwBrowserDllApplicationHolder m_swbrowserappholder;
        private tbcToolboxConfiguratorAppProxy m_appproxy;

        private string m_strAddinRegistrationKeyName;

        private int m_nextcookie = 1;

        // only 1 addin is allowed to be loaded
        private int m_iNumAllowedAddins = 1;

        #endregion private
	}

}
