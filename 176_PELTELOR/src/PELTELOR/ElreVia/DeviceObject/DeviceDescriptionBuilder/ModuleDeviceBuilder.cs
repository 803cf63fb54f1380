/*
 * Adds a module definition to the Modules section, which it creates on first use. Each instance
 * appends a Module element with the ModuleId child and the DeviceInfo node.
 */
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    internal class ModuleDeviceBuilder : DeviceBuilderBase, IBuilderModuleDevice3
    {
        public ModuleDeviceBuilder(BuilderContext context, string stModuleId, IBuilderDeviceInfo deviceInfo) : base(context)
        {
            NodeBuilder modulesList = _context.Modules;
            // The first module creates Modules and inserts it after Device. Storing it in the
            // context lets later modules append to the same node.
            if (modulesList == null)
            {
                modulesList = new NodeBuilder("Modules");
                _context.DeviceDescription.InsertAfter(modulesList, _context.Device);
                _context.Modules = modulesList;
            }
            _xmlElement = new NodeBuilder("Module");
            modulesList.AppendChild(_xmlElement);

            _xmlElement.AppendChild("ModuleId", stModuleId);
            // deviceInfo must be a DeviceInfoBuilder, or the cast throws.
            _xmlElement.AppendChild(((DeviceInfoBuilder)deviceInfo).Value);
        }

        public void SetShowParamsInDevDescOrder(bool bEnable)
        {
            _xmlElement.AddBoolAttribute("showParamsInDevDescOrder", bEnable);
        }
    }
}
