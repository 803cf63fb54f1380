using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace PELTELOR.ElreVia.TestManager.Controls
{
    /// <summary>
	/// Delegate for implementing a check for allowed objects
	/// </summary>
	/// <param name="projectHandle">handle to project</param>
	/// <param name="objectGuid">Guid of the object</param>
	/// <returns>true, if object shall be shown, otherwise false</returns>
    [ReleasedDelegate()]
	public delegate bool AllowedObjectDelegate(int projectHandle, Guid objectGuid);
}
