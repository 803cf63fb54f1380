/*
 * Builds the structured language model for one test table object. GetStructuredLanguageModel finds
 * the parent namespace and that namespace's container, has the builder create an empty model, lets
 * LMTables fill it from the test table, and then loads a fixed library into that namespace. An
 * exception during creation or filling is reported through the message service, and null is
 * returned instead.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TestTableObject.LanguageModel;
using System;

namespace PELTELOR.ElreVia.TestTableObject
{
    public class LanguageModelCreator
    {
        private readonly TestTableObject _testTableObject;

        public LanguageModelCreator(TestTableObject testTableObject)
        {
            _testTableObject = testTableObject;
        }

        /// <summary>
        /// Read from the test table on each access, not cached.
        /// </summary>
        internal IMetaObject MetaObject { get { return _testTableObject.MetaObject; } }

        internal string GetLanguageModel()
        {
            return null;
        }

        /// <summary>
        /// Passed unchanged as the library name to LoadLibrary.
        /// </summary>
        public static string TMLIB_DISPLAYNAME = "Test Manager IEC Unit Test, * (Intern)";

        internal ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder3 lmbuilder)
        {
            // If there is no parent, the container stays Guid.Empty and no stub lookup is made.
            var guidPOUGlobalNamespace = MetaObject.ParentObjectGuid; // parent object - global namespace of the pou
            var guidPOUContainer = Guid.Empty;

            if (guidPOUGlobalNamespace != Guid.Empty)
            {
                IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, guidPOUGlobalNamespace);
                guidPOUContainer = metaObject.ParentObjectGuid;
            }

            // The stub and project lookups run before the try, so failures there reach the caller
            // instead of being reported here.
            IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(MetaObject.ProjectHandle);
            // Library projects pass their own Id, and all other projects pass an empty string.
            var libId = proj.Library ? proj.Id : string.Empty;
            ILanguageModel lm;
            try
            {
                lm = lmbuilder.CreateLanguageModel(guidPOUGlobalNamespace, guidPOUContainer, MetaObject.ObjectGuid, libId);

                var tables = new LMTables(_testTableObject);
                tables.ProvideLanguageModel(lmbuilder, lm);

                // The library is loaded only after the model was created and filled, into the
                // object identified by the parent namespace guid.
                AddLibraryToApplication(proj.Handle, guidPOUGlobalNamespace);
            }
            catch (Exception ex)
            {
                // The message is the localized prefix followed by the exception text, tagged with
                // a fixed key.
                APEnvironment.MessageService.Error(Strings.FailedToProvideStructuredLanguageModel + ex.Message, "TestTable_ProvideStructuredLM");
                lm = null;
            }
            return lm;
        }


        private void AddLibraryToApplication(int nHandle, Guid guidApplicationObject)
        {
            try
            {
                // Exceptions are caught and dropped here, so a failed load does not reach the
                // caller's catch and discard the model that was already built.
                APEnvironment.LibraryLoader.LoadLibrary(TMLIB_DISPLAYNAME, nHandle, guidApplicationObject, false);
            }
            catch
            {
            }
        }
    }
}
