/*
 * Collects each line a process writes to redirected standard output. A null Data marks the end of
 * the stream and is skipped. Output returns all text gathered so far.
 */
using System.Text;
using System.Diagnostics;

namespace PELTELOR.ElreVia.TMBase
{
    /// <summary>
    /// Event-Receiver for the ExecuteExternalCommand
    /// </summary>
    internal class OutputReceiver
    {

        internal void DataReceivedEvent(object sender, DataReceivedEventArgs args)
        {
            if (args.Data != null)
            {
                _output.AppendLine(args.Data);
            }
        }

        internal string Output
        {
            get
            {
                return _output.ToString();
            }
        }

        StringBuilder _output = new StringBuilder();
    }
}
