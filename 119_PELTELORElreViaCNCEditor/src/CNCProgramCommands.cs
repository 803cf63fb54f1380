using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Reflection;
using System.ComponentModel;
using System.Resources;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Win32;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Devices;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.NativeTypes;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.StandardTypeSelector;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Core.MDLib;
namespace PELTELOR.ElreVia.CNCEditor
{
	[TypeGuid("{5D50205E-F7CB-4690-AE42-315471D4BF71}")]
	[AssociatedOnlineHelpTopic("core.CNCEditor.CNC.chm::/cnc_rotate_program.htm")]
	[AssociatedOnlineHelpTopic("core_SoftMotion.chm::/cnc_rotate_program.htm")]
	public class RotateProgramCommand : CNCBaseCommand
	{
		public RotateProgramCommand()
			: base(Strings.Cmd_RotateProgram_Name, Strings.Cmd_RotateProgram_Desc, 4, null)
        { }

		protected override bool DoIsEnabled(ICNCEditorI activeEditor)
		{
			return activeEditor != null && !activeEditor.SubEditor.Empty;
		}

		protected override bool DoIsVisible(bool bContextMenu, ICNCEditorI activeEditor)
		{
			return !bContextMenu && activeEditor != null;
		}

		/// <summary>
		/// "R" round-trips the double, so the value parsed back in batch execution is bit-identical
		/// to the one the dialog produced.
		/// </summary>
		private static string ToS(double d)
		{
			// make sure it conforms to rules concerning batch arguments
			return d.ToString("R", NumberFormatInfo.InvariantInfo);
		}

		private static string[] ToS(double angleDeg, Vector3 axis)
		{
			return new string[] { ToS(angleDeg), ToS(axis.x), ToS(axis.y), ToS(axis.z) };
		}

		private static double FromS(string s)
		{
			return Double.Parse(s, NumberFormatInfo.InvariantInfo);
		}

		private static Pair<double, Vector3> FromS(string[] args)
		{
			// atleast theoretically, batch arguments can be invalid
			Trace.Assert(args.Length == 4);
			// The four strings must come from ToS(double, Vector3) in the order angle, x, y, z; a
			// malformed number makes Double.Parse throw here, before any editor check runs.
			return PairH.Create(FromS(args[0]), new Vector3(FromS(args[1]), FromS(args[2]), FromS(args[3])));
		}

		protected override string[] DoCreateBatchArguments(ICNCEditorI ce)
		{
			IMessageServiceWithKeys msi = APEnvironment.MessageService;
			double angleDeg = 0;
			Vector3 axis = new Vector3(0, 0, 1);
			IWinFormWrapper app = APEnvironment.FrameForm;
			if (app != null && ce != null)
			{
				// Sync comes first so the CanBeRotated check and the hasArcs flag reflect the text
				// currently in the editor.
				ce.SubEditor.Sync();
				string reason;
				bool hasArcs;
				if (!ce.SubEditor.CanBeRotated(out reason, out hasArcs))
					msi.Error(reason, "CNC_TRAFO_CANNOT_BE_ROTATED");
				else
				{
					using (RotateProgramDialog dlg = new RotateProgramDialog(!hasArcs))
					{
						if (dlg.ShowDialog(app) == DialogResult.OK)
						{
							Vector3 checkAxis = dlg.Axis;
							// An axis shorter than 0.1 is rejected before normalising, so a
							// near-zero vector never reaches Normalized(); e.g. (0.05, 0.05, 0)
							// has length about 0.07 and is refused.
							if (checkAxis.Length() < 0.1)
								msi.Error(Strings.ErrorAxisMagTooSmall, "Strings.ErrorAxisMagTooSmall");
							else
							{
								angleDeg = dlg.AngleDeg;
								axis = dlg.Axis.Normalized();
							}
						}
					}
				}
			}
			// When the dialog is cancelled, rotation is refused or the axis is too short, this
			// still returns angle 0 about (0,0,1), which DoExecuteBatch treats as a no-op.
			return ToS(angleDeg, axis);
		}

		protected override void DoExecuteBatch(string[] arguments, ICNCEditorI activeEditor)
		{
			Pair<double, Vector3> args = FromS(arguments);
			// An angle within 1e-10 of zero, including the default from a cancelled dialog, skips
			// the rotation and the wait cursor entirely.
			if (activeEditor != null && Math.Abs(args.first) > 1e-10)
			{
				IWinFormWrapper app = APEnvironment.FrameForm;
				using (new CursorChanger(app, Cursors.WaitCursor))
				{
					try
					{
						activeEditor.SubEditor.RotateProgram(args.first, args.second);
					}
					catch (Exception ex)
					{
						IMessageServiceWithKeys msi = APEnvironment.MessageService;
						msi.Error(ex.Message, "CNC_TRAFO_ROTATE_ERROR");
					}
				}
			}
		}
	}


	[TypeGuid("{2BDCE0FF-E737-4c9d-B5FD-7742C2042A65}")]
	[AssociatedOnlineHelpTopic("core.CNCEditor.CNC.chm::/cnc_scale_program.htm")]
	[AssociatedOnlineHelpTopic("core_SoftMotion.chm::/cnc_scale_program.htm")]
	public class ScaleProgramCommand : CNCBaseCommand
	{
		public ScaleProgramCommand()
			: base(Strings.Cmd_ScaleProgram_Name, Strings.Cmd_ScaleProgram_Desc, 2, null)
		{ }

		protected override bool DoIsEnabled(ICNCEditorI activeEditor)
		{
			return activeEditor != null && !activeEditor.SubEditor.Empty;
		}

		protected override bool DoIsVisible(bool bContextMenu, ICNCEditorI activeEditor)
		{
			return !bContextMenu && activeEditor != null;
		}

		private static string ToS(double d)
		{
			// make sure it conforms to rules concerning batch arguments
			return d.ToString("R", NumberFormatInfo.InvariantInfo);
		}

		private static string ToS(uint ui)
		{
			// make sure it conforms to rules concerning batch arguments
			return ui.ToString(NumberFormatInfo.InvariantInfo);
		}

		private static double FromS(string st)
		{
			return Double.Parse(st, NumberFormatInfo.InvariantInfo);
		}

		private static uint FromSUI(string st)
		{
			return UInt32.Parse(st, NumberFormatInfo.InvariantInfo);
		}

		protected override string[] DoCreateBatchArguments(ICNCEditorI ce)
		{
			IMessageServiceWithKeys msi = APEnvironment.MessageService;
			double factor = 1;
			uint axes = 0;
			IWinFormWrapper app = APEnvironment.FrameForm;
			if (app != null && ce != null)
			{
				ce.SubEditor.Sync();
				string reason;
				if (!ce.SubEditor.CanBeScaled(out reason))
					msi.Error(reason, "CNC_TRAFO_CANNOT_BE_SCALED");
				else
				{
					using (ScaleProgramDialog dlg = new ScaleProgramDialog())
					{
						if (dlg.ShowDialog(app) == DialogResult.OK)
						{
							factor = dlg.ScaleFactor;
							axes = dlg.Axes;
						}
					}
				}
			}
			// Order is fixed: factor first, axis mask second, matching the indices read in
			// DoExecuteBatch.
			return new string[] { ToS(factor), ToS(axes) };
		}

		protected override void DoExecuteBatch(string[] arguments, ICNCEditorI activeEditor)
		{
			double factor = FromS(arguments[0]);
			uint axes = FromSUI(arguments[1]);
			// Factor 1 with axes 0 is what a cancelled or refused dialog yields; axes 0 stops
			// execution, as does any factor of zero or below.
			if (activeEditor != null && factor > 0.0
				&& axes != 0)
			{
				IWinFormWrapper app = APEnvironment.FrameForm;
				using (new CursorChanger(app, Cursors.WaitCursor))
				{
					try
					{
						activeEditor.SubEditor.ScaleProgram(factor, axes);
					}
					catch (Exception ex)
					{
						IMessageServiceWithKeys msi = APEnvironment.MessageService;
						msi.Error(ex.Message, "CNC_TRAFO_SCALE_ERROR");
					}
				}
			}
		}
	}


	[TypeGuid("{DD6FC36E-91E5-4834-A5AC-8B5EBD7EB859}")]
	[AssociatedOnlineHelpTopic("core.CNCEditor.CNC.chm::/cnc_reverse_direction.htm")]
	[AssociatedOnlineHelpTopic("core_SoftMotion.chm::/cnc_reverse_direction.htm")]
	public class ReverseProgramCommand : CNCBaseCommand
	{
		public ReverseProgramCommand()
			: base(Strings.Cmd_ReverseProgram_Name, Strings.Cmd_ReverseProgram_Desc, 0, null)
		{ }

		protected override bool DoIsEnabled(ICNCEditorI activeEditor)
		{
			return activeEditor != null && !activeEditor.SubEditor.Empty;
		}

		protected override bool DoIsVisible(bool bContextMenu, ICNCEditorI activeEditor)
		{
			return !bContextMenu && activeEditor != null;
		}

		protected override string[] DoCreateBatchArguments(ICNCEditorI ce)
		{
			return new string[] { };
		}

		protected override void DoExecuteBatch(string[] arguments, ICNCEditorI ce)
		{
			IMessageServiceWithKeys msi = APEnvironment.MessageService;
			if (ce != null)
			{
				ce.SubEditor.Sync();
				string reason;
				if (!ce.SubEditor.CanBeReversed(out reason))
				{
					msi.Error(reason, "CNC_TRAFO_CANNOT_BE_REVERSED");
					return;
				}

				// Non-DIN sources are reversed without asking.
				bool bYesIWantTo = true;
				// Comparison is by type name, so any source type whose name equals the DIN 66025
				// type's gets the confirmation prompt.
				if (ce.SubEditor.SourceType.Name == CNCDin66025Type.Singleton.Name)
				{
					// for DIN files, this call may change machine mode settings, therefore ask for confirmation
					PromptResult pr = msi.Prompt(Strings.ReverseWarning, PromptChoice.YesNo, PromptResult.Yes, "Strings.ReverseWarning");
					bYesIWantTo = pr == PromptResult.Yes;
				}
				if (bYesIWantTo)
				{
					IWinFormWrapper app = APEnvironment.FrameForm;
					using (new CursorChanger(app, Cursors.WaitCursor))
					{
						try
						{
							ce.SubEditor.ReverseDirection();
						}
						catch (Exception ex)
						{
							msi.Error(ex.Message, "CNC_TRAFO_REVERSE_ERROR");
						}
					}
				}
			}
		}
	}


	[TypeGuid("{D6260578-3827-41af-8045-7197513CA0DC}")]
	[AssociatedOnlineHelpTopic("core.CNCEditor.CNC.chm::/cnc_renumber_cnc_program.htm")]
	[AssociatedOnlineHelpTopic("core_SoftMotion.chm::/cnc_renumber_cnc_program.htm")]
	public class RenumberProgramCommand : CNCBaseCommand
	{
		public RenumberProgramCommand()
			: base(Strings.Cmd_RenumberProgram_Name, Strings.Cmd_RenumberProgram_Desc, 0, MiscHelpers.LoadIcon("Renumber.ico"))
		{ }

		protected override bool DoIsEnabled(ICNCEditorI activeEditor)
		{
			// Renumbering is also gated on the source type, unlike the other program commands,
			// which only need a non-empty program.
			return activeEditor != null && !activeEditor.SubEditor.Empty && activeEditor.GetCNCProgram(false).SourceObject.SourceType.SupportsRenumber;
		}

		protected override bool DoIsVisible(bool bContextMenu, ICNCEditorI activeEditor)
		{
			return !bContextMenu && activeEditor != null;
		}

		protected override string[] DoCreateBatchArguments(ICNCEditorI ce)
		{
			return new string[] { };
		}

		protected override void DoExecuteBatch(string[] arguments, ICNCEditorI ce)
		{
			IMessageServiceWithKeys msi = APEnvironment.MessageService;
			if (ce != null)
			{
				ce.SubEditor.Sync();
				string reason;
				if (!ce.SubEditor.CanBeRenumbered(out reason))
				{
					msi.Error(reason, "CNC_TRAFO_CANNOT_BE_RENUMBERED");
					return;
				}

				IWinFormWrapper app = APEnvironment.FrameForm;
				using (new CursorChanger(app, Cursors.WaitCursor))
				{
					try
					{
						ce.SubEditor.Renumber();
					}
					catch (Exception ex)
					{
						msi.Error(ex.Message, "CNC_TRAFO_RENUMBER_FAILURE");
					}
				}
			}
		}
	}


	[TypeGuid("{25BF20A9-6C65-4afa-9C90-4D1B6597CBAD}")]
	[AssociatedOnlineHelpTopic("core.CNCEditor.CNC.chm::/cnc_scroll_path_view.htm")]
	[AssociatedOnlineHelpTopic("core_SoftMotion.chm::/cnc_scroll_path_view.htm")]
	public class ScrollPathViewCommand : CNCToggleCommand
	{
		public ScrollPathViewCommand()
			: base(Strings.Cmd_ScrollPathView_Name, Strings.Cmd_ScrollPathView_Desc, 0, null)
		{ }

		protected override bool DoIsEnabled(ICNCEditorI ce)
		{
			return ce != null;
		}

		protected override bool DoIsVisible(bool bContextMenu, ICNCEditorI ce)
		{
			return !bContextMenu && ce != null;
		}

		protected override void DoExecuteBatch(string[] arguments, ICNCEditorI ce)
		{
			Trace.Assert(ce != null);
			ce.ScrollPathView = !ce.ScrollPathView;
		}

		protected override string[] DoCreateBatchArguments(ICNCEditorI ce)
		{
			return new string[] { };
		}

		protected override bool DoIsChecked(ICNCEditorI ce)
		{
			return ce != null && ce.ScrollPathView;
		}
	}


	[TypeGuid("{D6DE1EFB-110A-481c-B507-0AA1C015C056}")]
	[AssociatedOnlineHelpTopic("core.CNCEditor.CNC.chm::/cnc_analyze_dynamics.htm")]
	[AssociatedOnlineHelpTopic("core_SoftMotion.chm::/cnc_analyze_dynamics.htm")]
	public class AnalyzeDynamicsCommand : CNCBaseCommand
	{
		public AnalyzeDynamicsCommand()
			: base(Strings.Cmd_AnalyzeDynamics_Name, Strings.Cmd_AnalyzeDynamics_Desc, 0, null)
		{ }

		protected override bool DoIsEnabled(ICNCEditorI activeEditor)
		{
			return activeEditor != null && !activeEditor.SubEditor.Empty;
		}

		protected override bool DoIsVisible(bool bContextMenu, ICNCEditorI activeEditor)
		{
			return !bContextMenu && activeEditor != null;
		}

		protected override string[] DoCreateBatchArguments(ICNCEditorI ce)
		{
			return new string[] { };
		}

		protected override void DoExecuteBatch(string[] arguments, ICNCEditorI ce)
		{
			IMessageServiceWithKeys msi = APEnvironment.MessageService;
			if (ce != null)
			{
				ce.SubEditor.Sync();
				ICNCObjectI prog = ce.GetCNCProgram(false);

				// check for g-code errors
				var messages = prog.SourceObject.RebuildQueue();
				foreach (var m in messages)
				{
					if (m.Severity == CNCMessageSeverity.ERROR)
					{
						msi.Error(m.Text, "CNC_ANALYZE_DYNAMICS_GCODE_ERROR");
						return;
					}
				}

				using (AnalyzeDynamicsDialog dlg = new AnalyzeDynamicsDialog())
				{
					ICNCSettings settings = prog.Settings;

					// get cnc properties
					ICNCProperty cncPersProp = CNCProperty.GetCNCPropertyToRead(prog.MetaObject);

					// get user options for the cnc program
					Guid id = prog.MetaObject.ObjectGuid;
					DynamicsProperty dp = UserProjectOptions.GetDynamicSettings(id);
					Range displayedQueueRange = null;
					int axis = 0;
					long ipoTimeMikros = settings.IPOTimeMikros;
					var velMode = settings.IPOVelMode;
					double jerkMax = settings.IPOJerkMax;
					// Saved per-program options override the program settings; without them the
					// dialog starts on axis 0 with no displayed range.
					if (dp != null)
					{
						displayedQueueRange = new Range(dp.StartTime, dp.EndTime);
						axis = dp.Axis;
						ipoTimeMikros = dp.IPOTimeMikros;
						velMode = dp.VelocityMode;
						jerkMax = dp.JerkMax;
					}

					// set dialog variables
					dlg.Init(settings, prog.SourceObject.Queue, cncPersProp.QueueSize, axis, ipoTimeMikros,
						velMode, jerkMax, displayedQueueRange);

					// adapt bounds if necessary
					Rectangle bounds = UserOptions.AnalyzeDynamicsRect;
					if (!bounds.IsEmpty)
						dlg.DesktopBounds = AdaptBounds(bounds, dlg.MinimumSize);

					// The dialog result is ignored: whatever the user left in the dialog is
					// stored, however it was closed.
					dlg.ShowDialog(ce.Control);

					// apply
					DynamicsProperty newDp = dp ?? new DynamicsProperty();
					Range rng = dlg.GetDisplayedDuration();
					newDp.StartTime = rng.Start;
					newDp.EndTime = rng.End;
					newDp.Axis = dlg.GetAxis();
					newDp.VelocityMode = dlg.GetVelocityMode();
					newDp.IPOTimeMikros = dlg.GetIPOTimeMikros();
					newDp.JerkMax = dlg.GetJerkMax();
					UserProjectOptions.SetDynamicSettings(id, newDp);
					UserOptions.AnalyzeDynamicsRect = dlg.DesktopBounds;
				}
			}
		}

		/// <summary>
		/// Keeps the saved position only if it still touches some screen, otherwise moves it to
		/// (0,0); size is raised to at least the dialog minimum, e.g. 200x150 with minimum 400x300
		/// gives 400x300.
		/// </summary>
		static Rectangle AdaptBounds(Rectangle bounds, Size minSize)
		{
			bool visible = Fun.Exists(Screen.AllScreens, delegate (Screen screen)
			{
				return bounds.IntersectsWith(screen.Bounds);
			});
			int x = visible ? bounds.X : 0;
			int y = visible ? bounds.Y : 0;
			int w = Math.Max(minSize.Width, bounds.Width);
			int h = Math.Max(minSize.Height, bounds.Height);
			return new Rectangle(x, y, w, h);
		}
	}


	[TypeGuid("{D374416A-628F-4ec9-8B90-C245AB5C19CD}")]
	[AssociatedOnlineHelpTopic("core.CNCEditor.CNC.chm::/cnc_offline_vars.htm")]
	[AssociatedOnlineHelpTopic("core_SoftMotion.chm::/cnc_offline_vars.htm")]
	public class OfflineVarsCommand : CNCBaseCommand
	{
		public OfflineVarsCommand()
			: base(Strings.Cmd_OfflineVars_Name, Strings.Cmd_OfflineVars_Desc, 0, null)
		{ }

		protected override bool DoIsEnabled(ICNCEditorI activeEditor)
		{
			// program must have atleast one numeric variable to display
			if (activeEditor != null)
			{
				ICNCObjectI prog = activeEditor.GetCNCProgram(false);
				// Only numeric variables can get offline values, so with none there is nothing to
				// edit.
				return Common.FilterNumeric(prog.SourceObject).Count > 0;
			}
			return false;
		}

		protected override bool DoIsVisible(bool bContextMenu, ICNCEditorI activeEditor)
		{
			return !bContextMenu && activeEditor != null;
		}

		protected override string[] DoCreateBatchArguments(ICNCEditorI ce)
		{
			return new string[] { };
		}

		protected override void DoExecuteBatch(string[] arguments, ICNCEditorI ce)
		{
			if (ce != null)
			{
				ce.SubEditor.Sync();
				ICNCObjectI prog = ce.GetCNCProgram(false);

				// get cnc properties from program
				ICNCProperty cncProp = CNCProperty.GetCNCPropertyToRead(prog.MetaObject);

				using (VarVals dlg = new VarVals(cncProp.OfflineValues, Common.FilterNumeric(prog.SourceObject), prog.MetaObject.ParentObjectGuid))
				{
					if (dlg.ShowDialog() == DialogResult.OK)
					{
						// The program is fetched again for writing only after OK, so cancelling
						// never opens it for modification.
						ICNCObjectI prog2 = ce.GetCNCProgram(true);
						if (prog2 != null)
						{
							try
							{
								CNCProperty cncProp2 = CNCProperty.GetCNCPropertyToModify(prog2.MetaObject);
								cncProp2.OfflineValues = new List<OfflineVarVal>(dlg.Values);
								// Invalidating the queue makes the next rebuild use the new
								// offline values.
								prog2.SourceObject.InvalidateQueue();
							}
							finally
							{
								// In finally, so the object opened for modification is handed back
								// even if writing the values throws.
								APEnvironment.ObjectMgr.SetObject(prog2.MetaObject, true, null);
							}
						}
					}
				}
			}
		}
	}

	// this command is not supposed to be an official command, therefore
	// it does not have the ..HelpAttribute
	[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002", Justification = "Not an official command, no F1 help available")]
	[TypeGuid("{24F63495-EDD0-477e-B328-50486A83BD52}")]
	public class ProjModeCommand : CNCToggleCommand
	{
		public ProjModeCommand()
			: base(Strings.Cmd_ProjMode_Name, Strings.Cmd_ProjMode_Desc, 0, MiscHelpers.LoadIcon("ProjMode.ico"))
		{ }

		protected override bool DoIsEnabled(ICNCEditorI activeEditor)
		{
			return activeEditor != null;
		}

		protected override bool DoIsVisible(bool bContextMenu, ICNCEditorI activeEditor)
		{
			// do not add this command to the context menu
			return !bContextMenu && activeEditor != null;
		}

		protected override void DoExecuteBatch(string[] arguments, ICNCEditorI ce)
		{
			Trace.Assert(ce != null);
			// Any mode other than Parallel switches to Parallel.
			if (ce.ProjMode == ProjectionMode.Parallel)
				ce.ProjMode = ProjectionMode.Perspective;
			else
				ce.ProjMode = ProjectionMode.Parallel;
		}

		protected override string[] DoCreateBatchArguments(ICNCEditorI ce)
		{
			return new string[] { };
		}

		protected override bool DoIsChecked(ICNCEditorI ce)
		{
			return ce != null && ce.ProjMode == ProjectionMode.Perspective;
		}
	}


	[TypeGuid("{23226E40-E990-44dc-A09F-0C18732E9F6B}")]
	public class CNCCommandCategory : ICommandCategory
	{
		public string Text
		{
			get { return Strings.CmdCat_CNC_Name; }
		}

		public string Description
		{
			get { return Strings.CmdCat_CNC_Desc; }
		}

		static public Guid Guid
		{
			get
			{
				Type t = typeof(TypeGuidAttribute);
				object[] atts = typeof(CNCCommandCategory).GetCustomAttributes(t, false);
				// Reads the TypeGuid attribute on this class; it throws if the attribute is
				// removed.
				return ((TypeGuidAttribute)atts[0]).Guid;
			}
		}
	}


	#region helpers
	static class CmdHelpers
	{
		internal static ICNCEditorI GetActiveCNCEditor()
		{
			return APEnvironment.Engine.Frame.ActiveView as ICNCEditorI;
		}

		internal static ICNCObjectI GetSelectedCNCObject()
		{
			if (APEnvironment.Engine.Frame != null)
			{
				IFrame frame = APEnvironment.Engine.Frame;
				INavigatorControl nc = frame.ActiveView as INavigatorControl;
				if (nc != null)
				{
					// try to find selected task nodes
					var selNodes = nc.SelectedSVNodes;
					// Only a single selected node yields a program; none or several gives null, as
					// does a selected object that is not a CNC program.
					if (selNodes.Length == 1)
					{
						IMetaObject metaObj = selNodes[0].GetObjectToRead();
						return metaObj.Object as ICNCObjectI;
					}
				}
			}
			return null;
		}

		internal static String GetFileDialogFilter(ICNCSubEditor se)
		{
			// The editor's own extension comes first so it is the default filter, e.g. "Desc
			// (*.cnc)|*.cnc" followed by the common filters.
			string fmtDesc = String.Format("{0} (*.{1})|*.{1}", se.ASCIINameExtensionDesc, se.ASCIINameExtension);
			return fmtDesc + '|' + Strings.Cmd_DefaultFilters;
		}

		internal static readonly Guid DIALOG_STATE_GUID = new Guid("{63DD429D-39F6-442c-AE9E-ED90AF6FD785}");
		internal static readonly Guid DXF_DIALOG_STATE_GUID = new Guid("{A7271C5D-C188-4cb5-9D20-93FD36856A5A}");
    }

	/// <summary>
	/// Sets the cursor on construction and restores the previous one on Dispose; use it in a using
	/// block so the cursor returns even when the wrapped work throws.
	/// </summary>
	class CursorChanger : IDisposable
	{
		IWinFormWrapper m_form;
		Cursor m_curOrig;
		public CursorChanger(IWinFormWrapper form, Cursor cur)
		{
			m_form = form;
			m_curOrig = form.Cursor;
			form.Cursor = cur;
		}

		#region IDisposable Members

		public void Dispose()
		{
			m_form.Cursor = m_curOrig;
		}

		#endregion


	}
	#endregion helpers

}
