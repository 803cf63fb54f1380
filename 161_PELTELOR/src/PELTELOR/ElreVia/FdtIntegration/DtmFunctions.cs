/*
 * Builds a dynamic submenu of the selected DTM's executable functions that have no application id,
 * and runs the one the user picks. Each read of Subcommands rebuilds two lists in step: the
 * caption array it returns and the _functions cache. As a result, submenu position i maps to
 * _functions[i]. CreateBatchArguments turns a position into one string argument. ExecuteBatch
 * parses that argument back and passes the cached function to ExecuteDtmFunction, together with
 * the project handle and object GUID recorded during listing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands.BatchCommand;
using Fdt.Dtm.Functions;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.FdtIntegration
{
  [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
  [TypeGuid("{D780E95A-9F7F-474a-828C-9AEEB2B2E118}")]
  public class DtmFunctions : IListCommand2, ICommand
  {
    // --------------------------------------------------------------------------------------------

    private List<Fdt.Dtm.Functions.ExecutableFunction> _functions;

    // --------------------------------------------------------------------------------------------

    public DtmFunctions()
    {
       _functions = new List<Fdt.Dtm.Functions.ExecutableFunction>();
    }

    // --------------------------------------------------------------------------------------------

    private static readonly string[] BATCH_COMMAND = { "fdt", "dtmfunctions" };


    /// <summary>
    /// Encodes the submenu position as a decimal string; for example, index 2 gives {"2"}. The
    /// context-menu flag does not change the result.
    /// </summary>
    public string[] CreateBatchArguments(int nIndex, bool bInvokedByContextMenu)
    {
       return new string[] { nIndex.ToString() };
    }

    /// <summary>
    /// Enabled and Subcommands write these through out parameters, and ExecuteBatch uses them as
    /// the target of the function call.
    /// </summary>
    private int _nProjectHandle;
    private Guid _objectGuid;

    public string[] Subcommands
    {
       get
       {
          System.Collections.Generic.List<string> commands = new System.Collections.Generic.List<string>();
          // Enabled runs the same selection query, so the fields are refreshed twice before they
          // are used for the lookup below.
          if (Enabled && FdtIntegration.Singleton.IsSelectedObjectDtmEnabled(out _nProjectHandle, out _objectGuid))
          {
             // The cache is cleared before the lock attempt. If locking fails, the cache stays
             // empty and any later ExecuteBatch index falls outside its range.
             _functions.Clear();
             if (DtmInstanceController.LockDtmInstanceForCommand(_objectGuid))
             {
                int nDefaultFunctionIndex;
                List<FunctionItem> Functions = FdtIntegration.Singleton.GetDtmFunctionItems(_nProjectHandle, _objectGuid, out nDefaultFunctionIndex);
                if ((Functions != null) && (Functions.Count > 0))
                {
                   foreach (FunctionItem function in Functions)
                   {
                      if (function is ExecutableFunction)
                      {
                         // Only visible, enabled functions without an application id are listed
                         // here; functions that have one are handled by DtmStandardFunctions.
                         if (((!function.Hidden) && (function.Enabled)) && (!((ExecutableFunction)function).ApplicationId.HasValue))
                         {
                            // Label is preferred and Descriptor is the fallback; a function with
                            // both empty is skipped and takes no position. For example, functions
                            // A (label), B (neither) and C (descriptor only) give captions [A,
                            // C-descriptor], so position 1 runs C.
                            if (!String.IsNullOrEmpty(function.Label))
                            {
                               commands.Add(function.Label);
                               _functions.Add((ExecutableFunction)function);
                            }
                            else if (!String.IsNullOrEmpty(function.Descriptor))
                            {
                               commands.Add(function.Descriptor);
                               _functions.Add((ExecutableFunction)function);
                            }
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

    /// <summary>
    /// Delegates to the two-argument overload with the context-menu flag set to false.
    /// </summary>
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
      get { return Strings.CommandDtmFunctions_Name; }
    }

    public String Description
    {
      get { return Strings.CommandDtmFunctions_Name; }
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
      // Each read overwrites _nProjectHandle and _objectGuid, unless the project load check fails
      // first and short-circuits the selection query.
      get { return FdtIntegration.Singleton.CheckProjectLoadFinished() && FdtIntegration.Singleton.IsSelectedObjectDtmEnabled(out _nProjectHandle, out _objectGuid); }
    }

    public System.String[] BatchCommand
    {
      get { return DtmFunctions.BATCH_COMMAND; }
    }

    public void ExecuteBatch(String[] arguments)
    {
      // The index comes from the last Subcommands read; an out-of-range value runs nothing.
      int nIndex = Convert.ToInt16(arguments[0]);
      if ((nIndex >= 0) && (nIndex < _functions.Count))
      {
        ExecutableFunction myFunction = _functions[nIndex];
        // The second argument is true only when the cached function is a UiFunction.
        FdtIntegration.Singleton.ExecuteDtmFunction(myFunction, myFunction is UiFunction, _nProjectHandle, _objectGuid);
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
