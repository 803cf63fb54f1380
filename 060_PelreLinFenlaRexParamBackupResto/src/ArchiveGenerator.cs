/*
 * Produces target devices from a saved archive by passing the path, the slave-device filter and
 * the message service straight to an archive manager that the generator owns.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    [TypeGuid("{FAB34901-CA75-477F-B01D-71F6130DF5C9}")]
    class ArchiveGenerator : ITargetDeviceGenerator
    {
        private readonly IArchiveManager _archiveManager = new ArchiveManager();

        public bool Generate(String path, Func<String, String, Boolean> IsValidSlaveDevice, IParamMessageService messageService, out IEnumerable<ITargetDevice> targetDevices)
        {
            return _archiveManager.Load(path, IsValidSlaveDevice, messageService, out targetDevices);
        }
    }
}
