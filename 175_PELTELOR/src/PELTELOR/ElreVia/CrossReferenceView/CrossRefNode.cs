/*
 * Wraps one cross-reference entry as a row of a tree table and prints it. CrossRefNode holds the
 * entry in Node and keeps links to its children and parent. GetValue turns the entry into one text
 * per column, and both the tree table and Print read it. Print measures every column except the
 * comment at the widths passed in, adds an optional one-line comment and a dotted separator, and
 * draws only if all of it fits in the given rectangle.
 */
using System;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	internal class CrossRefNode : ITreeTableNode
	{
		public CrossRefNode()
		{
		}

		public CrossRefNode(PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode node)
		{
			Node = node;
		}

		/// <summary>
		/// Also sets the back link, so Parent of the child returns this node; a child added to two
		/// parents reports only the last one.
		/// </summary>
		public void AddChildNode(CrossRefNode child)
		{
			_children.Add(child);
			child._parent = this;
		}

		internal PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode Node { get; set; }
		#region ICommonNode Members

		public int ChildCount
		{
			get { return _children.Count(); }
		}

		/// <summary>
		/// An out-of-range index returns null instead of throwing.
		/// </summary>
		public ITreeTableNode GetChild(int nIndex)
		{
			if ((nIndex < 0) || (nIndex >= _children.Count))
			{
				return null;
			}
			return _children.ElementAt(nIndex);
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		/// <summary>
		/// For a project object, walks up through parent guids and collects names until it reaches
		/// an application object, which is left out, or a guid that no longer exists. The list is
		/// reversed so the outermost name comes first: Prog inside Folder inside an application
		/// gives Folder.Prog. Without a meta object it falls back to the signature name.
		/// </summary>
		private string GetPOUText()
		{
			if (Node.MetaObject != null)
			{
				// build qualified path for the node
				LList<string> pous = new LList<string>();
				Guid guid = Node.MetaObject.ObjectGuid;
				while (guid != Guid.Empty)
				{
					Core.Objects.IMetaObjectStub o = null;
					// Node is cast to IMessage to read its project handle, so the cast throws
					// unless the node implements that interface.
					if (APEnvironment.ObjectMgr.ExistsObject(((Core.Messages.IMessage)Node).ProjectHandle, guid))
					{
						o = APEnvironment.ObjectMgr.GetMetaObjectStub(((Core.Messages.IMessage)Node).ProjectHandle, guid);
						if (typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(o.ObjectType))
						{
							break; // it should be an application object -> no higher parents wanted
						}

						pous.Add(o.Name);
					}
					// A missing object leaves o null, which ends the walk.
					guid = o == null ? Guid.Empty : o.ParentObjectGuid;
				}
				pous.Reverse();
				return string.Join(".", pous);
			}

			// if not part of the Project structure/like an programm object then try to find a signature
			Core.LanguageModel.ISignature signature = Node.Signature;
			if (signature == null)
			{
				return string.Empty;
			}

			// convert also the qualified name if available
			string name = signature.OrgName;
			Core.LanguageModel.ISignature6 signature2 = signature as ElreVia.Core.LanguageModel.ISignature6;
			// A precompile parent id of -1 means there is no parent; otherwise the parent's name
			// is put in front, so signature M under FB_A gives FB_A.M.
			if ((signature2 != null) && (signature2.PrecompileParentId != -1))
			{
				var parentSignature = ((Core.LanguageModel.ILanguageModelManager22)APEnvironment.LanguageModelMgr).GetSignatureForPrecompileID(signature2.PrecompileParentId);
				if (parentSignature != null)
				{
					name = string.Format("{0}.{1}", parentSignature.OrgName, signature.OrgName);
				}
			}
			return name;
		}

		private string GetObjectName()
		{
			// An object that no longer exists in the project has no name to show.
			if (Node.MetaObject != null // if it's a Project object all objects have a guid assigned
				&& APEnvironment.ObjectMgr.ExistsObject(((Core.Messages.IMessage)Node).ProjectHandle, ((Core.Messages.IMessage)Node).ObjectGuid))
			{
				return APEnvironment.ObjectMgr.GetFullName(((Core.Messages.IMessage)Node).ProjectHandle, ((Core.Messages.IMessage)Node).ObjectGuid);
			}

			// if not part of the Project structure/like an programm object don't assign a name
			return string.Empty;
		}

		/// <summary>
		/// Trims both ends and turns each run of whitespace, tabs and line breaks included, into
		/// one space, so "  a  b c " becomes "a b c".
		/// </summary>
		private static string StripWhiteSpaces(string input)
		{
			// multiple white spaces
			// tabulator, newline, carriage return
			return System.Text.RegularExpressions.Regex.Replace(input.Trim(), @"\s+", " ", System.Text.RegularExpressions.RegexOptions.Compiled);
		}

		/// <summary>
		/// Maps a column index to its display text. Null texts become empty strings, so callers can
		/// cast the result to string. An index outside Common.Columns throws ArgumentException.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex < 0 || nColumnIndex >= Common.Columns.Count())
			{
				throw new ArgumentException("nColumnIndex");
			}
			System.Diagnostics.Debug.Assert(Node != null);

			switch (nColumnIndex)
			{
				case (int)ECColumn.NAME:
					return Node.NameText == null ? string.Empty : Node.NameText;
				case (int)ECColumn.POU:
					return GetPOUText();
				case (int)ECColumn.VARIABLE:
					return Node.Variable == null ? string.Empty : Node.Variable.OrgName;
				case (int)ECColumn.USE:
					return Node.AccessText == null ? string.Empty : Node.AccessText;
				case (int)ECColumn.TYPE:
					return Node.TypeText == null ? string.Empty : Node.TypeText;
				case (int)ECColumn.ADDRESS:
					return Node.AddressText == null ? string.Empty : Node.AddressText;
				case (int)ECColumn.LINE:
					return Node.Location == null ? string.Empty : Node.Location;
				case (int)ECColumn.OBJECTNAME:
					return GetObjectName();
				case (int)ECColumn.COMMENT:
					return Node.CommentText == null ? string.Empty : StripWhiteSpaces(Node.CommentText);
				default:
					System.Diagnostics.Debug.Fail("Inconcistant number of columns in CrossRefNode implementation.");
					return string.Empty;
			}
		}

		public bool HasChildren
		{
			get { return (_children != null) && (_children.Count > 0); }
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return _parent; }
		}

		public void SetValue(int nColumnIndex, object value)
		{
			// no editing supported
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			// no sorting supported
		}

		#endregion

		private static readonly string COMMENT_FORMAT = "(*{0}*)";

		private const int DOTTED_LINE_HEIGHT = 12;

		/// <summary>
		/// Grows a prefix one character at a time and measures it wrapped at width. At the first
		/// prefix taller than lineHeight, it returns that prefix minus its last character: if 41
		/// characters wrap to a second line, the first 40 are returned. Input that fits is returned
		/// whole.
		/// </summary>
		private static string TruncateToSingleLine(string input, Graphics g, Font font, int lineHeight, int width)
		{
			int i;
			bool moreChars = false;
			for (i = 1; i < input.Length; i++)
			{
				string next = input.Substring(0, i);
				int height = g.MeasureString(next, font, width).ToSize().Height;
				if (height > lineHeight)
				{
					// found the next spilt position
					moreChars = true;
					break;
				}
			}

			if (moreChars)
			{
				return input.Substring(0, i - 1);
			}

			return input;
		}

		/// <summary>
		/// Prints a node in the given rectangle
		/// </summary>
		/// <param name="g">Device context</param>
		/// <param name="outRect">Output rectangle. It is guaranteed that the whole node fits here</param>
		/// <param name="font">Font to use for printing</param>
		/// <returns>Consumed height, -1 if parameters didn't fit</returns>
		public int Print(Graphics g, Rectangle outRect, Font font, Brush brush, Pen pen, int[] widths)
		{
			// Row height is the tallest column text when wrapped at its column width; the comment
			// column is left out because it gets its own line below.
			int height = 0;
			for (int i = 0; i < Common.Columns.Count(); i++)
			{
                if (i != (int)ECColumn.COMMENT)
                {
                    string text = (string)GetValue(i);
                    int width = widths[i];
                    int lineheight = g.MeasureString(text, font, width).ToSize().Height;
                    height = Math.Max(height, lineheight);
                }
            }

            int lineHeight = height;

            // comment line
            string comment = (string)GetValue((int)ECColumn.COMMENT);
            if (!string.IsNullOrWhiteSpace(comment))
            {
                comment = string.Format(COMMENT_FORMAT, comment);
                comment = comment.Replace("\n", " ");
                comment = comment.Replace("\r", "");
                comment = comment.Replace("\t", " ");
                // The height of "gG" at full width serves as the height of one line when
                // truncating.
                int lineheight = g.MeasureString("gG", font, outRect.Width).ToSize().Height; // single line height
                comment = TruncateToSingleLine(comment, g, font, lineheight, outRect.Width);
                lineHeight += g.MeasureString(comment, font, outRect.Width).ToSize().Height;
            }

            // dotted line
            lineHeight += DOTTED_LINE_HEIGHT;

			// Nothing is drawn when the row, the comment line and the separator don't fit
			// together; the -1 tells the painter to move this node to the next page.
			if (lineHeight > outRect.Height)
			{
				return -1;
			}

			int x = outRect.X;
			for (int i = 0; i < widths.Length; i++)
			{
                if (i != (int)ECColumn.COMMENT)
                {
                    string text = (string)GetValue(i);
                    int width = widths[i];
                    Rectangle rect = new Rectangle(x, outRect.Y, width, outRect.Height);
                    g.DrawString(text, font, brush, rect);
                    x += width;
                }
            }
            // comment
            if (!string.IsNullOrWhiteSpace(comment))
            {
                // The comment starts below the tallest column text and spans the whole row width.
                Rectangle commentRect = new Rectangle(outRect.X, outRect.Y + height, outRect.Width, outRect.Height);
                g.DrawString(comment, font, brush, commentRect);
            }

			// draw dotted line at the bottom
			pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
			const int DELTA_Y = 6;
			// Drawing 6 units above the row's bottom places the line inside the 12 units reserved
			// for it.
			g.DrawLine(pen, outRect.X, outRect.Y + lineHeight - DELTA_Y, outRect.X + outRect.Width, outRect.Y + lineHeight - DELTA_Y);
			// The pen is shared with the painter's header rule, so its style is reset after the
			// dotted line.
			pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

			return lineHeight;
		}

		#region private members

		private CrossRefNode _parent;
		/// <summary>
		/// Created empty so that ChildCount and GetChild work before any child is added.
		/// </summary>
		private LList<CrossRefNode> _children = new LList<CrossRefNode>();

		#endregion
	}
}
