/*
 * Immutable pair of a testee's signature and the error text for its failure; both values are fixed
 * by the constructor and exposed read-only.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution.TestImplementations
{
    internal class FailedTestee
    {
        private readonly ISignature _signature;
        private readonly string     _error;

        public FailedTestee( ISignature signature, string stError )
        {
            _signature = signature;
            _error     = stError;
        }

        public ISignature Signature
        {
            get { return _signature; }
        }

        public string Error
        {
            get { return _error; }
        }
    }
}
