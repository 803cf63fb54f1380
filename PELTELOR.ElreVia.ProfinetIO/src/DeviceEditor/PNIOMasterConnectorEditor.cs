// Written for this build: the PROFINET IO plug-in's editor of a PROFINET controller's connector: the identification page
// (station name, IP parameters, the devices' address range, watchdog) and the system redundancy page.
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;

namespace PELTELOR.ElreVia.ProfinetIO
{
    internal class PNIOMasterConnectorEditor : PNIOMasterConfigConnectorEditorBase
    {
        PNIODeviceIdentificationPage _identification;
        RedundancyConfigControl _redundancy;

        protected override List<IEditorPage> CreatePages()
        {
            _identification = new PNIODeviceIdentificationPage();
            _identification.register(this);
            _redundancy = new RedundancyConfigControl();
            _redundancy.register(this);
            return new List<IEditorPage> { _identification, _redundancy };
        }

        public override void Reload()
        {
            if (Pages.Length == 0)
                return;
            _identification.Reload();
            _redundancy.Reload();
        }

        public override void Save(bool bCommit)
        {
            if (Pages.Length == 0)
                return;
            _identification.Save(bCommit);
            _redundancy.Save(bCommit);
        }
    }
}
