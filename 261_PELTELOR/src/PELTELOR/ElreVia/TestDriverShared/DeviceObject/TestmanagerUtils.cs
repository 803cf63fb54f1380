using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace PELTELOR.ElreVia.TestDriverShared.DeviceObject
{
    internal class TestmanagerUtils
    {

        /// <summary>
        /// Removes spaces at the begining and end of a string.
        /// </summary>
        /// <param name="s">string to be trimmed</param>
        /// <returns>result</returns>
        internal static string trimWhitespaces(string s)
        {
            // \A and \Z anchor to the start and end of the whole string, so whitespace inside the
            // text is kept.
            return Regex.Replace(s, @"(\A\s{1,})|(\s{1,}\Z)","");
        }

        internal static string escapeForReport(string s)
        {
            // An XML text node escapes markup characters such as < and & when read back through
            // InnerXml, so the text can go into an XML report.
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            XmlDocumentFragment xfrag = doc.CreateDocumentFragment();
            xfrag.AppendChild(doc.CreateTextNode(s));

            // return escaped text
            return xfrag.InnerXml;
        }

        internal static Form CreateWaitDialog(int nTimeoutMs)
        {
            return new WaitDialog(nTimeoutMs);
        }

        // dialog that shows itself for the given timeout and closes itself when this time is up.
        // every wait thing that takes longer than 1 second needs a dialog in tests that run on auto
        private class WaitDialog : Form
        {
            Timer _timer;
            public WaitDialog(int nTimeoutMs)
            {
                FormBorderStyle = FormBorderStyle.None;
                ShowInTaskbar = false;
                Size = new Size(0, 0);
                StartPosition = FormStartPosition.Manual;
                // With a timeout of zero or less no timer is created and the dialog never closes
                // itself.
                if (nTimeoutMs > 0)
                {
                    _timer = new Timer();
                    _timer.Interval = nTimeoutMs;
                    _timer.Tick += (sender,e) => 
                    {
                        // Setting DialogResult closes a modal dialog; the timer is stopped so Tick
                        // never fires twice.
                        DialogResult = DialogResult.OK;
                        _timer.Stop();
                    };
                }
            }

            /// <summary>
            /// The timer starts only once the dialog is shown, so the timeout is measured from when
            /// it appears, not from construction.
            /// </summary>
            protected override void OnShown(EventArgs e)
            {
                base.OnShown(e);
                if(_timer != null)
                {
                  _timer.Start();
                }
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing && (_timer != null))
                {
                    _timer.Dispose();
                }
                base.Dispose(disposing);
            }
        }
    }
}
