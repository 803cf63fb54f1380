/*
 * Base of the archive interfaces here that record an instance, which they identify by its GUID.
 */
using System;

namespace PelreLin.FenlaRex.Core.Interface.Archive
{
    public interface IDeltaArchive
    {
        Guid InstanceGuid { get; set; }
    }
}
