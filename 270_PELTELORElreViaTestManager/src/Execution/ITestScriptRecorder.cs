/*
 * Starts recording into a sequence at a given index and signals through the OnFinished event when
 * it is done.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Storage;
using System;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    [ReleasedInterface]
    public interface ITestScriptRecorder
    {
        string VisibleName { get; }
        string Description { get; }

        void StartRecording(ITestScriptSequence sequence, int nIndex);
        event EventHandler OnFinished;
  }
}
