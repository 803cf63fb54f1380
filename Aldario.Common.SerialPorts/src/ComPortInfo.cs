// Missing vendor code (Aldario.Common.SerialPorts), written for part 086: the serial ports of the computer.
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;

namespace Aldario.Common.SerialPorts
{
    /// <summary>The serial ports of the computer.</summary>
    public class ComPortInfo
    {
        /// <summary>The names of the serial ports that exist now (e.g. "COM3"), sorted.</summary>
        public List<string> GetAvailableComPorts()
        {
            return SerialPort.GetPortNames().Distinct().OrderBy(n => n).ToList();
        }
    }
}
