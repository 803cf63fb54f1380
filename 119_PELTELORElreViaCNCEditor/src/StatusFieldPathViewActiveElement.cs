/*
 * Builds the status-bar text for the element at the selected line of the focused CNC editor. All
 * objects generated from that line are treated as one contour: the start comes from the first
 * object, the destination from the last, and the length is their sum. The format is chosen from
 * the first object's MOVTYP. The field is hidden when there is no selection or program, or when
 * the editor's application is logged in.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using System;
using System.Drawing;
using System.Globalization;

namespace PELTELOR.ElreVia.CNCEditor
{
	[TypeGuid("{B9774F6A-FFA1-4776-9905-446CF0BD3142}")]		
	public class StatusFieldPathViewActiveElement : ITextStatusField
	{
		private static readonly string s_FORMAT;
		private static readonly string s_FORMATCircle;
		private static readonly string s_FormatG4;
		private static readonly string s_FormatMFun;
		
		/// <summary>
		/// The format strings are read from the resources once for the type.
		/// </summary>
		static StatusFieldPathViewActiveElement()
		{
			s_FORMAT = Strings.StatusField_ActiveElem_Format;
			s_FORMATCircle = Strings.StatusField_ActiveElem_FormatCircle;
			s_FormatG4 = Strings.StatusField_ActiveElem_FormatG4;
			s_FormatMFun = Strings.StatusField_ActiveElem_FormatMFun;
		}

		#region ITextStatusField Members
		public string Text
		{
			get
			{
				string text = "";
				ICNCEditorI editor = Utl.FocusedCNCEditor;
				if (editor != null && editor.Selection != null)
				{
					ICNCObjectI cncProg = editor.GetCNCProgram(false);
					System.Collections.Generic.List<IGeoInfo> origQueue = editor.GetOrigQueue();
					if (cncProg != null && origQueue != null)
					{
						System.Collections.Generic.List<int> indices = cncProg.SourceObject.GetObjectsOfLine(editor.Selection.LineNumber);
						// A line with no objects leaves the text empty.
						if (indices.Count > 0)
						{
							IGeoInfo geoInfo = origQueue[indices[0]];
							IGeoInfo lastElement = origQueue[indices[indices.Count - 1]];

							// calculate total length of contour
							double totalLen = 0.0;
							// For a line producing objects with lengths 2.5 and 1.5, totalLen is
							// 4.0.
							foreach (int i in indices)
							{
								totalLen += origQueue[i].LENGTH;
							}

							// choose format
							if (geoInfo.MOVTYP == 2 || geoInfo.MOVTYP == 3)
							{
								// Invariant formatting keeps a dot as the decimal separator
								// whatever the user's locale. The circle format additionally
								// receives P3.
								text = String.Format(System.Globalization.NumberFormatInfo.InvariantInfo, s_FORMATCircle,
													 geoInfo.MOVTYP,
													 geoInfo.START_POS.X, geoInfo.START_POS.Y, geoInfo.START_POS.Z,
													 lastElement.DEST_POS.X, lastElement.DEST_POS.Y, lastElement.DEST_POS.Z,
													 totalLen, geoInfo.P3);
							}
							else
							{
								// MOVTYPE_ETCS as commands G4 and M15/M21
								if (geoInfo.MOVTYP == 120)
								{
									// HELPID[0] selects the text: -2 gives the fixed string G75,
									// -1 gives the pause format with T1, and any other value gives
									// the M-function format with the id, T1 and T2.
									int id = geoInfo.HELPID[0];
									switch (id)
									{
										case -2:
											text = "G75";
											break;
										case -1:							// G4 pause
											text = String.Format(NumberFormatInfo.InvariantInfo, s_FormatG4, geoInfo.T1);
											break;
										default:							// M15 /M21
											text = String.Format(NumberFormatInfo.InvariantInfo, s_FormatMFun, id, geoInfo.T1, geoInfo.T2);
											break;
									}
								}
								else
								{
									text = String.Format(System.Globalization.NumberFormatInfo.InvariantInfo, s_FORMAT,
														 geoInfo.MOVTYP,
														 geoInfo.START_POS.X, geoInfo.START_POS.Y, geoInfo.START_POS.Z,
														 lastElement.DEST_POS.X, lastElement.DEST_POS.Y, lastElement.DEST_POS.Z,
														 totalLen);
								}
							}
						}
					}
				}
				return text;
			}
		}
		public int Width
		{
			// The width grows with the text: 30 characters give 25 + 150 = 175.
			get { return 25 + Text.Length * 5; }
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

		#region IStatusField Members
		public bool Visible
		{
			get 
			{
				ICNCEditorI editor = Utl.FocusedCNCEditor;
				return editor != null && editor.Selection != null && editor.GetCNCProgram(false) != null && ! Utl.IsOnline(editor);
			}
		}
		#endregion
	}
}
