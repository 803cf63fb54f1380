// Written for this build: part of the device description builder's code that was not shipped with 176 (a builder that is locked once it is used).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A builder whose element may not change any more once it has been placed in the description.</summary>
    internal abstract class LockAbleBuilderBase : BuilderBase, ILockAble
    {
        protected bool _bLock;

        protected LockAbleBuilderBase(BuilderContext context)
            : base(context)
        {
        }

        public void SetLock()
        {
            _bLock = true;
        }
    }
}
