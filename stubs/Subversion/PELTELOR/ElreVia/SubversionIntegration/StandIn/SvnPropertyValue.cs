// Stand-in of the host's Subversion integration plug-in (type SvnPropertyValue): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    public class SvnPropertyValue : ISvnPropertyValue
    {
        public SvnPropertyValue(byte[] value)
        {
            RawValue = value;
        }

        public byte[] RawValue { get; }

        public string StringValue => RawValue == null ? null : System.Text.Encoding.UTF8.GetString(RawValue);
    }
}
