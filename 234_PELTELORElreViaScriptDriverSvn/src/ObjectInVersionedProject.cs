/*
 * Common base for script views of objects inside a versioned project. Its constructors derive the
 * stored node and the object id from the script object, from a supplied id, or from a deleted
 * object's recorded node. They pass that id and the object's project to the base class. Subclasses
 * answer the deleted, versioned and added questions, and ConsolidatedObjectIds validates the
 * single id against the current context for a given action.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.SubversionIntegration;
using PELTELOR.ElreVia.SubversionIntegration.ScriptDriver;

namespace PELTELOR.ElreVia.ScriptDriverSvn
{
    abstract internal class ObjectInVersionedProject : AbstractObjectIdOwner, IObjectInVersionedProject2
    {
        protected readonly IPSNode _node;

        /// <summary>
        /// Chains so the node is looked up once and used for both the id and the field.
        /// </summary>
        internal ObjectInVersionedProject(IScriptObject obj)
            : this(obj, Common.GetNode(obj))
        {
        }

        private ObjectInVersionedProject(IScriptObject obj, IPSNode node)
            : base(Common.CommonServices.CreateObjectId(node), ((IScriptTreeObject)obj).project)
        {
            _node = node;
        }

        internal ObjectInVersionedProject(IScriptObject obj, ISvnObjectId id)
            : base(id, ((IScriptTreeObject)obj).project)
        {
            _node = Common.GetNode(obj);
        }

        internal ObjectInVersionedProject(DeletedScriptObject obj)
            : base(Common.CommonServices.CreateObjectId(obj.DeletedNode), obj.project)
        {
            _node = obj.DeletedNode;
        }

        public abstract bool is_deleted
        {
            get;
        }

        public abstract bool is_versioned
        {
            get;
        }

        public abstract bool is_added
        {
            get;
        }

        internal ISvnObjectId[] ObjectIdAsArray
        {
            get { return new[] { ObjectId }; }
        }

        internal ICollection<ISvnObjectId> ConsolidatedObjectIds(SvnSelectionVerificationAction action)
        {
            return Svn.CurrentContext.ValidateObjects(action, ObjectIdAsArray);
        }
    }
}
