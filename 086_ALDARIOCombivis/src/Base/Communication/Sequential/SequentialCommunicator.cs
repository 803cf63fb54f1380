/*
 * Turns the scheduler's callback exchange into a blocking call. SendRequest parks one request in a
 * field, registers the instance as a client of ALDARIOCommScheduler.SINGLETON and waits on an
 * AutoResetEvent. The scheduler pulls the request through GetNextRequest and delivers answers to
 * HandleResponse. HandleResponse either puts the request back for another round (a response for
 * another request, an empty successful read, or an error the retry handler still retries) or
 * stores the response, unregisters and releases the waiting caller. The fields _request,
 * _activeRequest and _response are shared between the caller's thread and the scheduler's
 * callbacks.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Threading;

namespace ALDARIO.Combivis.Base.Communication.Sequential
{
    /// <summary>
    /// Concrete implementation of <see cref="ISequentialCommunicator"/>
    /// </summary>
    [TypeGuidAttribute("{DC18022C-846A-4aa9-AAA1-7CDFF2C115D8}")]
    internal class SequentialCommunicator : IKEBCommClient, ISequentialCommunicator
    {
        #region private attributes
        /// <summary>
        /// Serializes SendRequest calls on this instance; the scheduler callbacks do not take this
        /// lock.
        /// </summary>
        private object SEMA_SEQUENTIAL_COMM = new object();

        /// <summary>
        /// Auto-reset, so each Set in HandleResponse releases one WaitOne and the event is closed
        /// again for the next request.
        /// </summary>
        private AutoResetEvent _waitHandle = new AutoResetEvent(false);
        /// <summary>
        /// Request waiting for GetNextRequest to pick it up; null when nothing is pending.
        /// </summary>
        private IKEBCommRequest _request = null;
        private IKEBCommResponse _response = null;
        /// <summary>
        /// -1 while not registered with the scheduler; a registration lasts for one request and
        /// ends when HandleResponse finishes it.
        /// </summary>
        private int _commClientIndex = -1;
        private ICommErrorAutoRetryHandler _retryHandler = null;

        /// <summary>
        /// The request handed to the scheduler and awaiting its response; HandleResponse matches
        /// incoming responses against it by reference.
        /// </summary>
        private IKEBCommRequest _activeRequest = null;
        #endregion

        #region ctor
        /// <summary>
        /// Ctor.
        /// </summary>
        public SequentialCommunicator()
        {
            this.AutoRetrySettings = CommErrorAutoRetryUtilities.CreateDefaultSettingsForDIN660199II();
        }
        #endregion

        #region ISequentialCommunicator

        /// <inheritdoc />
        public IKEBCommResponse SendRequest(IKEBCommRequest req)
        {
            if (req == null)
                throw new ArgumentNullException("req", "No request specified!!");

            lock (SEMA_SEQUENTIAL_COMM)
            {
                // A new handler per call, so the retry count of one request does not carry into
                // the next.
                this._retryHandler = this.AutoRetrySettings.CreateAutoRetryHandler();

                // A request still pending after a 1 ms pause makes this call fail with
                // InvalidOperationException.
                if (_request != null)
                {
                    System.Threading.Thread.Sleep(1); // wait a little bit ...
                    if (_request != null)
                        throw new InvalidOperationException("There is already a request in the queue!");
                }

                this._response = null;
                this._request = req;

                // Registering lets the scheduler call GetNextRequest, so _request has to be set
                // before this point.
                if (_commClientIndex < 0)
                    this._commClientIndex = ALDARIOCommScheduler.SINGLETON.RegisterClient(this);

                // No timeout: the caller stays blocked until HandleResponse signals a final
                // response.
                _waitHandle.WaitOne();

                if (_response == null)
                {
                    if (_commClientIndex >= 0)
                    {
                        ALDARIOCommScheduler.SINGLETON.UnRegisterClient(_commClientIndex);
                        _commClientIndex = -1;
                    }

                    // Substitute response with result code -10 and no data, returned in place of
                    // the missing one after unregistering.
                    ALDARIOCommResponse timeoutResponse = new ALDARIOCommResponse(_request, -10, string.Empty, new int[0]);
                    this._response = timeoutResponse;
                    _request = null;
                }

                if (this._request != null)
                    this._request = null;

                // Clearing _response before returning leaves the fields empty for the next call.
                IKEBCommResponse result = this._response;
                this._response = null;

                return result;
            }
        }

        /// <inheritdoc />
        public System.Threading.Tasks.Task<IKEBCommResponse> SendRequestAsync(IKEBCommRequest request)
        {
            // Runs the blocking SendRequest on the thread pool; concurrent tasks on the same
            // instance still queue on its lock.
            System.Threading.Tasks.Task<IKEBCommResponse> task = System.Threading.Tasks.Task.Run<IKEBCommResponse>(() =>
            {
                return SendRequest(request);
            });
            task.ConfigureAwait(false);
            return task;
        }

        /// <inheritdoc />
        public ICommErrorAutoRetrySettings AutoRetrySettings { get; set; }

        #endregion

        #region IRequestResponseSchedulerClient implementation
        /// <inheritdoc />
        public IKEBCommRequest GetNextRequest()
        {
            // Called by the scheduler; null tells it this client has nothing to send.
            if (this._request == null)
                return null;

            this._activeRequest = this._request;
            this._request = null;
            return this._activeRequest;
        }

        /// <inheritdoc />
        public void HandleResponse(IKEBCommResponse response)
        {
            if (this._activeRequest == null)
                return;

            // A response for a different request puts the active request back to be sent again.
            if (!Object.ReferenceEquals(response.Request, this._activeRequest))
            {
                this._request = this._activeRequest;
                return;
            }

            if (response.Request.Type == TransactionType.Read && response.ResultCode == 0)
            {
                // A successful read without data is resent like an unanswered one, without asking
                // the retry handler.
                if (response.ReceivedData == null || response.ReceivedData.Length == 0)
                {
                    this._request = this._activeRequest;
                    return;
                }
            }

            this._activeRequest = null;


            this._response = response;
            // While the handler still retries an error, the request is queued again and the caller
            // keeps waiting; _response then holds the latest failed answer.
            if (response.ResultCode != 0 && this._retryHandler.IsRetryRequired(response.ResultCode))
            {
                this._request = response.Request;
            }
            else
            {
                // Final outcome, whether success or exhausted retries: reset the handler, leave
                // the scheduler and wake SendRequest.
                this._retryHandler.Reset();

                if (this._commClientIndex >= 0)
                {
                    ALDARIOCommScheduler.SINGLETON.UnRegisterClient(this._commClientIndex);
                    this._commClientIndex = -1;
                }

                _waitHandle.Set();
            }
        }
        #endregion


    }
}
