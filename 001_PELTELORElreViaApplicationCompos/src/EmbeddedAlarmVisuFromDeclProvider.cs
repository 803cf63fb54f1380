/*
 * Checks and collects the embedded alarm visus that module declarations ask for. Starting from
 * each top-level instance, both paths walk the instance tree breadth-first along slot connections
 * with ESlotOwnership.Parent and act on instances whose declaration is an IAlarmExtensionDecl2
 * with an EmbeddedAlarmVisu. The check verifies that each such instance's page visu holds the
 * named placeholder element and that no alarm class template occurs twice; the collection returns
 * one clone per declaring instance.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
  internal class EmbeddedAlarmVisuFromDeclProvider : IEmbeddedAlarmVisuProvider
  {

    #region IEmbeddedAlarmVisuProvider Members

    public bool CheckEmbeddedAlarmVisus(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel)
    {
      var bOk = true;
      foreach (var ttopInstance in toplevel)
      {
        // &= does not short-circuit, so the remaining instances and the templates are still
        // checked after a failure and every problem is logged in one pass; the result is true only
        // if all checks pass.
        bOk &= CheckEmbeddedAlarmVisusOfInstance(args, ttopInstance);
      }
      bOk &= CheckAlarmGroupTemplates(args);
      return bOk;
    }

    #endregion

    private bool CheckEmbeddedAlarmVisusOfInstance(IGeneratorArgs args, IModuleInstance instance)
    {
      var bOk = true;
      // A list used as a FIFO queue: the front is taken by RemoveAt(0) and children are appended,
      // so a parent is checked before its children. Example: A owning B and C, with B owning D, is
      // visited as A, B, C, D.
      var queModuleInstances = new List<IModuleInstance>(Fun.Tuple(instance));
      while (queModuleInstances.Count > 0)
      {
        var tThisInst = queModuleInstances[0];
        queModuleInstances.RemoveAt(0);
        // as yields null for any other declaration type, so such an instance is skipped but its
        // children are still queued below.
        var tDecl = DH.GetALGDecl(args.ProjectHandle, tThisInst) as IAlarmExtensionDecl2;
        if (tDecl != null && tDecl.EmbeddedAlarmVisu != null)
        {
          var stPageVisu = VH.GetPageVisu(tThisInst);
          if (string.IsNullOrWhiteSpace(stPageVisu))
          {
            // A missing page visu is logged as a warning and leaves bOk unchanged, so it does not
            // fail the check.
            args.Logger.Log(ELogSeverity.Warning, new LPos(args.ProjectHandle, tThisInst.InstanceGuid, -1, 0),
              string.Format(Strings.Chk_Err_InstanceHasNoPageVisu, tThisInst.InstanceName));
          }
          else
          {
            var topVisu = GH.Resolve<IModuleInstanceObject>(args.ProjectHandle, tThisInst.InstanceGuid);
            var visu = VH.FindVisu(topVisu.MetaData.Declaration.DeclSyn.Pos.ProjectHandle, Guid.Empty, stPageVisu);
            var tEmbVisuPlaceholder = VH.GetVisuElemByName(visu, tDecl.EmbeddedAlarmVisu.Placeholder);
            if (tEmbVisuPlaceholder == null)
            {
              bOk = false;
              args.Logger.Log(ELogSeverity.Error, new LPos(args.ProjectHandle, tThisInst.InstanceGuid, -1, 0),
                string.Format(Strings.Chk_Err_CannotFindPlaceholderElem, tDecl.EmbeddedAlarmVisu.Placeholder, stPageVisu));
            }
          }
        }
        foreach (var slot in tThisInst.Slots)
        {
          foreach (var childInst in slot.Modules)
          {
            // Connections with any other ownership are not followed, so modules reached through
            // them are neither checked here nor collected by CollectEmbeddedAlarmVisus.
            if (childInst.Ownership == ESlotOwnership.Parent)
            {
              queModuleInstances.Add(childInst.Target);
            }
          }
        }
      }
      return bOk;
    }

    private bool CheckAlarmGroupTemplates(IGeneratorArgs args)
    {
      var dictTemplates = new Dictionary<IAlarmClassTemplateObject, Guid>();
      foreach (var template in Fun.Filter((Guid gd) => IsAlarmClassTemplate(gd, args.ProjectHandle),
        APEnvironment.ObjectMgr.GetAllObjects(args.ProjectHandle)))
      {
        var dtl = GH.Resolve<IAlarmClassTemplateObject>(args.ProjectHandle, template);
        // Two template Guids whose resolved objects compare equal as dictionary keys count as a
        // duplicate; the method logs the first such case and returns false at once, so later
        // duplicates go unreported.
        if (dictTemplates.ContainsKey(dtl))
        {
          args.Logger.Log(ELogSeverity.Error, new LPos(args.ProjectHandle, template, -1, 0),
            string.Format(Strings.Chk_Err_TemplateExistsTwice, dtl.MetaObject.Name));
          return false;
        }
        dictTemplates[dtl] = template;
      }
      return true;
    }

    private bool IsAlarmClassTemplate(Guid gd, int nProj)
    {
      var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gd);
      if (stub.ParentObjectGuid == Guid.Empty && typeof(IAlarmClassTemplateObject).IsAssignableFrom(stub.ObjectType)) { return true; }
      return false;
    }

    public IEnumerable<IEmbeddedAlarmVisu> GetEmbeddedAlarmVisus(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel)
    {
      var embVisuFromDecl = new List<IEmbeddedAlarmVisu>();
      foreach (var topInst in toplevel)
      {
        var implObj = GH.Resolve<IModuleInstanceObject>(args.ProjectHandle, topInst.InstanceGuid);
        var appGuid = ACH.MH.GetToplevelHome(implObj);
        embVisuFromDecl.AddRange(CollectEmbeddedAlarmVisus(args, appGuid, topInst));
      }
      return embVisuFromDecl;
    }

    private IEnumerable<IEmbeddedAlarmVisu> CollectEmbeddedAlarmVisus(IGeneratorArgs args, Guid gdApp, IModuleInstance instance)
    {
      var lst = new List<IEmbeddedAlarmVisu>();
      var queModuleInstances = new List<IModuleInstance>(Fun.Tuple(instance));
      while (queModuleInstances.Count > 0)
      {
        var tThisInst = queModuleInstances[0];
        queModuleInstances.RemoveAt(0);
        var tDecl = DH.GetALGDecl(args.ProjectHandle, tThisInst) as IAlarmExtensionDecl2;
        if (tDecl != null && tDecl.EmbeddedAlarmVisu != null)
        {
          // AppGuid and ModuleInstance are set on the result of Clone rather than on
          // tDecl.EmbeddedAlarmVisu itself; the cast throws InvalidCastException if that object
          // does not implement ICloneable.
          var tEmbVis = (IEmbeddedAlarmVisu)((ICloneable)tDecl.EmbeddedAlarmVisu).Clone();
          tEmbVis.AppGuid = gdApp;
          tEmbVis.ModuleInstance = tThisInst;
          lst.Add(tEmbVis);
        }
        foreach (var tSlot in tThisInst.Slots)
        {
          foreach (var tConn in tSlot.Modules)
          {
            if (tConn.Ownership == ESlotOwnership.Parent)
            {
              queModuleInstances.Add(tConn.Target);
            }
          }
        }
      }
      return lst;
    }

  }
}
