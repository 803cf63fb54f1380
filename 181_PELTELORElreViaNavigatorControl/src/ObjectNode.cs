/*
 * Builds the navigator tree's object rows and the data each row displays. ObjectNode holds one
 * object GUID and an ordered list of child GUIDs, and resolves children through the shared
 * TreeTableModel. It reads name, icon and type from the object manager's meta stub on each
 * request, except for the cached types, and lets the model's rendering and action-button callbacks
 * adjust the result. Each row's values are packed into an immutable ObjectNodeData.
 * ObjectNodeComparer and DefaultProjectModelNodeComparer order siblings: by fixed sub-object index
 * where the parent requires it, otherwise by type name, then by name.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;
using System.Collections.Generic;
using System.IO;
using System.Collections;

namespace PELTELOR.ElreVia.NavigatorControl
{
	public class ObjectNode : ITreeTableNode2
	{
		private static readonly bool DEBUG = false;

		/// <summary>
		/// Shared model that resolves child GUIDs to nodes, supplies project handle and callbacks,
		/// and receives change events.
		/// </summary>
		private TreeTableModel _model;
		private Guid _objectGuid;
		private Type _objectType;
		private Type[] _embeddedObjectTypes;
		/// <summary>
		/// Kept null while there are no children: AddChild creates it and RemoveChildAt drops it
		/// when it empties, so every reader treats null as zero children.
		/// </summary>
		private LList<Guid> _childObjectGuids;
		private ITreeTableNode _parent;
		private bool _bChecked;

		public ObjectNode(TreeTableModel model, Guid objectGuid, ITreeTableNode parent)
		{
			if (model == null)
				throw new ArgumentNullException("model");

			_model = model;
			_objectGuid = objectGuid;
			_parent = parent;
		}

		#region ITreeTableNode Members

		public bool HasChildren
		{
			get
			{
				if (_childObjectGuids == null)
					return false;
				return _childObjectGuids.Count > 0;
			}
		}

		public int ChildCount
		{
			get
			{
				if (_childObjectGuids == null)
					return 0;
				return _childObjectGuids.Count;
			}
		}

		/// <summary>
		/// Starts from defaults (black on transparent, regular font, project-model name, complex
		/// icon) and lets the model's callbacks change them before packing. If the project handle
		/// or GUID is no longer valid, it returns a placeholder with handle -1 and an empty GUID.
		/// Because that placeholder has neither image nor icon, ObjectNodeData falls back to the
		/// TopLevelSmall resource icon.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex != 0)
				throw new ArgumentOutOfRangeException("nColumnIndex");

			try
			{
				Color foreColor = Color.Black;
				Color backColor = Color.Transparent;
				FontStyle fontStyle = FontStyle.Regular;
				string text = OrgName;

				Image image = GetComplexIcon();

				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.GetEffectiveProjectHandle(), _objectGuid);
				Debug.Assert(mos != null);

				Icon[] aDecoratingIcons = null;
				_model.CallRenderingCallback(mos, ref image, ref text, ref foreColor, ref backColor, ref fontStyle, ref aDecoratingIcons);

				Icon[] aActionButtonIcons = null;
				NavigatorActionButtonExecuteCallback[] aActionButtonExecuteCallbacks = null;
				_model.CallActionButtonCallback(mos, ref aActionButtonIcons, ref aActionButtonExecuteCallbacks);

				return new ObjectNodeData(
					mos.ProjectHandle,
					mos.ObjectGuid,
					image,
					null, // icon is null here since we have already determined the bitmap above
					aDecoratingIcons,
					OrgName,
					text,
					foreColor,
					backColor,
					fontStyle,
					_model.CheckableNodes,
					_bChecked,
					aActionButtonIcons,
					aActionButtonExecuteCallbacks,
					_model.GetAssociatedMessages(_objectGuid),
					_model.SubMessagesAvailable(_objectGuid));
			}
			catch (InvalidProjectHandleException)
			{
				return new ObjectNodeData(-1, Guid.Empty, null, null, null, String.Empty, String.Empty, Color.Black, Color.Transparent, FontStyle.Regular, false, false, null, null, null, null);
			}
			catch (InvalidObjectGuidException)
			{
				return new ObjectNodeData(-1, Guid.Empty, null, null, null, String.Empty, String.Empty, Color.Black, Color.Transparent, FontStyle.Regular, false, false, null, null, null, null);
			}
		}

		/// <summary>
		/// Only the OrgName of the new value matters: when it differs from the current name, the
		/// project-model node is renamed. All other fields of the value are ignored. The current
		/// data is fetched through GetValue to get the old name.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			if (nColumnIndex != 0)
				throw new ArgumentOutOfRangeException("nColumnIndex");

			INavigatorControlObjectNodeData oldNodeData = GetValue(nColumnIndex) as INavigatorControlObjectNodeData;
			Debug.Assert(oldNodeData != null);

			INavigatorControlObjectNodeData newNodeData = value as INavigatorControlObjectNodeData;
			if (newNodeData == null)
				throw new ArgumentException("value is not of type ProjectModelNodeData.");

			string oldText = oldNodeData.OrgName;
			string newText = newNodeData.OrgName;

			if (oldText != newText)
			{
				// rename model node
				IProjectModelNode pmNode = _model.GetPMNode(_objectGuid);
				Debug.Assert(pmNode != null);
				pmNode.Rename(newText);
			}
		}

		/// <summary>
		/// Matches by GUID, so any ObjectNode for the same object is found. Returns -1 when this
		/// node has no children or the argument is not an ObjectNode. AddChild does not reject
		/// duplicates, and IndexOf reports the first position.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			if (_childObjectGuids == null)
				return -1;

			ObjectNode objectNode = node as ObjectNode;
			if (objectNode == null)
				return -1;

			return _childObjectGuids.IndexOf(objectNode.ObjectGuid);
		}

		public int Index
		{
			get
			{
				// Top-level object nodes have no parent, so their position is asked of the model's
				// Sentinel instead.
				ITreeTableNode parent = Parent;

				if (parent != null)
					return parent.GetIndex(this);
				else
				{
					// this is a top-level node
					return _model.Sentinel.GetIndex(this);
				}
			}
		}

		/// <summary>
		/// Exchanges the two GUIDs in place, changing only the order; node instances are not
		/// touched.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			Guid a = _childObjectGuids[nIndex1];
			_childObjectGuids[nIndex1] = _childObjectGuids[nIndex2];
			_childObjectGuids[nIndex2] = a;
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return _model.GetObjectNode(_childObjectGuids[nIndex]);
		}

		/// <summary>
		/// Every column follows the same rule: editable exactly when the model is not read-only.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			return !_model.ReadOnly;
		}

		public ITreeTableNode Parent
		{
			get
			{
				return _parent;
			}
		}

		#endregion

		public ObjectNode ObjectNodeParent
		{
			get
			{
				return _parent as ObjectNode;
			}
		}

		public Guid ObjectGuid
		{
			get
			{
				return _objectGuid;
			}
		}

		/// <summary>
		/// Read from the project-model node on every call, so a rename shows at once. With DEBUG
		/// set, the part of the GUID before its first hyphen is appended, e.g. "Motor [0a1b2c3d]".
		/// </summary>
		public string OrgName
		{
			get
			{
				IProjectModelNode pmNode = _model.GetPMNode(_objectGuid);
				Debug.Assert(pmNode != null);

				string orgName = pmNode.Name;

				if (DEBUG)
				{
					string objectTypeGuid = _objectGuid.ToString("D");
					objectTypeGuid = objectTypeGuid.Substring(0, objectTypeGuid.IndexOf('-'));
					orgName += " [" + objectTypeGuid + "]";
				}

				return orgName;
			}
		}

		/// <summary>
		/// Returns the new child's position, which equals the previous ChildCount, e.g. 0 for the
		/// first child added.
		/// </summary>
		public int AddChild(Guid childObjectGuid)
		{
			if (_childObjectGuids == null)
			{
				_childObjectGuids = new LList<Guid>();
			}

			_childObjectGuids.Add(childObjectGuid);
			return _childObjectGuids.Count - 1;
		}

		/// <summary>
		/// Throws when there are no children at all. Otherwise it removes the entry and drops the
		/// list once it is empty.
		/// </summary>
		public void RemoveChildAt(int nIndex)
		{
			if (_childObjectGuids == null)
				throw new ArgumentOutOfRangeException("nIndex");

			_childObjectGuids.RemoveAt(nIndex);

			if (_childObjectGuids.Count == 0)
				_childObjectGuids = null;
		}

		/// <summary>
		/// Fetched from the meta stub on first read and cached; nothing here resets the cache.
		/// </summary>
		public Type ObjectType
		{
			get
			{
				if (_objectType == null)
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.GetEffectiveProjectHandle(), _objectGuid);
					Debug.Assert(mos != null);

					_objectType = mos.ObjectType;
				}

				return _objectType;
			}
		}

		public Type[] EmbeddedObjectTypes
		{
			get
			{
				if (_embeddedObjectTypes == null)
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.GetEffectiveProjectHandle(), _objectGuid);
					Debug.Assert(mos != null);

					_embeddedObjectTypes = mos.EmbeddedObjectTypes;
				}

				return _embeddedObjectTypes;
			}
		}

		/// <summary>
		/// Equality and hash both rest on the object GUID alone, so two node instances for the same
		/// object count as equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			ObjectNode other = obj as ObjectNode;

			if (other == null)
				return false;

			return other.ObjectGuid == ObjectGuid;
		}

		public override int GetHashCode()
		{
			return ObjectGuid.GetHashCode();
		}

		public bool Checked
		{
			get
			{
				return this._bChecked;
			}
			// Sets this node and then walks every descendant through the same setter. A change
			// event is raised only for nodes whose value actually changes.
			set
			{
				SetCheckedNonRecursive(value);

				for(int i = 0; i < ChildCount; i++)
				{
					ObjectNode child = (ObjectNode)this.GetChild(i);
					child.Checked = value;
				}
			}
		}

		public bool ChildMessagesPresent
		{
			get;
			set;
		}

		/// <summary>
		/// Skips the event when the value is unchanged. The event names the parent, index -1, and
		/// this node.
		/// </summary>
		public void SetCheckedNonRecursive(bool bChecked)
		{
			if (bChecked != this._bChecked)
			{
				this._bChecked = bChecked; 
				_model.RaiseChanged(new TreeTableModelEventArgs(this._parent, -1, this));
			}
		}

		/// <summary>
		/// Tries the frame's icon with false and then with true. If both are null, it falls back to
		/// the Unknown resource icon.
		/// </summary>
		private Icon GetIcon()
		{
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.GetEffectiveProjectHandle(), _objectGuid);
			Debug.Assert(mos != null);

			Icon icon = APEnvironment.Engine.Frame.GetIconForObject(mos, false);
			if (icon == null)
				icon = APEnvironment.Engine.Frame.GetIconForObject(mos, true);

			if (icon == null)
				icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(TreeTableModel), "PELTELOR.ElreVia.NavigatorControl.Resources.Unknown.ico");

			return icon;
		}

		/// <summary>
		/// Prefers IFrame2 complex images, trying false and then true, and otherwise converts the
		/// plain icon from GetIcon to a bitmap.
		/// </summary>
		private Image GetComplexIcon()
		{
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.GetEffectiveProjectHandle(), _objectGuid);

			Debug.Assert(mos != null);

			IFrame frame = APEnvironment.Engine.Frame;

			if (frame != null && frame is IFrame2)
			{
				IFrame2 frame2 = frame as IFrame2;

				Image image = frame2.GetComplexIconForObject(mos, false);
				if (image != null)
					return image;

				image = frame2.GetComplexIconForObject(mos, true);
				if (image != null)
					return image;
			}

			Icon icon = GetIcon();
			if (icon != null)
				return Bitmap.FromHicon(icon.Handle);

			return null;
		}

		/// <summary>
		/// Builds up to three parts, the display text, a message summary and documentation, and
		/// then cleans blank lines and shortens the result. Columns other than 0 get an empty
		/// tooltip.
		/// </summary>
		public string GetToolTipText(int nColumnIndex)
		{
			if (nColumnIndex != 0)
				return String.Empty;

			LStringBuilder toolTipText = new LStringBuilder();

			toolTipText.AppendLine(((INavigatorControlObjectNodeData)GetValue(0)).Text);

			// messages
			IEnumerable<IAssociatedMessage> associatedMessages = _model.GetAssociatedMessages(_objectGuid);
			if (associatedMessages != null)
			{
				string message = null;
				int nCount = 0;
				// Counts all messages but keeps only the first text. Two or more produce "N
				// messages". Exactly one shows its text cut to 80 characters, e.g. 100 characters
				// become the first 80 plus " [...]". No messages add nothing.
				foreach (IAssociatedMessage associatedMessage in associatedMessages)
				{
					if (message == null)
						message = associatedMessage.Message.Text;
					nCount++;
				}
				if (nCount > 1)
				{
					toolTipText.AppendLine();
					toolTipText.AppendLine(String.Format("{0} messages", nCount));
				}
				else if (message != null)
				{
					toolTipText.AppendLine();
					if (message.Length > 80)
						message = message.Substring(0, 80) + " [...]";
					toolTipText.AppendLine(message);
				}
			}

			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.GetEffectiveProjectHandle(), _objectGuid);
			Debug.Assert(mos != null);

			// There are three documentation sources. Types with documentation properties
			// contribute every non-blank property. Objects not yet loaded get a placeholder
			// string. Loaded objects take comments from the language-model signature.
			if (typeof(IHasDocumentation).IsAssignableFrom(mos.ObjectType))
			{
				foreach (IObjectProperty prop in mos.Properties)
				{
					if (prop is IDocumentationProperty)
					{
						string doc = ((IDocumentationProperty)prop).Documentation;
						if (!String.IsNullOrWhiteSpace(doc))
						{
							toolTipText.AppendLine();
							toolTipText.Append(doc);
						}
					}
				}
			}
			else if (!APEnvironment.ObjectMgr.IsObjectLoaded(mos.ProjectHandle, mos.ObjectGuid))
			{
				toolTipText.AppendLine();
				toolTipText.Append(Strings.DocumentationNotYetAvailable);
			}
			else 
			{
				{
					ISignature lObjSignature = null;

					// For the primary project the signature comes straight from the language
					// model. For any other project, the precompile context whose library path
					// matches that project's Id is searched.
					bool isCurrent = APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Handle == _model.GetEffectiveProjectHandle();
					if (isCurrent)
					{
						lObjSignature = APEnvironment.LanguageModelMgr.FindSignature(mos.ObjectGuid, out _);
					}
					else
					{
						string sLibPath = string.Empty;
						foreach (IProject project in APEnvironment.Engine.Projects.Projects)
						{
							if (project.Handle == _model.GetEffectiveProjectHandle())
							{
								sLibPath = project.Id;
								break;
							}
						}

						IPreCompileContext lpCc = null;
						IPreCompileContext[] lpCCs = APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, true);
						if (lpCCs != null)
						{
							foreach (IPreCompileContext lTmpPCC in lpCCs)
							{
								// A context matches when both paths are empty, or when they are
								// equal ignoring case. The first match wins, and with no match the
								// signature stays null.
								if ((String.IsNullOrEmpty(sLibPath) && string.IsNullOrEmpty(lTmpPCC.LibraryPath))
									|| String.Equals(sLibPath, lTmpPCC.LibraryPath, StringComparison.OrdinalIgnoreCase))
								{
									lpCc = lTmpPCC;
									break;
								}
							}
						}
						lObjSignature = lpCc?.GetSignature(mos.ObjectGuid);
					}

					if (lObjSignature != null)
					{
						string sDoc;
						// The first attribute is preferred over the second. The summary tags are
						// stripped and the text is capped at 1024 characters plus "...", although
						// the final pass cuts the whole tooltip to 256 anyway.
						if (lObjSignature.HasAttribute("''DOCU__COMMENT"))
							sDoc = lObjSignature.GetAttributeValue("''DOCU__COMMENT");
						else if (lObjSignature.HasAttribute("''NORMAL__COMMENT"))
							sDoc = lObjSignature.GetAttributeValue("''NORMAL__COMMENT");
						else
							sDoc = null;

						if (!string.IsNullOrWhiteSpace(sDoc))
						{
							sDoc = sDoc.Replace("<summary>", string.Empty)
										.Replace("</summary>", string.Empty);
							if (sDoc.Length > 1024) sDoc = sDoc.Substring(0, 1024) + "...";
							toolTipText.AppendLine();
							toolTipText.Append(sDoc);
						}
					}
				}
			}

			string tt = toolTipText.ToString();

			return NormalizeEmptyLinesAndShorten(tt);
		}

		/// <summary>
		/// Normalizes the tooltip: strips leading and trailing blank lines, collapses each run of
		/// blank lines to one, and caps the result at 256 characters plus " [...]".
		/// </summary>
		private static string NormalizeEmptyLinesAndShorten(string st)
		{
			using (StringReader r = new StringReader(st))
			{
				LList<string> lines = new LList<string>();
				string line;
				while ((line = r.ReadLine()) != null)
					lines.Add(line);

				int i;

				// The i--, i++ pair leaves i at 0 on every pass, because each removal shifts the
				// next line into index 0.
				for (i = 0; i < lines.Count; i--, i++)
				{
					if (!String.IsNullOrWhiteSpace(lines[i]))
						break;
					lines.RemoveAt(i);
				}

				for (i = lines.Count - 1; i >= 0; i--)
				{
					if (!String.IsNullOrWhiteSpace(lines[i]))
						break;
					lines.RemoveAt(i);
				}

				bool bLast = false;
				// Scans backwards. The first blank line of a run sets bLast and is kept, and later
				// blanks in the same run are removed; e.g. A, blank, blank, B becomes A, blank, B.
				for (i = lines.Count - 1; i >= 0; i--)
				{
					if (String.IsNullOrWhiteSpace(lines[i]))
					{
						if (bLast)
							lines.RemoveAt(i);
						else
							bLast = true;
					}
					else
						bLast = false;
				}

				string tt = String.Join(Environment.NewLine, lines.ToArray());

				if (tt.Length > 256)
				{
					tt = tt.Substring(0, 256);
					tt += " [...]";
				}

				return tt;
			}
		}
	}


	/// <summary>
	/// Sorts ObjectNode instances by mapping each to its project-model node and delegating to the
	/// model's NodeComparer. Arguments of any other type fail the cast.
	/// </summary>
	class ObjectNodeComparer : IComparer
	{
		TreeTableModel _model;

		public ObjectNodeComparer(TreeTableModel model)
		{
			if (model == null)
				throw new ArgumentNullException("model");

			_model = model;
		}

		#region IComparer Members

		public int Compare(object x, object y)
		{
			ObjectNode xn = (ObjectNode)x;
			ObjectNode yn = (ObjectNode)y;

			IProjectModelNode xpm = _model.ProjectModel.GetNode(xn.ObjectGuid);
			IProjectModelNode ypm = _model.ProjectModel.GetNode(yn.ObjectGuid);

			return _model.NodeComparer.Compare(xpm, ypm);
		}

		#endregion
	}


	/// <summary>
	/// Both options default to true: siblings are sorted by type first, in ascending order.
	/// </summary>
	class DefaultProjectModelNodeComparer : IProjectModelNodeComparer
	{
		public bool SortByType
		{
			get;
			set;
		}

		public bool SortAscending
		{
			get;
			set;
		}

		public DefaultProjectModelNodeComparer()
		{
			this.SortByType = true;
			this.SortAscending = true;
		}
		
		#region IComparer Members

		public int Compare(IProjectModelNode x, IProjectModelNode y)
		{
			IMetaObjectStub xMos = APEnvironment.ObjectMgr.GetMetaObjectStub(x.ProjectHandle, x.ObjectGuid);
			IMetaObjectStub yMos = APEnvironment.ObjectMgr.GetMetaObjectStub(y.ProjectHandle, y.ObjectGuid);
			// When both objects share a non-empty parent whose sub-objects are ordered, their
			// stored Index decides, e.g. indexes 3 and 5 give -2, so x comes first. In that case
			// SortByType and SortAscending are not consulted.
			if (xMos.ParentObjectGuid != Guid.Empty && xMos.ParentObjectGuid == yMos.ParentObjectGuid)
			{
				// find out if ordering is fixed
				IMetaObjectStub pMos = (xMos.ParentObjectGuid != Guid.Empty) ? APEnvironment.ObjectMgr.GetMetaObjectStub(xMos.ProjectHandle, xMos.ParentObjectGuid) : null;
				if (pMos.OrderedSubObjects)
					return (int)xMos.Index - (int)yMos.Index;
			}

			// order is not fixed -> compare by kind and the else by name
			int nRes = 0;
			// Type names are compared ignoring case, and names only break ties; e.g. two objects
			// of the same type sort by name. SortAscending false negates the final result.
			if (SortByType)
			{
				Type xType = GetTypeForCompare(xMos);
				Type yType = GetTypeForCompare(yMos);
				Debug.Assert(xType != null);
				Debug.Assert(yType != null);

				nRes = String.Compare(xType.Name, yType.Name, StringComparison.OrdinalIgnoreCase);
			}
			if (nRes == 0)
			{
				nRes = String.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
			}

			if (!SortAscending)
				return -nRes;
			return nRes;
		}

		/// <summary>
		/// For placeholder objects implementing IEmptyObject, the type recorded as original is used
		/// when it resolves. Any exception during lookup is swallowed, and the stub's own type is
		/// kept.
		/// </summary>
		private static Type GetTypeForCompare(IMetaObjectStub mos)
		{
			Type type = mos.ObjectType;

			if (typeof(IEmptyObject).IsAssignableFrom(mos.ObjectType))
			{
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
				IEmptyObject emo = mo.Object as IEmptyObject;
				if (emo != null)
				{
					Guid orgTypeGuid = emo.OriginalObjectTypeGuid;
					try
					{
						type = APEnvironment.TryGetType(orgTypeGuid) ?? type;
					}
					catch
					{
					}
				}
			}

			return type;
		}

		#endregion
	}


	/// <summary>
	/// Snapshot of one row's display state. Every property is set only in the constructor.
	/// </summary>
	class ObjectNodeData : INavigatorControlObjectNodeData2
	{
		public int ProjectHandle
		{
			get;
			private set;
		}

		public Guid ObjectGuid
		{
			get;
			private set;
		}

		public Image Icon
		{
			get;
			private set;
		}

		public Icon[] DecoratingIcons
		{
			get;
			private set;
		}

		public string OrgName
		{
			get;
			private set;
		}

		public string Text
		{
			get;
			private set;
		}

		public Color ForeColor
		{
			get;
			private set;
		}

		public Color BackColor
		{
			get;
			private set;
		}

		public FontStyle FontStyle
		{
			get;
			private set;
		}

		public bool Checkable
		{
			get;
			private set;
		}

		public bool Checked
		{
			get;
			private set;
		}

		public Icon[] ActionButtonIcons
		{
			get;
			private set;
		}

		public NavigatorActionButtonExecuteCallback[] ActionButtonExecuteCallbacks
		{
			get;
			private set;
		}

		public IEnumerable<IAssociatedMessage> AssociatedMessages
		{
			get;
			private set;
		}

		public IAssociatedMessage ReferenceSubMessage
		{
			get;
			private set;
		}

		public ObjectNodeData(
			int projectHandle,
			Guid objectGuid,
			Image image,
			Icon icon,
			Icon[] decoratingIcons,
			string orgName,
			string text,
			Color foreColor,
			Color backColor,
			FontStyle fontStyle,
			bool checkable,
			bool chekked,
			Icon[] actionButtonIcons,
			NavigatorActionButtonExecuteCallback[] actionButtonExecuteCallbacks,
			IEnumerable<IAssociatedMessage> associatedMessages,
			IAssociatedMessage referenceSubMessage
			)
		{
			this.ProjectHandle = projectHandle;
			this.ObjectGuid = objectGuid;
			// The image is chosen in order: the given image, then the icon converted to a bitmap,
			// then the TopLevelSmall resource.
			if (image != null)
				this.Icon = image;
			else if (icon != null)
				this.Icon = Bitmap.FromHicon(icon.Handle);
			else
				this.Icon = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.NavigatorControl.Resources.TopLevelSmall.ico").Handle);
			// Null arrays and strings become empty values, so consumers need no null checks on
			// them.
			this.DecoratingIcons = decoratingIcons ?? new Icon[0];
			this.OrgName = orgName ?? String.Empty;
			this.Text = text ?? String.Empty;
			this.ForeColor = foreColor;
			this.BackColor = backColor;
			this.FontStyle = fontStyle;
			this.Checkable = checkable;
			this.Checked = chekked;
			this.ActionButtonIcons = actionButtonIcons ?? new Icon[0];
			this.ActionButtonExecuteCallbacks = actionButtonExecuteCallbacks ?? new NavigatorActionButtonExecuteCallback[0];
			// no defaults, so we can check for that 
			this.AssociatedMessages = associatedMessages;
			// no defaults, so we can check for that
			this.ReferenceSubMessage = referenceSubMessage;
		}
	}
}
