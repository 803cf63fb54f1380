/*
 * Builds a dynamic submenu of the selected DTM's executable functions that have an application id.
 * Each function is shown under a name derived from that id, and the chosen one is run. Subcommands
 * rebuilds the caption array and the _functions cache in step, so caption i runs _functions[i].
 * ExecuteBatch parses the position produced by CreateBatchArguments and passes the cached function
 * to ExecuteDtmFunction, together with the project handle and object GUID captured during listing.
 * Functions without an application id are listed by DtmFunctions instead.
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
  [TypeGuid("{A4D7C288-B07E-4a36-9CCF-0B501D10699F}")]
  public class DtmStandardFunctions : IListCommand2, ICommand
  {
    // --------------------------------------------------------------------------------------------

    private List<Fdt.Dtm.Functions.ExecutableFunction> _functions;

    // --------------------------------------------------------------------------------------------

    public DtmStandardFunctions()
    {
       _functions = new List<Fdt.Dtm.Functions.ExecutableFunction>();
    }

    // --------------------------------------------------------------------------------------------

    private static readonly string[] BATCH_COMMAND = { "fdt", "dtmstandardfunctions" };

    /// <summary>
    /// Encodes the submenu position as a decimal string, for example index 0 gives {"0"}. The
    /// context-menu flag does not change the result.
    /// </summary>
    public string[] CreateBatchArguments(int nIndex, bool bInvokedByContextMenu)
    {
       return new string[] { nIndex.ToString() };
    }

    /// <summary>
    /// Enabled and Subcommands write these through out parameters, and ExecuteBatch passes them as
    /// the target of the function call.
    /// </summary>
    private int _nProjectHandle;
    private Guid _objectGuid;

    public string[] Subcommands
    {

       get
       {
          System.Collections.Generic.List<string> commands = new System.Collections.Generic.List<string>();
          if (Enabled && FdtIntegration.Singleton.IsSelectedObjectDtmEnabled(out _nProjectHandle, out _objectGuid))
          {
             // The cache is cleared before the lock attempt, so a failed lock leaves it empty and
             // ExecuteBatch then runs nothing.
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
                         // A function must be visible and enabled and must carry an application id
                         // to be listed.
                         if (((!function.Hidden) && (function.Enabled)) && (((ExecutableFunction)function).ApplicationId.HasValue))
                         {
                            // Compares each Fdt.ApplicationId name with the id's ToString() and
                            // adds the function on the first match. The break keeps it to one
                            // entry even if GetValues yields a value more than once. An id with no
                            // named member converts to a number, matches no name and is not
                            // listed.
                            foreach (Fdt.ApplicationId testAppId in Enum.GetValues(typeof(Fdt.ApplicationId)))
                            {
                               string testAppName = Enum.GetName(typeof(Fdt.ApplicationId), testAppId);
                               if (((ExecutableFunction)function).ApplicationId.HasValue)
                               {
                                  if (((ExecutableFunction)function).ApplicationId.Value.ToString() == testAppName)
                                  {
                                     _functions.Add((ExecutableFunction)function);
                                     // The caption comes from
                                     // FdtHelper.GetNameForFdtApplicationID, which is given the
                                     // nullable id as it stands.
                                     commands.Add(FdtHelper.GetNameForFdtApplicationID(((ExecutableFunction)function).ApplicationId));
                                     break;
                                  }
                               }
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
      get { return Strings.CommandDtmStandardFunctions_Name; }
    }

    public String Description
    {
      get { return Strings.CommandDtmStandardFunctions_Name; }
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
      // first.
      get { return FdtIntegration.Singleton.CheckProjectLoadFinished() && FdtIntegration.Singleton.IsSelectedObjectDtmEnabled(out _nProjectHandle, out _objectGuid); }
    }

    public System.String[] BatchCommand
    {
      get { return DtmStandardFunctions.BATCH_COMMAND; }
    }

    public void ExecuteBatch(String[] arguments)
    {
       // Convert.ToInt16 throws FormatException on non-numeric text and OverflowException outside
       // the Int16 range, before the range check.
       int nIndex = Convert.ToInt16(arguments[0]);
       if ((nIndex >= 0) && (nIndex < _functions.Count))
          FdtIntegration.Singleton.ExecuteDtmFunction(_functions[nIndex], true, _nProjectHandle, _objectGuid);
    }

    public bool IsVisible(bool bContextMenu) { return true; }
    public string[] CreateBatchArguments() { return new string[0]; }
    public void RemovedFromUI()
    {
    }
    #endregion
  }
}
