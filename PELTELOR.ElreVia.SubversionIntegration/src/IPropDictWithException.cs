// Written for this build: a type of the Subversion integration plug-in (part 126) that its interfaces name but that was not shipped.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>Properties read from the repository, with the error that stopped the reading (or null).</summary>
    public interface IPropDictWithException : IDictionary<string, ISvnPropertyValue>
    {
        Exception Exception { get; }
    }
}
