using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TestTableEditor.TableView;
using PELTELOR.ElreVia.Core.Commands;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestTableEditor
{
	#region CommandHelper

	/// <summary>
	/// some useful static methods for test table editor commands
	/// </summary>
	internal static class CommandHelper
	{
		/// <summary>
		/// return true if the command is enabled
		/// see GetCommand() of CommandManager class
		/// </summary>
		public static bool IsCommandEnabled(Guid guidCommand)
		{
			// Commands that are not registered, or are not standard commands, count as disabled.
			IStandardCommand cmd = APEnvironment.Engine.CommandManager.GetCommand(guidCommand) as IStandardCommand;
			return (cmd is not null && cmd.Enabled);
		}

		/// <summary>
		/// execute command in batch mode with the arguments created by the command
		/// see GetCommand() of CommandManager class
		/// </summary>
		public static void ExecuteCommand(Guid guidCommand)
		{
			IStandardCommand cmd = APEnvironment.Engine.CommandManager.GetCommand(guidCommand) as IStandardCommand;
			if (cmd is not null)
			{
				// Any exception from argument creation or execution is swallowed, so a failing
				// command has no visible effect here.
				try
				{
					if (cmd.Enabled)
					{
						// A cancelled dialog yields null arguments, which are passed on to
						// ExecuteBatch unchanged.
						cmd.ExecuteBatch(cmd.CreateBatchArguments());
					}
				}
				catch (Exception) { } // ignore
			}
		}

		/// <summary>
		/// return the absolute position of parent of node
		/// if the node has no parent node the position of the table model is returned
		/// </summary>
		internal static long GetParentOfNode(AbstractNode node)
		{
			AbstractNode parent = node.Parent as AbstractNode;
			// Top-level nodes have no parent node, so the table model's own position stands in as
			// the parent position.
			return (parent is null) ? node.Model.Position : parent.Position;
		}

		/// <summary>
		/// return the absolute parent position and the index of a node 
		/// if the node has no parent node the index of this node is the index of element in root list
		/// </summary>
		/// <returns>absolute position of parent</returns>
		internal static long GetParentAndIndexOfNode(AbstractNode node, out int nIndex)
		{
			AbstractNode parent = node.Parent as AbstractNode;
			if (parent is null)
			{
				// index for a node in the root list 
				TableModel tm = node.Model;
				// A top-level node's index is taken from the model's sentinel list, the root list
				// of nodes.
				nIndex = tm.Sentinel.GetIndex(node);
				return tm.Position;
			}
			nIndex = parent.GetIndex(node);
			return parent.Position;
		}
	}
	#endregion

	#region AbstractXmlCommand

	/// <summary>
	/// Shared visibility, category and UI hooks for the XML load, merge and save commands; visible
	/// only while an editor is open.
	/// </summary>
	public abstract class AbstractXmlCommand
	{
		/// <summary>
		/// should this command be visible in the command bars?
		/// </summary>
		/// <param name="bContextMenu">true if the command is part of a context menu</param>
		public bool IsVisible(bool bContextMenu) => UiHelper.Editor is not null;

		/// <summary>
		/// Gets a Guid unique to the command category. Commands with the same category are grouped.
		/// </summary>
		public Guid Category => TestTableEditorCategory.CategoryGuid;

		/// <summary>
		/// This method is called by ElreVia when this command has been added to the UI.
		/// </summary>
		public void AddedToUI()
		{
			// nothing to do
		}

		/// <summary>
		/// This method is called by ElreVia when this command has been removed from the UI.
		/// </summary>
		public void RemovedFromUI()
		{
			// nothing to do
		}
	}
	#endregion
}
