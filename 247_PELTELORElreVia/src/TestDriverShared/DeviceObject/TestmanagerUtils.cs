using System;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestDriverShared.DeviceObject
{
    /// <summary>
    /// Utility functions for testmanager commands.
    /// </summary>
    internal class TestmanagerUtils
    {
        /// <summary>
        /// Removes any whitespaces at the beginning and the end of a string.
        /// </summary>
        /// <param name="s">string to be trimmed from any whitespace.</param>
        internal static string trimWhitespaces(string s)
        {
            // Only leading and trailing whitespace is removed; inner whitespace stays. A null
            // argument makes Regex.Replace throw ArgumentNullException.
            return Regex.Replace(s, @"(\A\s{1,})|(\s{1,}\Z)", "");
        }

        /// <summary>
        /// Escapes XML markup characters by letting a text node serialize itself, so "a&lt;b" comes
        /// back as "a&amp;lt;b" and can be embedded in an HTML or XML report.
        /// </summary>
        internal static string escapeForReport(string s)
        {
            XmlDocument doc = new XmlDocument();
            XmlDocumentFragment frag = doc.CreateDocumentFragment();
            frag.AppendChild(doc.CreateTextNode(s));
            return frag.InnerXml;
        }

        /// <summary>
        /// Creates a dialog to wait for a certain timeout.
        /// </summary>
        /// <param name="nTimeoutMs">timeout in milliseconds; no timeout, if parameter is less or equal 0; don't use in those cases!</param>
        /// <remarks>Dispose after use!</remarks>
        internal static Form CreateWaitDialog(int nTimeoutMs)
        {
            return new WaitDialog(nTimeoutMs);
        }

        /// <summary>
        /// A zero-sized, borderless form that is never shown in the taskbar. It exists only so
        /// ShowDialog can block the caller while the message loop keeps running, until the timer or
        /// another party sets DialogResult.
        /// </summary>
        private class WaitDialog : Form
        {
            private System.Windows.Forms.Timer _timer;

            public WaitDialog(int nTimeoutMs)
            {
                this.FormBorderStyle = FormBorderStyle.None;
                this.ShowInTaskbar = false;
                this.Size = new Size(0, 0);
                this.StartPosition = FormStartPosition.Manual;

                // With no timer, nothing inside this class closes the dialog. Someone else must
                // set DialogResult, or ShowDialog never returns.
                if (nTimeoutMs > 0)
                {
                    _timer = new System.Windows.Forms.Timer();
                    _timer.Interval = nTimeoutMs;
                    _timer.Tick += delegate(object sender, EventArgs e)
                                       {
                                           // Setting DialogResult on a modal form closes it. The
                                           // timer is stopped as well, so it cannot tick again.
                                           DialogResult = DialogResult.OK;
                                           _timer.Stop();
                                       };
                }
            }

            /// <summary>
            /// The timer starts only once the form is shown, so the timeout counts from the start
            /// of ShowDialog and not from construction.
            /// </summary>
            protected override void OnShown(EventArgs e)
            {
                base.OnShown(e);

                if (this._timer != null)
                {
                    this._timer.Start();
                }
            }

            /// <summary>
            /// The timer is disposed together with the form, which is why callers must dispose the
            /// dialog, as ExecutePLCCommand does with using.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing && this._timer != null)
                {
                    ((IDisposable)this._timer).Dispose();
                }

                base.Dispose(disposing);
            }
        }
    }
}
