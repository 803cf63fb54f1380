// Stand-in of the host (IDE core) type LengthyOperation: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// A lengthy operation started by IEngine.StartLengthyOperation: its tasks go to the console
    /// (the stand-in shows no progress window); the engine counts it active until Finish.
    /// </summary>
    internal class LengthyOperation : IProgressCallback2
    {
        readonly Action<LengthyOperation> _onFinish;
        bool _bFinished;

        public LengthyOperation(Action<LengthyOperation> onFinish)
        {
            _onFinish = onFinish;
        }

        public bool Abortable { get; set; } = true;

        /// <summary>The stand-in shows no abort button: never aborting.</summary>
        public bool Aborting
        {
            get { return false; }
        }

        public void NextTask(string stTask, int nItemsTotal, string stItemsUnit)
        {
            Console.WriteLine(stTask);
        }

        public void TaskProgress(string stItem)
        {
            Console.WriteLine(stItem);
        }

        public void TaskProgress(string stItem, int nItemsCompletedIncrement)
        {
            Console.WriteLine(stItem);
        }

        public void TaskProgressAbsolute(string stItem, int nItemsCompleted)
        {
            Console.WriteLine(stItem);
        }

        public void Finish()
        {
            if (_bFinished)
                return;
            _bFinished = true;
            _onFinish(this);
        }
    }
}
