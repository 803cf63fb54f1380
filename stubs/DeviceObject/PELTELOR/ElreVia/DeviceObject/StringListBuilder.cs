// Stand-in half of the host's device object plug-in (type StringListBuilder): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Code text collected piece by piece, each piece kept as one string.</summary>
    internal class StringListBuilder
    {
        readonly List<string> _stringList = new List<string>();

        public List<string> StringList
        {
            get { return _stringList; }
        }

        public void Append(string st)
        {
            _stringList.Add(st);
        }

        public override string ToString()
        {
            return string.Concat(_stringList);
        }
    }
}
