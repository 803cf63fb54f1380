/*
 * A MEF-exported patcher whose base class is given EventId.UIReady. Its DoPatching runs the base
 * step, creates a component instance by GUID, and then applies the manual patches in a fixed
 * order.
 */
using System;
using System.ComponentModel.Composition;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{
  [Export(typeof(IDIAPatcher))]
  [DiaPatcher("{F3FD896A-347B-4859-85EE-A5F8F9F66CDC}")]
  public class UiReadyPatcher : DIAPatcher<UiReadyPatcher>
  {
    #region Public Constructors

    public UiReadyPatcher()
      : base(EventId.UIReady)
    {
    }

    #endregion Public Constructors
    #region Protected Methods

    /// <summary>
    /// 繼承此方法以自訂執行patching時的動作
    /// </summary>
    protected override void DoPatching(object targetObj)
    {
      base.DoPatching(targetObj);

      ComponentManager.Singleton.CreateInstance<IArchivable>(new Guid("{B6A18D24-A045-4a81-A2AC-7044C6F553C0}"));

      // The boolean results of these manual patches are ignored, so a failure in one does not stop
      // the next.
      TraceVariablePatch.DoPatching();

      FlatAdressAssignmentStrategyPatch.DoPatching();

      ECATDeviceEditorPatch.DoPatching();
    }

    #endregion Protected Methods
  }
}
