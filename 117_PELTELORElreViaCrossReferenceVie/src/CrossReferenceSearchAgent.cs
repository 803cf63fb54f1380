using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>
	/// Handhabt die <see cref="CrossReferenceView"/>-Suche, das Abbrechen davon
	/// und ermöglicht anderen Elementen das Laufen des aktuellen Suchstatus.
	/// </summary>
	[SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Will be fixed with CDS-78501")]
	internal class CrossReferenceSearchAgent
	{
		/// <summary>
		/// Initialisier eine neue <see cref="CrossReferenceSearchAgent"/>-Instanz.
		/// </summary>
		public CrossReferenceSearchAgent()
		{ }
		
		#region "Public Members"

		internal Progress Progress { get; } = new Progress();

		/// <summary>
		/// Die Wurzelknoten (Kommandoknoten) aller gefundenen Kreuzreferenzen.
		/// </summary>
		internal CrossRefNode[] RootNodes => _rootNodes.ToArray();

		#region " Events "
		private LList<CrossRefNode> _rootNodes = new LList<CrossRefNode>();
		
		private WeakMulticastDelegate _searchStarted;
		private WeakMulticastDelegate _searchDone;
		private WeakMulticastDelegate _searchCancelled;

		/// <summary>
		/// Löst das angegebene Event im primary Thread aus.
		/// </summary>
		static void Signal(WeakMulticastDelegate d)
		{
			if (d != null) {
				// Handlers are raised on the primary thread because the search runs on a pool
				// thread and subscribers update the view.
				DoInPrimaryThread(() => d.Invoke());
			}
		}

		/// <summary>
		/// Ereignis, das nach dem Starten der Suche ausgelöst wird.
		/// </summary>
		public event SearchStarted Started {
			// CombineUnique keeps a handler from being added twice when a subscriber registers
			// more than once.
			add { _searchStarted = WeakMulticastDelegate.CombineUnique(_searchStarted, value); }
			remove { _searchStarted = WeakMulticastDelegate.Remove(_searchStarted, value); }
		}

		/// <summary>
		/// Ereignis, das nach dem regulären Ende der Suche ausgelöst wird.
		/// </summary>
		public event SearchDone Done {
			add { _searchDone = WeakMulticastDelegate.CombineUnique(_searchDone, value); }
			remove { _searchDone = WeakMulticastDelegate.Remove(_searchDone, value); }
		}

		/// <summary>
		/// Ereignis, das nach dem Abbrechen der Suche ausgelöst wird.
		/// </summary>
		public event SearchCancelled Cancelled {
			add { _searchCancelled = WeakMulticastDelegate.CombineUnique(_searchCancelled, value); }
			remove { _searchCancelled = WeakMulticastDelegate.Remove(_searchCancelled, value); }
		}
		#endregion

		#endregion

		#region "Private Members"

		#region " Search Canceller/Task Handler "
		/// <summary>
		/// Token-Quelle zum Abbrechen der laufenden Suche.
		/// </summary>
		CancellationTokenSource _cts;
		/// <summary>
		/// Task, der die laufende Suche ausführt.
		/// </summary>
		Task<ICrossReferenceNode[]> _task;
		
		/// <summary>
		/// Startet die Funktion <paramref name="a"/>, die die Kreuzreferenzsuche durchführt,
		/// in einem eigenen Task. Über <see cref="_cts"/> kann die Suche abgebrochen werden.
		/// </summary>
		void StartSearch(Func<ICrossReferenceNode[]> a)
		{
			// Abbrechen der laufenden Kreuzreferenzsuche
			CancelSearch();
			// Neue Cancellation Token-Quelle erstellen,
			// wichtig dafür, dass eine Suche jederzeit abgebrochen werden kann
			_cts = new CancellationTokenSource();

			_task = Task<ICrossReferenceNode[]>.Factory.StartNew(
				() => {
					// Worker threads do not inherit the application culture, so it is set here for
					// culture-dependent text in results and messages.
					Thread.CurrentThread.CurrentUICulture
						= Thread.CurrentThread.CurrentCulture
						= ComponentManager.Singleton.EffectiveCulture;
					Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
					// Exceptions of the search are turned into a message and an empty array, so
					// the task itself does not end faulted for them.
					try {
						return a();
					} catch (Exception e) {
						// Im Fehlerfall "Fehler"-Meldung ausgeben und leeres Array zurückgeben
						DoInPrimaryThread(() => {
							APEnvironment.MessageStorage.AddMessage(CrossRefMessageCategory.Instance,
																	new CrossRefMessage(string.Format(Strings.InternalError, e.Message)));
						});
						return Array.Empty<ICrossReferenceNode>();
					}
				}, _cts.Token);
			Signal(_searchStarted);
			// The continuation uses the same token, so after CancelSearch it does not run and
			// FinishSearch is not called for a search that was replaced.
			_task.ContinueWith(tt => {
				Thread.CurrentThread.CurrentUICulture
					= Thread.CurrentThread.CurrentCulture
					= ComponentManager.Singleton.EffectiveCulture;
				Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
				// Reading Result only when the task completed avoids rethrowing its exception
				// here; a search that did not complete finishes with an empty result.
				FinishSearch(tt.IsCompleted ? tt.Result : Array.Empty<ICrossReferenceNode>());
			}, _cts.Token).ContinueWith(t => {
				// Exception abrufen, damit sie als beobachtet gilt
				_ = t.Exception;
			}, TaskContinuationOptions.OnlyOnFaulted);
		}

		/// <summary>
		/// Anzeigen der Ergebnisliste der Kreuzreferenzen und Update der Suchoberfläche.
		/// </summary>
		/// <param name="nodesFound">Liste der gefundenen Kreuzreferenzen.</param>
		void FinishSearch(ICrossReferenceNode[] nodesFound)
		{
			// An InvalidOperationException while publishing the result cancels the search, which
			// clears the root nodes and raises the Cancelled event instead of Done.
			try {
				UpdateRootNodes(nodesFound);
				Signal(_searchDone);
				Progress.Stop();
			} catch (InvalidOperationException) {
				// In diesem Fall wird die Suche abgebrochen.
				CancelSearch();
			}
		}
		#endregion

		/// <summary>
		/// Bricht aktuelle Kreuzreferenzsuche komplett ab.
		/// </summary>
		internal void CancelSearch()
		{
			if (_cts is CancellationTokenSource) {
				_cts.Cancel();
				// Warten, bis die Suche sicher komplett abgebrochen ist
				if (_task is Task<ICrossReferenceNode[]>) {
					// Fehlermeldung, wenn der Task mit einem Fehler beendet wurde
					if (_task.Status == TaskStatus.Faulted) {
						DoInPrimaryThread(() => {
							APEnvironment.MessageStorage.AddMessage(CrossRefMessageCategory.Instance,
																	new CrossRefMessage(string.Format(Strings.InternalError, _task.Exception.Message)));
						});
					} else {
						try {
							// Waits at most 5000 ms; if the search does not react to the token in
							// time, CancelSearch continues anyway and the task may still be
							// running.
							_task.Wait(5000); // Maximum: 5s Wartezeit, 
							// danach wird die Auswertung einfach abgebrochen
						} catch (AggregateException a) {
							// Only OperationCanceledException is treated as handled; any other
							// inner exception makes Handle rethrow an AggregateException to the
							// caller.
							a.Handle(inner => inner is OperationCanceledException);
						}
					}
				}
			}
			// Reset even when no search was running, so CancellationRequested reports true until
			// StartSearch creates a new source.
			_cts = null;
			// Löschen der Ergebnisliste und Update des ViewControls
			_rootNodes.Clear();
			Signal(_searchCancelled);
			Progress.Stop();
		}

		/// <summary>
		/// Gibt an, ob das Suchen abgebrochen werden soll.
		/// </summary>
		bool CancellationRequested {
			// Having no token source counts as cancelled, so loops that check this stop once
			// CancelSearch has set _cts to null.
			get { return _cts == null || _cts.IsCancellationRequested; }
		}

		#region " Search "
		/// <summary>
		/// Startet die Kreuzreferenzsuche für den angegebenen Suchtext.
		/// </summary>
		internal void Search(string searchString)
		{
			CancelSearch();
			var contexts = Common.GetPrecompileContexts();

			// Dotted access paths are tried first; the address, wildcard and plain symbol searches
			// are used only when no single entry resolves.
			var searchEntry = TryGetSingleMatchingEntry(searchString);
			var entriesToSearch = Common.GetSearchEntriesToSearch(searchEntry);

			if (searchEntry is object) {
				StartSearch(() => FindCrossReferences(entriesToSearch));
				return;
			}
			// A leading "%" marks an I/O address and is checked before wildcards, so an address
			// containing "*" or "?" is still searched as an address.
			if (searchString.StartsWith("%")) {
				StartSearch(() => FindCrossReferencesForAddress(searchString));
				return;
			}
			if (searchString.Contains('*') || searchString.Contains('?')) {
				StartSearch(() => FindCrossReferencesWithWildcards(searchString, contexts));
				return;
			}

			StartSearch(() => FindCrossReferencesForSymbol(searchString, contexts));
		}

		/// <summary>
		/// Looks up references for a number of <paramref name="symbols"/>
		/// </summary>
		/// <param name="symbols">Symbols to look up references for</param>
		internal void SearchCrossReferencesForSymbols(string searchCaption, IEnumerable<SearchEntry> symbols)
		{
			CancelSearch();
			// Progress starts with one step for the setup, completed right after the task has been
			// started.
			Progress.Start(1);

			// Distinct drops duplicate entries so that the same symbol is not looked up twice.
			StartSearch(() => FindCrossReferences(symbols.Distinct()));
			Progress.Increment();
		}

		/// <summary>
		/// Modifies the root node list according to the search results
		/// </summary>
		/// <remarks>
		///   Nodes that resolve to the same signature and variable are grouped. Write accesses are kept
		///   in front of the other accesses of a group. If the first node of a group is a write access,
		///   the other nodes of the group become its children, otherwise all nodes of the group are added
		///   to the root list.
		///   
		///   Nodes without usable identifier information are added to the root list as they are, except
		///   for address nodes: these are added as children to every root node or, if there are no root
		///   nodes, become root nodes themselves.
		///</remarks>
		void UpdateRootNodes(ICrossReferenceNode[] nodesFound)
		{
			_rootNodes.Clear();

			var rootNodes = new LList<CrossRefNode>();

			if (nodesFound.Any()) {

				// Map for combining compound nodes that resolve to the same variable instance to one node
				var one2NSearchEntries = new LDictionary<Tuple<ISignature, IVariable>, LList<CrossRefNode>>();

				// Address nodes without usable identifier information
				var unresolvedCompoundNodes = new LList<CrossRefNode>();

				Progress.Add(nodesFound.Count());

				foreach (var node in nodesFound) {
					if (CancellationRequested) {
						break;
					}

					var isPrecompileNode = node is IPrecompileCrossReferenceNode;

					// A node counts as resolvable when its identifier info has a signature or is
					// IIdentifierInfo2, which provides the containing signature used below.
					var identInfoSignatureNotNull = node.IdentifierInfo != null && ((node.IdentifierInfo.Signature != null) || (node.IdentifierInfo is IIdentifierInfo2));

					CrossRefNode crossRefNode;

					// Nodes that are neither precompile nodes nor resolvable cannot be grouped, so
					// they bypass the grouping map.
					if (!(isPrecompileNode || identInfoSignatureNotNull)) {
						crossRefNode = new CrossRefNode(node);

						// We skip the merging with other nodes, as we have incomplete information about these nodes.
						if (node.Name.StartsWith("%")) {
							// Address nodes are added to a separate list and attached to the root nodes later.
							unresolvedCompoundNodes.Add(crossRefNode);
						} else {
							rootNodes.Add(crossRefNode);
						}
						Progress.Increment();
						continue;
					}
					{
						// default to the signature and variable the node is on. Overwritten below if we have more specific data
						var signVar = default(Tuple<ISignature, IVariable>);

						if (node is IPrecompileCrossReferenceNode2 pcNode) {
							signVar = new Tuple<ISignature, IVariable>(pcNode.ReferencedSignature, pcNode.Variable);
						} else if (node.IdentifierInfo is IIdentifierInfo2 identInfo && identInfo.Variable is object) {
							// Only IIdentifierInfo2 provides the containing signature used here.
							signVar = new Tuple<ISignature, IVariable>(identInfo.ContainingSignature, identInfo.Variable);
						} else if (node.IdentifierInfo?.Signature is object) {
							// this is where we merge internal variables together
							signVar = new Tuple<ISignature, IVariable>(node.IdentifierInfo.Signature, null);
						} else if (node.Signature is object) {
							//This is where method instances are merged together
							signVar = new Tuple<ISignature, IVariable>(node.Signature, node.Variable);
						}
						// Each distinct signature and variable pair gets its own list, so
						// references to the same variable end up in one group.
						if (!one2NSearchEntries.ContainsKey(signVar)) {
							one2NSearchEntries[signVar] = new LList<CrossRefNode>();
						}

						crossRefNode = new CrossRefNode(node);
						if (node.AccessInfo.Access.HasFlag(AccessFlag.Write)) {
							// Write accesses are inserted behind the write accesses already in the list.
							var insertPosition = one2NSearchEntries[signVar].Count(n => n.Node.AccessInfo.Access == AccessFlag.Write);
							one2NSearchEntries[signVar].Insert(insertPosition, crossRefNode);
						} else {
							one2NSearchEntries[signVar].Add(crossRefNode);
						}
					}
					Progress.Increment();
				}

				Progress.Add(one2NSearchEntries.Count);

				foreach (var nodes in one2NSearchEntries.Values) {
					if (CancellationRequested) {
						break;
					}
					// Only the first node is tested; because writes are inserted at the front, a
					// group whose first node is not a write has no pure write access in front and
					// all its nodes stay flat in the root list.
					if (nodes[0].Node.AccessInfo.Access.HasFlag(AccessFlag.Write)) {
						// The other nodes become children of the first write access
						var newFirst = nodes[0];
						for (int i = 1; (i <= nodes.Count - 1); i++) {
							newFirst.AddChildNode(nodes[i]);
						}
						rootNodes.Add(newFirst);
					} else {
						rootNodes.AddRange(nodes);
					}
					Progress.Increment();
				}

				// Handle the address nodes. If there are root nodes, add the address nodes as children
				// to every root node, otherwise add them as root nodes.

				if (unresolvedCompoundNodes.Count > 0) {
					if (rootNodes.Count == 0) {
						rootNodes.AddRange(unresolvedCompoundNodes);
					} else {
						Progress.Add(rootNodes.Count);
						// The same address node instances are attached as children to every root
						// node, so one CrossRefNode object can hang below several parents.
						foreach (var node in rootNodes) {
							if (CancellationRequested) {
								break;
							}
							foreach (var compoundNode in unresolvedCompoundNodes) {
								node.AddChildNode(compoundNode);
							}
							Progress.Increment();
						}
					}
				}

				// A cancelled pass keeps the previous (already cleared) list instead of publishing
				// a partially grouped result.
				if (!CancellationRequested) {
					_rootNodes = rootNodes;
				}
			}
		}

		IEnumerable<ICrossReferenceNode> ApplyFilters(IEnumerable<ICrossReferenceNode> nodes)
		{
			var filters = APEnvironment.Filter;

			// A null or empty filter set lets every node through without calling any provider.
			var hasFilters = filters is object && filters.Any();

			foreach (var node in nodes) {
				// A node is dropped as soon as one filter provider asks for its removal.
				if (!(hasFilters && filters.Any(provider => provider.IsNodeToRemove(node)))) {
					yield return node;
				}
			}
		}

		ICrossReferenceNode[] FindCrossReferences(IEnumerable<SearchEntry> symbols)
		{
			/*
			 * Iterate over the search terms and separate them into those that resolve to signatures (those with no variables and
			 * those whose variable is the implicit return variable of the signature) and those that resolve to variables
			 */
			var uniqueSignatures = new LHashSet<SearchEntry>();
			var uniqueVariables = new LHashSet<SearchEntry>();

			Progress.Add(symbols.Count());

			foreach (var bs in symbols) {
				if (CancellationRequested) {
					break;
				}
				if (bs.Signature is object) {
					// The implicit return variable is searched through the signature itself, so it
					// is treated like a search for the signature without a variable.
					if (bs.Variable is null || Common.IsImplicitReturnVariable(bs.Signature, bs.Variable)) {
						// A new entry without variable is stored so that entries that differ only
						// in the return variable collapse into one.
						uniqueSignatures.Add(new SearchEntry(bs.Signature, null));
					} else {
						uniqueVariables.Add(bs);
					}
				}
				Progress.Increment();
			}

			var references = new LList<ICrossReferenceNode>();

			Progress.Add(uniqueSignatures.Count);
			// look up variables and methods
			foreach (var us in uniqueSignatures) {
				if (CancellationRequested) {
					break;
				}
				// Instance references of a signature are kept only if they match the instance path
				// of the entry, when the entry has one.
				foreach (var node in PrecompileCrossRefWrapper.GetSignatureCrossReferences(us.SignaturePrecompileId, SignatureCrossReferenceFlags.FindInstances)) {
					if (CheckMatchesInstance(node, us)) {
						references.Add(node);
					}
				}
				Progress.Increment();
			}
			Progress.Add(uniqueVariables.Count);

			// look up all internal variable references
			foreach (var uv in uniqueVariables) {
				if (CancellationRequested) {
					break;
				}
				foreach (var node in PrecompileCrossRefWrapper.GetVariableCrossReferences(uv.SignaturePrecompileId, uv.VariablePrecompileId)) {
					// References without a meta object are skipped because they are not in
					// explicit code.
					if (!AccessInImplicitCode(node) && CheckMatchesInstance(node, uv)) {
						references.Add(node);
					}
				}
				Progress.Increment();
			}

			// If search was cancelled, return an empty list instead.
			if (CancellationRequested) {
				// After cancellation an empty result is returned so that partial results are never
				// shown.
				return Array.Empty<ICrossReferenceNode>();
			}

			return ApplyFilters(references).ToArray();
		}

		static bool AccessInImplicitCode(ICrossReferenceNode node)
		{
			// Nodes without an object are not located in explicit code.
			if (node.MetaObject is null) {
				return true;
			}
			return false;
		}

		ICrossReferenceNode[] FindCrossReferencesWithWildcards(string searchString, IEnumerable<IPreCompileContext> precompileContexts)
		{
			var lmm = APEnvironment.LanguageModelMgr;
			Debug.Assert(lmm is object);

			Progress.Start(1);

			// get all signatures from all precompile contexts
			var signatures = from context in precompileContexts
							 from sign in context.AllSignatures
							 where sign is object && !lmm.IsHiddenSignature(sign, GUIHidingFlags.HideAllLocal)
							 select sign as ISignature6;

			// Enumerating the query here evaluates it once for the count; the loop below evaluates
			// it again.
			Progress.Add(signatures.Count());

			Progress.Increment();
			// we want a case insensitive comparision against which to match all the variables
			var r = new Regex("^" + Regex.Escape(searchString).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);

			var searchEntries = new LList<SearchEntry>();
			foreach (var s in signatures) {
				// check the signature name itself
				if (r.Match(s.Name).Success) {
					searchEntries.Add(new SearchEntry(s, null));
				}
				// check thru the variables
				foreach (var v in s.All) {
					// Checked per variable because signatures can have many variables, so
					// cancellation takes effect inside a signature.
					if (CancellationRequested) {
						return Array.Empty<ICrossReferenceNode>();
					}
					if (!lmm.IsHiddenVariable(s, v, GUIHidingFlags.HideAllLocal) && r.Match(v.Name).Success) {
						var se = new SearchEntry(s, v as IVariable4);
						searchEntries.Add(se);
					}
				}
				Progress.Increment();
			}

			return FindCrossReferences(searchEntries.Distinct());
		}

		ICrossReferenceNode[] FindCrossReferencesForAddress(string address)
		{
			// Try finding address in the tree of known addresses from the engine
			Progress.Start(1);

			var unfilteredAddresses = APEnvironment.CrossReferenceService.GetCrossReferenceNodesWithinApplication(address,
					string.Empty,
					Guid.Empty,
					CrossRefSearchType.Name,
					CrossRefOccurence.All,
					CrossReferenceMatchType.Equals,
					APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication
				);
			Progress.Add(unfilteredAddresses.Count());

			Progress.Increment();
			var search = new LList<SearchEntry>();
			var unknown = new LList<ICrossReferenceNode>();

			// Look for address nodes that actually resolve to a variable
			foreach (var node in unfilteredAddresses) {
				if (CancellationRequested) {
					return Array.Empty<ICrossReferenceNode>();
				}
				var s = node.Signature as ISignature6;
				var v = node.Variable as IVariable4;

				if (v is null) {
					// this address does not resolve to a variable, we just need to return the existing result.
					unknown.Add(node);
				} else if (node.AccessInfo.Access.HasFlag(AccessFlag.Write)) {
					// this address resolves to a variable in a write access, so we search the references of that variable
					search.Add(new SearchEntry(s, v));
				}
				Progress.Increment();
			}

			var result = FindCrossReferences(search.Distinct());
			// On cancellation the unresolved address nodes are not appended, so the result stays
			// empty.
			if (CancellationRequested) {
				return result;
			}

			return result.Concat(ApplyFilters(unknown.Distinct())).ToArray();
		}

		ICrossReferenceNode[] FindCrossReferencesForSymbol(string symbol, IEnumerable<IPreCompileContext> precompileContexts)
		{
			Progress.Start(precompileContexts.Count());

			var searchEntries = new LList<SearchEntry>();

			// For all precompile contexts that are not "hidden" elements, gather search entries that
			// match our search criteria. At times, the symbol we are looking for refers to more than one
			// variable instance depending on where it is used.
			foreach (var pc in precompileContexts.OfType<IPreCompileContext12>()) {
				var allSignatures = pc.GetAllSignaturesFlat();
				Progress.Add(allSignatures.Count());

				foreach (var sign in allSignatures) {
					if (CancellationRequested) {
						return Array.Empty<ICrossReferenceNode>();
					}
					if (!APEnvironment.LanguageModelMgr.IsHiddenSignature(sign, GUIHidingFlags.HideAllLocal)) {
						// The same symbol can resolve in several signatures, so every visible
						// signature of every context is asked.
						var infos = pc.GetIdentifierInfoFast(sign.ObjectGuid, symbol);
						if (infos is object) {
							// an identifier on a precompile context can have the same NAME, even if
							// they ultimately resolve to different objects that _just_ happen to have the same path (or name)
							foreach (var info in infos) {
								if (info is object && info.Signature is object && info.Signature is ISignature4) {
									if (!(info.Variable is IVariable4 && APEnvironment.LanguageModelMgr.IsHiddenVariable(info.Signature as ISignature6, info.Variable, GUIHidingFlags.HideAllLocal))) {
										// skip all _hidden_ variables
										var se = new SearchEntry(info.Signature as ISignature6, info.Variable as IVariable4);
										// Store the instance path for this search entry in the
										// search entry so that we can filter based on this later.
										se.InstancePath = GetInstancePath(pc, info.Name, info.Signature);
										searchEntries.Add(se);
									}
								}
							}
						}
					}
					Progress.Increment();
				}

				Progress.Increment();
			}

			// Entries are grouped by their precompile ids so that, per variable, entries with an
			// instance path replace those without.
			searchEntries = searchEntries.Distinct().GroupBy(s => Tuple.Create(s.SignaturePrecompileId, s.VariablePrecompileId))
				.SelectMany(RemoveEntriesWithoutInstancesIfEntryWithInstanceExists).ToLList();
			return FindCrossReferences(searchEntries);
		}

		/// <summary>
		/// Given a list of search entries keep only the entries with an instance path if there exists an entry
		/// with an instance path.
		/// </summary>
		/// <param name="entries">A list of search entries</param>
		/// <returns>The filtered list of search entries</returns>
		static IEnumerable<SearchEntry> RemoveEntriesWithoutInstancesIfEntryWithInstanceExists(IEnumerable<SearchEntry> entries)
		{
			// Both sequences are lazy, so the entries are enumerated again each time one is used.
			var entriesWithPath = entries.Where(e => e.HasInstancePath);
			var entriesWithoutPath = entries.Where(e => e.HasInstancePath == false);
			if (entriesWithPath.Any()) {
				return entriesWithPath;
			}
			return entriesWithoutPath;
		}

		static string BuildInstancePathString(Tuple<int, int>[] instances)
		{
			if (instances == null || instances.Length < 1) {
				return String.Empty;
			}
			// Each pair becomes "a, b" and pairs are joined with ", ", so [(3,7),(12,4)] gives "3,
			// 7, 12, 4".
			return string.Join(", ", instances.Select(t => string.Format("{0}, {1}", t.Item1, t.Item2)));
		}

		/// <summary>
		/// Check if a given cross reference node matches a search entry with an instance path.
		/// If the search entry doesn't have an instance path then always return true.
		/// </summary>
		static bool CheckMatchesInstance(ICrossReferenceNode node, SearchEntry entry)
		{
			if (!entry.HasInstancePath) {
				// Entry doesn't have an instance path so this check doesn't matter.
				return true;
			}
			// Get the expression at the position of the cross reference together with its precompile context.
			var precomNode = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(node.AccessInfo.Position, WhatToFind.Default, out IPreCompileContext precomContext);
			// Whenever the instance of the node cannot be determined, the node is kept rather than
			// dropped.
			if (precomNode == null) {
				return true;
			}
			var precompileContext = precomContext as IPreCompileContext9;
			if (precompileContext == null) {
				return true;
			}
			var sign = node.Signature as ISignature4;
			if (sign == null) {
				return true;
			}
			var nodeInstances = Common.VariableVisitor.GetInstances(sign, precomNode, precompileContext, node is IPrecompileCrossReferenceNode, true);
			if (nodeInstances == null || nodeInstances.Length == 0) {
				return true;
			}
			var entryAsString = BuildInstancePathString(entry.InstancePath);
			// Matches whole numbers within the joined pairs; for example an entry path "3, 7" matches
			// node instances "3, 7, 12, 4".
			return (", " + BuildInstancePathString(nodeInstances) + ", ").Contains(", " + entryAsString + ", ");
		
		}

		static IEnumerable<IMetaObjectStub> GetObjectsOfType(int handle, Type T, string name = null)
		{
			Guid[] guidObjects;
			if (string.IsNullOrWhiteSpace(name))
				guidObjects = APEnvironment.ObjectMgr.GetAllObjects(handle);
			else
				guidObjects = APEnvironment.ObjectMgr.GetAllObjects(handle, name);

			foreach (var go in guidObjects) {
				var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, go);
				if (T.IsAssignableFrom(mos.ObjectType)) {
					yield return mos;
				}
			}
		}

		/// <summary>
		/// Get the instance path given the precompile context and the parsed path string.
		/// </summary>
		static Tuple<int, int>[] GetInstancePath(IPreCompileContext9 precom, string expression, ISignature sign)
		{
			var scanner = APEnvironment.LanguageModelMgr.CreateScanner(expression, false, false, false, false);
			var parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
			var ast = parser.ParseStatement();
			if (ast != null && ast.Statements != null && ast.Statements.Length > 0) {
				var exprStatement = ast.Statements[0] as IExpressionStatement;
				if (exprStatement != null) {
					var compoAccess = exprStatement.Expr as ICompoAccessExpression;
					// Instances are computed only for compound accesses on non-function
					// signatures; anything else yields null, meaning no instance filtering.
					if (compoAccess != null && sign is ISignature6 && sign.POUType != Operator.Function) {
						// Prevents calls like POU1.FB_POU1() from being interpreted as a single instance.
						return Common.VariableVisitor.GetInstances(sign as ISignature4, exprStatement.Expr, precom, true, true)
							.ToArray();
					}
				}
			}
			return null;
		}

		static Guid GetAppGuidForPath(string stAccessPath, out IEnumerable<string> remainingParts)
		{
			remainingParts = new string[0];
			var retGuid = Guid.Empty;
			var project = APEnvironment.Engine.Projects.PrimaryProject;

			// If project isn't opened there is no reason to continue
			if (project == null) { return retGuid; }

			if (string.IsNullOrWhiteSpace(stAccessPath)) { return retGuid; }

			var access_path_split = stAccessPath.Split('.');
			// A path needs at least a device or container part and one further part, for example
			// "Device.App".
			if (access_path_split == null ||
				access_path_split.Length < 2) { return retGuid; }

			/* The first access path part could be named as a device. If the device has a child of type
			 * PLC logic, then the accesspath should start at the PLC logic level.
			 */
			var device_list = GetObjectsOfType(project.Handle, typeof(IDeviceObject), access_path_split[0]);
			if (device_list.Any()) {
				// An ambiguous device name, found more than once, resolves to no application.
				if (device_list.Count() != 1) { return retGuid; }

				var expected_parent = device_list.First().ObjectGuid;
				var logic_list = from mos in GetObjectsOfType(project.Handle, typeof(IPlcLogicObject))
								 where mos.ParentObjectGuid == expected_parent
								 select mos;
				// When the device has a PLC logic child, applications are looked up below that
				// logic instead of directly below the device.
				if (logic_list.Any()) {
					Debug.Assert(logic_list.Count() == 1);
					expected_parent = logic_list.First().ObjectGuid;
				}
				// Walks nested applications one path part at a time; remainingParts always holds
				// the parts after the deepest application found.
				for (var i = 1; i < access_path_split.Length; i++) {
					var next_list = GetObjectsOfType(project.Handle, typeof(IApplicationObject), access_path_split[i]);
					var found = false;
					foreach (var appStub in next_list) {
						if (appStub.ParentObjectGuid == expected_parent) {
							found = true;
							retGuid = appStub.ObjectGuid;
							remainingParts = access_path_split.Skip(i + 1);
							expected_parent = appStub.ObjectGuid;
						}
					}
					// If we didn't find anything at this level stop looking.
					if (found == false) { break; }
				}
			}
			return retGuid;
		}

		/// <summary>
		/// Führt Delegate a im primary Thread aus
		/// </summary>
		static void DoInPrimaryThread(Action a)
		{
			APEnvironment.Engine.InvokeInPrimaryThread(a, null, false);
		}

		/// <summary>
		/// Gets a single matching search entry for the given search string
		/// </summary>
		/// <param name="stAccessPath">A search string for any valid expression</param>
		/// <returns>A single search entry with the object and (possibly) the variable from the precompile context,
		/// null otherwise</returns>
		[SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be fixed with CDS-78501")]
		internal static SearchEntry TryGetSingleMatchingEntry(string stAccessPath)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject is null || string.IsNullOrWhiteSpace(stAccessPath)) {
				return null;
			}

			var access_path_split = stAccessPath.Split('.');
			if (access_path_split is null ||
				access_path_split.Length < 2) {
				return null;
			}

			// This variable contains the remaining identifier segments once an appropriate
			// precompile context has been found. They correspond to the variable and sub-object
			// names expected to be declared within the corresponding precompile context.
			IEnumerable<string> remainingParts;

			// When the name of the request starts with __POOL, the global variable list is to be used.
			// Otherwise, determine the application object and use its project node.
			IPreCompileContext probablyPreCompileContext = null;
			// "__POOL" selects the context that has no application and no library path, which
			// holds the global pool.
			if (access_path_split[0].Equals("__POOL", StringComparison.InvariantCultureIgnoreCase)) {
				var poolPrecompileContext = APEnvironment.LanguageModelMgr.AllPreCompileContexts(false, false)
					.Where(pc => pc.ApplicationGuid == Guid.Empty && pc.LibraryPath == string.Empty)
					.FirstOrDefault();
				probablyPreCompileContext = poolPrecompileContext;
				remainingParts = access_path_split.Skip(1);
			} else {
				var appGuid = GetAppGuidForPath(stAccessPath, out remainingParts);
				if (appGuid != Guid.Empty) {
					var preCompileContext = APEnvironment.LanguageModelMgr
						.AllPreCompileContexts(true, false).Where(pc => pc.ApplicationGuid == appGuid)
						.FirstOrDefault();
					probablyPreCompileContext = preCompileContext;
				}
			}
			if (probablyPreCompileContext is null) {
				return null;
			}

			if (!(probablyPreCompileContext is IPreCompileContext9 precomCtx9)) {
				return null;
			}

			// Get first pou name found in path and create every search variable and object possible.
			var pou_name = remainingParts.FirstOrDefault();
			remainingParts = remainingParts.Skip(1);

			var pou_variable = probablyPreCompileContext.GetSignature(pou_name) as ISignature6;
			if (pou_variable is null) {
				return null;
			}
			if (remainingParts.Any()) {
				var subSign = remainingParts.First();
				// The second remaining part is consumed only when it names a sub-signature of the
				// POU; otherwise it stays for the variable lookup.
				var pou_sub_sign = pou_variable.SubSignatures.FirstOrDefault(sub => sub.Name.Equals(subSign)) as ISignature6;
				if (pou_sub_sign is object) {
					pou_variable = pou_sub_sign;
					remainingParts = remainingParts.Skip(1);
				}
			}
			// A path ending at the POU or sub-signature searches the signature itself without a
			// variable.
			if (!remainingParts.Any()) {
				// No more parts to resolve, so return the found element.
				return new SearchEntry(pou_variable, null);
			}

			var newRemainder = string.Join(".", remainingParts);
			// Get all Variables
			var identInfo = precomCtx9.GetIdentifierInfo(pou_variable.ObjectGuid, newRemainder);
			if (identInfo is null || !identInfo.Any()) {
				return null;
			}

			// Only the first identifier info is used when several match.
			var varInfo = identInfo.First();
			var variable_sign = varInfo.Signature as ISignature6;
			var variable_member = varInfo.Variable as IVariable4;
			if (variable_sign is null) {
				return null;
			}

			var entry = new SearchEntry(variable_sign, variable_member);
			//This algorithm answers the question about which instance index we want to search for,
			//this is the key part of this call. Sometimes, the instance path entered is from a global
			//context. In that case, the program instances we need to filter in is a different one as
			//the pre compile context we started the search in is a different one.
			if (probablyPreCompileContext.ApplicationGuid == Guid.Empty) {
				precomCtx9 = APEnvironment.LanguageModelMgr.GetPrecompileContext(APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication) as IPreCompileContext9;
			}
			entry.InstancePath = GetInstancePath(precomCtx9, newRemainder, variable_sign);
			return entry;
		}
		#endregion

		#endregion
	}
}
