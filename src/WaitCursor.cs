/*
 * Shows the Windows Forms wait cursor from construction until Dispose, which restores the previous
 * cursor.
 */
using System;
using System.Windows.Forms;

namespace ToolboxConfiguration
{
    public class WaitCursor : IDisposable
    {
        private Cursor m_oldCursor;

        public WaitCursor()
        {
            m_oldCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            Cursor.Current = m_oldCursor;
        }

    }
}
