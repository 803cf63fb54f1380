// Stand-in half of the host's CFC editor plug-in (type IHost): compiled into part 008 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using System;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>What the CFC editor edits: the CFC implementation of a POU, with its changes.</summary>
    internal interface IHost
    {
        int ProjectHandle { get; }

        Guid ObjectGuid { get; }

        ICFCImplementationObject ImplementationObject { get; }

        /// <summary>The changes until EndCompoundAction are undone as one.</summary>
        void BeginCompoundAction();

        void EndCompoundAction();
    }
}
