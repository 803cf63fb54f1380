// Written for this build: the page of UpdateDevice (not shipped with 259): the device to replace and the new device's identification.
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
    public class UpdateDevice : EntriesPage
    {
        public UpdateDevice(ITestAction action) : base(action)
        {
            AddEntry(BaseTestRunner.CFG_OLDDEVICE, "Device to replace:", EntryKind.Text);
            AddEntry(BaseTestRunner.CFG_NEWDEVICETYPE, "New device type:", EntryKind.Text);
            AddEntry(BaseTestRunner.CFG_NEWDEVICEID, "New device ID:", EntryKind.Text);
            AddEntry(BaseTestRunner.CFG_NEWDEVICEVERSION, "New device version:", EntryKind.Text);
        }
    }
}
