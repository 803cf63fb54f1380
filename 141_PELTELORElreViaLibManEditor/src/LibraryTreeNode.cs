/*
 * Forms one row of the library tree. Each node stores only the item id and looks the library up
 * again through the model whenever it needs it, so its data follows the current library manager
 * object. GetNodeData builds a fresh LibraryTreeNodeData on every call from the model's library
 * info table and the referenced library's certificate checks. Columns, tooltips, sorting and the
 * name renderer all read that snapshot. Children are the item's visible dependencies; they are
 * built lazily on first access, sorted by node text, and dropped by InvalidateChildNodes.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using System.Linq;

namespace PELTELOR.ElreVia.LibManEditor
{
	class LibraryTreeNode : ITreeTableNode2
	{
		/// <summary>
		/// parentNode is null for a top-level node; SystemLibrary walks up this parent chain.
		/// </summary>
		public LibraryTreeNode(LibraryTreeModel model, LibraryTreeNode parentNode, long nItemId)
		{
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}
			_model = model;
			_parentNode = parentNode;
			_nItemId = nItemId;
		}
		/// <summary>
		/// Raises the model's changed event at most once per node instance, because the flag is
		/// never cleared here; later calls do nothing.
		/// </summary>
		internal void RaiseChangedInCaseOfUnavailableLibrary()
		{
			if (!_bChangeRaised)
			{
				_bChangeRaised = true;
				_model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
			}
		}
		/// <summary>
		/// Identity is the item id alone, so nodes for the same library under different parents
		/// compare equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			LibraryTreeNode node = obj as LibraryTreeNode;
			return node != null && _nItemId == node._nItemId;
		}
		public override int GetHashCode()
		{
			return _nItemId.GetHashCode();
		}
		public long ItemId
		{
			get { return _nItemId; }
		}
		/// <summary>
		/// Resolved again on every access; GetNodeData allows for Find returning null.
		/// </summary>
		public ILibManItem Item
		{
			get
			{
				ILibManObject libManObject = _model.GetLibManObject();
				System.Diagnostics.Debug.Assert(libManObject != null);
				return libManObject.Find(_nItemId);
			}
		}
		/// <summary>
		/// Not cached: each call looks up the item, its info and its certificate state again, so
		/// callers such as HasChildren and the comparer pay that cost every time.
		/// </summary>
		public LibraryTreeNodeData GetNodeData()
		{
			LibraryInfo info = null;
			ILibManItem item = Item;
			if (item != null)
			{
				info = _model.LibInfoTable.GetLibraryInfoOfItem(item);
			}
			// Without an item or info entry, the node is shown as an Unknown library with an error
			// mark and no children.
			if (info == null)
			{
				info = new LibraryInfo(null, LibraryState.Unknown, string.Empty, string.Empty, null, false, false)
				{
					ErrorState = LibraryErrorState.Error, HasChildren = false
				};
				return new LibraryTreeNodeData(info, false, false, false, false, false);
			}

			bool bIsSystemLib = SystemLibrary;
			// False when the item is not an ILibManItem3, because the lifted comparison null > 0
			// is false.
			bool bHasParameterList = (item as ILibManItem3)?.GetParameterValues().Count > 0;
			bool bHasUntrustedSelfSignedCertificate = false;
			bool bHasExpiredCertificate = false;
			bool bHasExpiredTSACertificate = false;
			IManagedLibraryRepository repository = null;

			try
				{
					var lib = Common.GetReferencedLibrary(item, out repository) as IManagedLibrary6;
					var lib7 = lib as IManagedLibrary7;
					// Certificate flags are read only for a library that supports verification,
					// verified successfully and has a certificate. The timestamp check runs in
					// every case.
					if(lib != null && lib.SupportsVerification && lib.IsVerified() && lib.Certificate != null)
					{
						bHasUntrustedSelfSignedCertificate = APEnvironment.SecurityMgr.IsUntrustedSelfSignedCertificate(lib.Certificate);
						bHasExpiredCertificate = lib.IsCertificateExpired;
					}

					bHasExpiredTSACertificate = Common.IsTSACertificateExpired(lib7);
				}
				catch(ApplicationException)
				{
					// A failure while resolving the library turns the row into an Unavailable
					// error entry. The copy keeps names, versions and resolutions, but
					// AtLeastOneUnsignedDependency and HasChildren stay false.
					info = new LibraryInfo(info.DisplayName, LibraryState.Unavailable,
						info.NodeText, info.EffectiveVersion, info.ResolutionByDevice,
						info.ExplicitlyRedirected, info.LibInPool) { ErrorState = LibraryErrorState.Error };
				}

			return new LibraryTreeNodeData(info, bIsSystemLib, bHasParameterList, bHasUntrustedSelfSignedCertificate, bHasExpiredCertificate, bHasExpiredTSACertificate);
		}
		public bool HasChildren
		{
			get { return GetNodeData().Info.HasChildren; }
		}
		/// <summary>
		/// Reading the count fills the child cache if it is empty.
		/// </summary>
		public int ChildCount
		{
			get { return ChildNodes.Length; }
		}
		public object GetValue(int nColumnIndex)
		{
			ILibManItem item = Item;
			switch (nColumnIndex)
			{
				case COLIDX_NAME:
					return GetNodeData();
				case COLIDX_NAMESPACE:
					return item == null ? string.Empty : item.Namespace;
				// Returns MultipleValues when the devices resolve to different versions. Each
				// distinct display name is parsed to a version string, and null or unparsable
				// names map to an empty string. For example, one device at version X and one
				// unresolved device give {X, ""}: two distinct values, so MultipleValues is
				// returned.
				case COLIDX_EFFECTIVEVERSION:
					{
						var data = GetNodeData();
						// Check, if there mutliple resoltutions (Ambigious)
						if (data.Info.ResolutionByDevice != null)
						{
							var versions = data.Info.ResolutionByDevice.Values.Distinct().Select(displayName =>
                                                        {
                                                            string libName;
                                                            AbstractVersion version;
                                                            string ns;
                                                            if (displayName != null)
                                                            {
                                                                try
                                                                {
                                                                    return Common.ParseDisplayName(displayName, out libName, out version, out ns) ? version.ToString() : string.Empty;
                                                                }
                                                                catch
                                                                {
                                                                    return string.Empty;
                                                                }
                                                            }

                                                            return string.Empty;
                                                        }).Distinct();
							if (versions.Count() > 1)
							{
								return Strings.MultipleValues;
							}
						}
						return GetNodeData().Info.EffectiveVersion;
					}
				// Only columns 0 to 2 exist.
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}
		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("The specified cell is not modifiable.");
		}
		/// <summary>
		/// Matches by ItemId and builds the child cache if needed. Returns -1 for a node that is
		/// not a LibraryTreeNode or an item that is not a child.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			LibraryTreeNode libraryNode = node as LibraryTreeNode;
			if(libraryNode != null)
			{
				for(int i = 0; i < ChildNodes.Length; i++)
				{
					if(ChildNodes[i].ItemId == libraryNode.ItemId)
					{
						return i;
					}
				}
			}
			return -1;
		}
		/// <summary>
		/// Reorders only the cached array; after InvalidateChildNodes, the next fill sorts the
		/// children by text again.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			LibraryTreeNode temp = ChildNodes[nIndex1];
			ChildNodes[nIndex1] = ChildNodes[nIndex2];
			ChildNodes[nIndex2] = temp;
		}
		public ITreeTableNode GetChild(int nIndex)
		{
			return ChildNodes[nIndex];
		}
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}
		public ITreeTableNode Parent
		{
			get { return _parentNode; }
		}
		
		/// <summary>
		/// A library counts as a system library if its own item says so or any ancestor is one, so
		/// dependencies of system libraries are greyed as well. A missing item gives false at that
		/// level.
		/// </summary>
		private bool SystemLibrary
		{
			get
			{
				ILibManItem item = Item;
				if (item == null)
				{
					return false;
				}
				if (item.SystemLibrary)
				{
					return true;
				}
				return Parent is LibraryTreeNode && ((LibraryTreeNode)Parent).SystemLibrary;
			}
		}
		private void FillChildNodes()
		{
			// A library that appears among its own ancestors gets no children, so a dependency
			// cycle cannot expand without end.
			if (LibraryComparer.IsLibOwnAncestor(this))
			{
				_childNodes = new LibraryTreeNode[0];
				return;
			}
			// Any failure, including in Item.Load, leaves the node with an empty child list
			// instead of throwing to the view.
			try
			{
				Item.Load();
				LList<ILibManItem> availableDependencies = new LList<ILibManItem>(Item.GetDependencies());
				// Runs backwards so that RemoveAt does not shift entries still to be checked.
				for (int i = availableDependencies.Count - 1; i >= 0; i--)
				{
					if (availableDependencies[i] is IExtendedLibManItemAttributes && ((IExtendedLibManItemAttributes)availableDependencies[i]).HideWhenReferencedAsDependency)
					{
						availableDependencies.RemoveAt(i);
					}
				}
				_childNodes = new LibraryTreeNode[availableDependencies.Count];
				for (int j = 0; j < availableDependencies.Count; j++)
				{
					_childNodes[j] = new LibraryTreeNode(_model, this, availableDependencies[j].Id);
				}
				// Sorts case-insensitively by node text through LibraryTreeNodeComparer, which
				// builds node data for each comparison.
				Array.Sort(_childNodes, LibraryTreeNodeComparer.Instance);
			}
			catch
			{
				_childNodes = new LibraryTreeNode[0];
			}
		}

		/// <summary>
		/// Clears this node's cache and, depth-first, the caches of all cached descendants. A node
		/// whose children were never built ends the recursion.
		/// </summary>
		internal void InvalidateChildNodes()
		{
			if (_childNodes != null)
			{
				foreach (var childNode in _childNodes)
				{
					childNode.InvalidateChildNodes();
				}
				_childNodes = null;
			}
		}
		private LibraryTreeNode[] ChildNodes
		{
			get
			{
				if (_childNodes == null)
				{
					FillChildNodes();
				}
				return _childNodes;
			}
		}
		/// <summary>
		/// For column 2, writes one line per device resolution plus hints for redirection,
		/// parameter lists in the pool and certificate problems. It returns null when nothing was
		/// written, which suppresses the info icon in the effective-version column. For column 0,
		/// it gives certificate hints if there are any, otherwise the display name followed by the
		/// state explanation. Other columns have no tooltip.
		/// </summary>
		public string GetToolTipText(int nColumnIndex)
		{
			if (nColumnIndex == COLIDX_EFFECTIVEVERSION)
			{
				StringBuilder builder = new StringBuilder();
				try
				{
					var data = GetNodeData();

					int projectHandle = _model.GetLibManObject().MetaObject.ProjectHandle;

					foreach (var pair in data.Info.ResolutionByDevice)
					{
						// A device whose name cannot be resolved is skipped, and the other lines
						// are kept.
						try
						{
							String deviceName = APEnvironment.ObjectMgr.GetFullName(projectHandle, pair.Key);
							String displayName = pair.Value;
							// A null or empty display name means the library is not resolved in
							// that device.
							if (String.IsNullOrEmpty(displayName))
							{
								builder.AppendLine(String.Format(Strings.ResolutionInDeviceNot, deviceName));
							}
							else
							{
								builder.AppendLine(String.Format(Strings.ResolutionInDevice, deviceName, displayName));
							}
						}
						catch { }
					}
					if (data.Info.ExplicitlyRedirected)
					{
						builder.AppendLine(Strings.ExplicitlyRedirected);
					}
					if (data.Info.LibInPool && data.HasParameterList)
					{
						builder.AppendLine(Strings.ParamListInPool);
					}
					if(data.HasUntrustedSelfSignedCertificate)
					{
						builder.AppendLine(Strings.UntrustedSelfSignedCertificate_Hint);
					}
					if (data.HasExpiredCertificate)
					{
						builder.AppendLine(Strings.CertificateIsExpired_Hint);
					}
					if(data.HasExpiredTSACertificate)
					{
						builder.AppendLine(Strings.ExpiredTSACertificate_Hint);
					}
				}
				catch { }
				return builder.Length > 0 ? builder.ToString() : null;
			}
			else if (nColumnIndex == COLIDX_NAME)
			{
				string tooltip = string.Empty;
				var data = GetNodeData();
                // Certificate hints replace the state explanation entirely.
                if(data.HasUntrustedSelfSignedCertificate
					|| data.HasExpiredCertificate 
					|| data.HasExpiredTSACertificate)
				{
					StringBuilder buf = new StringBuilder();
					if(data.HasUntrustedSelfSignedCertificate)
					{
						buf.AppendLine(Strings.UntrustedSelfSignedCertificate_Hint);
					}
				    
					if (data.HasExpiredCertificate)
					{
						buf.AppendLine(Strings.CertificateIsExpired_Hint);
					}
					if(data.HasExpiredTSACertificate)
					{
						buf.AppendLine(Strings.ExpiredTSACertificate_Hint);
					}
					return buf.ToString();
				}
				switch(data.Info.State)
				{
					case LibraryState.Available:
						tooltip = Strings.IconExplanationUnsigned; // library is unsigned, but is accessible
						break;
					case LibraryState.Unavailable:
						tooltip = Strings.IconExplanationNotAvailable; // library is not available and cannot be resolved
						break;
					case LibraryState.UnavailableOptional:
					case LibraryState.UnavailableNotRequired:
						tooltip = Strings.IconExplanationNotAvailableOptional; // library is not available, but has only optional dependencies
						break;
					case LibraryState.Unlicensed:
						tooltip = Strings.IconExplanationUnlicensed; // library is not licensed
						break;
					case LibraryState.Tampered:
						tooltip = Strings.IconExplanationTampered; // library is signed, but signature is not valid
						break;
					case LibraryState.SignedLegacy:
						tooltip = Strings.IconExplanationSignedLegacy; // library is signed
						break;
					case LibraryState.SignedWithCertificate:
					    tooltip = data.Info.AtLeastOneUnsignedDependency ? Strings.IconExplanationSignedAtLeastOneUnsignedDependency : Strings.IconExplanationSigned; // library is signed, including all sub dependencies
						break;
					// States without an explanation, such as Unknown, NotYetAvailable and
					// GeneralError, get no tooltip.
					default:
						return null;
				}
				return data.Info.DisplayName + "\r\n" + tooltip;
			}
			return null;
		}

		private LibraryTreeModel _model;
		private LibraryTreeNode _parentNode;
		private long _nItemId; //ID of the corresponding ILibManObject.
		private LibraryTreeNode[] _childNodes; //if null, not yet determined
		/// <summary>
		/// Column indexes used by GetValue and GetToolTipText.
		/// </summary>
		private const int COLIDX_NAME = 0;
		private const int COLIDX_NAMESPACE = 1;
		private const int COLIDX_EFFECTIVEVERSION = 2;
		/// <summary>
		/// Set by RaiseChangedInCaseOfUnavailableLibrary to limit it to one event.
		/// </summary>
		private bool _bChangeRaised;
	}
}
