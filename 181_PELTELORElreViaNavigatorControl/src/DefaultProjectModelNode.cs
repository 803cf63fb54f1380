/*
 * Wraps one ISVNode as an IProjectModelNode, reading handle, GUID, name, parent and children
 * straight from it. Renaming goes through the refactoring service when one exists, otherwise
 * directly to the node.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.NavigatorControl
{
	public class DefaultProjectModelNode : IProjectModelNode
	{
		private ISVNode _svNode;
		
		public DefaultProjectModelNode(ISVNode svNode)
		{
			// Rejecting null here lets every member dereference _svNode without further checks.
			if (svNode == null)
			{
				throw new ArgumentNullException("svNode");
			}
			this._svNode = svNode;
		}

		public ISVNode SVNode
		{
			get { return this._svNode; }
		}

		public int ProjectHandle
		{
			get { return this._svNode.ProjectHandle; }
		}

		public Guid ObjectGuid
		{
			get { return this._svNode.ObjectGuid; }
		}

		public IProjectModelNode ParentNode
		{
			get
			{
				// The cast to object makes this a reference null check, bypassing any overloaded
				// == on the parent's type; a node without a parent yields null.
				if ((object)this._svNode.Parent != null)
				{
					return new DefaultProjectModelNode(this._svNode.Parent);
				}
				return null;
			}
		}

		public IEnumerable<IProjectModelNode> GetChildNodes()
		{
			foreach (ISVNode childNode in this._svNode.Children)
			{
				IProjectModelNode pmChildNode = new DefaultProjectModelNode(childNode);
				yield return pmChildNode;
			}
		}

		public string Name
		{
			get { return this._svNode.Name; }
		}

		public void Rename(string newName)
		{
			IRefactoringService rfSvc = APEnvironment.RefactoringServiceOrNull;
			// When a refactoring service is present, any result other than Success cancels the
			// rename and the node keeps its name; without a service the node is renamed directly.
			if (rfSvc != null) {
				AutomaticRefactoringQueryResult result = rfSvc.AutomaticRefactoringHelper.TryQueryAndPerformRenameOfObject (NavigatorControlAutomaticRefactoringOperationDefinitions.ConfigContext_Navigator, this._svNode.ProjectHandle, this._svNode.ObjectGuid, newName);
				if (result != AutomaticRefactoringQueryResult.Success) 
					return;							
			}
					
			this._svNode.Rename(newName);
		}
	}
}
