// Stands in for Nova.Windows.Forms.CustomMessageBox, the outside library's top-most message box:
// a plain MessageBox over its owner.
using System;
using System.Windows.Forms;

namespace Nova.Windows.Forms
{
    public static class CustomMessageBox
    {
        /// <summary>
        /// Set only by a caller that must not block (a test): each message goes to it instead of a
        /// window, and the answer is OK.
        /// </summary>
        public static Action<string, string> Recorder;

        public static DialogResult ShowTopMostCustomMessageBox(IWin32Window owner, string text, string caption, MessageBoxButtons buttons)
        {
            if (Recorder != null)
            {
                Recorder(text, caption);
                return DialogResult.OK;
            }
            return MessageBox.Show(owner, text, caption, buttons);
        }
    }
}
