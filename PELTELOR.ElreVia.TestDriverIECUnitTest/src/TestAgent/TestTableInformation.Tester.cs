// Written for this build: the tester half of the partial class TestTableInformation (not shipped): the generated POU that runs the table's rows against the testee.
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution.TestImplementations.TestTable
{
    internal partial class TestTableInformation
    {
        /// <summary>
        /// Adds the tester POU to the context's folder: its declaration (the test attributes, the executor it extends, the
        /// testee instance and the table pointer), a body that runs the executor, and the methods the executor calls.
        /// </summary>
        private void CreateTesterPOU(IecUnitTestContext context, string stTesterName, string stTesteeName, bool bExecuteSerialized)
        {
            var iPOUObject = APEnvironment.CreatePOUObject();
            ((ITextVarDeclObject)iPOUObject.Interface).TextDocument.Text = CreateTesterDeclaration(stTesterName, stTesteeName, bExecuteSerialized);
            var iSTImplObject = APEnvironment.CreateSTImplementationObject();
            iPOUObject.Implementation = iSTImplObject;
            iSTImplObject.TextDocument.Text = "IF xInit THEN\n\tpTable := ADR(" + _variablePath + ");\n\txInit := FALSE;\nEND_IF\nSUPER^();";

            IPSNode node = context.FolderNode.AddNode(Guid.NewGuid(), iPOUObject, stTesterName, -1);
            string stMethodName;
            AddMethod(node, CreateMethodGetFailureMode(out stMethodName), stMethodName);
            AddMethod(node, CreateMethodExecuteTestStep(out stMethodName), stMethodName);
            AddMethod(node, CreateMethodEnterTestCase(out stMethodName), stMethodName);
            AddMethod(node, CreateMethodEnterTestStep(out stMethodName), stMethodName);
            AddMethod(node, CreateMethodExitTestCase(out stMethodName), stMethodName);
            AddMethod(node, _tableTypeInfo.CreateMethodCheckDuration(out stMethodName), stMethodName);
            AddMethod(node, _tableTypeInfo.CreateMethodFindIndexOfTestCase(out stMethodName), stMethodName);
            AddMethod(node, _tableTypeInfo.CreateMethodFindNextTestStep(out stMethodName), stMethodName);
            AddMethod(node, _tableTypeInfo.CreateMethodGetTestCaseInfo(out stMethodName, _name), stMethodName);
        }

        private static void AddMethod(IPSNode node, IPOUMethodObject method, string stMethodName)
        {
            if (method != null)
                node.AddNode(Guid.NewGuid(), method, stMethodName, -1);
        }
    }
}
