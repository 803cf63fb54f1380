/*
 * Keeps a CNC settings object present for each application that receives CNC objects, and
 * refreshes CNC language models when those settings change. Once all system instances exist it
 * subscribes to project closing and to primary-project switches. After a switch it subscribes to
 * the new primary project's transaction-completed event, and when a project closes it unsubscribes
 * from that project's event. Each completed transaction is then handled change by change: added or
 * restored CNC objects get settings created if missing, and modified settings trigger a
 * language-model update in SMC_OUT_QUEUE compile mode.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Projects;

namespace PELTELOR.ElreVia.CNCEditor
{
	#region CNCObjectEventWatcher

	[TypeGuid("{32F29284-CD29-4F17-A0FE-67E72D718820}")]
	[PELTELOR.ElreVia.Core.Components.SystemInterface(@"PELTELOR.ElreVia.CNCEditor.CNCObjectEventWatcher")]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "")]
    internal class CNCObjectEventWatcher : ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// Called by the framework once every system instance exists. The two subscriptions made
		/// here are what lead to the transaction handler being attached.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.ObjectMgr.ProjectClosing += OnProjectClosing;
			APEnvironment.Engine.Projects.AfterPrimaryProjectSwitched += OnAfterPrimaryProjectSwitched;
		}

		#region Event wiring deactivation

		private void OnProjectClosing(object sender, ProjectClosingEventArgs e)
		{
			IProjectStructure2 ps = (IProjectStructure2)APEnvironment.ObjectMgr.GetProjectStructure(e.ProjectHandle);
			// Detaches the handler so the closing project's structure no longer calls back into
			// this instance.
			ps.TransactionCompleted -= OnTransactionCompleted;
		}

		private void OnBeforePrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			if (oldProject != null)
			{
				IProjectStructure2 ps = (IProjectStructure2)APEnvironment.ObjectMgr.GetProjectStructure(oldProject.Handle);
				ps.TransactionCompleted -= OnTransactionCompleted;
			}
		}

		private void OnAfterPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			if (newProject != null)
			{
				IProjectStructure2 ps = (IProjectStructure2)APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle);
				// Attaches only to the new primary project's structure, so transactions in other
				// open projects are not watched.
				ps.TransactionCompleted += OnTransactionCompleted;
			}
		}

		#endregion

		private void OnTransactionCompleted(object sender, PSChangedEventArgs e)
		{
			// Changes are handled one at a time, in the order the transaction reports them.
			foreach (IPSChange change in e.Changes)
			{
				HandleChange(change);
			}
		}

		private void HandleChange(IPSChange change)
		{
			IPSNode node = change.AffectedNode;
			switch (change.Action)
			{
				case PSChangeAction.Add:
				case PSChangeAction.Restore:
					// IsAssignableFrom also accepts subtypes of ICNCObject.
					if (typeof(ICNCObject).IsAssignableFrom(node.ObjectType))
					{
						IPSNode nextNonFolderAnchestor = NextNonFolderAncestor(node);
						// Folders are skipped when finding the owner. A CNC object in folder F
						// under application A gives A, and its guid is used. One with only folders
						// above it gives null, and Guid.Empty is used. One under any other
						// non-folder node is ignored.
						bool isAppOrNotInApp = nextNonFolderAnchestor == null || typeof(IApplicationObject).IsAssignableFrom(nextNonFolderAnchestor.ObjectType);
						if (isAppOrNotInApp)
						{
							Guid gdApp = nextNonFolderAnchestor == null ? Guid.Empty : nextNonFolderAnchestor.ObjectGuid;
							AddCNCSettingsIfMissing(node.ProjectHandle, gdApp);
						}
					}
					break;
				case PSChangeAction.Modify:
					if (typeof(CNCASettings).IsAssignableFrom(node.ObjectType))
					{
						// The nearest non-folder parent is not type-checked here, so its guid is
						// used as the application even if it is not one.
						IPSNode appNode = NextNonFolderAncestor(node);
						Guid gdApp = appNode == null ? Guid.Empty : appNode.ObjectGuid;
						Common.UpdateLanguageModelOfCNCObjectsWithCompileMode(node.ProjectHandle, gdApp, CNCCompileMode.SMC_OUT_QUEUE);
					}
					break;
			}
		}

		/// <summary>
		/// Finds the next PSNode up the tree that's not a Folder
		/// </summary>
		private static IPSNode NextNonFolderAncestor(IPSNode node)
		{
			Trace.Assert(node != null);

			IPSNode parent = node.ParentNode;

			// Climbs past every folder and returns null if the root is reached without finding a
			// non-folder node.
			while (parent != null && parent.IsFolder)
			{
				parent = parent.ParentNode;
			}

			return parent;
		}

		/// <summary>
		/// Ensure that given application has a corresponding CNC settings object.
		/// </summary>
		/// <returns>The Guid used to reference the CNC settings object</returns>
		private static Guid AddCNCSettingsIfMissing(int nProjectHandle, Guid gdApp)
		{
			IMetaObjectStub asm = Common.FindCNCSettings(nProjectHandle, gdApp);

			if (asm == null)
			{
				// Creates the settings under gdApp with a fresh guid and the factory's display
				// name, and returns the guid of the new object.
				return APEnvironment.ObjectMgr.AddObject(nProjectHandle, gdApp, Guid.NewGuid(), new CNCASettings(), Strings.SettingsFactoryName, -1);
			}

			return asm.ObjectGuid;
		}
	}
	#endregion
}
