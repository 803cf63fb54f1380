// Stand-in half of the host's CFC editor plug-in (type AbstractAction): compiled into part 008 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>A change of the CFC implementation that the editor can undo.</summary>
    internal abstract class AbstractAction : IUndoableAction
    {
        protected AbstractAction(IHost host)
        {
            Host = host;
        }

        protected IHost Host { get; }

        /// <summary>The implementation object to change.</summary>
        protected ICFCImplementationObject GetModifiableImplementationObject()
        {
            return Host.ImplementationObject;
        }

        public abstract string Description { get; }

        public abstract object Undo();

        public abstract object Redo();

        public bool Merge(IUndoableAction action)
        {
            return false;
        }
    }
}
