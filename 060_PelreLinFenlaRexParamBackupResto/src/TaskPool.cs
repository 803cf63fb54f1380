/*
 * Runs one function per device on a fixed number of task slots and gathers the messages they
 * return. Start fills up to capacity slots with the first devices. Wait then polls every few
 * milliseconds while pumping UI messages, collecting the results of finished tasks and giving each
 * freed slot the next device until all devices are handled. An abort on the progress callback
 * cancels the shared token, after which no further device is started. The loop ends once every
 * slot is empty or a task reports Canceled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class TaskPool
    {
        private readonly Task<IList<IVariable>>[] _tasks;
        private readonly UInt32 _capacity;

        public TaskPool(UInt32 capacity)
        {
            _capacity = capacity;
            _tasks = new Task<IList<IVariable>>[_capacity];
        }

        public List<IVariable> Start(Func<Object, IList<IVariable>> func, int deviceCount, IProgressCallback2 progressCallback)
        {
            CancellationTokenSource tokenSource = new CancellationTokenSource();
            CancellationToken token = tokenSource.Token;
            int deviceIndex = 0;
            // With a capacity of 0 no slot exists, so Wait finds every slot empty on its first
            // pass and returns no messages even when devices remain.
            for (int index = 0; index < _capacity; index++)
            {
                if (deviceIndex >= deviceCount)
                    break;

                // For example, a capacity of 4 and 10 devices start devices 0 to 3 in slots 0 to
                // 3, leaving deviceIndex at 4 for Wait to hand out.
                _tasks[index] = new Task<IList<IVariable>>(func, new TaskParameter(index, deviceIndex++), token);
                _tasks[index].Start();
            }

            return Wait(func, deviceCount, progressCallback, deviceIndex, tokenSource);
        }

        private List<IVariable> Wait(Func<Object, IList<IVariable>> func, int deviceCount, IProgressCallback2 progressCallback,
                                        int deviceIndex, CancellationTokenSource tokenSource)
        {
            List<IVariable> msgList = new List<IVariable>();

            while (true)
            {
                Application.DoEvents();
                Thread.Sleep(5);
                for (int index = 0; index < _tasks.Count(); index++)
                {
                    // Results of tasks that ran to completion are collected; a finished or faulted slot gets the
                    // next device unless cancellation was requested, otherwise it is cleared.
                    if (_tasks[index] != null && (_tasks[index].Status == TaskStatus.RanToCompletion || _tasks[index].Status == TaskStatus.Faulted))
                    {
                        // Faulted tasks contribute no messages, and results are gathered in the
                        // order slots are found finished, not in device order.
                        if (_tasks[index].Status == TaskStatus.RanToCompletion)
                            msgList.AddRange(_tasks[index].Result);
                        if (deviceIndex < deviceCount)
                        {
                            if (!tokenSource.Token.IsCancellationRequested)
                            {
                                _tasks[index] = new Task<IList<IVariable>>(func, new TaskParameter(index, deviceIndex++), tokenSource.Token);
                                _tasks[index].Start();
                                // continue skips the clearing below so the refilled slot stays
                                // active.
                                continue;
                            }
                        }

                        _tasks[index] = null;
                    }
                }

                // Check completed
                if (!_tasks.Any(task => task != null))
                    break;

                // Check canceled
                if (_tasks.Any(task => task != null && task.Status == TaskStatus.Canceled))
                    break;

                if (progressCallback != null)
                {
                    if (progressCallback.Abortable)
                    {
                        if (progressCallback.Aborting)
                            tokenSource.Cancel();
                    }
                }
            }

            return msgList;
        }
    }
}
