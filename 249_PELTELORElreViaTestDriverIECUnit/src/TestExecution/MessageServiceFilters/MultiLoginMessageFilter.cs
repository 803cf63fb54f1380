/*
 * Answers the prompts raised during multi-application login and download on its own. Each failure
 * prompt it recognises is declined with No, and it records which kind of failure was reported so
 * the caller can read it back through the properties. Flags are only ever set by prompts and stay
 * set, so call ClearFlags before each operation. A later prompt of the same kind overwrites the
 * stored message, and unrecognised prompts go to the underlying service.
 */
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution.MessageServiceFilters
{
    internal class MultiLoginMessageFilter : BaseMessageFilter
    {
        /// <summary>
        /// Compile failures record only the flag; no message text is kept for them.
        /// </summary>
        private bool   _compileError          = false;
        private bool   _connectError          = false;
        private string _connectErrorMsg       = null;
        private bool   _downloadError         = false;
        private string _downloadErrorMsg      = null;
        private bool   _genericError          = false;
        private string _genericErrorMsg       = null;


        /// <summary>
        /// Resets every flag and message to the constructor state; nothing else clears them.
        /// </summary>
        public void ClearFlags()
        {
            _compileError        = false;
            _connectError        = false;
            _connectErrorMsg     = null;
            _downloadError       = false;
            _downloadErrorMsg    = null;
            _genericError        = false;
            _genericErrorMsg     = null;
        }
        
        public bool CompileError
        {
            get { return _compileError; }
        }

        public bool ConnectError
        {
            get { return _connectError; }
        }

        public string ConnectErrorMessage
        {
            get { return _connectErrorMsg; }
        }

        public bool DownloadError
        {
            get { return _downloadError; }
        }

        public string DownloadErrorMessage
        {
            get { return _downloadErrorMsg; }
        }

        public bool GenericError
        {
            get { return _genericError; }
        }

        public string GenericErrorMessage
        {
            get { return _genericErrorMsg; }
        }


        #region IMessageService impl
        /// <summary>
        /// An unkeyed prompt whose text begins with the resource's could-not-connect text is
        /// declined without being shown; StartsWith here compares using the current culture.
        /// </summary>
        public override PromptResult Prompt( string stMessage, PromptChoice choice, PromptResult defaultResult )
        {
            if( stMessage.StartsWith( Strings.MsgFilter_CouldNotConnectToTheDeviceForApplication ) )
                return PromptResult.No;

            return _baseMessageService.Prompt( stMessage, choice, defaultResult );
        }

        /// <summary>
        /// Each recognised key is answered No without reaching the user, and the key's group
        /// decides which flag is set. For example, a prompt keyed MultipleDownload_PromptContinue05
        /// sets DownloadError and stores its text in DownloadErrorMessage.
        /// </summary>
        public override PromptResult Prompt( string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments )
        {
            switch( stMessageKey )
            {
                case "MultipleDownload_PromptContinue":
                case "MultipleDownload_PromptContinue01":
                    // compile error detected
                    _compileError = true;
                    return PromptResult.No;

                case "MultipleDownload_PromptContinue02":
                case "MultipleDownload_PromptContinue03":
                case "MultipleDownload_PromptContinue04":
                    // login failed
                    _connectError    = true;
                    _connectErrorMsg = stMessage;
                    return PromptResult.No;

                case "MultipleDownload_PromptContinue05":
                case "MultipleDownload_PromptContinue06":
                    // download failed
                    _downloadError    = true;
                    _downloadErrorMsg = stMessage;
                    return PromptResult.No;

                case "Prompt_MultipleDownload_GenericErrorMessage":
                    _genericError    = true;
                    _genericErrorMsg = stMessage;
                    return PromptResult.No;

                // Unrecognised keys fall back to the keyed IMessageService3 prompt when it is
                // available, otherwise to the basic prompt, which drops the key and its arguments.
                default:
                {
                    if( _baseMessageService3 != null )
                        return _baseMessageService3.Prompt( stMessage, choice, defaultResult, stMessageKey, messageArguments );

                    return _baseMessageService.Prompt( stMessage, choice, defaultResult );
                }
            }
        }
        #endregion
    }
}
