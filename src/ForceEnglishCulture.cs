/*
 * Switches the calling thread's culture to en-US until Dispose restores the saved culture; Dispose
 * must run on that same thread, as in a using block.
 */
using System;
using System.Threading;
using System.Globalization;

namespace ToolboxConfiguration
{
    public class ForceEnglishCulture : IDisposable
    {
        private CultureInfo _saved_culture;

        public ForceEnglishCulture() 
        {
            _saved_culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = _saved_culture;
        }
    }
}
