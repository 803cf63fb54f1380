// Written for this build: the third piece of 170's PropertyBox (the vendor customization that may hide properties of
// the selected node); the part's own pieces hold the control and its designer code.
using PELTELOR.ElreVia.DeviceEditorIEC61850;
using PELTELOR.ElreVia.IEC61850Editor.Customization;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Forms
{
    public partial class PropertyBox
    {
        /// <summary>The program's customization of the editor (fetched once); null when no vendor customizes it.</summary>
        IIEC61850Customization Iec61850Custom
        {
            get
            {
                if (_iec61850Custom == null)
                    _iec61850Custom = CustomizationHelper.GetCustomizationInstance();
                return _iec61850Custom;
            }
        }
    }
}
