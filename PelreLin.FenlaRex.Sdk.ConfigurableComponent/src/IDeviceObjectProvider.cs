// Missing vendor code (PelreLin.FenlaRex.Sdk.ConfigurableComponent), written for part 055 (ReleaseAll added for 056):
// where configuration items get the device object they read and write.
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// Hands out the device object (and project nodes) that configuration items work on.
    /// </summary>
    public interface IDeviceObjectProvider
    {
        int ProjectHandle { get; }

        IPSNode GetNode(Guid objectGuid);

        /// <summary>
        /// The device object to read from; refresh asks for a fresh copy.
        /// </summary>
        IDeviceObject GetDeviceObjectToRead(string identifier = null, bool refresh = false);

        /// <summary>
        /// The device object to change.
        /// </summary>
        IDeviceObject GetDeviceObjectToModify(string identifier);

        /// <summary>
        /// Hands back the object opened for change under that identifier: stored in the project when bCommit, else dropped.
        /// </summary>
        void Release(string identifier, bool bCommit = true);

        /// <summary>
        /// Hands back every object opened for change: stored in the project when bCommit, else dropped.
        /// </summary>
        void ReleaseAll(bool bCommit);
    }
}
