// Written for this build: the PROFINET IO plug-in's editor of a PROFINET device's connector: the pages identification, parameters
// and device options.
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;

namespace PELTELOR.ElreVia.ProfinetIO
{
    internal class PNIOSlaveConnectorEditor : PNIOMasterConfigConnectorEditorBase
    {
        PNIODeviceIdentificationPage _identification;
        PNIOSlaveParametersPage _parameters;
        SlaveOptionsConfigControl _options;

        protected override List<IEditorPage> CreatePages()
        {
            _identification = new PNIODeviceIdentificationPage();
            _identification.register(this);
            _parameters = new PNIOSlaveParametersPage();
            _parameters.register(this);
            _options = new SlaveOptionsConfigControl();
            _options.register(this);
            return new List<IEditorPage> { _identification, _parameters, _options };
        }

        public override void Reload()
        {
            if (Pages.Length == 0)
                return;
            _identification.Reload();
            _parameters.Reload();
            _options.Reload();
        }

        public override void Save(bool bCommit)
        {
            if (Pages.Length == 0)
                return;
            _identification.Save(bCommit);
            _parameters.Save(bCommit);
            _options.Save(bCommit);
        }
    }
}
