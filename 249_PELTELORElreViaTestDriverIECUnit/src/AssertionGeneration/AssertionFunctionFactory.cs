/*
 * Creates assertion function POUs and describes them through the namespace GUID, base name and
 * object types exposed as properties. AcceptsParentObject limits where such an object may be
 * placed. CreateAssertionFunction picks a builder by the requested implementation type and drives
 * its steps in a fixed order. AddOrUpdateRequiredLibraries then resolves the application that
 * holds an inserted POU and adds the test manager library to it.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.AssertionGeneration
{
    [TypeGuid("D64D452E-FF3B-46BF-8164-1B5FFE019189")]
    public class AssertionFunctionFactory : IAssertionFunctionFactory
    {
        /// <summary>
        /// this GUID is required to tell the elrevia-GenTree where to put newly generated objects
        /// </summary>
        private static readonly Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");
        private const string ASSERT_NAME = "Assert_Datatype_AssertType";

        /// <summary>
        /// Holds each builder this factory has created, in creation order.
        /// </summary>
        private readonly Queue<AssertionFunctionBuilder> m_assertFuncProductionLine = new Queue<AssertionFunctionBuilder>();

        public Guid Namespace => GUID_POUNAMESPACE;

        public string ObjectBaseName => ASSERT_NAME;

        public Type ObjectType => typeof(IPOUObject);

        public Type[] EmbeddedObjectTypes => new[] { typeof(IVarDeclObject), typeof(IImplementationObject) };

        public bool AcceptsParentObject(IObject parentObject)
        {
            // scenario: TestAssertion is new object in GenTree or inside an def. application
            if (parentObject == null)
                return true;
            // scenario: Inside of an application object -> TestAssertion functions go into the unit test object
            if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IApplicationObject).FullName))
                return true;
            // Any other non-null parent, one that does not implement IApplicationObject, is
            // rejected.
            return false;
        }

        public void AddOrUpdateRequiredLibraries(int nProjectHandle, Guid testPouObjectGuid)
        {
            // The POU's own GUID is first resolved to its containing application, so the library
            // goes into that application.
            Guid appGuidOfInsertedAssertPOU = Utilities.GetApplicationGuidOfObject(nProjectHandle, testPouObjectGuid);

            Utilities.AddTestManagerLibrary(nProjectHandle, appGuidOfInsertedAssertPOU);
        }

        public IObject CreateAssertionFunction(IAssertionFunctionFactoryArguments arguments)
        {
            return MakeAssertionFunctionPOU(arguments);
        }

        private static AssertionFunctionBuilder CreateAssertionFunctionBuilder(IAssertionFunctionFactoryArguments arguments)
        {
            // Only two implementation types are supported; any other value throws
            // NotSupportedException before a builder is queued or a POU is created.
            switch (arguments.ImplementationType)
            {
                case AssertionFunctionType.FunctionSingleValueBased:
                    return new AssertionFunctionBuilderValueBased(arguments);
                case AssertionFunctionType.ProcedureArrayBased:
                    return new AssertionFunctionBuilderArrayBased(arguments);
                default:
                    throw new NotSupportedException($@"Don't know how to create a test implementation for {arguments.ImplementationType}");
            }
        }

        private IPOUObject MakeAssertionFunctionPOU(IAssertionFunctionFactoryArguments arguments)
        {
            var assertionFuncBuilder = CreateAssertionFunctionBuilder(arguments);
            m_assertFuncProductionLine.Enqueue(assertionFuncBuilder);
            // Reset comes first so the build steps have a POU to write into. Comments precede the
            // declaration because the comment step replaces the interface text that the
            // declaration step appends to.
            assertionFuncBuilder.Reset();
            assertionFuncBuilder.BuildAssertFuncComments();
            assertionFuncBuilder.BuildAssertFuncDeclaration();
            assertionFuncBuilder.BuildAssertFuncImplementation();
            return assertionFuncBuilder.BuildAssertionFunction;
        }
    }
}
