// Stand-in of the host (IDE core) type IFBConfigPersistor: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>Writes configurations of blocks into a text and reads them back (throws FBUnsupportedFormatVersion for a text of another format).</summary>
    public interface IFBConfigPersistor
    {
        IEnumerable<IFBConfigData> ParseList(string text, IFBFactory factory);

        string SerializeList(IEnumerable<IFBConfigData> configs);
    }
}
