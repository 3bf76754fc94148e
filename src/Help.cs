using System.Windows.Forms;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Opens topics of one compiled help (.chm) file through the framework's help viewer.
    /// </summary>
    public class Help
    {
        private string _chm_filename;

        public Help(string sChmFilename)
        {
            _chm_filename = sChmFilename;
        }

        /// <summary>
        /// Opens the help file at the named topic page, e.g. HIDD_TOOLBOX_HOME_PAGE.htm.
        /// </summary>
        public void ShowChmTopic(string sTopic)
        {
            System.Windows.Forms.Help.ShowHelp(null, _chm_filename, HelpNavigator.Topic, sTopic);
        }

        /// <summary>
        /// Opens the help file at a topic given by its url inside the file.
        /// </summary>
        public void ShowTopic(string sUrl)
        {
            ShowChmTopic(sUrl);
        }
    }
}
