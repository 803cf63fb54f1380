// Written for this build: part of the device description builder's code that was not shipped with 176 (adds a Description element).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>Gives the builder's element its Description (one only).</summary>
    internal class SetDescriptionHelper : HelperBase
    {
        bool _bSet;

        public SetDescriptionHelper(BuilderBase builder)
            : base(builder)
        {
        }

        public void SetDescription(IBuilderStringRef description)
        {
            if (_bSet)
                throw new System.ApplicationException("Only one Description per element is allowed");
            NodeBuilder node = _builder.AddStringRef(null, "Description", description);
            if (node != null)
            {
                _builder.InsertChild(node);
                _bSet = true;
            }
        }
    }
}
