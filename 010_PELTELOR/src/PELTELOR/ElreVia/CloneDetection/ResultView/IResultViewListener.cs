/*
 * Declares the notifications sent back from the display: a scan result to show, node selection,
 * mass and filter edits, comparison requests and project unloading.
 */
using PELTELOR.ElreVia.CloneDetection.ResultView.Nodes;

namespace PELTELOR.ElreVia.CloneDetection.ResultView
{
    internal interface IResultViewListener
    {
        void ShowCloneScanResult(CloneScanResult cloneScanResult);

        void ResultNodesSelected(ResultNode[] selectedNodes);

        void ShowSelectedClone();

        void MassChanged(int iNewMass);

        void FilterChanged(string stNewFilter);

        void CompareSelectedClones();

        void ProjectUnloaded();
    }
}
