/*
 * Wraps one project structure node as a project model node, passing identity, name, parent and
 * children straight through and building a fresh wrapper on each parent or child access. Renames
 * go through the refactoring service when one exists, and the node's structured view is found by
 * climbing to the nearest folder ancestor.
 */
namespace PELTELOR.ElreVia.NavigatorControl
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using PELTELOR.ElreVia.Composer;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Refactoring;
	using PELTELOR.ElreVia.DeviceObject;

	/// <summary>
	/// Represents a node in the CombinedProjectModel.
	/// </summary>
	public class CombinedProjectModelNode : IProjectModelNode
	{
		private static readonly Guid GUID_SVPOUS = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
		private static readonly Guid GUID_SVDEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
		private static readonly Guid GUID_SVMODULES = new Guid("{1B602951-1910-457d-B59E-5453FF202F68}");
		private IPSNode _psNode;

		/// <summary>
		/// Creates an instance of this node.
		/// </summary>
		/// <param name="psNode">The project structure node represented by this node.</param>
		public CombinedProjectModelNode(IPSNode psNode)
		{
			// Every member reads _psNode without a null check, so a wrapper must hold a node.
			if (psNode == null)
			{
				throw new ArgumentNullException("psNode");
			}

			_psNode = psNode;
		}

		public ISVNode SVNode
		{
			get
			{
				// The view is resolved on each access, so it follows the node's current position.
				IStructuredView view = this.GetStructuredView();
				return view.GetNode(_psNode.ObjectGuid);
			}
		}

		public int ProjectHandle
		{
			get
			{
				return _psNode.ProjectHandle;
			}
		}

		public Guid ObjectGuid
		{
			get
			{
				return _psNode.ObjectGuid;
			}
		}

		public IProjectModelNode ParentNode
		{
			get
			{
				if (_psNode.ParentNode == null)
				{
					return null;
				}

				// A new wrapper is made per call, so two reads give distinct objects for one node.
				return new CombinedProjectModelNode(_psNode.ParentNode);
			}
		}

		public IEnumerable<IProjectModelNode> GetChildNodes()
		{
			return _psNode.GetNodes().Select(psNode => new CombinedProjectModelNode(psNode));
		}

		public string Name
		{
			get
			{
				return _psNode.GetName(false);
			}
		}

		public void Rename(string name)
		{
			var refactoring = APEnvironment.RefactoringServiceOrNull;
			if (refactoring != null)
			{
				AutomaticRefactoringQueryResult result = refactoring.AutomaticRefactoringHelper.TryQueryAndPerformRenameOfObject(
					NavigatorControlAutomaticRefactoringOperationDefinitions.ConfigContext_Navigator,
					_psNode.ProjectHandle,
					_psNode.ObjectGuid,
					name);

				// Any answer other than PerformRefactoring cancels the rename; with no refactoring
				// service the node is renamed directly.
				if (result != AutomaticRefactoringQueryResult.PerformRefactoring)
				{
					return;
				}
			}

			_psNode.Rename(name);
		}

		private IStructuredView GetStructuredView()
		{
			var nearestFolderNode = _psNode;
			// Stops at a folder or the root: an object under a folder stops there, and a
			// root-level non-folder stops at itself.
			while (nearestFolderNode.ParentNode != null && !nearestFolderNode.IsFolder)
			{
				nearestFolderNode = nearestFolderNode.ParentNode;
			}

			if (nearestFolderNode.IsFolder)
			{
				// A folder whose object is not an IFolderObject falls through to the type-based
				// choice below.
				var folderObject = nearestFolderNode.GetObject(false) as IFolderObject;
				if (folderObject != null)
				{
					return APEnvironment.ObjectMgr.GetStructuredView(nearestFolderNode.ProjectHandle, folderObject.StructuredViewGuid);
				}
			}

			Guid svGuid;
			// Checked in order: device types first, then module slot, instance or reference types,
			// and anything else gets the default view.
			if (typeof(IDeviceObject).IsAssignableFrom(nearestFolderNode.ObjectType))
			{
				svGuid = GUID_SVDEVICES;
			}
			else if (typeof(IModuleSlotObject).IsAssignableFrom(nearestFolderNode.ObjectType)
				|| typeof(IModuleInstanceObject).IsAssignableFrom(nearestFolderNode.ObjectType)
				|| typeof(IModuleReferenceObject).IsAssignableFrom(nearestFolderNode.ObjectType))
			{
				svGuid = GUID_SVMODULES;
			}
			else
			{
				svGuid = GUID_SVPOUS;
			}

			return APEnvironment.ObjectMgr.GetStructuredView(nearestFolderNode.ProjectHandle, svGuid);
		}
	}
}
