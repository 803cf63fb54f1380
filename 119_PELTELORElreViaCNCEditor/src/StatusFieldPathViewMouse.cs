/*
 * Shows the mouse position in the focused CNC editor as the two world coordinates visible in the
 * view. The view axis is compared with the x, y and z axes within 0.5 degrees, and the match picks
 * which pair of coordinates to print. Any other view shows "-", and Visible hides the field then,
 * as it also does without mouse coordinates or while online.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Drawing;
using System.Globalization;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.CNCEditor
{
	[TypeGuid("{37E237DD-24DF-448e-BC3B-EB87A15773C3}")]		
	public class StatusFieldPathViewMouse : ITextStatusField
	{
		private static readonly string s_FORMAT;
		/// <summary>
		/// Angle tolerance in degrees; IsParallel converts it to radians.
		/// </summary>
		private static readonly double s_dAngleTol = 0.5;

		private static readonly Vector3 s_x = new Vector3(1.0, 0.0, 0.0);
		private static readonly Vector3 s_y = new Vector3(0.0, 1.0, 0.0);
		private static readonly Vector3 s_z = new Vector3(0.0, 0.0, 1.0);
		
		static StatusFieldPathViewMouse()
		{
			s_FORMAT = Strings.StatusField_Mouse_Format;
		}

		#region ITextStatusField Members
		public string Text
		{
			get
			{
				string text = "-";
				ICNCEditorI editor = Utl.FocusedCNCEditor;
				if (editor != null)
				{
					Vector3? mouseCoord = editor.MouseCoordinates;
					if (mouseCoord != null)
					{
						string t1 = "";
						string t2 = "";
						double c1 = 0.0;
						double c2 = 0.0;

						Vector3 axis = editor.ViewAxis;
						// Looking along x shows z and y, along y shows x and z, and along z shows
						// x and y.
						if (IsParallel(axis, s_x, s_dAngleTol))
						{
							t1 = "z";
							c1 = mouseCoord.Value.z;
	
							t2 = "y";
							c2 = mouseCoord.Value.y;
						}
						else if (IsParallel(axis, s_y, s_dAngleTol))
						{
							t1 = "x";
							c1 = mouseCoord.Value.x;

							t2 = "z";
							c2 = mouseCoord.Value.z;
						}
						else if (IsParallel(axis, s_z, s_dAngleTol))
						{
							t1 = "x";
							c1 = mouseCoord.Value.x;
	
							t2 = "y";
							c2 = mouseCoord.Value.y;
						}
						if (t1 != "")
						{
							text = String.Format(System.Globalization.NumberFormatInfo.InvariantInfo, s_FORMAT, t1, c1, t2, c2);
						}
					}
				}
				return text;
			}
		}
		public int Width
		{
			get { return 120; }
		}
		public ICommand DoubleClickCommand
		{
			get { return null; }
		}
		public Color BackColor
		{
			get { return Color.Transparent; }
		}
		public Color ForeColor
		{
			get { return SystemColors.ControlText; }
		}
		#endregion

		private static bool IsParallel(Vector3 v1, Vector3 v2, double angleTol)
		{
			// Abs makes opposite directions count as parallel: for v1 = (0,0,-1) and v2 = z, the
			// product's magnitude is 1, acos gives 0, and 0 is within 0.5 degrees, about 0.0087
			// radians.
			return Math.Acos(Math.Abs(v1.ScalProd(v2))) <= angleTol * (Math.PI / 180.0);
		}
		private static bool IsParallelToWorldAxis(Vector3 v)
		{
			return IsParallel(v, s_x, s_dAngleTol) || IsParallel(v, s_y, s_dAngleTol) || IsParallel(v, s_z, s_dAngleTol);
		}
		#region IStatusField Members
		public bool Visible
		{
			get
			{
				ICNCEditorI editor = Utl.FocusedCNCEditor;
				return editor != null && IsParallelToWorldAxis(editor.ViewAxis) && editor.MouseCoordinates != null && ! Utl.IsOnline(editor);
			}
		}
		#endregion
	}
}
