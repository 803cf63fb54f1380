/*
 * Wraps a platform library version selection control so it can be hosted as its own UserControl.
 * Most calls go straight to the wrapped control, while SetAllItemsToNewestVersion goes through a
 * proxy around the wrapped control's internal listener.
 */
using System.Runtime.CompilerServices;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PelreLin.FenlaRex.CommonUtilities;
#nullable disable
namespace PelreLin.FenlaRex.AXDeviceConfig
{
  internal class LibVersionSelectionControlProxy : UserControl, IVersionSelectionControl
  {
    private readonly IVersionSelectionControl _targetObj;
    private readonly LibVersionSelectionControllerProxy _viewListener;
    private readonly LibVersionSelectionControlRemover _libSelectionControlRemover;

    public LibVersionSelectionControlProxy(UserControl targetControl)
    {
      this._targetObj = targetControl as IVersionSelectionControl;
      // _targetObj must be set before this call, since InitializeComponent adds the wrapped
      // control as a child.
      this.InitializeComponent();
      // Reads the wrapped control's private _viewListener field by reflection; if that value does
      // not implement IVersionSelectionControl, the as cast yields null.
      IVersionSelectionControl fieldValue = Reflection.GetPrivateFieldValue((object) this._targetObj, "_viewListener") as IVersionSelectionControl;
      this._viewListener = new LibVersionSelectionControllerProxy(fieldValue);
      this._libSelectionControlRemover = new LibVersionSelectionControlRemover(this._targetObj);
    }

    public bool NewVersionAvailable(bool bAutomaticUpdate)
    {
      return this._targetObj.NewVersionAvailable(bAutomaticUpdate);
    }

    public void Initialize() => this._targetObj.Initialize();

    public void Save() => this._targetObj.Save();

    public void Cancel() => this._targetObj.Cancel();

    public Dictionary<string, string> SetAllItemsToNewestVersion()
    {
      return this._viewListener.SetAllItemsToNewestVersion();
    }

    protected override void OnParentChanged(EventArgs e)
    {
      base.OnParentChanged(e);
      // Runs on every parent change and hands the remover the new parent, which is null when the
      // control is removed.
      this._libSelectionControlRemover.Initialize(this.Parent);
    }

    /// <summary>
    /// The proxy owns the wrapped control and the remover, so both are disposed along with it.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        (this._targetObj as UserControl)?.Dispose();
        this._libSelectionControlRemover.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add((Control) (this._targetObj as UserControl));
      this.MinimumSize = new Size(580, 486);
      this.Name = "LibVersionSelectionControl";
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
