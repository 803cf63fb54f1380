/*
 * Paints the library name column: a state icon, the node text and, for libraries with errors, a
 * coloured wavy underline. Everything is read from the LibraryTreeNodeData that
 * LibraryTreeNode.GetValue returns for this column. StateToImage maps library state and
 * certificate flags to one of the icons loaded once into static fields, and the serialized form
 * uses the same mapping. Width, string and serialized results fall back to empty values when the
 * cell holds no LibraryTreeNodeData.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
	class LibraryNameTreeTableViewRenderer : ITreeTableViewRenderer3
	{
		public static readonly LibraryNameTreeTableViewRenderer Singleton = new LibraryNameTreeTableViewRenderer();

        /// <summary>
        /// Identifies this renderer in the serialized cell data.
        /// </summary>
        private const string RENDERER_TYPE = "LibraryNode";

        /// <summary>
        /// Loads an embedded icon by resource name and converts its handle to a bitmap so it can be
        /// drawn with Graphics.DrawImageUnscaled.
        /// </summary>
        private static Image GetImage(string stIconName)
        {
            var icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryTreeNode), "PELTELOR.ElreVia.LibManEditor.Resources." + stIconName);
            return Bitmap.FromHicon(icon.Handle);
        }

	    private LibraryNameTreeTableViewRenderer()
		{
		}
		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			if (g == null)
			{
				throw new ArgumentNullException("g");
			}
			TreeTableView view = node.View;
			if (view == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}
			// Cells holding any other value are left unpainted.
			LibraryTreeNodeData data = node.CellValues[nColumnIndex] as LibraryTreeNodeData;
			if (data != null)
			{
				Rectangle cellBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.ValueOnly);
				Image icon = StateToImage(data);
				if (icon != null)
				{
					// The icon is skipped unless the cell is wider than the small icon plus 4
					// pixels, for example 20 pixels for a 16-pixel icon. The text still shifts
					// past the icon slot below.
					if (cellBounds.Width > SystemInformation.SmallIconSize.Width + 4)
					{
						g.DrawImageUnscaled(icon, cellBounds.Left + 2, cellBounds.Top + (cellBounds.Height - SystemInformation.SmallIconSize.Height) / 2, SystemInformation.SmallIconSize.Width, SystemInformation.SmallIconSize.Height);
					}
				}
				// Text starts after a 2-pixel margin, the icon and 4 more pixels, so with 16-pixel
				// icons it begins 22 pixels into the cell. This matches the width
				// GetPreferredWidth adds.
				cellBounds.X += SystemInformation.SmallIconSize.Width + 6;
				cellBounds.Width -= SystemInformation.SmallIconSize.Width + 6;
				if (data.Info.NodeText != null && cellBounds.Width > 0)
				{
					// Windows erases the background, Mono paints white. Draw background transparent.
					using (SolidBrush solidBrush = new SolidBrush(Color.Transparent))
					{
						g.FillRectangle(solidBrush, cellBounds);
					}

					// System libraries are greyed, including dependencies of one, because
					// LibraryTreeNode.SystemLibrary also checks ancestors.
					Color textColor = data.SystemLibrary ? Color.Gray : Color.Black;
					TextRenderer.DrawText(g, data.Info.NodeText, view.Font, cellBounds, textColor, TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis);
				}
				// The underline starts where the text starts.
				Rectangle underlineBounds = cellBounds;
				// Measuring the text in angle brackets and subtracting the width of the bare
				// brackets cancels the padding TextRenderer adds to each measurement. A null text
				// gives "<>" and so a width of zero.
				underlineBounds.Width = TextRenderer.MeasureText("<" + data.Info.NodeText + ">", view.Font).Width - TextRenderer.MeasureText("<>", view.Font).Width;
				// Blue marks an error and red a tampered library. A dependency error is marked
				// grey only while the node is collapsed.
				switch (data.Info.ErrorState)
				{
					case LibraryErrorState.Error:
						DrawWavyLine(g, Pens.Blue, underlineBounds);
						break;
					case LibraryErrorState.Tampered:
						DrawWavyLine(g, Pens.Red, underlineBounds);
						break;
					case LibraryErrorState.DependencyError:
						if (!node.Expanded)
						{
							DrawWavyLine(g, Pens.Gray, underlineBounds);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Draws a zig-zag along the bottom of rect with a period of 4 pixels. Each step rises from
		/// Bottom-3 to Bottom-4 and falls to Bottom-2, starting at x = Left, Left+4, and so on
		/// while x is below Right.
		/// </summary>
		private void DrawWavyLine(Graphics g, Pen pen, Rectangle rect)
		{
			for (int i = rect.Left; i < rect.Right; i += 4)
			{
				g.DrawLine(pen, i, rect.Bottom - 3, i + 1, rect.Bottom - 4);
				g.DrawLine(pen, i + 1, rect.Bottom - 4, i + 3, rect.Bottom - 2);
			}
		}

		/// <summary>
		/// The icons are loaded through APEnvironment's resource manager when the class is first
		/// used, and every cell shares them.
		/// </summary>
		private static readonly Image s_imageManagedLibrary = GetImage("ManagedLibrary.ico");
		private static readonly Image s_imageUnavailableLibrary = GetImage("UnavailableLibrary.ico");
		private static readonly Image s_imageUnavailableOptionalLibrary = GetImage("UnavailableOptionalLibrary.ico");
		private static readonly Image s_imageUnlicensedLibrary = GetImage("UnlicensedLibrary.ico");
		private static readonly Image s_imageTamperedLibrary = GetImage("TamperedLibrary.ico");
		private static readonly Image s_imageSignedLibrary = GetImage("SignedLibrary.ico");
		private static readonly Image s_imageSignedLibraryIncludingDeps = GetImage("SignedLibWithDeps.ico");
		private static readonly Image s_imageSignedLegacyLibrary = GetImage("SignedLegacyLibrary.ico");
		private static readonly Image s_imageNotYetAvailable = GetImage("TryToReload.ico");
		private static readonly Image s_imageGeneralError = GetImage("Error.ico");

		/// <summary>
		/// Returns null for any state without an icon, such as Unknown; callers then draw no icon
		/// or leave out the Icon entry.
		/// </summary>
		public static Image StateToImage(LibraryTreeNodeData data)
		{
			LibraryInfo info = data.Info;
			switch(info.State)
			{
				case LibraryState.Available:
					return s_imageManagedLibrary;
				case LibraryState.Unavailable:
					return s_imageUnavailableLibrary;
				case LibraryState.UnavailableOptional:
				case LibraryState.UnavailableNotRequired:
					return s_imageUnavailableOptionalLibrary;
				case LibraryState.Unlicensed:
					return s_imageUnlicensedLibrary;
				case LibraryState.Tampered:
					return s_imageTamperedLibrary;
				case LibraryState.SignedLegacy:
					return s_imageSignedLegacyLibrary;
				case LibraryState.SignedWithCertificate:
					// A signature with an untrusted self-signed, expired, or expired timestamp
					// certificate gets the same icon as an Available library. Otherwise the icon
					// shows whether every dependency is signed too.
					if(data.HasUntrustedSelfSignedCertificate || data.HasExpiredCertificate || data.HasExpiredTSACertificate)
					{
						return s_imageManagedLibrary;
					}
					if(info.AtLeastOneUnsignedDependency)
					{
						return s_imageSignedLibrary;
					}
					return s_imageSignedLibraryIncludingDeps;
				case LibraryState.NotYetAvailable:
					return s_imageNotYetAvailable;
				case LibraryState.GeneralError:
					return s_imageGeneralError;
			}
			return null;
		}
		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			return node.GetBounds(nColumnIndex, CellBoundsPortion.ValueOnly);
		}
		/// <summary>
		/// Mirrors DrawCell's layout: text width plus the icon and its 6 pixels of margin, or just
		/// the icon slot when there is no text.
		/// </summary>
		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			if (g == null)
			{
				throw new ArgumentNullException("g");
			}
			TreeTableView view = node.View;
			if (view == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}
			LibraryTreeNodeData data = node.CellValues[nColumnIndex] as LibraryTreeNodeData;
			if (data != null && !string.IsNullOrEmpty(data.Info.NodeText))
			{
				return TextRenderer.MeasureText(data.Info.NodeText, view.Font).Width + SystemInformation.SmallIconSize.Width + 6;
			}
			return SystemInformation.SmallIconSize.Width + 6;
		}
		/// <summary>
		/// May return null when the data's NodeText is null; only a missing LibraryTreeNodeData
		/// gives an empty string.
		/// </summary>
		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			LibraryTreeNodeData data = node.CellValues[nColumnIndex] as LibraryTreeNodeData;
			if (data == null)
			{
				return string.Empty;
			}
			return data.Info.NodeText;
		}
        /// <summary>
        /// This column asks for no tooltip icon and no extra width.
        /// </summary>
        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        public string RendererType => RENDERER_TYPE;

        /// <summary>
        /// Flattens the cell into string pairs: flags as "True" or "False", the display name, and
        /// the icon encoded by ImageConverterHelper when StateToImage finds one. A cell without
        /// LibraryTreeNodeData gives an empty dictionary.
        /// </summary>
        public Dictionary<string, string> GetSerializedRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            LibraryTreeNodeData data = node.CellValues[nColumnIndex] as LibraryTreeNodeData;
            if (data != null)
            {
                dict["SystemLibrary"] = data.SystemLibrary.ToString();
                dict["HasExpiredCertificate"] = data.HasExpiredCertificate.ToString();
                dict["HasExpiredTSACertificate"] = data.HasExpiredTSACertificate.ToString();
                dict["HasUntrustedSelfSignedCertificate"] = data.HasUntrustedSelfSignedCertificate.ToString();
                dict["HasParameterList"] = data.HasParameterList.ToString();
                dict["DisplayName"] = data.Info.DisplayName;
                 
                var img = StateToImage(data);

                if (img != null)
                {
                    dict["Icon"] = ImageConverterHelper.ImageToBase64Sting(img);
                }

            }
            return dict;
        }
    }
}
