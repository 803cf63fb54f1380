/*
 * Keeps a flat tree table of the breakpoints of one application. The constructor defines five
 * columns on the underlying model. SetApplication clears the table and adds one root node per
 * breakpoint that the breakpoint manager returns. A hashtable from breakpoint to node lets a
 * single breakpoint's row be found or removed later. Each BeginUpdate on the view is matched by an
 * EndUpdate in a finally block, including the nested pairs from AddBreakpointNode inside
 * SetApplication, so the view is released even when an exception is thrown.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TestDrvDebugging
{
  /// <summary>
  /// This class represents a model for tree table views to display breakpoints of applications.
  /// </summary>
  internal class BreakpointModel : AbstractTreeTableModel
  {
    private TreeTableView _treeTableView;
    private ObjectId _application;
    /// <summary>
    /// Maps each breakpoint to its displayed node, with keys compared by the breakpoint's own
    /// Equals and GetHashCode; entries are added and removed together with root nodes so the two
    /// stay in step.
    /// </summary>
    private Hashtable _bp2Node = new Hashtable();

    /// <summary>
    /// Creates an instance of the class.
    /// </summary>
    /// <param name="treeTableView">The tree table view whose columns are set up for usage with this model. Must not be null.</param>
    public BreakpointModel(TreeTableView treeTableView)
    {
      if (treeTableView == null)
      {
        throw new ArgumentNullException("treeTableView");
      }

      _treeTableView = treeTableView;

      // The column order here must match the column index constants used by
      // BreakpointNode.GetValue, from POU at 0 to Condition at 4.
      UnderlyingModel.AddColumn("POU",
        HorizontalAlignment.Left,
        IconLabelTreeTableViewRenderer.NormalString,
        IconTextBoxTreeTableViewEditor.TextBox,
        false);
      UnderlyingModel.AddColumn("Location",
        HorizontalAlignment.Left,
        LabelTreeTableViewRenderer.NormalString,
        TextBoxTreeTableViewEditor.TextBox,
        false);
      UnderlyingModel.AddColumn("Instance path",
        HorizontalAlignment.Left,
        LabelTreeTableViewRenderer.NormalString,
        TextBoxTreeTableViewEditor.TextBox,
        false);
      UnderlyingModel.AddColumn("Tasks",
        HorizontalAlignment.Left,
        LabelTreeTableViewRenderer.NormalString,
        TextBoxTreeTableViewEditor.TextBox,
        false);
      UnderlyingModel.AddColumn("Condition",
        HorizontalAlignment.Left,
        LabelTreeTableViewRenderer.NormalString,
        TextBoxTreeTableViewEditor.TextBox,
        false);
    }

    /// <summary>
    /// Sets the application for which the model shall display breakpoints.
    /// </summary>
    /// <param name="application">The ID of the retrieved application.</param>
    public void SetApplication(ObjectId application)
    {
      try
      {
        _treeTableView.BeginUpdate();

        // Clearing both the rows and the map first means a repeated call, or a call with null,
        // leaves no rows from the previous application.
        UnderlyingModel.ClearRootNodes();
        _bp2Node.Clear();

        _application = application;
        // A null application or a null result from the manager gives an empty table rather than an
        // error.
        IBP[] bps = _application != null ? Common.BPMgr.GetBreakpoints(_application.ObjectGuid) : null;
        if (bps != null)
        {
          foreach (IBP bp in bps)
          {
            AddBreakpointNode(bp);
          }
        }
      }
      catch (Exception ex)
      {
        // Failures are shown to the user as a prompt instead of propagating, and rows added before
        // the failure stay in the table.
        APEnvironment.MessageService.Prompt(ex.Message, PromptChoice.OK, PromptResult.OK, "TestManagerPickExistingBreakpointSetApplication");
      }
      finally
      {
        _treeTableView.EndUpdate();
      }
    }


    #region Add / remove from tree table view

    private void AddBreakpointNode(IBP bp)
    {
      try
      {
        _treeTableView.BeginUpdate();

        Debug.Assert(bp != null);
        BreakpointNode node = new BreakpointNode(bp);
        UnderlyingModel.AddRootNode(node);

        // Indexer assignment instead of Add means that a breakpoint already in the map overwrites
        // its entry rather than throwing.
        _bp2Node[bp] = node;
      }
      finally
      {
        _treeTableView.EndUpdate();
      }
    }

    private void RemoveBreakpointNode(IBP bp)
    {
      try
      {
        _treeTableView.BeginUpdate();

        BreakpointNode node = GetBreakpointNode(bp);
        // A breakpoint that is not in the map gives a null node, so nothing is removed.
        if (node != null)
        {
          UnderlyingModel.RemoveRootNode(node);
          _bp2Node.Remove(bp);
        }
      }
      finally
      {
        _treeTableView.EndUpdate();
      }
    }

    private BreakpointNode GetBreakpointNode(IBP bp)
    {
      Debug.Assert(bp != null);
      // Hashtable returns null for a missing key, so the cast yields null rather than throwing.
      return (BreakpointNode)_bp2Node[bp];
    }

    #endregion
  }
}
