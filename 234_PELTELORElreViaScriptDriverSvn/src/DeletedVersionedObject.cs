/*
 * Script view of an object that version control records as deleted; it reports deleted, never
 * added, and can resolve where the object was moved.
 */
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.SubversionIntegration;
using PELTELOR.ElreVia.SubversionIntegration.ScriptDriver;

namespace PELTELOR.ElreVia.ScriptDriverSvn
{
    sealed internal class DeletedVersionedObject : VersionedObject, IDeletedVersionedObject2
    {
        internal DeletedVersionedObject(DeletedScriptObject scriptObject)
            : base(scriptObject)
        {
        }

        public override bool is_deleted
        {
            get { return true; }
        }

        public object moved_to
        {
            get
            {
                // Needs the newer project-services interface; the explicit cast throws if the
                // services do not implement it.
                var node = ((ISvnProjectServices11)Common.ProjectServices).GetRcsVirtualNode(ObjectId);
                return GetObjectFor(node.MovedTo);
            }
        }

        public override bool is_added { get { return false; } }
    }
}
