// STAND-IN for the add-in host interface of the CAD host program's toolbox browser (namespace
// sldtoolboxconfigureaddin): only the members tbcAddinManager calls. An add-in is a COM class
// named by its registered GUID; one whose class cannot be created does not load. The browser's
// driver and application holder are single instances kept until disposed.
using System;
using System.Runtime.InteropServices;

namespace sldtoolboxconfigureaddin
{
    /// <summary>
    /// What the configuration program hands to its add-ins.
    /// </summary>
    public interface IToolboxConfigureAppCallback
    {
    }

    public class tbcAddin
    {
        private Guid iClassId;
        private bool iEnabled;
        private object iAddinObject;

        /// <summary>
        /// The cookie, title and description only label the add-in for its host.
        /// </summary>
        public tbcAddin(int nCookie, Guid classId, string sTitle, string sDescription, bool bEnabled)
        {
            iClassId = classId;
            iEnabled = bEnabled;
        }

        /// <summary>
        /// Creates the add-in's class; a disabled add-in, or one whose class cannot be created,
        /// does not load.
        /// </summary>
        public bool Load()
        {
            if (!iEnabled)
            {
                return false;
            }
            if (iAddinObject == null)
            {
                // A class the machine has not registered cannot be created.
                if (Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("CLSID\\" + iClassId.ToString("B")) == null)
                {
                    return false;
                }
                try
                {
                    Type addinType = Type.GetTypeFromCLSID(iClassId, false);
                    if (addinType != null)
                    {
                        iAddinObject = Activator.CreateInstance(addinType);
                    }
                }
                catch (Exception)
                {
                    iAddinObject = null;
                }
            }
            return iAddinObject != null;
        }

        /// <summary>
        /// Only a loaded add-in can be joined to the program's proxy.
        /// </summary>
        public bool Connect(tbcToolboxConfiguratorAppProxy appProxy)
        {
            return iAddinObject != null && appProxy != null;
        }

        public void Disconnect()
        {
        }

        public void Unload()
        {
            if (iAddinObject != null && Marshal.IsComObject(iAddinObject))
            {
                Marshal.ReleaseComObject(iAddinObject);
            }
            iAddinObject = null;
        }
    }

    /// <summary>
    /// One instance of T, kept until disposed.
    /// </summary>
    public class tbcSwBrowserDllSingleton<T> : IDisposable where T : tbcSwBrowserDllSingleton<T>, new()
    {
        private static T sInstance;

        public static T GetInstance()
        {
            if (sInstance == null)
            {
                sInstance = new T();
            }
            return sInstance;
        }

        public void Dispose()
        {
            if (sInstance == this)
            {
                sInstance = null;
            }
        }
    }

    public class tbcSwBrowserDllPdmDriver : tbcSwBrowserDllSingleton<tbcSwBrowserDllPdmDriver>
    {
    }

    public class tbcSwBrowserDllApplicationHolder : tbcSwBrowserDllSingleton<tbcSwBrowserDllApplicationHolder>
    {
    }

    /// <summary>
    /// Joins the configuration program (its callback) to the browser's application holder for
    /// the add-ins.
    /// </summary>
    public class tbcToolboxConfiguratorAppProxy
    {
        private IToolboxConfigureAppCallback iAppCallback;
        private tbcSwBrowserDllApplicationHolder iApplicationHolder;

        public void Attach(IToolboxConfigureAppCallback appCallback, tbcSwBrowserDllApplicationHolder applicationHolder)
        {
            iAppCallback = appCallback;
            iApplicationHolder = applicationHolder;
        }

        public void Detach()
        {
            iAppCallback = null;
            iApplicationHolder = null;
        }
    }
}
