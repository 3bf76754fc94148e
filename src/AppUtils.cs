/*
 * Gives other code the full path of the running executable, taken from Windows Forms.
 */
using System;
using System.Windows.Forms;

namespace ToolboxConfiguration
{
    class AppUtils
    {

        public static String GetExecutablePath()
        {
            return Application.ExecutablePath;
        }


    }
}
