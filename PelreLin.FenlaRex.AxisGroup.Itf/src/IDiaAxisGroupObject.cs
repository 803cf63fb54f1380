// Written for this build: the axis group plug-in's own interface (not shipped), with the members its callers use.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.AxisGroup.Itf
{
    /// <summary>An axis group object: its kinematic (with its parameters), its bus task and the instance it generates.</summary>
    public interface IDiaAxisGroupObject : IObject, IStructuredLanguageModelProvider
    {
        uint Id { get; }
        IDiaKinematic Kinematic { get; }
        IDiaAxisGroupTask Task { get; }
        string FBInstanceName { get; }
        IMetaObject MetaObject { get; }
        IDiaKinematic CreateKinematic(string stFBName);
        IDiaAxisGroupTask CreateBusTask(string stBusTaskName, Guid busTaskGuid);
    }
}
