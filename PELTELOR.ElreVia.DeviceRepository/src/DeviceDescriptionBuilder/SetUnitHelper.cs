// Written for this build: part of the device description builder's code that was not shipped with 176 (adds a Unit element).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>Gives the builder's element its Unit (one only).</summary>
    internal class SetUnitHelper : HelperBase
    {
        bool _bSet;

        public SetUnitHelper(BuilderBase builder)
            : base(builder)
        {
        }

        public void SetUnit(IBuilderStringRef unit)
        {
            if (_bSet)
                throw new System.ApplicationException("Only one Unit per element is allowed");
            NodeBuilder node = _builder.AddStringRef(null, "Unit", unit);
            if (node != null)
            {
                _builder.InsertChild(node);
                _bSet = true;
            }
        }
    }
}
