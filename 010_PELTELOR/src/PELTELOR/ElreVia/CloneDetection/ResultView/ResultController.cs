/*
 * Drives the clone detection result view through an IResultModelListener: it enables controls,
 * fills the summary and result tables, and shows or compares selected clones. ShowCloneScanResult
 * comes first and builds the summary, then the mass threshold, then the table, which filters on
 * that threshold. MassChanged and FilterChanged rebuild the table from the stored result using the
 * shared _iMass and _stFilter. Selection callbacks fill _selectedNodes, which ShowSelectedClone
 * and CompareSelectedClones read. The filter is also pushed into the shared renderer so the
 * painted highlight matches the filtered rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;


namespace PELTELOR.ElreVia.CloneDetection.ResultView
{
	using PELTELOR.ElreVia.CloneDetection.ResultView.Nodes;
	using PELTELOR.ElreVia.CloneDetection.ResultView.TableModel;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.LanguageModelManager;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
	using PELTELOR.ElreVia.TextDocument;
	using PELTELOR.ElreVia.Core.Views;

	/// <summary>
	/// Controls the three different parts (namely: workspace, top-right editor and bottom-left editor) of the
	/// result view of the clone detection.
	/// </summary>
	internal sealed class ResultController : IResultViewListener
	{
		#region Attribute
		private IResultModelListener _resultModelListener = null;
		private CloneScanResult _cloneScanResult = null;
		private ResultTableModel _tableModel = null;
		/// <summary>
		/// Nodes of the current _tableModel; cleared whenever the model is replaced, since old
		/// nodes no longer belong to the shown table.
		/// </summary>
		private ResultNode[] _selectedNodes = null;
		/// <summary>
		/// Minimum mass a clone list needs to appear as a root in the result table.
		/// </summary>
		private int _iMass = 0;
		private string _stFilter = string.Empty;
		#endregion


		#region Construction
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="resultModelListener"></param>
		internal ResultController(IResultModelListener resultModelListener)
		{
			// Until a scan result arrives, the mass bounds are blank and the mass, filter and
			// compare controls are disabled.
			_resultModelListener = resultModelListener;
			_resultModelListener.ShowMinimumMass(null);
			_resultModelListener.ShowMaximumMass(null);
			_resultModelListener.SetEnabled(EEditorPosition.Mass, false);
			_resultModelListener.SetEnabled(EEditorPosition.Filter, false);
			_resultModelListener.SetEnabled(EEditorPosition.CompareClones, false);
		}
        #endregion


		#region Utility
		/// <summary>
		/// Gets the extreme mass values from the clone scan result.
		/// </summary>
		private void DetermineMassRange()
		{
            int iMin, iMax;

            // With no clone lists both bounds are 0, so the suggestion check below fails and the
            // mass becomes 0.
            if (_cloneScanResult.CloneLists.Any())
            {
                iMax = iMin = _cloneScanResult.CloneLists.First().Mass;

                foreach (Clonelist cloneList in _cloneScanResult.CloneLists)
                {
                    iMin = Math.Min(iMin, cloneList.Mass);
                    iMax = Math.Max(iMax, cloneList.Mass);
                }
            }
            else
            {
                iMin = 0;
                iMax = 0;
            }

            int iSuggestion = 100;

			// Determine a meaningful mass value:
			_iMass = iMin;

			// Example: masses from 20 to 80 keep _iMass at 20; masses from 20 to 500 switch it to
			// 100, which hides lists lighter than 100.
			if ((iMin <= iSuggestion) && (iSuggestion <= iMax))
			{
				_iMass = iSuggestion;  // Use an arbitrary proposal if it is in the determined range.
			}

			_resultModelListener.ShowMinimumMass(iMin);
			_resultModelListener.ShowMaximumMass(iMax);
			_resultModelListener.ShowMass(_iMass);

		}


		/// <summary>
		/// Creates the node containing the summary.
		/// </summary>
		private void BuildSummaryTable()
		{
			SummaryTableModel summaryTableModel = new SummaryTableModel();

			summaryTableModel.AddNode(new SummaryNode(summaryTableModel, Resources.CellTxt_NumClonesFound, _cloneScanResult.CloneLists.Count));
			summaryTableModel.AddNode(new SummaryNode(summaryTableModel, Resources.CellTxt_NumStatements, _cloneScanResult.NumOfScannedStatements));
			summaryTableModel.AddNode(new SummaryNode(summaryTableModel, Resources.CellTxt_NumStatementsCloned, _cloneScanResult.NumOfClonedStatements));

			// Double division: 30 cloned of 120 scanned gives 0.25, shown by {0:P} as a percentage
			// in the current culture; zero scanned statements yield NaN or infinity rather than an
			// exception.
			double dRatio = (double)_cloneScanResult.NumOfClonedStatements / (double)_cloneScanResult.NumOfScannedStatements;
            summaryTableModel.AddNode(new SummaryNode(summaryTableModel, Resources.CellTxt_CloneRatio, string.Format("{0:P}", dRatio)));

			_resultModelListener.SetTableModel(summaryTableModel);
		}


		/// <summary>
		/// Fills the 'workspace' with the detected clones.
		/// </summary>
		/// <param name="bForceUpdateOfTableModel">
		/// If set to false suppresses the update of the underlying table model if there are no changes.
		/// </param>
		private void BuildResultTable(bool bForceUpdateOfTableModel)
		{
			// The old root count decides below whether the freshly built model replaces the shown
			// one.
			int iOldNumberOfRootNodes = _tableModel.GetNumberOfRootNodes();
			ResultTableModel resultTableModel = new ResultTableModel();

			// Sorts the stored list in place, so roots appear heaviest first and the scan result
			// keeps that order.
			_cloneScanResult.CloneLists.Sort(CloneListComparer.Instance);

			foreach (Clonelist cloneList in _cloneScanResult.CloneLists)
			{
				string stName = cloneList.GetCloneMaster();

				// A list becomes a root only if it reaches the mass threshold and some clone
				// matches the filter; its children are only the clones whose object names match.
				if ((_iMass <= cloneList.Mass) && cloneList.AtLeastOneCloneMatchesTextualFilter(_stFilter))
				{
					ResultNode resultNode = new ResultNode(resultTableModel, stName, cloneList.Mass);

					foreach (Clone clonedSequence in cloneList.ClonedCodeSequences)
					{
                        if (clonedSequence.ObjectNameMatchesTextualFilter(_stFilter))
                        {
                            stName = string.Empty;
                            CloneScanReporter.GetSequencePosition(clonedSequence);
                            int iLineStart = -1;
                            int iLineEnd = -1;
                            if (CloneScanReporter.GetSelectionLineRange(clonedSequence.ContainingPOU.ObjectGuid, clonedSequence, out iLineStart, out iLineEnd))
                            {
                                int iLength = 1 + iLineEnd - iLineStart;
                                stName = string.Format((1 == iLength) ? Resources.Info_NumberOfClonedLine : Resources.Info_NumberOfClonedLines, iLength);
                            }

                            ResultNode node = new ResultNode(resultTableModel, stName, clonedSequence);
                            resultNode.AddChildNode(node);
                        }
					}

					resultTableModel.AddNode(resultNode);
				}
			}

			// With the filter unchanged, the roots for two thresholds form nested sets, so an
			// equal count means the same rows and a mass change keeps the old model; filter
			// changes pass true because a new filter can keep the count while changing the rows.
			if (bForceUpdateOfTableModel || (iOldNumberOfRootNodes != resultTableModel.GetNumberOfRootNodes()))
			{
				_tableModel = resultTableModel;
				_resultModelListener.SetTableModel(_tableModel);

				// The previously selected nodes belong to the discarded model, so selection and
				// comparing are reset.
				ResetSelection();
			}
		}


		/// <summary>
		/// Unselect all nodes.
		/// </summary>
		private void ResetSelection()
		{
			_selectedNodes = null;
			_resultModelListener.SetEnabled(EEditorPosition.CompareClones, false);
		}


		/// <summary>
		/// Sets the value of the filter string.
		/// </summary>
		/// <param name="stFilter"></param>
		private void SetFilter(string stFilter)
		{
			_stFilter = stFilter;
			_resultModelListener.ShowFilter(stFilter);
			// Keeps the controller, the filter box and the renderer's highlight on the same text.
			HashcodeHighlightningTreeTableViewRenderer.Instance.Filter = stFilter;
		}
		#endregion


		#region Implementation of IResultViewListener
		/// <summary>
		/// Shows the clone scan result.
		/// </summary>
		/// <param name="cloneScanResult"></param>
		public void ShowCloneScanResult(CloneScanResult cloneScanResult)
		{
			_cloneScanResult = cloneScanResult;
			_resultModelListener.SetEnabled(EEditorPosition.Mass, true);
			_resultModelListener.SetEnabled(EEditorPosition.Filter, true);

			// Selection and filter are reset before building, so the new table starts unfiltered
			// and only the mass threshold decides its rows.
			ResetSelection();
			SetFilter(string.Empty);

			// Delete the old source code of editors top-right and bottom-left.
			_resultModelListener.ShowSelectedClone(EEditorPosition.ComparisonLeft, string.Empty);
			_resultModelListener.ShowSelectedClone(EEditorPosition.ComparisonRight, string.Empty);
			_resultModelListener.ShowSelectedClone(EEditorPosition.ComparisonLeft, null, null);
			_resultModelListener.ShowSelectedClone(EEditorPosition.ComparisonRight, null, null);

			BuildSummaryTable();
			DetermineMassRange();
			BuildResultTable(true);
		}


		/// <summary>
		/// Gets called when there were changes to the selection of the workspace.
		/// </summary>
		/// <param name="selectedNodes">
		/// Array containing all nodes which are currently selected.
		/// </param>
		public void ResultNodesSelected(ResultNode[] selectedNodes)
		{
			_selectedNodes = selectedNodes;
			// Comparing is enabled only for exactly two child nodes under the same parent, that
			// is, two clones of one clone list; each check runs only if the previous one passed,
			// which guards the null and length cases.
			bool bAllowCompareOfColones = true;

			if (bAllowCompareOfColones)
			{
				bAllowCompareOfColones = (selectedNodes != null);
			}
			if (bAllowCompareOfColones)
			{
				bAllowCompareOfColones = (2 == selectedNodes.Length);
			}
			if (bAllowCompareOfColones)
			{
				bAllowCompareOfColones = (selectedNodes[0].Parent != null) && (selectedNodes[1].Parent != null);
			}
			if (bAllowCompareOfColones)
			{
				bAllowCompareOfColones = (selectedNodes[0].Parent == selectedNodes[1].Parent);
			}
			
			_resultModelListener.SetEnabled(EEditorPosition.CompareClones, bAllowCompareOfColones);
		}


		/// <summary>
		/// Shows the (first) selected clone in the POU.
		/// </summary>
		public void ShowSelectedClone()
		{
			if (_selectedNodes == null)
			{
				return;
			}
			if (_selectedNodes.Length != 1)
			{
				return;
			}

			// Root nodes stand for whole clone lists and have no single clone to open.
			if (_selectedNodes[0].Parent != null)
			{
				Clone currClone = _selectedNodes[0].Clone;

				ISourcePosition posClone;
				int iLength;
				IMetaObjectStub pou;

				// Opens the default editor for the POU's object type and embedded types, then
				// selects the cloned range; if no view is returned, nothing is selected.
				if (currClone.GetSelectionOfClonedCode(out posClone, out iLength, out pou))
				{
					var posDef = pou.ObjectType;
                    var posImpl = pou.EmbeddedObjectTypes;

                    var guidView = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(posDef, posImpl);

                    var view = APEnvironment.Engine.Frame.OpenEditorView(pou, guidView, null);

					view?.Select(posClone.PositionCombination, iLength);
				}
			}
		}


		/// <summary>
		/// Gets called when the mass value have changed.
		/// </summary>
		/// <param name="iNewMass"></param>
		public void MassChanged(int iNewMass)
		{
			_iMass = iNewMass;
			BuildResultTable(false);
		}


		/// <summary>
		/// Gets called when the filter string have been changed.
		/// </summary>
		/// <param name="stNewFilter"></param>
		public void FilterChanged(string stNewFilter)
		{
			SetFilter(stNewFilter);
			BuildResultTable(true);

		}


		/// <summary>
		/// Shows compared clones in editors top-left and bottom-right. 
		/// </summary>
		public void CompareSelectedClones()
		{
			if (_selectedNodes != null)
			{
				if (_selectedNodes.Length == 2)
				{
					ITextDocument textDoc1 = null;
					ISourcePosition selection1 = null;
					int iLength1 = -1;
					bool bOk1 = _selectedNodes[0].Clone.GetClonedText(out textDoc1, out selection1, out iLength1);

					ITextDocument textDoc2 = null;
					ISourcePosition selection2 = null;
					int iLength2 = -1;
					bool bOk2 = _selectedNodes[1].Clone.GetClonedText(out textDoc2, out selection2, out iLength2);

					// If either clone's text cannot be obtained, both editors keep their current
					// content.
					if (bOk1 && bOk2)
					{						
						_resultModelListener.ShowSelectedClone(EEditorPosition.ComparisonLeft, _selectedNodes[0].Clone.GetObjectNameIncludingParent());
						_resultModelListener.ShowSelectedClone(EEditorPosition.ComparisonRight, _selectedNodes[1].Clone.GetObjectNameIncludingParent());

						LList<ISourcePosition> listOfPositions1 = new LList<ISourcePosition>();
						LList<ISourcePosition> listOfPositions2 = new LList<ISourcePosition>();

						// Statements are paired by index over the first clone's count, relying on
						// the two clones from one clone list having matching statement lists; each
						// pair gets a new StatementComparer, whose differing positions are
						// collected per side.
						for (int iIndex = 0; iIndex < _selectedNodes[0].Clone.StatementList.Count; iIndex++)
						{
							_IStatement statement1 = _selectedNodes[0].Clone.StatementList[iIndex];
							_IStatement statement2 = _selectedNodes[1].Clone.StatementList[iIndex];

							StatementComparer comparer = new StatementComparer();

							comparer.Compare(statement1, statement2);

							listOfPositions1.AddRange(comparer.PositionsDifferences1);
							listOfPositions2.AddRange(comparer.PositionsDifferences2);
						}


						// Background is the palette brush the renderer stored when it painted this
						// row; it is merged with the clone's selection and differences into the
						// positions shown in the editor.
						PositionMerger posMerger = new PositionMerger(_selectedNodes[0].Clone, _selectedNodes[0].Background, 
																	  selection1, iLength1, listOfPositions1);
						_resultModelListener.ShowSelectedClone(EEditorPosition.ComparisonLeft, textDoc1, posMerger.Merge());

						posMerger = new PositionMerger(_selectedNodes[1].Clone, _selectedNodes[1].Background, selection2, iLength2, listOfPositions2);
						_resultModelListener.ShowSelectedClone(EEditorPosition.ComparisonRight, textDoc2, posMerger.Merge());
					}
				}
			}
		}


		/// <summary>
		/// Gets called when the current project gets unloaded.
		/// </summary>
		public void ProjectUnloaded()
		{
			_resultModelListener.Close();
		}
		#endregion


	}// ResultController
}
