/*
 * Builds one visualisation for each trend recording that defines a recording visu. It finds the
 * visu template, copies it into the trend folder and replaces its placeholder element with a
 * configured trend element. That element is linked to any legend, date-range and time-range
 * selector found in the copy, and the result is registered with VisuGeneratorExtender for
 * embedding. Copying uses IGeneratorHelpers2.CopyVisu with a callback when that interface is
 * available; otherwise it copies manually, adds the copy to the project and then replaces the
 * placeholder. The project handle, application guid, folder guid and cleanup list all come from
 * the shared TrendCreator.
 */
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Help;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Resources;
using PELTELOR.ElreVia.Core.Structure;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.ApplicationComposerTrendGenerator.Properties;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
  public class VisuCreator
  {
    private TrendCreator m_trendCreator;
    public static readonly string STR_TRENDPLACEHOLDER = "Trend_Placeholder";
    public static readonly string STR_TRENDLEGEND = "TrendLegend";
    public static readonly string STR_TRENDDATERANGESELECTOR = "TrendDateRangeSelector";
    public static readonly string STR_TRENDTIMERANGESELECTOR = "TrendTimeRangeSelector";
    internal static readonly string STR_TIMESELECTORTYPE = "VisuFbElemTimeSelector";
    internal static readonly string STR_DATERANGETYPE = "VisuFbElemDateRangeSelector";
    internal static readonly string STR_LEGENDTYPE = "VisuFbElemLegendDisplayer";

    public VisuCreator(TrendCreator trendCreator)
    {
      this.m_trendCreator = trendCreator;
    }

    public bool BuildTrendVisus(out string stError)
    {
      bool ret = true;
      stError = string.Empty;
      // Recordings without a TrendRecordingVisu are skipped. Results are combined with &=, so one
      // failure makes the result false while the remaining recordings are still processed.
      foreach (KeyValuePair<IObjectProperty, ITrendRecording> kvp in m_trendCreator.TrendRecordings)
      {
        if (kvp.Value.TrendRecordingVisu != null)
        {
          // The cast throws if a key is any IObjectProperty other than TrendRecordingProperty; its
          // module instance guid locates the owning instance.
          IModuleInstance mi = GH.Resolve<IModuleInstance>(m_trendCreator.ProjectHandle, ((TrendRecordingProperty)kvp.Key).ModuleInstanceGuid);
          ret &= this.BuildTrendVisu(mi, kvp.Value, out stError);
          // Supplies a generic message naming the current instance whenever the overall result is
          // false and the latest call left no text.
          if (!ret && string.IsNullOrWhiteSpace(stError))
            stError = string.Format(Resources.Err_UnableToCreateTrendVisu, GH.GetInstancePath(mi));
        }
      }
      return ret;
    }

    private bool BuildTrendVisu(IModuleInstance mi, ITrendRecording trendRecording, out string stError)
    {
      string stErrorInternal;
      // The template is looked up by name in the project that holds the instance's module
      // declaration, not in m_trendCreator.ProjectHandle.
      IVisualObject visuTemplate = VH.FindVisu(GH.Resolve<IModuleInstanceObject>(m_trendCreator.ProjectHandle, mi.InstanceGuid).MetaData.Declaration.DeclSyn.Pos.ProjectHandle,
                                               Guid.Empty, trendRecording.TrendRecordingVisu.VisuTemplate);
      if (visuTemplate == null)
      {
        stError = string.Format(Resources.Err_CouldNotFindVisu, trendRecording.TrendRecordingVisu.VisuTemplate);
        return false;
      }

      Guid gdCreatedVisu;
      // With IGeneratorHelpers2, the callback stores any error in the captured stErrorInternal,
      // which is checked once CopyVisu returns.
      IGeneratorHelpers2 gen = ACH.Helpers.GeneratorHelpers as IGeneratorHelpers2;
      if (gen != null)
      {
        stErrorInternal = string.Empty;
        // The name is "TrendVisu_" plus instance and recording names; instance Pump1 with
        // recording Temp gives "TrendVisu_Pump1_Temp".
        gdCreatedVisu = gen.CopyVisu(m_trendCreator.ProjectHandle, m_trendCreator.AppGuid, m_trendCreator.FolderGuid, "TrendVisu_" + mi.InstanceName + "_" + trendRecording.Name,
                                     false, false, visuTemplate.MetaObject.ProjectHandle, visuTemplate.MetaObject.ObjectGuid,
                                     delegate(IVisualObject vo) {
                                       this.ReplaceTrendElemPlaceholder(mi, trendRecording, vo, out stErrorInternal);
                                     });
        stError = stErrorInternal;
        if (!string.IsNullOrEmpty(stErrorInternal))
          return false;
      }
      else
      {
        // The copy is added to the project first, which yields gdCreatedVisu, and only then is its
        // placeholder replaced.
        IVisualObject newVisuInstance = VH.CopyVisuObj(visuTemplate);
        if (!this.AddVisuToProject(newVisuInstance, mi, trendRecording, out gdCreatedVisu, out stError))
          return false;
        if (!this.ReplaceTrendElemPlaceholder(mi, trendRecording, newVisuInstance, out stError))
          return false;
      }

      // The embedded name is read from the stub of the created object, so a name made unique on
      // insertion is the one embedded.
      EmbeddedVisuInfo embeddedInfo = new EmbeddedVisuInfo(trendRecording.TrendRecordingVisu.EmbeddingTarget, GH.GetStub(m_trendCreator.ProjectHandle, gdCreatedVisu).Name, m_trendCreator.AppGuid);
      TargetEmbeddedVisu tev = new TargetEmbeddedVisu(trendRecording.TrendRecordingVisu.VisuPlaceholder, embeddedInfo);
      // Stored per application and module instance so that GetEmbeddedVisus can return it later.
      VisuGeneratorExtender.AddVisu(m_trendCreator.AppGuid, mi.InstanceGuid, tev);
      return true;
    }

    /// <summary>
    /// Expects vo to be open for modification; the first element named Trend_Placeholder, compared
    /// case-insensitively, is the one replaced.
    /// </summary>
    private bool ReplaceTrendElemPlaceholderInner(IModuleInstance mi, ITrendRecording trendRecording, IVisualObject4 vo, out string stError)
    {
      bool ret = true;
      stError = string.Empty;
      IVisualElem15 placeholder = null;
      foreach (IVisualElem ve in vo.VisualElemList)
      {
        if (GH.StrEqCI(ve.InstanceName, STR_TRENDPLACEHOLDER))
        {
          // A matching element that is not IVisualElem15 becomes null here and is then reported as
          // a missing placeholder.
          placeholder = ve as IVisualElem15;
          break;
        }
      }

      if (placeholder == null)
      {
        stError = Resources.Err_PlaceholderTrendNotFound;
        return false;
      }

      Rectangle rect = new Rectangle();
      // The placeholder's Id becomes the trend's tab index, and its rectangle is read before
      // removal so the trend takes the same position and size.
      int nTabIndex = placeholder.Id;
      placeholder.GetRect(ref rect, true, false);
      vo.VisualElemList.Remove(placeholder);
      IVisualElem15 trend = APEnvironment.CreateGenericVisualElem();
      IVisualElemInitData5 initStructTrend = new VisualElemInitDataTrend(nTabIndex, vo.MetaObject.ObjectGuid, vo.Hotkeys, this.m_trendCreator.ProjectHandle);
      trend.Init(initStructTrend);
      trend.SetRect(rect.X, rect.Y, rect.Width, rect.Height);
      IVisualElemMember visuElemVisible = trend.GetVisualElemMember("m_xShowFrame", true, true);
      visuElemVisible.Value = (object)true;

      // This name ties the new element to its recording through m_sTrendRecording.
      string trendName = GH.GetTrendRecordingName(mi, trendRecording);
      // Set trend name
      IVisualElemMember visuElemVarName = trend.GetVisualElemMember("m_sTrendRecording", true, trendName);
      visuElemVarName.Value = trendName;

      // Hook up the legend.
      foreach (IVisualElem8 ve in vo.VisualElemList)
      {
        // Companions must match both instance name and type name, case-insensitively. Only the
        // first match is linked, and the link runs both ways: the companion stores the trend's
        // instance name, and the trend stores the companion's name under
        // m_AttachedElementInstances. If no companion matches, nothing is linked.
        if (GH.StrEqCI(ve.InstanceName, VisuCreator.STR_TRENDLEGEND) && GH.StrEqCI(ve.TypeName, VisuCreator.STR_LEGENDTYPE))
        {
          IVisualElemMember veClientName = ve.GetVisualElemMember("m_sLegendDisplayerClientInstanceName", true, trend.InstanceName);
          veClientName.Value = trend.InstanceName;

          IVisualElemMember veInstanceName = trend.GetVisualElemMember("m_AttachedElementInstances.m_sLegendDisplayerInstanceName", true, ve.InstanceName);
          veInstanceName.Value = ve.InstanceName;
          break;
        }
      }

      // Hook up the DateRangeSelector.
      foreach (IVisualElem8 ve in vo.VisualElemList)
      {
        // Same two-way linking for the date-range selector.
        if (GH.StrEqCI(ve.InstanceName, VisuCreator.STR_TRENDDATERANGESELECTOR) && GH.StrEqCI(ve.TypeName, VisuCreator.STR_DATERANGETYPE))
        {
          IVisualElemMember veClientName = ve.GetVisualElemMember("m_sDateRangeSelectorClientInstanceName", true, trend.InstanceName);
          veClientName.Value = trend.InstanceName;

          IVisualElemMember veInstanceName = trend.GetVisualElemMember("m_AttachedElementInstances.m_sDateRangeSelectorInstanceName", true, ve.InstanceName);
          veInstanceName.Value = ve.InstanceName;
          break;
        }
      }

      // Hook up the TimeRangeSelector.
      foreach (IVisualElem8 ve in vo.VisualElemList)
      {
        // Same two-way linking for the time-range selector.
        if (GH.StrEqCI(ve.InstanceName, VisuCreator.STR_TRENDTIMERANGESELECTOR) && GH.StrEqCI(ve.TypeName, VisuCreator.STR_TIMESELECTORTYPE))
        {
          IVisualElemMember veClientName = ve.GetVisualElemMember("m_sTimeSelectorClientInstanceName", true, trend.InstanceName);
          veClientName.Value = trend.InstanceName;

          IVisualElemMember veInstanceName = trend.GetVisualElemMember("m_AttachedElementInstances.m_sTimeSelectorInstanceName", true, ve.InstanceName);
          veInstanceName.Value = ve.InstanceName;
          break;
        }
      }
      // Added only after the loops, because adding to VisualElemList during a foreach over it
      // would invalidate the enumerator; the trend ends up last in the list.
      vo.VisualElemList.Add(trend);

      // ret is never changed after initialisation, so reaching this line means success.
      return ret;
    }

    private bool ReplaceTrendElemPlaceholder(IModuleInstance mi, ITrendRecording trendRecording, IVisualObject vo, out string stError)
    {
      // A visu not yet open for modification is resolved again by guid and edited through
      // ModifyObjectWrapper inside the using block.
      if (!vo.MetaObject.IsToModify)
      {
        vo = GH.ResolveW<IVisualObject4>(m_trendCreator.ProjectHandle, vo.MetaObject.ObjectGuid);
        using (ModifyObjectWrapper<IVisualObject4> keepV = new ModifyObjectWrapper<IVisualObject4>(vo as IVisualObject4))
          return this.ReplaceTrendElemPlaceholderInner(mi, trendRecording, keepV.Obj, out stError);
      }
      else return this.ReplaceTrendElemPlaceholderInner(mi, trendRecording, (IVisualObject4)vo, out stError);
    }

    /// <summary>
    /// A null visu, or a guid the object manager does not know, returns Err_UnableToCreateVisu with
    /// gdCreatedVisu possibly left empty.
    /// </summary>
    private bool AddVisuToProject(IVisualObject visu, IModuleInstance mi, ITrendRecording trendRecording, out Guid gdCreatedVisu, out string stError)
    {
      stError = null;
      gdCreatedVisu = Guid.Empty;
      if (visu != null)
      {
        string stNewName = GH.MakeNameUnique(this.m_trendCreator.ProjectHandle, this.m_trendCreator.AppGuid, "TrendVisu_" + mi.InstanceName + "_" + trendRecording.Name);
        // The returned object replaces the local reference because the new guid is read from it.
        visu = GH.AddObjToFolder<IVisualObject>(this.m_trendCreator.ProjectHandle, this.m_trendCreator.FolderGuid, stNewName, visu);
        gdCreatedVisu = visu.MetaObject.ObjectGuid;
        // Registered with TrendCleanup so the created visu is tracked for later removal.
        this.m_trendCreator.TrendCleanup.AddObject(gdCreatedVisu);
      }
      if ((gdCreatedVisu == Guid.Empty) || !APEnvironment.ObjectMgr.ExistsObject(this.m_trendCreator.ProjectHandle, gdCreatedVisu))
      {
        stError = Resources.Err_UnableToCreateVisu;
        return false;
      }
      return true;
    }
  }
}
