// Missing code of part 265 (the older monitoring test driver; not shipped with it), written for this build: the
// same message interceptor as the newer driver 251 has, in this driver's namespace.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.MessageService;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TMMonitoring
{
    /// <summary>
    /// Stands in for the engine's message service while a step runs, recording every message as an
    /// error instead of showing it.
    /// </summary>
    internal class UnexpectedMessageService : ILinkedMessageService
    {

        protected IEngine2 _engine2;
        protected IMessageService _originalService;
        protected List<string> _errors;

        /// <summary>
        /// Constructor for the UnexpectedMessageService
        /// </summary>
        /// <param name="engine">engine</param>
        public UnexpectedMessageService(IEngine engine)
        {
            // The engine must support IEngine2, because Install and Uninstall need
            // SetMessageService.
            if (engine == null)
            {
                throw new ArgumentNullException("engine");
            }
            _errors = new List<string>();

            _engine2 = engine as IEngine2;
            if (_engine2 == null)
            {
                throw new TestFailedException(UnexpectedMessageServiceStrings.Error_ReplaceMessageService_NotSupported);
            }
        }

        /// <summary>
        /// The subclass matching the most specific message service version is chosen, testing the
        /// newest interface first, so callers on later interfaces still reach an interceptor.
        /// </summary>
        internal static UnexpectedMessageService Create(IEngine engine)
        {
            IMessageService service = engine.MessageService;
            if (service is IMessageService6)
                return new UnexpectedMessageService6(engine);
            if (service is IMessageService5)
                return new UnexpectedMessageService5(engine);
            if (service is IMessageService4)
                return new UnexpectedMessageService4(engine);
            if (service is IMessageService3)
                return new UnexpectedMessageService3(engine);
            if (service is IMessageService2)
                return new UnexpectedMessageService2(engine);
            return new UnexpectedMessageService(engine);
        }

        internal List<string> Errors
        {
            get
            {
                return _errors;
            }
        }


        /// <summary>
        /// Installs a IMessageService wich intercepts all execution errors.
        /// </summary>
        public void Install()
        {
            // A filter chain is joined instead of replaced. Otherwise this service takes the
            // engine's place and keeps the old one in order to restore it.
            ILinkedMessageService linkedMessageService = _engine2.MessageService as ILinkedMessageService;
            // check if message service can be linked into message service chain
            if (linkedMessageService == null || !linkedMessageService.IsFilter)
            {
                // original message service can't be linked. Install ourself as current message service and store original service
                _originalService = _engine2.MessageService;
                _engine2.SetMessageService(this);
            }
            else
            {
                // original message service can be linked into message service chain. Add ourself to message service chain
                linkedMessageService.Add(this);
            }
        }

        /// <summary>
        /// Uninstall of the message service
        /// </summary>
        public void Uninstall()
        {
            // The reverse of Install: restore the stored service if this one replaced it,
            // otherwise leave the chain.
            if (this == _engine2.MessageService)
                _engine2.SetMessageService(OriginalService);
            else
            {
                ILinkedMessageService linkedMessageService = _engine2.MessageService as ILinkedMessageService;
                // check if original message service is in the message service chain
                if (linkedMessageService != null)
                {
                    // original message service is in the message service chain. Remove ourself from message service chain
                    linkedMessageService.Remove(this);
                }
                else
                    // we seem to be in a unexpected configuration. So lets raise an error.
                    throw new TestFailedException(UnexpectedMessageServiceStrings.Error_UninstallMessageService_NotFoundInList);
            }


        }

        #region ILinkedMessageService Members

        public IMessageService OriginalService
        {
            get
            {
                return _originalService;
            }
            set
            {
                _originalService = value;
            }
        }

        public bool IsFilter
        {
            get
            {
                // Never a filter, so other services link behind it instead of into it.
                return false;
            }
        }

        /// <summary>
        /// A filter behind this service receives the new service; otherwise the new service is
        /// placed between this one and its stored successor.
        /// </summary>
        public void Add(ILinkedMessageService service)
        {
            ILinkedMessageService orginalServiceMessageServiceChain = OriginalService as ILinkedMessageService;

            // Check if own message service is within the service chain
            if (orginalServiceMessageServiceChain != null && orginalServiceMessageServiceChain.IsFilter == true)
            {
                // Own message service is within the service chain
                // adding service to the original service message chain;
                // let original message service resolve this problem.
                orginalServiceMessageServiceChain.Add(service);
            }
            else
            {
                // Own message service is not within the service chain

                // let original service do its thing
                service.OriginalService = _originalService;

                // store service as new head of service chain, use original message service as new output of chain
                _originalService = service;
            }        
            
        }

        /// <summary>
        /// The removed service's successor takes its place, keeping the rest of the chain intact.
        /// </summary>
        public void Remove(ILinkedMessageService service)
        {
            if(OriginalService == service)
            {
                _originalService = service.OriginalService;
            }
            else
            {
                if(OriginalService is ILinkedMessageService)
                {
                    // resolve this problem unsing original service
                    ((ILinkedMessageService) OriginalService).Remove(service);
                }
                else
                {
                    // Reached when the service is in neither this link nor a linked successor.
                    throw new TestFailedException(UnexpectedMessageServiceStrings.Error_UninstallMessageService_NotFoundInList);
                }
            }
        }

        #endregion


        #region IMessageService Members

        public void Error(string stMessage)
        {
            _errors.Add("Unexpected error: " + stMessage);
        }

        public void Warning(string stMessage)
        {
            _errors.Add("Unexpected warning: " + stMessage);
        }

        public void Information(string stMessage)
        {
            _errors.Add("Unexpected information: " + stMessage);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            _errors.Add("Unexpected prompt: " + stMessage);
            // Prompts are answered with the caller's default, so the command goes on without user
            // input.
            return defaultResult;
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            _errors.Add("Unexpected prompt: " + stMessage);
            // No item is selected, so the array has one false entry per item.
            selection = new bool[items.Length];
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i] = false;
            }
            return defaultResult;
        }

        #endregion

    }
}
