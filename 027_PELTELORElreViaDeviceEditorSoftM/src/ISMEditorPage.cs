/*
 * Editor page contract extending IEditorPage with a call that reloads parameter values.
 */
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorEthercat;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    interface ISMEditorPage : IEditorPage
    {

        void ReadParams();
    }
}
