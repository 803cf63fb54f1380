/*
 * Reads a testee POU's test attributes from its signature once, in the constructor, and exposes
 * them read-only, except ExecuteSerialized.
 */
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution.TestImplementations
{
    internal class TesteePouInformation
    {
        readonly string _path;
        readonly string _pathBase;
        readonly string[] _testTableSources;
        readonly string[] _includedBasees;

        /// <summary>
        /// The signature must also implement ISignature2, because its name and base expressions are
        /// read through that interface.
        /// </summary>
        public TesteePouInformation(ISignature signature)
        {
            ISignature2 sig2 = signature as ISignature2;

            _path = sig2.NameExpression.ToString();
            _pathBase = sig2.BaseExpression != null? sig2.BaseExpression.ToString() : null;

            // testparametersource may list several sources separated by semicolons or line breaks.
            _testTableSources = Utilities.SplitStringBySemicolonOrNewLine(signature.GetAttributeValue("testparametersource"));
            
            _includedBasees = Utilities.SplitOptionalStringArray(signature.GetAttributeValue("testexecuteinherited"), new string[] { ";" });

            ExecuteSerialized = signature.HasAttribute("testexecuteserialized");

            // When testexecuteinherited is present but lists no bases, every ancestor is included.
            // The chain is walked from the direct base upward, so for C extends B extends A the
            // result is B, then A.
            if (_includedBasees.Length == 0 && signature.HasAttribute("testexecuteinherited"))
            {
                List<string> sigInheritance = new List<string>();

                for (ISignature2 currentSignature = APEnvironment.LanguageModelMgr.GetBaseSignature(sig2);
                     currentSignature != null; 
                     currentSignature = APEnvironment.LanguageModelMgr.GetBaseSignature(currentSignature))
                {
                    // Fails an assertion if the chain leads back to the starting signature.
                    Trace.Assert(sig2 != currentSignature, "Inheritance cycle detected");

                    sigInheritance.Add(currentSignature.NameExpression.ToString());
                }
                _includedBasees = sigInheritance.ToArray();
            }
        }

        public string PouPath
        {
            get { return _path; }
        }
        public string PouPathBase
        {
            get { return _pathBase; }
        }
        public string[] TestTableSources
        {
            get { return _testTableSources; }
        }

        public string[] IncludedBasees
        {
            get { return _includedBasees; }
        }

        public bool ExecuteSerialized { get; set; }
    }
}
