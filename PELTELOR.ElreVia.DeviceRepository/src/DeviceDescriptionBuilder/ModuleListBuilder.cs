// Written for this build: part of the device description builder's code that was not shipped with 176 (a list of module references for a slot or a fixed adapter).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>
    /// A list of module references (Module elements made by <see cref="ModuleBuilder"/>); it has no element of its own:
    /// the slot or fixed adapter that takes the list gets a copy of each Module element, in the list's order.
    /// </summary>
    internal class ModuleListBuilder : IBuilderModuleList
    {
        readonly List<ModuleBuilder> _modules = new List<ModuleBuilder>();

        public ModuleListBuilder(BuilderContext context, IBuilderModule module)
        {
            if (module != null)
                _modules.Add((ModuleBuilder)module);
        }

        /// <summary>Appends a copy of each module reference to the element.</summary>
        internal void AppendTo(NodeBuilder element)
        {
            foreach (ModuleBuilder module in _modules)
                element.AppendChild(module.Value.CloneNode());
        }
    }
}
