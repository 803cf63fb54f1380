// Stand-in of the host (IDE core) type IFBFactory: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>The function blocks of the library: their descriptions, default configurations, and filters running them.</summary>
    public interface IFBFactory
    {
        IEnumerable<IFBMetaData> GetRegisteredFBs();

        /// <summary>The block of the name, or null.</summary>
        IFBMetaData GetMetaData(string name);

        /// <summary>A configuration of the block with its default values.</summary>
        IFBConfigData GetDefVals(IFBMetaData block);

        IFBConfigData GetDefVals(string blockName);

        /// <summary>The filter that runs the configured block (null if the block is no filter).</summary>
        IFBFilter Create(int queueCapacity, IFBConfigData config);


        /// <summary>The text of an error number of the library (e.g. a decoder error).</summary>
        string GetErrorText(int errorNumber);
    }
}
