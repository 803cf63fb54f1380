/*
 * Builds a dynamic submenu that merges the selected DTM's report items and its document functions
 * into one flat list, and runs the entry the user picks. Subcommands produces two caption groups,
 * each introduced by a header entry. It keeps _reports and _functions aligned with those groups so
 * that a flat position can be mapped back to an item. ExecuteBatch treats positions below
 * _reports.Count as reports and the remaining positions as functions, after subtracting
 * _reports.Count. Group position 0 is skipped in both cases because it is the header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands.BatchCommand;
using Fdt.Dtm.Reporting;
using Fdt.Dtm.Functions;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.FdtIntegration
{
  [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
  [TypeGuid("{18C3647E-10F6-4cd9-B91E-66A48758CB77}")]
  public class DtmRootElementDocumentation : IListCommand2, ICommand
  {
    // --------------------------------------------------------------------------------------------

    private List<Fdt.Dtm.Functions.DocumentFunction> _functions;
   
    /// <summary>
    /// Slot 0 is null to line up with the OnlineHelp header, and report k follows at slot k.
    /// </summary>
    private List<Fdt.Dtm.Reporting.ReportItem> _reports;

    // --------------------------------------------------------------------------------------------

    public DtmRootElementDocumentation()
    {
       _functions = new List<Fdt.Dtm.Functions.DocumentFunction>();
       _reports = new List<Fdt.Dtm.Reporting.ReportItem>();
    }

    // --------------------------------------------------------------------------------------------

    private static readonly string[] BATCH_COMMAND = { "fdt", "dtmrootelementdocumentation" };
    
    public string[] CreateBatchArguments(int nIndex, bool bInvokedByContextMenu)
    {
       return new string[] { nIndex.ToString()};
    }

    private int _nProjectHandle;
    private Guid _objectGuid;

    public string[] Subcommands
    {
       get
       {
          System.Collections.Generic.List<string> commands = new System.Collections.Generic.List<string>();
          // Only the selection query gates the listing here; the project-load check is made in
          // Enabled.
          if (FdtIntegration.Singleton.IsSelectedObjectDtmEnabled(out _nProjectHandle, out _objectGuid))
          {
             bool firstOccured;
            if (DtmInstanceController.LockDtmInstanceForCommand(_objectGuid))
            {

               // Both caches are cleared only after a successful lock. When locking fails, they
               // keep the previous listing's entries while the returned caption array is empty.
               _reports.Clear();
               _functions.Clear();
               List<ReportItem> Reports = FdtIntegration.Singleton.GetDtmReportItems(_nProjectHandle, _objectGuid);
               firstOccured = false;
               if ((Reports != null) && (Reports.Count > 0))
               {
                  foreach (ReportItem report in Reports)
                  {
                     // The header is emitted once, just before the first report, so no header
                     // appears when there are no reports.
                     if (!firstOccured)
                     {
                        firstOccured = true;
                        _reports.Add(null);
                        commands.Add(Strings.OnlineHelp);
                     }
                     _reports.Add(report);
                     commands.Add("   - " + report.Label);
                  }
               }
               int nDefaultFunctionIndex;
               List<FunctionItem> Functions = FdtIntegration.Singleton.GetDtmFunctionItems(_nProjectHandle, _objectGuid, out nDefaultFunctionIndex);
               if ((Functions != null) && (Functions.Count > 0))
               {
                  // The flag is reset so the function group gets its own header,
                  // PrintableFunction.
                  firstOccured = false;
                  foreach (FunctionItem function in Functions)
                  {
                     if (function is DocumentFunction)
                     {
                        // A document function must be enabled and visible, and its caption is
                        // built from Label directly, with no fallback to Descriptor.
                        if ((function.Enabled) && (!function.Hidden))
                        {
                           // The first qualifying function fills the header slot and is then added
                           // again below as its own entry.
                           if (!firstOccured)
                           {
                              _functions.Add((DocumentFunction)function);
                              commands.Add(Strings.PrintableFunction);
                              firstOccured = true;
                           }
                           _functions.Add((DocumentFunction)function);
                           commands.Add("   - " + function.Label);
                        }
                     }
                  }
               }
            }
          }
          return commands.ToArray();
       }
    }


    #region IListCommand2 Members

    public string[] CreateBatchArguments(int nIndex)
    {
      return CreateBatchArguments(nIndex, false);
    } 

    #endregion

    #region ICommand Members

    public void AddedToUI()
    {
    }

    public Guid Category
    {
      get { return FdtConstants.GUID_FDTCOMMANDCATEGORY; }
    }

    public String Name
    {
      get { return Strings.CommandDtmRootElementDocument_Name; }
    }

    public String Description
    {
      get { return Strings.CommandDtmRootElementDocument_Name; }
    }

    public String ToolTipText
    {
      get { return Name; }
    }

    public System.Drawing.Icon SmallIcon
    {
      get { return null; }
    }

    public System.Drawing.Icon LargeIcon
    {
      get { return null; }
    }

    public System.Boolean Enabled
    {
      get { return FdtIntegration.Singleton.CheckProjectLoadFinished() && FdtIntegration.Singleton.IsSelectedObjectDtmEnabled(out _nProjectHandle, out _objectGuid); }
    }

    public System.String[] BatchCommand
    {
      get { return DtmRootElementDocumentation.BATCH_COMMAND; }
    }

    public void ExecuteBatch(String[] arguments)
    {
       // Convert.ToInt32 throws on non-numeric text before either branch is tested.
       int nIndex = Convert.ToInt32(arguments[0]);
       // Example with reports A and B and functions F and G. The captions are [OnlineHelp, - A, -
       // B, PrintableFunction, - F, - G], _reports is [null, A, B] and _functions is [F, F, G].
       // Position 2 runs report B. Position 4 becomes 4-3=1 and runs F. Positions 0 and 3 are
       // headers and do nothing.
       if ((nIndex > 0) && (nIndex < _reports.Count))
       {
          FdtIntegration.Singleton.ExecuteDtmReport(_reports[nIndex], _nProjectHandle, _objectGuid, -1);
       }
       else if ((nIndex >= _reports.Count) && (nIndex < _reports.Count + _functions.Count))
       {
          nIndex = nIndex - _reports.Count;
          if (nIndex > 0)
          {
             FdtIntegration.Singleton.ExecuteDtmDocumentation(_functions[nIndex]);
          }
       }
    }

    public bool IsVisible(bool bContextMenu) { return true; }
    public string[] CreateBatchArguments() { return new string[0]; }
    public void RemovedFromUI()
    {
    }
    #endregion
  }
}
