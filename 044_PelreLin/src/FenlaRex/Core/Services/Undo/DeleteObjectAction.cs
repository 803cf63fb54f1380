// Written for this build: the family's undoable "delete object" action (not shipped), with only what its callers use.
using System;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.Core.Services.Undo
{
    /// <summary>
    /// Removes an object (with its subtree) from the project. A copy of the object, its name,
    /// parent and position are kept, so Undo puts the object back under the same guid (its former
    /// children are not put back).
    /// </summary>
    public class DeleteObjectAction : EditorConfigAction
    {
        private readonly Guid _objectGuid;
        private IObject _removedObject;
        private string _name;
        private Guid _parentGuid;
        private int _index;
        private int _projectHandle;

        public DeleteObjectAction(Guid objectGuid)
        {
            _objectGuid = objectGuid;
            _ActionType = EditActionType.ObjectRemove;
        }

        public override bool CanExecute()
        {
            return ProjectStructureHelper.Instance.FindNode(_objectGuid) != null;
        }

        public override bool Execute()
        {
            IPSNode node = ProjectStructureHelper.Instance.FindNode(_objectGuid);
            if (node == null)
            {
                return false;
            }
            _currentNode = node;
            _projectHandle = node.ProjectHandle;
            _name = node.GetName(false);
            _parentGuid = node.ParentNode != null ? node.ParentNode.ObjectGuid : Guid.Empty;
            _index = node.ParentNode != null ? Array.FindIndex(node.ParentNode.GetNodes(), n => n.ObjectGuid == _objectGuid) : -1;
            _removedObject = (node.GetObject(false) as ICloneable)?.Clone() as IObject;
            return ProjectStructureHelper.Instance.RemoveNode(_objectGuid);
        }

        public override void Undo()
        {
            if (_removedObject != null && ProjectStructureHelper.Instance.FindNode(_objectGuid) == null)
            {
                APEnvironment.ObjectMgr.AddObject(_projectHandle, _parentGuid, _objectGuid, _removedObject, _name, _index);
                _currentNode = ProjectStructureHelper.Instance.FindNode(_objectGuid);
            }
            base.Undo();
        }
    }
}
