/*
 * Abstract base for the tiles in a sequence editor graphic: each tile wraps one sequence step,
 * builds its icon, title and child rows, and paints itself with shared rounded-rectangle helpers.
 * The constructor resolves the step's module instance and reads the online expressions and
 * connection colours from the module's step declaration. SetCellSizeAndLocation then places the
 * tile and, through InitTitleParameters and AddParamsRefsIOsCommentVars, adds child cells and sums
 * their heights. While the editor is online, OnAdditionalPaint runs CheckForOnlineState, which
 * creates or releases boolean watch variables; their Changed events call Refresh, and
 * OnPaintAboveCellLayer picks highlights from their values. A static counter of live tiles decides
 * when the shared static text font is disposed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DevLogistic;
using PELTELOR.ElreVia.ModuleStepExtension;
using PELTELOR.ElreVia.ModuleStepExtension.ComposerH;
using PELTELOR.ElreVia.MsgStorageImpl;
using PELTELOR.ElreVia.Utilities;
using ComposerSequenceEditor.Properties;

namespace PELTELOR.ElreVia.ComposerSequenceEditor {
  public abstract class MSECell : GfxCell, IMSECell
  {
    public ISequenceStep m_Sequence;//The sequence step connected to the tile
    public IModuleStepEditor m_MSE;
    public bool m_bToArrow;
    public bool m_bHovered;
    public bool m_bSelectable;
    public bool m_bPrinting;
    /// <summary>
    /// Factor used by every Scaled overload; each product is truncated toward zero by an int cast.
    /// </summary>
    public float m_fScale;
    /// <summary>
    /// Title height divided back by the scale, so it holds an unscaled value: a title of 75 pixels
    /// at scale 1.5 is stored as 50.
    /// </summary>
    public int m_iCellHeightSum;
    public Bitmap m_IconBitmap;
    public string m_sTileName;
    public int m_iTileNameHeight;
    /// <summary>
    /// Shared by all tiles; each constructor whose module resolves replaces it with a pixel font of
    /// FontText.Size times Scale, so the most recently built tile sets the size for all of them.
    /// </summary>
    public static Font m_TextFont;
    /// <summary>
    /// Raised by one in each constructor and lowered once per tile in Dispose; the font is disposed
    /// when it reaches zero or below.
    /// </summary>
    private static int s_iTileCount;
    /// <summary>
    /// Keeps a second Dispose call on the same tile from lowering the shared counter again.
    /// </summary>
    private bool m_bTileCounted;
    /// <summary>
    /// Watch references stay null until CheckForOnlineState creates them during an online paint.
    /// </summary>
    public IOnlineVarRef2 m_OnlineVarActive;
    public IOnlineVarRef2 m_OnlineVarBreakpoint;
    public IOnlineVarRef2 m_OnlineVarBreakpointActive;
    /// <summary>
    /// Both mode flags are cleared for good when creating their watch variable throws, so a failing
    /// expression is not retried on every paint.
    /// </summary>
    public bool m_bHasOnlineActiveMode;
    public bool m_bHasOnlineBreakpointMode;
    public string m_sOnlineActExpr;
    public string m_sOnlineBrkExpr;
    public string m_sOnlineBrkActExpr;
    public abstract void DrawHover(Graphics G);
    public abstract void DrawOnlineActive(Graphics G);
    public abstract void DrawOnlineBreakpoint(Graphics G);
    public abstract void DrawOnlineBreakpointActive(Graphics G);
    public abstract void DrawSelect(Graphics G);
    public abstract void DrawSelect(Graphics G, Point Position);
    public abstract void DrawShadow(Graphics G);
    public abstract bool IsBranch();
    public abstract bool IsParallel();

    public MSECell(IModuleStepEditor MSE, ISequenceStep mS, bool Printing, float Scale)
    {
      m_Sequence = mS;
      m_bHovered = false;
      m_bPrinting = Printing;
      m_fScale = Scale;
      m_MSE = MSE;
      s_iTileCount++;
      m_bTileCounted = true;

      m_OnlineVarActive = null;
      m_OnlineVarBreakpoint = null;
      m_OnlineVarBreakpointActive = null;

      // Colours and online flags are only filled in when the module metadata resolves; otherwise
      // the tile gets a fallback icon and keeps the default values.
      IModuleInstanceObject modInstObj = OH.Resolve<IModuleInstanceObject>(Common.PrimaryProject().Handle, m_Sequence.Instance.InstanceGuid);
      IModule tModule;
      tModule = modInstObj.MetaData;
      if (tModule != null) {
        m_IconBitmap = modInstObj.MetaData.MetaData.SmallIcon.ToBitmap();
        // White pixels of the icon become transparent, so the tile face shows through them.
        m_IconBitmap.MakeTransparent(Color.White);
        // Example: a base font size of 12 at scale 0.5 gives a 6-pixel font.
        m_TextFont = new Font(MSECellConstants.FontText.FontFamily, MSECellConstants.FontText.Size * Scale, MSECellConstants.FontText.Style, GraphicsUnit.Pixel);
        IModuleStepDecl modStepDecl;
        modStepDecl = (IModuleStepDecl)tModule.GetExtensionDecl(ModuleStepDeclCreator.ID);
        if (modStepDecl != null) {
          m_sOnlineActExpr = modStepDecl.OnlineActiveExpr;
          m_sOnlineBrkExpr = modStepDecl.OnlineBreakpointExpr;
          m_sOnlineBrkActExpr = modStepDecl.OnlineBreakpointActiveExpr;
          // Only an exactly empty string turns the active highlight off.
          if (m_sOnlineActExpr == String.Empty) {
            m_bHasOnlineActiveMode = false;
          }
          else {
            m_bHasOnlineActiveMode = true;
          }
          // Breakpoint mode needs both expressions because CheckForOnlineState creates both watch
          // variables under this single flag.
          if (m_sOnlineBrkExpr == String.Empty || m_sOnlineBrkActExpr == String.Empty) {
            m_bHasOnlineBreakpointMode = false;
          }
          else {
            m_bHasOnlineBreakpointMode = true;
          }
          // Colours only change while this step still has the default colour; a step with exactly
          // one parent takes over that parent's colour.
          if (m_Sequence.ConnectionLineColor == MSECellConstants.ColorConnectionLine) { //propagate others title colors from default values
            if (m_Sequence.Parents.Count == 1) {
              m_Sequence.ConnectionLineColor = m_Sequence.Parents[0].ConnectionLineColor;
            }
            if (m_Sequence.Childs.Count > 1) {
              // With several children, each child is coloured by the slot of this module it hangs
              // from: A slots give the A colour and B slots give the B colour. For any other slot,
              // the default colour is written to this step itself, not to the child.
              foreach (ISequenceStep seqStep in m_Sequence.Childs) { //paint convergency A or B
                IModuleInstanceObject modInstObjChild = OH.Resolve<IModuleInstanceObject>(Common.PrimaryProject().Handle, seqStep.Instance.InstanceGuid);
                // The child is cast to IHasParentSlot to read the id of the slot it occupies,
                // which is then compared with the declaration's A and B lists.
                if (modStepDecl.AConnectionColor.Contains(((IHasParentSlot)modInstObjChild).ParentSlotObject.SlotId)) {
                  seqStep.ConnectionLineColor = MSECellConstants.ColorAConnectionLine;
                }
                else if (modStepDecl.BConnectionColor.Contains(((IHasParentSlot)modInstObjChild).ParentSlotObject.SlotId)) {
                  seqStep.ConnectionLineColor = MSECellConstants.ColorBConnectionLine;
                }
                else { //slot is not in a or b (transition)
                  m_Sequence.ConnectionLineColor = MSECellConstants.ColorConnectionLine;
                }
              }
            }
          }
        }
      }
      else { //Module Missing Data
        m_IconBitmap = Icons.OptionsEditorSmall.ToBitmap();
        m_IconBitmap.MakeTransparent(Color.White);
      }
      GfxCellAttributes fa = new GfxCellAttributes();
      Attributes = fa;
    }
    /// <summary>
    /// Does nothing when disposing is false. Otherwise it frees this tile's icon, lowers the tile
    /// count once, and frees the shared font when no counted tiles remain.
    /// </summary>
    public virtual void Dispose(bool disposing)
    {
      if (disposing) {
        if (m_IconBitmap != null) {
          m_IconBitmap.Dispose();
        }
        if (m_bTileCounted) {
          m_bTileCounted = false;
          s_iTileCount--;
        }
        if (m_TextFont != null && s_iTileCount <= 0) {
          m_TextFont.Dispose();
          m_TextFont = null;
        }
      }
    }

    public override Size PreferredSize
    {
      get {
        return Size;
      }
    }
    public override Boolean UserCanMove { get { return true; } }
    public override Boolean UserCanResize { get { return false; } }
    /// <summary>
    /// Selection is blocked whenever the editor is online, even for selectable tiles.
    /// </summary>
    public override Boolean UserCanSelect { get { return m_bSelectable && !m_MSE.IsOnline; } }

    public ISequenceStep Sequence
    {
      get {
        return m_Sequence;
      }
      set {
        m_Sequence = value;
      }
    }
    public bool ToArrow
    {
      get { return m_bToArrow; }
    }
    /// <summary>
    /// Default connection points are null; the derived tile shapes supply their own.
    /// </summary>
    public virtual Point[] PFrom
    {
      get { return null; }
    }
    public virtual Point[] PTo
    {
      get { return null; }
    }
    public bool Printing
    {
      get { return m_bPrinting; }
    }
    public float Scale
    {
      get { return m_fScale; }
    }
    public IModuleStepEditor ModuleStepEditor
    {
      get { return m_MSE; }
    }
    public bool IsOnlineActive
    {
      get {
        // False when no watch variable has been created yet, even if the editor is online.
        return m_OnlineVarActive != null && IsOnlineVar(m_OnlineVarActive);
      }
    }
    public bool OnlineBreakpoint
    {
      get {
        return m_OnlineVarBreakpoint != null && IsOnlineVar(m_OnlineVarBreakpoint);
      }
      // Writes through SetOnlineVar; the assignment is ignored when no breakpoint watch exists or
      // the variable is not active and boolean.
      set {
        if (m_OnlineVarBreakpoint != null) {
          SetOnlineVar(m_OnlineVarBreakpoint, value);
        }
      }
    }
    public bool IsOnlineBreakpointActive
    {
      get {
        return m_OnlineVarBreakpointActive != null && IsOnlineVar(m_OnlineVarBreakpointActive);
      }
    }

    public MSEGfxControl MSEGfxControl
    {
      get {
        // Null when the hosting control's parent is not an MSEGfxControl.
        return Control.Parent as MSEGfxControl;
      }
    }
    public bool HasOnlineActiveMode
    {
      get {
        return m_bHasOnlineActiveMode;
      }
    }
    public bool HasOnlineBreakpointMode
    {
      get {
        return m_bHasOnlineBreakpointMode;
      }
    }

    protected override void OnPaintBelowCellLayer(PaintEventArgs e)
    {
      base.OnPaintBelowCellLayer(e);
    }
    protected override void OnPaintAboveCellLayer(PaintEventArgs e)
    {
      base.OnPaintAboveCellLayer(e);

      // Offline, only the selection highlight is drawn. Online, the active fill takes precedence
      // over the breakpoint-active fill, and the breakpoint outline is drawn on top of either.
      // Hover is drawn last, so it overlays everything.
      if (!m_MSE.IsOnline) {
        if (Selected && m_bSelectable) {
          DrawSelect(e.Graphics);
        }
      }
      else {
        if (IsOnlineVar(m_OnlineVarActive)) {
          DrawOnlineActive(e.Graphics);
        }
        else if (IsOnlineVar(m_OnlineVarBreakpointActive)) {
          DrawOnlineBreakpointActive(e.Graphics);
        }
        if (IsOnlineVar(m_OnlineVarBreakpoint)) {
          DrawOnlineBreakpoint(e.Graphics);
        }
      }
      if (m_bHovered) {
        DrawHover(e.Graphics);
      }
    }

    protected override void OnMouseEnter(EventArgs e)
    {
      base.OnMouseEnter(e);
      m_bHovered = true;
      Refresh();
    }
    protected override void OnMouseLeave(EventArgs e)
    {
      base.OnMouseLeave(e);
      m_bHovered = false;
      Refresh();
    }
    /// <summary>
    /// The changed reference is not inspected; any change repaints the whole tile.
    /// </summary>
    public void OnOnlineVarChange(IOnlineVarRef varRef)
    {
      Refresh();
    }
    public virtual void OnAdditionalPaint(Object sender, PaintEventArgs e)
    {
      // Watch variables are created or released lazily during painting, so a tile that is never
      // painted never subscribes to online values.
      CheckForOnlineState(e.Graphics);
    }

    /// <summary>
    /// AutoScrollPosition reads back negative offsets, so subtracting it turns the control-relative
    /// point into an absolute scroll target. Half of the visible width is subtracted horizontally.
    /// No offset is added vertically.
    /// </summary>
    public void CenterViewToCell()
    {
      //scroll view to cell, center it
      Point c = m_MSE.MSEGfxControl.GfxControl.PointToControl(Location);
      // Example: cell point (400,300), AutoScrollPosition (-100,-50) and client width 600 give the
      // target (400+100-300, 300+50) = (200,350).
      m_MSE.MSEGfxControl.GfxControl.AutoScrollPosition =
        new Point(c.X - m_MSE.MSEGfxControl.GfxControl.AutoScrollPosition.X - m_MSE.MSEGfxControl.GfxControl.ClientSize.Width / 2,
          c.Y - m_MSE.MSEGfxControl.GfxControl.AutoScrollPosition.Y);
    }

    public Point Scaled(Point p)
    {
      // Example at scale 1.5: (7,3) becomes (10,4) because 10.5 and 4.5 are truncated.
      return new Point((int)(p.X * m_fScale), (int)(p.Y * m_fScale));
    }

    public Rectangle Scaled(Rectangle r)
    {
      // Each component is scaled and truncated separately, so the scaled right edge can differ by
      // a pixel from the truncated product of X+Width.
      return new Rectangle((int)(r.X * m_fScale), (int)(r.Y * m_fScale), (int)(r.Width * m_fScale), (int)(r.Height * m_fScale));
    }

    public Int32 Scaled(Int32 i)
    {
      return (int)(i * m_fScale);
    }

    public Size Scaled(Size s)
    {
      return new Size((int)(s.Width * m_fScale), (int)(s.Height * m_fScale));
    }

    public Boolean IsOnlineVar(IOnlineVarRef2 onlineVar)
    {
      // The checks short-circuit in order, so Value is only cast to Boolean once the variable
      // exists, is active and has a boolean type. Offline or null always yields false.
      return m_MSE.IsOnline &&
        onlineVar != null &&
        onlineVar.State == VarRefState.Active &&
        onlineVar.Expression.Type.Class == TypeClass.Boolean &&
        (Boolean)onlineVar.Value;
    }
    public void SetOnlineVar(IOnlineVarRef2 onlineVar, Boolean val)
    {
      // Does nothing when any condition fails. Otherwise the prepared value is set and a
      // one-element variable list is written to the online application named by the editor's
      // online state.
      if (m_MSE.IsOnline &&
        onlineVar != null &&
        onlineVar.State == VarRefState.Active &&
        onlineVar.Expression.Type.Class == TypeClass.Boolean) {
        onlineVar.PreparedValue = val;
        APEnvironment.OnlineMgr.GetApplication(m_MSE.OnlineState.OnlineApplication).WriteVariables(new IOnlineVarRef[] { onlineVar }.Tuple().ToArr());
      }
    }
    public Boolean PaintVisible()
    {
      // The tile's absolute bounds are converted into control coordinates and tested against a
      // rectangle of the control's size at the origin; a hidden tile counts as not visible even
      // when it intersects.
      Rectangle cellRect = Control.RectangleToControl(AbsoluteBounds);
      Rectangle viewRect = new Rectangle(0, 0, Control.Bounds.Width, Control.Bounds.Height);
      if (cellRect.IntersectsWith(viewRect) && Visible) {
        return true;
      }
      return false;
    }
    public void CheckForOnlineState(Graphics G)
    {
      if (m_MSE == null) {
        return;
      }
      // Only the active watch depends on visibility. Both breakpoint watches are created whether
      // or not the tile is on screen and are not released here. A failure in either one clears
      // their shared flag, so neither is retried on later paints.
      if (m_MSE.IsOnline) {
        if (m_bHasOnlineActiveMode) {
          CheckForOnlineVar(G, true, m_sOnlineActExpr, ref m_OnlineVarActive, ref m_bHasOnlineActiveMode);
        }
        if (m_bHasOnlineBreakpointMode) {
          CheckForOnlineVar(G, false, m_sOnlineBrkActExpr, ref m_OnlineVarBreakpointActive, ref m_bHasOnlineBreakpointMode);
          CheckForOnlineVar(G, false, m_sOnlineBrkExpr, ref m_OnlineVarBreakpoint, ref m_bHasOnlineBreakpointMode);
        }
      }
    }
    public void CheckForOnlineVar(Graphics G, Boolean hasToBeVisible, String onlineVarExpr, ref IOnlineVarRef2 onlineVar, ref Boolean hasOnlineVar)
    {
      // When visibility is not required, a missing variable is simply created. When it is
      // required, the variable is created while the tile is visible and released and nulled once
      // it scrolls out.
      if (!hasToBeVisible) {
        if (onlineVar == null)
          TryToCreateOnlineVar(onlineVarExpr, ref onlineVar, ref hasOnlineVar);
      }
      else {
        if (PaintVisible()) {
          if (onlineVar == null)
            TryToCreateOnlineVar(onlineVarExpr, ref onlineVar, ref hasOnlineVar);
        }
        else {
          if (onlineVar != null) {
            onlineVar.Release();
            onlineVar = null;
          }
        }
      }
    }
    public void TryToCreateOnlineVar(String onlineVarExpr, ref IOnlineVarRef2 onlineVar, ref Boolean hasOnlineVar)
    {
      // Any exception from CreateOnlineVar is swallowed. The reference is left null and the mode
      // flag is cleared, which stops CheckForOnlineState from trying again.
      try {
        onlineVar = CreateOnlineVar(onlineVarExpr);
      }
      catch {
        onlineVar = null;
        hasOnlineVar = false;
      }
    }
    public IOnlineVarRef2 CreateOnlineVar(string stExpr)
    {
      IModuleInstance topLevelInst;
      IModuleInstanceObject topLevelInstObj;
      string strVarRefExpr;
      string gvlName;
      string path;
      IVarRef varRef = null;
      IOnlineVarRef2 topLevelInstOnlineVar;
      // The variable path is built from the online instance path, the GVL name of the top-level
      // instance, and the step's FB path, joined by dots and followed by the expression. For
      // example, "App", "G", "Seq.S1" and "bAct" give "App.G.Seq.S1.bAct".
      topLevelInst = GenH.GetToplevelInst(m_Sequence.Instance);
      topLevelInstObj = OH.Resolve<IModuleInstanceObject>(Common.PrimaryProject().Handle, topLevelInst.InstanceGuid);
      gvlName = GenH.GetGVLName(topLevelInstObj.MetaData, topLevelInst);
      path = ModuleStepExtension.ComposerH.GeneratorHelpers.GetInstFBPath(ModuleStepExtension.ComposerH.ModuleHelpers.GetModuleRepository(), m_Sequence.Instance, false);
      if (path != null) {
        strVarRefExpr = m_MSE.OnlineState.InstancePath + "." + gvlName + "." + path + "." + stExpr;
      }
      else {
        // A missing FB path, an unresolved reference, or a watch that is not an IOnlineVarRef2 all
        // throw, which TryToCreateOnlineVar turns into disabling the mode.
        throw new Exception();
      }
      varRef = APEnvironment.LanguageModelMgr.GetVarReference(strVarRefExpr);
      if (varRef == null) {
        throw new Exception();
      }
      topLevelInstOnlineVar = (APEnvironment.OnlineMgr.CreateWatch(varRef) as IOnlineVarRef2);
      if (topLevelInstOnlineVar == null) {
        throw new Exception();
      }
      // Every value change of the watch repaints this tile through OnOnlineVarChange.
      topLevelInstOnlineVar.Changed += new OnlineVarRefEventHandler(OnOnlineVarChange);
      return topLevelInstOnlineVar;
    }
    public virtual void SetCellSizeAndLocation()
    {
      // X is computed unscaled as column times (tile width plus 10) plus 5, then the whole point
      // is scaled; column 0 sits at 5 before scaling. Y starts below the summed heights of the
      // cells above plus the vertical spacing.
      Location = Scaled(
        new Point(
          (m_Sequence.X * (MSECellConstants.iTilesWidth + 10)) + 5,
          MSEH.GetSummedCellHeightAfterParent(m_Sequence, Scale) + MSECellConstants.iTileVSpace)
      );
      //pre create title bar for having title height
      m_iCellHeightSum = (int)(InitTitleParameters() / Scale);
      Size = new Size(DisplayRectangle.Width, DisplayRectangle.Height);
    }
    public string GetTileName(IModule md)
    {
      return md.ModuleName;
    }
    public virtual int InitTitleParameters()
    {
      Int32 iHeight;
      IModuleInstanceObject instObj = OH.Resolve<IModuleInstanceObject>(Common.PrimaryProject().Handle, m_Sequence.Instance.InstanceGuid);
      IModule tModule = instObj.MetaData;
      if (tModule != null) {
        IModuleStepDecl modStepDecl = (IModuleStepDecl)tModule.GetExtensionDecl(ModuleStepDeclCreator.ID);
        m_sTileName = GetTileName(tModule);
        Size measureSize;
        // The name is fitted to the scaled tile width minus 6 and at most 2.4 times the font size
        // in height; a 10-pixel font allows 24 pixels.
        MSEH.FitString(m_sTileName, Scaled(MSECellConstants.iTilesWidth - 6), (int)(m_TextFont.Size * 2.4f), m_TextFont, out measureSize, m_bPrinting, false);
        m_iTileNameHeight = measureSize.Height;

        // Text starts at Scaled(23), the same offset DrawCommonTileRectangle uses for the name
        // below the icon.
        iHeight = Scaled(23) + m_iTileNameHeight;

        iHeight = AddParamsRefsIOsCommentVars(iHeight, instObj, tModule, modStepDecl) + Scaled(3);
        // The result is never smaller than Scaled(20).
        if (iHeight > Scaled(20)) {
          return iHeight;
        }
        else {
          return Scaled(20);
        }
      }
      else { //Module Missing Data
        // With no module data the tile shows only the placeholder name and adds no child rows.
        m_sTileName = "Unknown Module";
        Size measureSize;
        MSEH.FitString(m_sTileName, Scaled(MSECellConstants.iTilesWidth - 6), (int)(m_TextFont.Size * 2.4f), m_TextFont, out measureSize, m_bPrinting, false);
        m_iTileNameHeight = measureSize.Height;
        iHeight = Scaled(23) + m_iTileNameHeight + Scaled(3);
        return iHeight;
      }
    }
    public Int32 AddParamsRefsIOsCommentVars(Int32 OldHeight, IModuleInstanceObject mio, IModule md, IModuleStepDecl eD)
    {
      // Every row is placed at the running height, and the running height then becomes that row's
      // bottom edge. Rows stack in this order: instance name, parameters, references, IOs, watch
      // variables, comment.
      Int32 iHeight = OldHeight;
      if (MSECellConstants.bShowInstName) {
        MSEInstanceTextCell instName = new MSEInstanceTextCell(m_Sequence.Instance.InstanceName,
          m_Sequence, this, new Point(0, iHeight), true);
        Cells.Add(instName);
        iHeight = instName.Size.Height + instName.Location.Y + Scaled(3);
      }
      // The instance name row comes before this check, so it appears even when the module has no
      // step declaration.
      if (eD == null) {
        return iHeight;
      }
      if (MSECellConstants.bShowParameters) {
        foreach (IModuleParamDecl pD in md.Params) {
          if (eD.VisibleParams.Contains(pD.Id)) {
            MSEParamCell param = new MSEParamCell(pD, m_Sequence, this, new Point(Scaled(3), iHeight));
            Cells.Add(param);
            iHeight = param.Size.Height + param.Location.Y;
          }
        }
      }

      if (MSECellConstants.bShowReferences || MSEH.AllRefsVisible) {
        foreach (IModuleSlotObject slot in m_Sequence.References) {
          // With all references shown, every slot not listed as a jump slot is included. A slot
          // listed both as visible and as a jump slot gets both kinds of rows.
          if (eD.VisibleRefs.Contains(slot.SlotId) ||
              (MSEH.AllRefsVisible && !eD.VisibleJumpRefs.Contains(slot.SlotId))) {
            // An empty placeholder row is added when the slot allows several connections or has
            // none, followed by one row per connection. For example, a single-connection slot that
            // is connected shows only its connection row, while a slot allowing three with two
            // connected shows a placeholder plus two rows.
            if (slot.Declaration.MaxConnections > 1 || slot.NumConnections < 1) {
              MSERefCell refCell = new MSERefCell(null, slot, m_Sequence, this,
                new Point(Scaled(3), iHeight));
              Cells.Add(refCell);
              iHeight = refCell.Size.Height + refCell.Location.Y;
            }
            foreach (IModuleConnection currRef in slot.Modules) {
              MSERefCell refCell = new MSERefCell(currRef as IModuleReferenceObject, slot, m_Sequence, this,
                new Point(Scaled(3), iHeight));
              Cells.Add(refCell);
              iHeight = refCell.Size.Height + refCell.Location.Y;
            }
          }
          if (eD.VisibleJumpRefs.Contains(slot.SlotId)) {
            if (slot.Declaration.MaxConnections > 1 || slot.NumConnections < 1) {
              MSEJumpRefCell refCell = new MSEJumpRefCell(null, slot, m_Sequence, this,
                new Point(Scaled(3), iHeight));
              Cells.Add(refCell);
              iHeight = refCell.Size.Height + refCell.Location.Y;
            }
            foreach (IModuleConnection currRef in slot.Modules) {
              MSEJumpRefCell refCell = new MSEJumpRefCell(currRef as IModuleReferenceObject, slot, m_Sequence, this,
                new Point(Scaled(3), iHeight));
              Cells.Add(refCell);
              iHeight = refCell.Size.Height + refCell.Location.Y;
            }
          }
        }
      }
      if (MSECellConstants.bShowIOMapping) {
        foreach (IModuleIoDecl currIo in md.Ios) {
          if (eD.VisibleIOs.Contains(currIo.Id)) {
            MSEIOCell ioCell = new MSEIOCell(currIo, m_Sequence, this,
              new Point(Scaled(3), iHeight));
            Cells.Add(ioCell);
            iHeight = ioCell.Size.Height + ioCell.Location.Y;
          }
        }
      }

      if (MSECellConstants.bShowOnlineWatchVars) {
        foreach (String watchVar in eD.OnlineWatchVariables) {
          MSEOnlineWatchVarCell watchVarCell = new MSEOnlineWatchVarCell(watchVar, m_Sequence, this,
            new Point(Scaled(3), iHeight));
          Cells.Add(watchVarCell);
          iHeight = watchVarCell.Size.Height + watchVarCell.Location.Y;
        }
      }
      // The comment row is added only when the current comment is non-empty.
      if (MSECellConstants.bShowComment && MSEH.GetCurrentComment(mio) != "") {
        MSECommentCell commentCell = new MSECommentCell(m_Sequence, this,
          new Point(Scaled(3), iHeight));
        Cells.Add(commentCell);
        iHeight = commentCell.Size.Height + commentCell.Location.Y;
      }
      return iHeight;

    }
    public void DrawCommonTileRectangle(Graphics G, Rectangle Rect)
    {
      // Rings are drawn every 2 pixels inward with 3-pixel pens, so they overlap into a filled
      // gradient, lightened by 30-30*(mid-i)^2/mid^2. For height 41, mid is 21: i=2 adds 6 (24.56
      // truncated to 24) and i=20 adds 30, so the centre is brightest. Channels are capped at 255.
      Int32 mid = Rect.Height / 2 + 1;
      for (Int32 i = 2; i < mid; i += 2) {
        Int32 add = 30 - (Int32)((Single)((mid - i) * (mid - i)) / (Single)(mid * mid) * 30);
        using (Pen facePen = new Pen(Color.FromArgb(MSECellConstants.ColorFace.A,
          Math.Min(255, MSECellConstants.ColorFace.R + add), Math.Min(255, MSECellConstants.ColorFace.G + add),
          Math.Min(255, MSECellConstants.ColorFace.B + add)), 3)) {
          MSEDrawHelpers.DrawRoundRect(G, facePen,
            Rect.X + i, Rect.Y + i,
            Rect.Width - 2 * i, Rect.Height - 2 * i,
            5);
        }

      }
      // The outline is inset by a scaled 2 pixels, while the gradient ring offsets above are not
      // scaled.
      using (Pen outline = new Pen(MSECellConstants.ColorFore, Scaled(1))) {
        MSEDrawHelpers.DrawRoundRect(G, outline,
          Rect.X + Scaled(2),
          Rect.Y + Scaled(2),
          Rect.Width - Scaled(4),
          Rect.Height - Scaled(4),
          5);
      }
      // A 16 by 16 icon, scaled, is placed about the tile's horizontal centre and 6 pixels from
      // the top.
      G.DrawImageUnscaledAndClipped(m_IconBitmap,
        new Rectangle(Scaled(MSECellConstants.iTilesWidth / 2 - 8) + Rect.X, Scaled(6) + Rect.Y, Scaled(16), Scaled(16)));
      StringFormat s = new StringFormat();
      s.Alignment = StringAlignment.Center;
      using (Brush fore = new SolidBrush(MSECellConstants.ColorText)) {
        // An ArgumentException from DrawString leaves the tile without its name but keeps the rest
        // of the drawing.
        try {
          G.DrawString(m_sTileName, m_TextFont, fore,
            new Rectangle(Scaled(3) + Rect.X, Scaled(23) + Rect.Y,
              Scaled(MSECellConstants.iTilesWidth - 3), m_iTileNameHeight), s);
        }
        catch (ArgumentException) {
        }
      }
    }

    public void DrawCommonTileShadow(Graphics G, Rectangle Rect)
    {
      for (Int32 i = 1; i < 5; i++) {
        // Integer truncation makes the steps uneven: i=1 adds 60 (3.2 to 3), i=2 adds 20, and i=3
        // and i=4 add 0. The outer rings are therefore the lightest.
        Int32 add = 20 * (Int32)((5 - i) * (5 - i) / 5f);
        using (Pen shadowPen = new Pen(Color.FromArgb(MSECellConstants.ColorShadow.A,
          Math.Min(255, MSECellConstants.ColorShadow.R + add), Math.Min(255, MSECellConstants.ColorShadow.G + add),
          Math.Min(255, MSECellConstants.ColorShadow.B + add)), 3)) {
          MSEDrawHelpers.DrawRoundRect(G, shadowPen,
            Rect.X + Scaled(i + 2), Rect.Y + Scaled(i + 2),
            Rect.Width - Scaled(2 * i), Rect.Height - Scaled(2 * i),
            5);
        }
      }
    }
    public void DrawCommonTileHover(Graphics G, Rectangle Rect)
    {
      // Hover, select and both active fills use the same fixed 2-pixel inset, which is not scaled.
      using (Brush hover = new SolidBrush(MSECellConstants.ColorHover)) {
        MSEDrawHelpers.FillRoundRect(G, hover,
          Rect.X + 2, Rect.Y + 2,
          Rect.Width - 4, Rect.Height - 4,
          5);
      }
    }
    public void DrawCommonTileSelect(Graphics G, Rectangle Rect)
    {
      using (Brush select = new SolidBrush(MSECellConstants.ColorSelect)) {
        MSEDrawHelpers.FillRoundRect(G, select,
          Rect.X + 2, Rect.Y + 2,
          Rect.Width - 4, Rect.Height - 4,
          5);
      }
    }
    public void DrawCommonTileOnlineActive(Graphics G, Rectangle Rect)
    {
      using (Brush onlineactive = new SolidBrush(MSECellConstants.ColorOnlineActive)) {
        MSEDrawHelpers.FillRoundRect(G, onlineactive,
          Rect.X + 2, Rect.Y + 2,
          Rect.Width - 4, Rect.Height - 4,
          5);
      }
    }
    public void DrawCommonTileOnlineBreakpointActive(Graphics G, Rectangle Rect)
    {
      using (Brush onlinebreakact = new SolidBrush(MSECellConstants.ColorOnlineBreakpointActive)) {
        MSEDrawHelpers.FillRoundRect(G, onlinebreakact,
          Rect.X + 2, Rect.Y + 2,
          Rect.Width - 4, Rect.Height - 4,
          5);
      }
    }
    public void DrawCommonTileOnlineBreakpoint(Graphics G, Rectangle Rect)
    {
      // The breakpoint is drawn as a 3-pixel outline rather than a fill, so an active or
      // breakpoint-active fill painted earlier stays visible inside it.
      using (Pen onlinebreak = new Pen(MSECellConstants.ColorOnlineBreakpoint, 3)) {
        MSEDrawHelpers.DrawRoundRect(G, onlinebreak,
          Rect.X + 2, Rect.Y + 2,
          Rect.Width - 4, Rect.Height - 4,
          5);
      }
    }



    #region IMSECell Members

    /// <summary>
    /// The explicit interface members map directly to the base cell's location, size, bounds and
    /// child cells.
    /// </summary>
    Point IMSECell.Location
    {
      get {
        return base.Location;
      }
      set {
        base.Location = value;
      }
    }

    Size IMSECell.Size
    {
      get {
        return base.Size;
      }
      set {
        base.Size = value;
      }
    }

    Rectangle IMSECell.AbsoluteBounds
    {
      get { return base.AbsoluteBounds; }
    }
    #endregion

    GfxCellCollection IMSECell.Cells
    {
      get {
        return base.Cells;
      }
    }
  }
}
