// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;
using Fdt;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility;

namespace OEMFDTContainer.Runtime.DbAdapterConverter
{
    /// <summary>Converts a project of the older database layout into a project record of the current one.</summary>
    public interface IDbAdapterConverter
    {
        /// <summary>The environment whose database receives the converted project.</summary>
        void Initialize(IEnvironment environment, ILogEventListener logListener);

        IProjectRecord2 Convert(IProjectRecord oldRecord, string projectName, ProgressCallback progressCallback, AsyncCallback asyncCallback, object asyncState);
    }
}
