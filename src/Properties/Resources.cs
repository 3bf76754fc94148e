using System.Resources;

namespace ToolboxConfiguration.Properties
{
    /// <summary>
    /// The program's string table, Resources.resx, read by key name.
    /// </summary>
    internal static class Resources
    {
        internal static readonly ResourceManager ResourceManager =
            new ResourceManager("ToolboxConfiguration.Properties.Resources", typeof(Resources).Assembly);
    }
}
