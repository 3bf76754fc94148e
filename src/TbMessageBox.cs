/*
 * Shows the modal WindowMessageBox. Message text is either passed in directly or looked up by
 * ResourceStrings key through the running tbConfigureApp. Some overloads also set a title or help
 * topic, and several return the button the user chose. Most ShowByKey overloads resolve the key
 * and then hand off to the matching Show overload. Every call blocks until the dialog closes.
 */
using System.Windows;
using sldtoolboxdata;

namespace ToolboxConfiguration
{
    public static class TbMessageBox
    {
        //should now always use "ShowByKey(ResoureStrings eStringMessage)
        public static void Show(string sMessage)
        {
            WindowMessageBox msgdlg = new WindowMessageBox(MessageBoxButton.OK, sMessage);
            msgdlg.ShowDialog();
        }

        //in most cases should use "ShowByKey (ResoureStrings eStringMessage, ResourceStrings eStringTitle)
        //but for some custome messages 
        public static void Show(string sMessage, ResourceStrings eStringTitle)
        {
            // The as-cast yields null when the running application is not a tbConfigureApp, and
            // the GetResourceString call below would then throw NullReferenceException.
            tbConfigureApp app = Application.Current as tbConfigureApp;
            WindowMessageBox msgdlg = new WindowMessageBox(MessageBoxButton.OK, sMessage);
            msgdlg.Title = app.GetResourceString(eStringTitle);
            msgdlg.ShowDialog();
        }

        //without eStringMessage, it will use message from past in message box
        public static MessageBoxResult Show(string sMessage, MessageBoxButton options)
        {
            WindowMessageBox msgdlg = new WindowMessageBox(options, sMessage);
            msgdlg.ShowDialog();
            // Result is read only after ShowDialog returns, so it reflects the button the user
            // pressed.
            return msgdlg.Result;
        }

        public static void ShowByKey(ResourceStrings eStringMessage)
        {
            tbConfigureApp app = Application.Current as tbConfigureApp;
            Show(app.GetResourceString(eStringMessage));
        }

        public static MessageBoxResult ShowByKey(ResourceStrings eStringMessage, MessageBoxButton options)
        {
            tbConfigureApp app = Application.Current as tbConfigureApp;
            return Show(app.GetResourceString(eStringMessage), options);
        }

        public static MessageBoxResult ShowByKey(ResourceStrings eStringMessage, MessageBoxButton options, string sHelpTopicID)
        {
            tbConfigureApp app = Application.Current as tbConfigureApp;
            WindowMessageBox msgdlg = new WindowMessageBox(options, app.GetResourceString(eStringMessage));
            // The help topic is assigned before ShowDialog so that it is in place while the dialog
            // is open.
            msgdlg.HelpTopicID = sHelpTopicID;
            msgdlg.ShowDialog();
            return msgdlg.Result;
        }

        /// <summary>
        /// The title argument here is literal text rather than a ResourceStrings key. It is passed
        /// to the constructor and also assigned to Title.
        /// </summary>
        public static MessageBoxResult ShowExpressionWarning(ResourceStrings eStringMessage, MessageBoxButton options, string eStringTitle)
        {
            tbConfigureApp app = Application.Current as tbConfigureApp;
            WindowMessageBox msgdlg = new WindowMessageBox(options, app.GetResourceString(eStringMessage), eStringTitle);

            msgdlg.Title = eStringTitle;
            msgdlg.ShowDialog();
            return msgdlg.Result;
        }

        public static void ShowByKey(ResourceStrings eStringMessage, ResourceStrings eStringTitle)
        {
            tbConfigureApp app = Application.Current as tbConfigureApp;
            Show(app.GetResourceString(eStringMessage), eStringTitle);
        }
    }
}
