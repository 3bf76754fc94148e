using System;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Creates the vault helper for a path.
    /// </summary>
    public static class PDMWEInit
    {
        /// <summary>
        /// The helper for the vault that holds the database file's folder; an empty path stands
        /// for the toolbox parts folder. Its IsValid is false where no vault holds the folder.
        /// </summary>
        public static PDMWEUtils InitToPDMWE(string sPath)
        {
            return new PDMWEUtils(sPath);
        }
    }
}
