// Written for this build: part of the device description builder's code that was not shipped with 176 (the adapter of a child connector).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>Builds the Slot element of a child connector (the number of slots, whether they may stay empty, the modules it takes).</summary>
    internal class SlotAdapterBuilder : BuilderBase, IBuilderSlotAdapter
    {
        public SlotAdapterBuilder(BuilderContext context, int nSlotCount, bool bAllowEmpty)
            : base(context)
        {
            _xmlElement = new NodeBuilder("Slot");
            _xmlElement.AddStringAttribute("count", nSlotCount.ToString(System.Globalization.CultureInfo.InvariantCulture));
            _xmlElement.AddBoolAttribute("allowEmpty", bAllowEmpty);
        }

        /// <summary>The modules the slot takes, as Module elements of the Slot (the first is its default).</summary>
        public void SetModuleList(IBuilderModuleList moduleList)
        {
            ((ModuleListBuilder)moduleList).AppendTo(_xmlElement);
        }
    }
}
