/*
 * Holds one serial frame format parsed from a Type attribute made of data bits, a parity letter
 * and stop bits, such as "8,N,1". Formats compare by those three values, so lists of them can be
 * searched with Contains.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DDF.Parser
{
    public class ProtocolFormat : IEquatable<ProtocolFormat>
    {
        private int databits;
        public int DataBits
        {
            get { return databits; }
        }
        private System.IO.Ports.Parity parity;
        public System.IO.Ports.Parity Parity
        {
            get { return parity; }
        }
        private System.IO.Ports.StopBits stopbits;
        public System.IO.Ports.StopBits StopBits
        {
            get { return stopbits; }
        }

        public ProtocolFormat(System.Xml.Linq.XElement formatNode)
        {
            var splitString = formatNode?.Attribute("Type")?.Value.Split(',');
            if (splitString == null || !splitString.Any())
            {
                // A missing node or Type attribute marks the data bits with Int32.MinValue, which
                // matches no real bit count.
                this.databits = Int32.MinValue;
                this.parity = System.IO.Ports.Parity.None;
                this.stopbits = System.IO.Ports.StopBits.None;
                return;
            }
            if (!Int32.TryParse(splitString[0], out this.databits))
                this.databits = Int32.MinValue;

            // Only N, O, E, M and S are recognised, and any other letter leaves parity at its
            // default, Parity.None.
            switch (splitString[1])
            {
                case "N":
                    this.parity = System.IO.Ports.Parity.None;
                    break;
                case "O":
                    this.parity = System.IO.Ports.Parity.Odd;
                    break;
                case "E":
                    this.parity = System.IO.Ports.Parity.Even;
                    break;
                case "M":
                    this.parity = System.IO.Ports.Parity.Mark;
                    break;
                case "S":
                    this.parity = System.IO.Ports.Parity.Space;
                    break;
            }

            // Stop bits parse by name or by number and ignore case, so "1" gives StopBits.One and
            // "2" gives StopBits.Two. "8,N,1" thus yields 8 data bits, no parity and one stop bit.
            this.stopbits = (System.IO.Ports.StopBits)Enum.Parse(typeof(System.IO.Ports.StopBits), splitString[2], true);
        }

        /// <summary>
        /// All three fields must match. Object.Equals and GetHashCode are not overridden, so this
        /// comparison applies only to callers that use IEquatable, such as List.Contains.
        /// </summary>
        public bool Equals(ProtocolFormat that)
        {
            if (this.DataBits.Equals(that.DataBits) == false)
                return false;

            if (this.Parity.Equals(that.Parity) == false)
                return false;

            if (this.StopBits.Equals(that.StopBits) == false)
                return false;

            return true;
        }

    }
}
