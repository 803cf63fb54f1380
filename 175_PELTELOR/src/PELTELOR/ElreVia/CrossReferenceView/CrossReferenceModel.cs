/*
 * Builds and maintains the tree-table model behind a cross reference view. A search string or a
 * list of signature/variable pairs is turned into cross reference nodes from the precompile
 * service, filtered, and added as root rows with their occurrences as children.
 * UpdateCrossReferences(string, bool) picks one of three search paths: an address starting with
 * "%", a wildcard pattern, or a plain symbol. Each path collects signature/variable tuples and
 * passes them to the shared private UpdateCrossReferences, which fills the table one symbol at a
 * time while pumping UI events. The _progress and _updating fields are state shared across these
 * calls. Navigation helpers select rows and open the editor at the referenced source position, and
 * the IPrintableObject members expose the caption and the rows for printing.
 */
namespace PELTELOR.ElreVia.CrossReferenceView
{
	using System;
	using System.Linq;
	using System.Diagnostics;
	using System.Resources;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using System.Text.RegularExpressions;
	using System.Windows.Forms;
	using System.Drawing;

	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.Core.Printing;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Controls.Collections;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.LanguageModelUtilities;

	using HTML = PELTELOR.ElreVia.Utilities.HTML;

	/// <summary>
	/// Provides a model for the cross reference view.
	/// </summary>
	internal class CrossReferenceModel : DefaultTreeTableModel, IPrintableObject
	{
		/// <summary>
		/// The view whose rows mirror this model; used for selection, row lookup, update batching
		/// and column sizing.
		/// </summary>
		private TreeTableView _treeTableView;
		private CrossReferenceView _crossRefView;
		/// <summary>
		/// Print caption; rebuilt by every search and reset to empty when the primary project
		/// switches.
		/// </summary>
		private string _caption;
		/// <summary>
		/// Progress callback of the running lengthy operation, or null when a search runs silently;
		/// every use is guarded by a null check or by the performLengthyOperation flag.
		/// </summary>
		private IProgressCallback _progress;
		/// <summary>
		/// Re-entrancy guard for the fill loop; it is set while rows are added, so a nested call
		/// reached through Application.DoEvents returns at once.
		/// </summary>
		private bool _updating = false;

		/// <summary>
		/// Creates a new instance of the <see cref="CrossReferenceModel"/> class.
		/// </summary>
		public CrossReferenceModel(TreeTableView treeTableView, CrossReferenceView crossRefView)
		{
			if (treeTableView == null)
			{
				throw new ArgumentNullException("treeTableView");
			}
			if (crossRefView == null)
			{
				throw new ArgumentNullException("crossRefView");
			}

			_treeTableView = treeTableView;
			_crossRefView = crossRefView;

			// Adds one left-aligned, non-editable text column per entry of Common.Columns, in that
			// array's order.
			for (int i = 0; i < Common.Columns.Length; i++)
			{
				this.AddColumn(Common.Columns[i], HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
					TextBoxTreeTableViewEditor.TextBox, false);
			}

			// Results belong to the previous primary project, so a project switch wipes the table
			// and the caption.
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += (IProject p1, IProject p2) => { Clear(); };
		}

		/// <summary>
		/// Lazily yields only the nodes that no registered filter provider marks for removal; with
		/// a null or empty filter set every node passes. Filters run only when the result is
		/// enumerated.
		/// </summary>
		private IEnumerable<ICrossReferenceNode> ApplyFilters(IEnumerable<ICrossReferenceNode> nodes)
		{
			var filters = APEnvironment.Filter;
			bool anyFilter = filters != null && filters.Count() > 0;

			foreach (var node in nodes)
			{
				bool notRemove = !anyFilter || !filters.Any(provider => provider.IsNodeToRemove(node));
				if (notRemove)
				{
					yield return node;
				}
			}
		}

		/// <summary>
		/// True when at least one row is visible; collapsed children do not count.
		/// </summary>
		internal bool ItemsFound()
		{
			return _treeTableView.VisibleRowCount > 0;
		}

		/// <summary>
		/// Records a search term in the recent-symbols store, with the term as both key and value,
		/// so a repeated term is not added twice. The store is written back through the
		/// OptionsHelper.Symbols setter even when nothing changed.
		/// </summary>
		private static void AddSymbolToLRU(string symbol)
		{
			var cache = OptionsHelper.Symbols;
			string s;
			if (!cache.TryGetValue(symbol, out s))
			{
				cache.Add(symbol, symbol);
			}
			OptionsHelper.Symbols = cache;
		}

		/// <summary>
		/// Returns the stored recent terms from the key set, or a new empty list when none exist.
		/// </summary>
		internal static List<string> GetRecentSymbols()
		{
			var recent = OptionsHelper.Symbols.Keys;
			if (recent == null || recent.Count < 1)
			{
				return new List<string>(0);
			}

			return recent.ToList();
		}

		/// <summary>
		/// Returns the first selected row. If rows exist but none is selected, row 0 is selected
		/// and returned, so navigation always has a starting point. Returns null when there are no
		/// rows or no selection collection.
		/// </summary>
		private TreeTableViewNode GetSelectedTreeTableViewNode()
		{
			if (_treeTableView.SelectedNodes == null || _treeTableView.VisibleRowCount < 1)
			{
				return null;
			}

			TreeTableViewNode node;
			if (_treeTableView.SelectedNodes.Count == 0)
			{
				node = _treeTableView.GetNodeAtRow(0);
				SelectNode(node);
			}
			else
			{
				node = _treeTableView.SelectedNodes[0];
			}
			return node;
		}

		/// <summary>
		/// Maps the selected row to its model node; null when nothing is selected or the model node
		/// is not a CrossRefNode.
		/// </summary>
		private CrossRefNode GetSelectedModelNode()
		{
			TreeTableViewNode node = GetSelectedTreeTableViewNode();
			if (node == null)
			{
				return null;
			}

			return _treeTableView.GetModelNode(node) as CrossRefNode;
		}

		private ICrossReferenceNode GetSelectedNode()
		{
			CrossRefNode crn = GetSelectedModelNode();
			if (crn == null)
			{
				return null;
			}
			return crn.Node;
		}

		/// <summary>
		/// Keeps the selection single: every selected row is deselected before the given row is
		/// selected.
		/// </summary>
		private void SelectNode(TreeTableViewNode node)
		{
			foreach (TreeTableViewNode t in _treeTableView.SelectedNodes)
			{
				t.Selected = false;
			}
			node.Selected = true;
		}

		/// <summary>
		/// Moves the selection to the next row, or the previous one when reverse is set, wrapping
		/// at either end, then jumps to that reference in the editor. The current row is expanded
		/// first, so stepping forward enters its children instead of skipping them. Example: with 5
		/// visible rows and row 4 selected, NextVisibleNode is null, so row 0 is chosen.
		/// </summary>
		internal void ShowNext(bool reverse)
		{
			if (_treeTableView.VisibleRowCount < 1)
			{
				return;
			}

			TreeTableViewNode node = GetSelectedTreeTableViewNode();
			if (node == null)
			{
				// Fallback start row used only if no selected row could be obtained.
				node = reverse ? _treeTableView.GetNodeAtRow(0) : _treeTableView.GetNodeAtRow(_treeTableView.VisibleRowCount - 1);
			}
			node.Expand();
			TreeTableViewNode nodeToShow = null;
			if (reverse)
			{
				nodeToShow = node.PrevVisibleNode;
				if (nodeToShow == null)
				{
					nodeToShow =_treeTableView.GetNodeAtRow(_treeTableView.VisibleRowCount - 1);
					Debug.Assert(nodeToShow != null);
				}
			}
			else
			{
				nodeToShow = node.NextVisibleNode;
				if (nodeToShow == null)
				{
					nodeToShow =_treeTableView.GetNodeAtRow(0);
					Debug.Assert(nodeToShow != null);
				}
			}
			SelectNode(nodeToShow);
			// Scrolls so the newly selected row is on screen before the editor is opened.
			nodeToShow.EnsureVisible(0);

			ShowSourceCodePosition();
		}

		/// <summary>
		/// Opens the default editor for the object that owns the selected reference and selects the
		/// referenced text span. It returns quietly at the first missing link: no selection, no
		/// access info, no position, an object absent from the project, no stub, or no editor view.
		/// </summary>
		internal void ShowSourceCodePosition()
		{
			var node = GetSelectedNode();
			if (node == null)
			{
				return;
			}

			if (node.AccessInfo == null)
			{
				return;
			}

			var pos = node.AccessInfo.Position;

			if (pos == null)
			{
				return;
			}

			var prjHandle = pos.ProjectHandle;
			// Precompile nodes carry the owning object's id in MessageGuid; all other nodes use
			// ObjectGuid.
			Guid pouGuid = (node is IPrecompileCrossReferenceNode) ? (node as IPrecompileCrossReferenceNode).MessageGuid : node.ObjectGuid;
			if (!APEnvironment.ObjectMgr.ExistsObject(prjHandle, pouGuid))
			{
				return;
			}

			var pouStub = APEnvironment.ObjectMgr.GetMetaObjectStub(prjHandle, pouGuid);
			if (pouStub == null)
			{
				return;
			}
			// The editor factory is chosen from the stub's object type together with its embedded
			// object types.
			var viewFactory = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(pouStub.ObjectType, pouStub.EmbeddedObjectTypes);

			var view = APEnvironment.Engine.Frame.OpenEditorView(pouStub, viewFactory, null) as IEditorView;
			if (view == null)
			{
				return;
			}

			// Selects Length characters starting at the stored position combination; the length is
			// narrowed to int for the editor call.
			view.Select(pos.PositionCombination, (int)pos.Length);
			Common.RecordCurrentSelectionForAutoUpdate();
		}

		/// <summary>
		/// Narrows the table to the selected reference's own signature/variable pair and re-runs
		/// the lookup with an abortable progress operation.
		/// </summary>
		internal void FilterCurrentSelection()
		{
			var node = GetSelectedNode();

			if (node == null)
			{
				return;
			}
			var symbols = new[] { new Tuple<ISignature6, IVariable4>(node.Signature as ISignature6, node.Variable as IVariable4)};
			ClearTreeTableView();
			UpdateCrossReferencesForSymbols(symbols, true);
		}

		private void Clear()
		{
			_caption = string.Empty;
			ClearTreeTableView();
		}

		/// <summary>
		/// Removes all root rows between BeginUpdate and EndUpdate so the view repaints once, then
		/// resizes every column to its now-empty contents.
		/// </summary>
		private void ClearTreeTableView()
		{
			_treeTableView.BeginUpdate();
			ClearRootNodes();
			for (int i = 0; i < Common.Columns.Count(); i++)
			{
				_treeTableView.AdjustColumnWidth(i, true);
			}
			_treeTableView.EndUpdate();
		}

		/// <summary>
		/// Yields the contexts to search: every precompile context from the language model manager,
		/// followed by the library contexts whose first signature is not a compiled library object.
		/// A library context is judged by its first signature only, and contexts without signatures
		/// are skipped. Nothing is yielded when there is no primary project.
		/// </summary>
		private IEnumerable<IPreCompileContext> GetPrecompileContexts()
		{
			var prj = APEnvironment.Engine.Projects.PrimaryProject;
			if (prj != null)
			{
				foreach (var context in APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, false))
				{
					yield return context;
				}
				foreach (var context in APEnvironment.LanguageModelMgr.LibraryContexts)
				{
					var sigs = context.AllSignatures;
					if (sigs != null && sigs.Length > 0)
					{
						var sig = sigs[0] as ISignature6;
						if (sig != null && !sig.IsCompiledLibraryObject) yield return context;
					}
				}
			}
		}

		/// <summary>
		/// Entry point for a typed search. The table is cleared and the caption set before the
		/// empty check, so a blank string leaves an empty table. Example dispatch: "%IX0.0" goes to
		/// the address search, "Motor*" to the wildcard search, and "Motor" to the exact symbol
		/// search. The helpers receive !auto as performLengthyOperation, so automatic searches show
		/// no progress.
		/// </summary>
		internal void UpdateCrossReferences(string searchString, bool auto)
		{
			ClearTreeTableView();
			searchString = searchString.Trim();
			_caption = string.Format(Strings.PrintCaptionString, searchString);
			if (string.IsNullOrEmpty(searchString))
				return;

			AddSymbolToLRU(searchString);

			// Lazy: the contexts are enumerated only inside the chosen helper, and the address
			// search does not use them.
			var precompileContexts = GetPrecompileContexts();
			if (searchString.StartsWith("%"))
			{
				UpdateCrossReferencesForAddress(searchString, !auto);
			}
			else if (searchString.Contains('*') || searchString.Contains('?'))
			{
				UpdateCrossReferencesWithWildcards(searchString, precompileContexts, !auto);
			}
			else
			{
				UpdateCrossReferencesForSymbol(searchString, precompileContexts, !auto);
			}
		}

		/// <summary>
		/// Builds the caption from the first tuple only and records it as a recent term. A
		/// signature named "__get" or "__set" followed by the variable name is shown as the
		/// variable alone. Example: signature "__getSpeed" with variable "Speed" yields the
		/// signature caption for "Speed" and stores "Speed". Signature "FB_Motor" with variable
		/// "Speed" stores "FB_Motor.Speed".
		/// </summary>
		private void SetCaption(IEnumerable<Tuple<ISignature6, IVariable4>> symbols)
		{
			string signature = string.Empty;
			string variable = string.Empty;
			if (symbols != null && symbols.First() != null)
			{
				var tuple = symbols.First();
				signature = tuple.Item1 != null ? tuple.Item1.OrgName : string.Empty;
				variable = tuple.Item2 != null ? tuple.Item2.OrgName : string.Empty;
				if (signature.Equals("__get" + variable, StringComparison.OrdinalIgnoreCase) ||
					signature.Equals("__set" + variable, StringComparison.OrdinalIgnoreCase))
				{
					signature = variable;
					variable = string.Empty;
				}
			}
			
			if (string.IsNullOrEmpty(variable))
			{
				_caption = string.Format(Strings.PrintCaptionInteractiveSign, signature);
				AddSymbolToLRU(signature);
			}
			else
			{
				_caption = string.Format(Strings.PrintCaptionInteractiveVarInSign, variable, signature);
				AddSymbolToLRU(string.Format("{0}.{1}", signature, variable));
			}

		}

		/// <summary>
		/// Entry point for callers that already hold resolved symbols. Duplicates are removed with
		/// Distinct before filling. Any exception is reported as an internal-error message in the
		/// cross reference category instead of being rethrown, and the progress operation is
		/// finished in finally.
		/// </summary>
		internal void UpdateCrossReferencesForSymbols(IEnumerable<Tuple<ISignature6, IVariable4>> symbols, bool performLengthyOperation)
		{
			ClearTreeTableView();

			SetCaption(symbols);

			try
			{
				if (performLengthyOperation)
				{
					_progress = APEnvironment.Engine.StartLengthyOperation();
					// Abortable lets the user cancel; the fill loop checks Aborting once per
					// symbol.
					_progress.Abortable = true;
				}
				else
				{
					_progress = null;
				}
				UpdateCrossReferences(symbols.Distinct());
			}
			catch(Exception ex)
			{
				APEnvironment.MessageStorage.AddMessage(CrossRefMessageCategory.Instance, new CrossRefMessage(
					string.Format(Strings.InternalError, ex.Message)));
			}
			finally
			{
				if (performLengthyOperation)
				{
					_progress.Finish();
				}
			}
		}

		/// <summary>
		/// Adds plain address references. If root rows already exist, a new CrossRefNode wrapping
		/// each address node is appended under every root row. Otherwise each address node becomes
		/// its own root row. An abort stops the loop after the current node.
		/// </summary>
		private void AddAddresses(IEnumerable<ICrossReferenceNode> addresses)
		{
			addresses = ApplyFilters(addresses);
			// Lazy query over root rows only, re-evaluated for each address; children appended
			// inside the loop do not change it.
			var nodes = _treeTableView.Nodes.Where(node => node.Parent == null).Select(node => _treeTableView.GetModelNode(node) as CrossRefNode);
			int count = nodes.Count();
			if (count > 0)
			{
				foreach (var node in addresses)
				{
					if (_progress != null && _progress.Aborting)
					{
						break;
					}
					_treeTableView.BeginUpdate();
					foreach (var toAdd in nodes)
					{
						var crn = new CrossRefNode(node);
						toAdd.AddChildNode(crn);
						// Notifies the view of the child just appended, which sits at index
						// ChildCount - 1.
						_treeTableView.Model.RaiseInserted(new TreeTableModelEventArgs(toAdd, toAdd.ChildCount - 1, crn));
					}
					_treeTableView.EndUpdate();
				}
			}
			else
			{
				foreach (var node in addresses)
				{
					if (_progress != null && _progress.Aborting)
					{
						break;
					}
					_treeTableView.BeginUpdate();
					this.AddRootNode(new CrossRefNode(node));
					_treeTableView.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Searches the active application for references whose address begins with the given text.
		/// References without a variable are kept as plain address rows, and references with a
		/// variable whose access has the IECWriterWAIT flag become symbols. Symbols are added
		/// before addresses, so AddAddresses can attach the addresses under the symbol rows.
		/// </summary>
		private void UpdateCrossReferencesForAddress(string address, bool performLengthyOperation)
		{
			try
			{
				if (performLengthyOperation)
				{
					_progress = APEnvironment.Engine.StartLengthyOperation();
					_progress.Abortable = true;
					_progress.NextTask(Strings.ProgressCollectingCrossReferences, -1, string.Empty);
				}
				else
				{
					_progress = null;
				}

				var nodes =
					(APEnvironment.CrossReferenceService as ICrossReferenceService).GetCrossReferenceNodesWithinApplication(address, string.Empty,
					                                                                                                          Guid.Empty,
					                                                                                                          CrossRefSearchType.Direct,
					                                                                                                          CrossRefOccurence.Direct |
					                                                                                                          CrossRefOccurence.InterfaceReference |
					                                                                                                          CrossRefOccurence.ActionReference,
					                                                                                                          CrossReferenceMatchType.BeginsWith,
					                                                                                                          APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication);
				// With progress shown, an empty result or an abort ends the search here; finally
				// still closes the progress.
				if (performLengthyOperation && (nodes.Count() <= 0 || _progress.Aborting))
					return;
				var symbols = new LList<Tuple<ISignature6, IVariable4>>();
				var addresses = new LList<ICrossReferenceNode>();
				ISignature6 signature;
				IVariable4 variable;
				foreach (var node in nodes)
				{
					if (performLengthyOperation && _progress.Aborting)
						return;
					signature = node.Signature as ISignature6;
					variable = node.Variable as IVariable4;

					if (variable == null)
					{
						addresses.Add(node);
					}
					else if((node.AccessInfo.Access).HasFlag(AccessFlag.IECWriterWAIT))
					{
						symbols.Add(new Tuple<ISignature6, IVariable4>(signature, variable));
					}
				}
				nodes = null;
			    if (performLengthyOperation)
				    _progress.NextTask(Strings.ProgressCollectingCrossReferences, -1, string.Empty);

				UpdateCrossReferences(symbols.Distinct());
				AddAddresses(addresses.Distinct());
				// Needed because the fill loop returns before its own UpdateTable when no symbol
				// was found, and to expand and size the rows that AddAddresses added.
				UpdateTable();
			}
			catch(Exception ex)
			{
				APEnvironment.MessageStorage.AddMessage(CrossRefMessageCategory.Instance, new CrossRefMessage(
					string.Format(Strings.InternalError, ex.Message)));
			}
			finally
			{
				if (performLengthyOperation)
				{
					_progress.Finish();
				}
			}
		}

		/// <summary>
		/// Matches the pattern against the name of every visible signature, and of every visible
		/// variable in it, across the given contexts. A matching signature adds the tuple
		/// (signature, null), and a matching variable adds (signature, variable).
		/// </summary>
		private void UpdateCrossReferencesWithWildcards(string searchString, IEnumerable<IPreCompileContext> precompileContexts, bool performLengthyOperation)
		{
			try
			{
				if (performLengthyOperation)
				{
					_progress = APEnvironment.Engine.StartLengthyOperation();
				}
				else
				{
					_progress = null;
				}

				var lmm = APEnvironment.LanguageModelMgr;
				Debug.Assert(lmm != null);
				// The context is paired in only for filtering. The result is a lazy signature
				// sequence, enumerated twice when progress is shown: once by Count and once by the
				// loop.
				var signatures = precompileContexts.SelectMany(context => context.AllSignatures, (context, sign) => new { context = context, sign = sign })
						.Where(e => e.sign != null && !lmm.IsHiddenSignature(e.sign, GUIHidingFlags.OnlineAll|GUIHidingFlags.OnlineViewAll))
						.Select(e => e.sign as ISignature6);

				int total = 0;
				if (performLengthyOperation)
				{
					_progress.Abortable = true;
					total = signatures.Count();
					_progress.NextTask(Strings.ProgressCollectingMatchingWildcardSymbols, total, string.Empty);
				}

				// Escapes the text, then turns the escaped "*" into ".*" and the escaped "?" into
				// ".", anchored at both ends and case-insensitive. Example: "mot?r*" becomes
				// "^mot.r.*$", which matches "Motor1" but not "xMotor".
				var regex = "^" + Regex.Escape(searchString).Replace("\\*", ".*").Replace("\\?", ".") + "$";
				var reg = new Regex(regex, RegexOptions.IgnoreCase);
				
				var symbols = new LList<Tuple<ISignature6, IVariable4>>();
				int updated = 0;
				int delta = 1;
				foreach (var signature in signatures)
				{
					if (performLengthyOperation)
					{
						updated += delta;
						// Progress counts signatures: updated runs from 1 to total in steps of
						// delta, so the label reads for example 3 of 40.
						string label = string.Format(Strings.Processing_X_N_Of_M, Strings.POU, updated, total);
						_progress.TaskProgress(label, delta);
						if (_progress.Aborting)
							return;
					}

					if (reg.Match(signature.Name).Success)
					{
						symbols.Add(new Tuple<ISignature6, IVariable4>(signature, null));
					}

					foreach (var variable in signature.All)
					{
						if (performLengthyOperation && _progress.Aborting)
							return;
						if (!lmm.IsHiddenVariable(signature, variable, GUIHidingFlags.OnlineAll | GUIHidingFlags.OnlineViewAll))
						{
							if (reg.Match(variable.Name).Success)
							{
								symbols.Add(new Tuple<ISignature6, IVariable4>(signature, variable as IVariable4));
							}
						}
					}
				}

				UpdateCrossReferences(symbols.Distinct());
			}
			catch (Exception ex)
			{
				APEnvironment.MessageStorage.AddMessage(CrossRefMessageCategory.Instance, new CrossRefMessage(
					string.Format(Strings.InternalError, ex.Message)));
			}
			finally
			{
				if (performLengthyOperation)
				{
					_progress.Finish();
				}
			}
		}

		/// <summary>
		/// Exact lookup of the symbol from every signature of the contexts that implement
		/// IPreCompileContext12. Infos without an ISignature6 are dropped, and so are infos whose
		/// IVariable4 variable is hidden. A kept variable is cast to IVariable4 and becomes null if
		/// the cast fails.
		/// </summary>
		private void UpdateCrossReferencesForSymbol(string symbol, IEnumerable<IPreCompileContext> precompileContexts, bool performLengthyOperation)
		{
			try
			{
				if (performLengthyOperation)
				{
					_progress = APEnvironment.Engine.StartLengthyOperation();
					_progress.Abortable = true;
					_progress.NextTask(Strings.ProgressCollectingSymbols, -1, string.Empty);
				}
				else
				{
					_progress = null;
				}

				var tmpSignatures = new LList<Tuple<ISignature6, IVariable4>>();
				// Contexts that do not implement IPreCompileContext12 are skipped entirely.
				foreach (var prejp in precompileContexts.Where(p => p is IPreCompileContext12))
				{
					var precompileContext = (IPreCompileContext12)prejp;
					foreach (var signature in precompileContext.GetAllSignaturesFlat())
					{
						if (performLengthyOperation && _progress.Aborting)
							return;
						if (!APEnvironment.LanguageModelMgr.IsHiddenSignature(signature, GUIHidingFlags.OnlineAll | GUIHidingFlags.OnlineViewAll))
						{
							var infos = precompileContext.GetIdentifierInfoFast(signature.ObjectGuid, symbol);
							if (infos != null)
							{
								tmpSignatures.AddRange(infos.Where(info => info != null && info.Signature != null && info.Signature is ISignature6
									&& (!(info.Variable is IVariable4) || !APEnvironment.LanguageModelMgr.IsHiddenVariable(info.Signature as ISignature6, info.Variable, GUIHidingFlags.OnlineAll | GUIHidingFlags.OnlineViewAll)))
										.Select(info => new Tuple<ISignature6, IVariable4>(info.Signature as ISignature6, info.Variable as IVariable4)));
							}
						}
					}
				}

				UpdateCrossReferences(tmpSignatures.Distinct());
			}
			catch(Exception ex)
			{
				APEnvironment.MessageStorage.AddMessage(CrossRefMessageCategory.Instance, new CrossRefMessage(
					string.Format(Strings.InternalError, ex.Message)));
			}
			finally
			{
				if (performLengthyOperation)
				{
					_progress.Finish();
				}
			}
		}

		internal void ExpandAll()
		{
			_treeTableView.ExpandAll();
		}

		/// <summary>
		/// Final layout step: expands every row and sizes the columns to fit, reporting one
		/// progress step when a progress callback exists.
		/// </summary>
		private void UpdateTable()
		{
			if (_progress != null)
			{
				_progress.NextTask(Strings.ProgressReformattingTable, 1, string.Empty);
			}
			_treeTableView.ExpandAll();
			for (int i = 0; i < Common.Columns.Count(); i++)
			{
				_treeTableView.AdjustColumnWidth(i, true);
			}
		}

		/// <summary>
		/// Core fill loop shared by every search. For each tuple it fetches cross references from
		/// the precompile service, filters them and adds at most one root row. A signature-only
		/// tuple is fetched once per signature; tuples with a variable are fetched every time.
		/// </summary>
		private void UpdateCrossReferences(IEnumerable<Tuple<ISignature6, IVariable4>> symbols)
		{
			#region Check for single updating

			// A re-entrant call, for example a search started while DoEvents below pumps messages,
			// returns at once; its request is dropped, not queued.
			if(_updating) return;
			_updating = true;

			#endregion Check for single updating

			try
			{
				// Empty input leaves the cleared table without calling UpdateTable, and finally
				// still resets _updating. Each Count() call re-enumerates the Distinct query
				// passed in.
				if(symbols.Count() < 1) return;

				int symbolsCount = symbols.Count();
				if(_progress != null)
				{
					_progress.NextTask(Strings.ProgressCollectingCrossReferences, symbolsCount, Strings.Symbol);
				}

				LHashSet<ISignature6> handledSignatures = new LHashSet<ISignature6>();
				int processedSymbolsCount = 0;
				int delta = 1;
				foreach(var symbol in symbols)
				{
					_treeTableView.BeginUpdate();
					try
					{
						if(_progress != null)
						{
							if(_progress.Aborting)
							{
								break;
							}
							processedSymbolsCount += delta;
							string label = string.Format(Strings.Processing_X_N_Of_M, Strings.Symbol, processedSymbolsCount, symbolsCount);
							_progress.TaskProgress(label, delta);
						}

						var signature = symbol.Item1;
						var variable = symbol.Item2;
						if (signature == null)
						{
							continue;
						}
						// A variable whose name equals both the signature name and the name of the
						// signature's first output is looked up as the signature itself. Example:
						// signature "Add" with first output "Add" and variable "Add" becomes (Add,
						// null).
						bool isSignatureTypedVar = variable != null && signature.AllOutputs != null && signature.AllOutputs.Length > 0
							&& signature.AllOutputs[0].Name == variable.Name && signature.Name == variable.Name;
						if (isSignatureTypedVar)
						{
							variable = null;
						}

						IList<ICrossReferenceNode> nodes;
						if (variable == null)
						{
							if (handledSignatures.Contains(signature))
								continue;
							nodes = APEnvironment.PrecompileCrossReferenceService.GetSignatureCrossReferences(signature.PrecompileId);
							handledSignatures.Add(signature);
						}
						else
						{
							nodes = APEnvironment.PrecompileCrossReferenceService.GetVariableCrossReferences(signature.PrecompileId, variable.PrecompileId);
						}
						// Materialised so the filters run once and so Count and index 0 below work
						// on a list.
						nodes = ApplyFilters(nodes).ToLList();
						
						if(nodes != null && nodes.Count > 0)
						{
							CrossRefNode crn = new CrossRefNode();
							foreach(var node in nodes)
							{
								// The reference whose access equals IECWriterWAIT exactly becomes
								// the row's own node, and every other reference becomes a child.
								// If none qualifies, the first reference becomes the row node and
								// still also appears as a child.
								if(node.AccessInfo != null && node.AccessInfo.Access == AccessFlag.IECWriterWAIT)
								{
									crn.Node = node;
								}
								else
								{
									crn.AddChildNode(new CrossRefNode(node));
								}
							}
							if(crn.Node == null)
							{
								crn.Node = nodes[0];
							}
							AddRootNode(crn);
						}
					}
					finally
					{
						// Runs on continue and break as well, keeping BeginUpdate and EndUpdate
						// paired. The current row count is posted as a message and the category is
						// then cleared. DoEvents repaints after each symbol and lets an abort
						// request register.
						_treeTableView.EndUpdate();
						// update each symbol in real time
						int cnt = _treeTableView.GetNodeCount(true);
						APEnvironment.MessageStorage.AddMessage(CrossRefMessageCategory.Instance, new CrossRefMessage(
							string.Format(Strings.NCrossReferencesFound, cnt)));
						APEnvironment.MessageStorage.ClearMessages(CrossRefMessageCategory.Instance);
						System.Windows.Forms.Application.DoEvents();
					}
				}

				// final refresh when all data filled
				UpdateTable();
			}
			finally
			{
				#region Check for single updating

				_updating = false;

				#endregion Check for single updating
			}
		}

		#region IPrintableObject Members

		/// <summary>
		/// Draws with the view's font and a black brush; bSelectionOnly is passed through to the
		/// painter.
		/// </summary>
		public IPrintPainter CreatePrintPainter(bool bSelectionOnly)
		{
			return new CrossRefPainter(this, bSelectionOnly, _treeTableView.Font, new SolidBrush(Color.Black));
		}

		public string Caption
		{
			get { return this._caption; }
		}

		public bool AllowSelection()
		{
			return true;
		}

		#endregion
		
		/// <summary>
		/// Depth-first walk in which each child is tested for selection before its own children,
		/// yielding every selected descendant of the given node.
		/// </summary>
		private IEnumerable<CrossRefNode> GetSelectedSubNodes(CrossRefNode parent)
		{
			for (int i = 0; i < parent.ChildCount; ++i)
			{
				CrossRefNode child = parent.GetChild(i) as CrossRefNode;

				if (_treeTableView.GetViewNode(child).Selected)
				{
					yield return child;
				}

				if (child.HasChildren)
				{
					foreach (CrossRefNode node in GetSelectedSubNodes(child))
					{
						yield return node;
					}
				}
			}
		}

		/// <summary>
		/// For full output, expands everything first so that rows 0 to count-1 cover every node,
		/// then yields them in display order. For selection output, it visits each root and yields
		/// the root if selected, followed by its selected descendants, so a selected child appears
		/// even when its root is not selected.
		/// </summary>
		public IEnumerable<CrossRefNode> GetNodes(bool selectedOnly)
		{
			if (!selectedOnly)
			{
				ExpandAll();
				// GetNodeCount(true) is re-read on every pass; after ExpandAll it counts all rows.
				for (int i = 0; i < _treeTableView.GetNodeCount(true); ++i)
				{
					var node = _treeTableView.GetNodeAtRow(i);
					var crn = _treeTableView.GetModelNode(node) as CrossRefNode;
					yield return crn;
				}
				yield break;
			}

			foreach (var node in _treeTableView.Nodes.Where(n => n.Parent == null))
			{
				if (node.Selected)
				{
					var crn = _treeTableView.GetModelNode(node) as CrossRefNode;
					yield return crn;
				}
				foreach (var subNode in GetSelectedSubNodes(_treeTableView.GetModelNode(node) as CrossRefNode))
				{
					yield return subNode;
				}
			}
		}
	}
}
