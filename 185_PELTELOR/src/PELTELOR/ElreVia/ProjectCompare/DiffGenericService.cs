/*
 * Counts the differences a content provider reports without showing a diff window. Compare
 * attaches a DummyViewer to the provider as its parent viewer, builds a GenericDiffViewModel over
 * the provider and runs its update. It then copies the model's change, addition and deletion
 * counts into an immutable result. The DummyViewer keeps only the three ignore flags and reports
 * no selection, no navigation and no accept actions. Many of its interactive members throw
 * InvalidOperationException, so a comparison that reaches them fails instead of silently going on.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.DeviceObject;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProjectCompare {
	[TypeGuid("{6F22383A-E8FE-44B3-A74F-658FADF8824D}")]
	public class DiffGenericService : IDiffGenericComparisonService {
		/// <summary>
		/// Holds three counts fixed at construction; the constructor takes modifications,
		/// insertions and deletions in that order, and Compare must pass the model's counts in the
		/// same order.
		/// </summary>
		private class DiffGenericResult : IDiffGenericComparisonResult {
			private readonly int _modifications;
			private readonly int _insertions;
			private readonly int _deletions;

			internal DiffGenericResult(int modifications, int insertions, int deletions) {
				_modifications = modifications;
				_insertions = insertions;
				_deletions = deletions;
			}

			#region IDiffGenericComparisonResult Members

			public int Modifications {
				get { return _modifications; }
			}

			public int Deletions {
				get { return _deletions; }
			}

			public int Insertions {
				get { return _insertions; }
			}
			#endregion
		}

		/// <summary>
		/// Viewer that lets the model run without a window: it is read-only, never dirty and offers
		/// no display modes, and it throws InvalidOperationException from members that would
		/// navigate, accept, set display modes, update contents, return labels or report counts.
		/// </summary>
		private class DummyViewer : IDiffGenericViewer {
			#region IDiffGenericViewer Members

			private bool _ignoreWhitespace;
			private bool _ignoreComments;
			private bool _ignoreProperties;

			/// <summary>
			/// Only the ignore flags are kept; the content provider and both labels are discarded.
			/// </summary>
			public void Initialize(IDiffGenericContentProvider contentProvider, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel) {
                _ignoreComments = bIgnoreComments;
                _ignoreProperties = bIgnoreProperties;
				_ignoreWhitespace = bIgnoreWhitespace;
			}

			public bool IgnoreWhitespace {
				get { return _ignoreWhitespace; }
			}

			public bool IgnoreComments {
				get { return _ignoreComments; }
			}

			public IDiffGenericNodePair GetParentNode(IDiffGenericNode child) {
				throw new InvalidOperationException("Unexpected call on DummyViewer");
			}

			public IDiffGenericNodePair GetParentNode(IDiffGenericNodePair child) {
				throw new InvalidOperationException("Unexpected call on DummyViewer");
			}

			public IEnumerable<IDiffGenericNodePair> FindNodes(string stAttribute) {
				throw new InvalidOperationException("Unexpected call on DummyViewer");
			}

			public IEnumerable<IDiffGenericNodePair> GetChildren(IDiffGenericNodePair parent) {
				throw new InvalidOperationException("Unexpected call on DummyViewer");
			}

			/// <summary>
			/// Yields an empty sequence, so callers that enumerate the selection see nothing rather
			/// than an exception.
			/// </summary>
			public IEnumerable<IDiffGenericNodePair> SelectedNodes {
				get { yield break; }
			}

			public void UpdateContents(bool bOpposeChanges) {
				throw new InvalidOperationException("Unexpected call on DummyViewer");
			}

			public void Finish(bool bCommit) {
				throw new InvalidOperationException("Unexpected call on DummyViewer");
			}

			#endregion

			#region IEmbeddedDiffViewer3 Members

			/// <summary>
			/// No control is ever created, so this returns null and Panes returns an empty array.
			/// </summary>
			public Control EmbeddedControl {
				get { return null; }
			}

			public Control[] Panes {
				get { return new Control[0]; }
			}

			public bool CanNextDiff {
				get { return false; }
			}

			public void NextDiff() {
				throw new InvalidOperationException("Unexpected call on DummyViewer");
			}

			public bool CanPreviousDiff {
				get { return false; }
			}

			public void PreviousDiff() {
				throw new InvalidOperationException("Unexpected call on DummyViewer");
			}

			public bool CanAcceptBlock {
				get { return false; }
			}

			public void AcceptBlock() {
				throw new InvalidOperationException("Unexpected call on DummyViewer");
			}

			public bool CanAcceptSingle {
				get { return false; }
			}

			public void AcceptSingle() {
				throw new InvalidOperationException("Unexpected call on DummyViewer");
			}

			public bool CanAcceptProperties {
				get { return false; }
			}

			public void AcceptProperties() {
				throw new InvalidOperationException("Unexpected call on DummyViewer");
			}

			public bool CanOpposeChanges {
				get { return false; }
			}

			public string LeftLabel {
				get { throw new InvalidOperationException("Unexpected call on DummyViewer"); }
			}

			public string RightLabel {
				get { throw new InvalidOperationException("Unexpected call on DummyViewer"); }
			}

			public bool CanHandleIgnoreWhitespace {
				get { return false; }
			}

			public bool CanHandleIgnoreComments {
				get { return false; }
			}

			public bool CanHandleIgnoreProperties {
				get { return false; }
			}

			/// <summary>
			/// Compare reads the counts from the model rather than from the viewer, so these
			/// getters throw.
			/// </summary>
			public int AdditionsCount {
				get { throw new InvalidOperationException("Unexpected call on DummyViewer"); }
			}

			public int DeletionsCount {
				get { throw new InvalidOperationException("Unexpected call on DummyViewer"); }
			}

			public int ChangesCount {
				get { throw new InvalidOperationException("Unexpected call on DummyViewer"); }
			}

			public bool IsDirty() {
				return false;
			}

			public bool ReadOnly {
				get { return true; }
			}

			public void SetAllAcceptStates(AcceptState state) {
				throw new InvalidOperationException("Unexpected call on DummyViewer");
			}

			public void SetBlockAcceptState(AcceptState state) {
				throw new InvalidOperationException("Unexpected call on DummyViewer");
			}

			public void SetSingleAcceptState(AcceptState state) {
				throw new InvalidOperationException("Unexpected call on DummyViewer");
			}

			public DiffDisplayMode CurrentDisplayMode {
				get { return DiffDisplayMode.None; }
			}

			public DiffDisplayMode SupportedDisplayModes {
				get { return DiffDisplayMode.None; }
			}

			public void SetDisplayMode(DiffDisplayMode mode) {
				throw new InvalidOperationException("Unexpected call on DummyViewer");
			}

			public AcceptState? CurrentAcceptState {
				get { return null; }
			}

			public DiffState? CurrentDiffState {
				get { return null; }
			}

			/// <summary>
			/// Returns null for every state, and IsEverythingAccepted answers false, because this
			/// viewer records no accept states.
			/// </summary>
			public int? GetAcceptionCount(DiffState state) {
				return null;
			}

			public bool IsEverythingAccepted() {
				return false;
			}
			#endregion
		}

		#region IDiffGenericComparisonService Members

		public IDiffGenericComparisonResult Compare(IDiffGenericContentProvider contentProvider, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties) {
			if (contentProvider == null)
				throw new ArgumentNullException("contentProvider");
			DummyViewer dummyViewer = new DummyViewer();
			// The labels are empty because Initialize discards them anyway.
			dummyViewer.Initialize(contentProvider, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, string.Empty, string.Empty);
			// The viewer is attached before the model is created and updated, so the provider
			// already has a parent viewer during both of these steps.
			contentProvider.ParentViewer = dummyViewer;
			GenericDiffViewModel model = new GenericDiffViewModel(contentProvider);
			model.UpdateContents();
			// ChangesCount becomes the result's Modifications, AdditionsCount its Insertions and
			// DeletionsCount its Deletions.
			return new DiffGenericResult(model.ChangesCount, model.AdditionsCount, model.DeletionsCount);
		}

		#endregion
	}
}
