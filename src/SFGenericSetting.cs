namespace sldtoolboxdata
{
    /// <summary>
    /// The smart fastener chosen for one standard ("Unknown" for the generic one), kept as a
    /// "~"-separated path whose last segment is the fastener's part number ID, e.g.
    /// "AI_CATEGORIES~AI_TYPE_BS~AI_BS_SHS~SHCSCREW_AI_BS_PN".
    /// </summary>
    public class SFGenericSetting
    {
        private string _standard;
        private string[] _path;

        public SFGenericSetting(string sStandard, string sDelimitedString)
        {
            _standard = sStandard;
            _path = sDelimitedString.Split('~');
        }

        /// <summary>
        /// The setting that makes the file the smart fastener of its own standard.
        /// </summary>
        public SFGenericSetting(ToolboxFile fastener)
            : this(fastener.GetProperty(ToolboxProperties.Standard), fastener.PartNumberID)
        {
        }

        public string Standard
        {
            get { return _standard; }
            set { _standard = value; }
        }

        public string PartNumberID
        {
            get { return _path[_path.Length - 1]; }
            set { _path[_path.Length - 1] = value; }
        }

        public string DelimitedString
        {
            get { return string.Join("~", _path); }
        }
    }
}
