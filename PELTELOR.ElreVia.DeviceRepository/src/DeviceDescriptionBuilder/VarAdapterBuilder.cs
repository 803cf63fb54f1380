// Written for this build: part of the device description builder's code that was not shipped with 176 (the adapter of a parent connector).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>Builds the Var element of a parent connector (the device plugs into a variable parent).</summary>
    internal class VarAdapterBuilder : BuilderBase, IBuilderVarAdapter
    {
        public VarAdapterBuilder(BuilderContext context)
            : base(context)
        {
            _xmlElement = new NodeBuilder("Var");
        }

        /// <summary>The most devices the adapter takes (attribute max).</summary>
        public void SetMax(int nMax)
        {
            _xmlElement.AddStringAttribute("max", nMax.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
