// Written for this build: part of the device description builder's code that was not shipped with 176 (the base of the helpers that add to a builder's element).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>Adds children of one kind to the element of its builder.</summary>
    internal abstract class HelperBase
    {
        protected readonly BuilderBase _builder;
        protected readonly BuilderContext _context;

        protected HelperBase(BuilderBase builder)
        {
            _builder = builder;
            _context = builder.Context;
        }
    }
}
