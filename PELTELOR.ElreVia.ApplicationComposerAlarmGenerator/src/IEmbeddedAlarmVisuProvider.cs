// Written for this build: part of 001's own code that was not shipped (the providers of the embedded alarm visualizations of a run).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    /// <summary>Checks and gives the embedded alarm visualizations of the module instances below the toplevel instances.</summary>
    public interface IEmbeddedAlarmVisuProvider
    {
        bool CheckEmbeddedAlarmVisus(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel);

        IEnumerable<IEmbeddedAlarmVisu> GetEmbeddedAlarmVisus(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel);
    }
}
