// Stand-in for DevExpress.XtraEditors.XtraMessageBox, which no registry here serves: a web server
// shows no dialog, so the message is written to the trace log and OK is answered.
using System.Diagnostics;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public static class XtraMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Trace.TraceError("{0}: {1}", caption, text);
            return DialogResult.OK;
        }
    }
}
