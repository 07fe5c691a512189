using System;
using System.Windows.Input;
using System.Windows.Threading;

namespace NetUtility.Windows
{
    /// <summary>
    /// Shows the wait cursor for the lifetime of the object; wrap it in a using block so the cursor
    /// is restored when the block ends.
    /// </summary>
    public class WaitCursor : IDisposable
    {
        private Cursor previousCursor;
        private Dispatcher dispatcher;

        public WaitCursor()
        {
            this.dispatcher = Dispatcher.CurrentDispatcher;
            // The earlier override is kept so that nested instances restore in order.
            this.previousCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
        }

        /// <summary>
        /// If Dispose is never called, the cursor is restored only when the object is finalized,
        /// on the thread that created it, since the finalizer thread has no input state.
        /// </summary>
        ~WaitCursor()
        {
            dispatcher.BeginInvoke((Action)(() => { Mouse.OverrideCursor = previousCursor; }));
        }
        #region IDisposable Members     
        public void Dispose() // Use this method to immediately restore the previous cursor.
        {
            Mouse.OverrideCursor = previousCursor;
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
