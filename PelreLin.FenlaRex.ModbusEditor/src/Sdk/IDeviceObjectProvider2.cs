// Missing code of part 058 (its copy of the configurable-component SDK), written for this build from its callers: a
// device object provider that names its object and hands back what it holds open when disposed. Compiled into 058.
using System;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    public interface IDeviceObjectProvider2 : IDeviceObjectProvider, IDisposable
    {
        Guid ObjectGuid { get; }
    }
}
