/*
 * Implements the SetProjectInformation test verb. Execute opens the primary project's project
 * information object for modification and creates it first if it is missing. It then copies each
 * configuration entry that is present onto that object and finally hands the object back to
 * SetObject, passing a flag that says whether anything was written. Library categories are stored
 * in the configuration as two strings: XML from the compact XML archive writer, and a
 * semicolon-separated list of Guids. LoadLibraryCategories and SaveLibraryCategories convert
 * between those strings and the category objects. ValidateConfiguration checks the entries for the
 * test editor, and UnwrapRootNode strips a named root element from an XML stream.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace PELTELOR.ElreVia.TestDriverProjects
{
    internal static class TestActionSetProjectInformation
    {
        #region members

        /// <summary>
        /// TestRunner compares action.Command.Verb with this value to route Execute,
        /// GetConfigEntries, CreateConfigPages and ValidateConfiguration to this class.
        /// </summary>
        public const string VERB = "SetProjectInformation";
        /// <summary>
        /// Configuration keys read through the test data access; they are kept separate from the
        /// PROPERTY_ keys below, so changing one set does not change the other even where the text
        /// is the same.
        /// </summary>
        public const string CFG_COMPANY = "Company";
        public const string CFG_TITLE = "Title";
        public const string CFG_VERSION = "Version";
        public const string CFG_RELEASED = "Released";
        public const string CFG_LIBRARY_CATEGORIES = "LibraryCategories";
        public const string CFG_LIBRARY_CATEGORY_IDS = "LibraryCategoryIds";
        public const string CFG_DEFAULT_NAMESPACE = "DefaultNamespace";
        public const string CFG_AUTHOR = "Author";
        public const string CFG_DESCRIPTION = "Description";
        /// <summary>
        /// Unlike the other entries, this one has no PROPERTY_ counterpart; Execute writes it
        /// straight to GeneratePropertyAccessorFunctions.
        /// </summary>
        public const string CFG_AUTOGENERATE_POUS = "AutoGeneratePOUs";

        /// <summary>
        /// Property names passed to IProjectInfoObject.PutValue.
        /// </summary>
        private const string PROPERTY_TITLE = "Title";
        private const string PROPERTY_VERSION = "Version";
        private const string PROPERTY_AUTHOR = "Author";
        private const string PROPERTY_COMPANY = "Company";
        private const string PROPERTY_DESCRIPTION = "Description";
        private const string PROPERTY_DEFAULTNAMESPACE = "DefaultNamespace";
        private const string PROPERTY_LIBRARYCATEGORIES = "LibraryCategories";
        private const string PROPERTY_LIBRARYCATEGORYIDS = "LibraryCategoryIds";
        private const string PROPERTY_RELEASED = "Released";

        public const string XML_ROOT_NODE = "LibraryCategories";

        /// <summary>
        /// Used both to turn the category XML into a string in SaveLibraryCategories and to turn
        /// that string back into bytes in LoadLibraryCategories; the two sides must agree for the
        /// text to round-trip.
        /// </summary>
        public static readonly Encoding DataInConfigurationEncoding = Encoding.UTF8;
        /// <summary>
        /// Fixed Guid under which Execute looks up, and if needed creates, the project information
        /// object in the primary project.
        /// </summary>
        public static readonly System.Guid DefaultObjectGuid = new System.Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");

        /// <summary>
        /// Built in the static initializer, which reads Factories.ConfigEntry and so creates that
        /// factory on first use of this class; if the factory cannot be created, the class becomes
        /// unusable with a TypeInitializationException. TestRunner.GetConfigEntries returns this
        /// array for the verb.
        /// </summary>
        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[]
            {
                Factories.ConfigEntry.CreateDescription(CFG_COMPANY, Strings.Description_CFG_COMPANY), 
                Factories.ConfigEntry.CreateDescription(CFG_TITLE, Strings.Description_CFG_TITLE),
                Factories.ConfigEntry.CreateDescription(CFG_VERSION, Strings.Description_CFG_VERSION),
                Factories.ConfigEntry.CreateDescription(CFG_RELEASED, Strings.Description_CFG_RELEASED),
                Factories.ConfigEntry.CreateDescription(CFG_LIBRARY_CATEGORIES, Strings.Description_CFG_LIBRARY_CATEGORIES),
                Factories.ConfigEntry.CreateDescription(CFG_LIBRARY_CATEGORY_IDS, Strings.Description_CFG_LIBRARY_CATEGORY_IDS),
                Factories.ConfigEntry.CreateDescription(CFG_DEFAULT_NAMESPACE, Strings.Description_CFG_DEFAULT_NAMESPACE),
                Factories.ConfigEntry.CreateDescription(CFG_AUTHOR, Strings.Description_CFG_AUTHOR),
                Factories.ConfigEntry.CreateDescription(CFG_DESCRIPTION, Strings.Description_CFG_DESCRIPTION),
                Factories.ConfigEntry.CreateDescription(CFG_AUTOGENERATE_POUS, Strings.Description_CFG_AUTOGENERATE_POUS)
            };

        #endregion

        #region doc comments

        /// <summary>
        /// <para>Sets the Project Information</para>
        /// <para>Checks if the configuration contains values for the project information and sets them at the project.</para>
        /// <para>• no primary project open ==&gt; failed</para>
        /// </summary>
        #endregion
        public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            // Only the primary project is touched; with no project open, the step fails as a
            // precondition rather than as a test failure.
            var proj = APEnvironment.Engine.Projects.PrimaryProject;
            
            if (proj == null)
            {
                System.Diagnostics.Debug.Assert(false, Strings.Error_NoPrimaryProject);
                throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);
            }
            IMetaObject projInfoObject = null;
            // Any error from the lookup is swallowed and treated as "object not present", so the
            // creation branch below runs instead.
            try
            {
                projInfoObject = APEnvironment.ObjectMgr.GetObjectToModify(proj.Handle, DefaultObjectGuid);
            }
            catch
            { }
            if (projInfoObject == null)
            {
                try
                {
                    // Adds a new object from CreateProjectInfoObject under DefaultObjectGuid and
                    // then fetches it again through GetObjectToModify, so both paths end with an
                    // object opened for modification.
                    APEnvironment.ObjectMgr.AddObject(proj.Handle, System.Guid.Empty, DefaultObjectGuid, APEnvironment.CreateProjectInfoObject(), "Project Information", -1);
                    projInfoObject = APEnvironment.ObjectMgr.GetObjectToModify(proj.Handle, DefaultObjectGuid);
                }
                catch (System.Exception exc)
                {
                    // A failed creation is turned into TestFailedException with the original
                    // message appended and the original exception kept as its inner exception.
                    System.Diagnostics.Debug.Assert(false, Strings.Error_FailedToCreateTheProjectInformation + exc.Message);
                    throw new TestFailedException(Strings.Error_FailedToCreateTheProjectInformation + exc.Message, exc);
                }
            }
            // Covers both paths: the object may still be missing, or it may be present but carry
            // no payload; either way the step fails before any configuration is read.
            if (projInfoObject == null || projInfoObject.Object == null)
            {
                System.Diagnostics.Debug.Assert(false, Strings.Error_NoProjectInfoObject);
                throw new TestFailedException(Strings.Error_NoProjectInfoObject);
            }

            // Each entry below is applied only if it exists in this action's configuration, so a
            // step can set any subset of the properties.
            ITestDataAccess config = Helpers.CreateTestDataAccess(action);
            // Records whether any property was written and becomes the second argument to
            // SetObject in the finally block; for example, a configuration that holds only Title
            // leaves it true, and one that holds none of the keys leaves it false.
            bool bSetObject = false;
            try
            {
                // If the payload is not an IProjectInfoObject, the cast throws and the general
                // catch below turns that into TestFailedException.
                IProjectInfoObject projectInformation = (IProjectInfoObject)projInfoObject.Object;
                if (config.Exists(CFG_COMPANY))
                {
                    projectInformation.PutValue(PROPERTY_COMPANY, config.ReadString(CFG_COMPANY));
                    bSetObject = true;
                }

                if (config.Exists(CFG_TITLE))
                {
                    projectInformation.PutValue(PROPERTY_TITLE, config.ReadString(CFG_TITLE));
                    bSetObject = true;
                }
                if (config.Exists(CFG_VERSION))
                {
                    string version = config.ReadString(CFG_VERSION);
                    // The version text is parsed into an IVersion by the project info services; a
                    // parse error lands in the general catch.
                    IVersion ver = APEnvironment.CreateProjectInfoServices().CreateVersion(version);
                    projectInformation.PutValue(PROPERTY_VERSION, ver);
                    bSetObject = true;
                }
                if (config.Exists(CFG_RELEASED))
                {
                    projectInformation.PutValue(PROPERTY_RELEASED, config.ReadBool(CFG_RELEASED));
                    bSetObject = true;
                }
                // The categories are applied only when both entries exist; one entry without the
                // other is ignored here, while ValidateConfiguration checks both as soon as either
                // one exists.
                if (config.Exists(CFG_LIBRARY_CATEGORIES) && config.Exists(CFG_LIBRARY_CATEGORY_IDS))
                {
                    string allCategories = config.ReadString(CFG_LIBRARY_CATEGORIES);
                    string selectedCategoryIds = config.ReadString(CFG_LIBRARY_CATEGORY_IDS);
                    ILibraryCategory[] loadedCategories;
                    System.Guid[] loadedCategoryIds;
                    LoadLibraryCategories(allCategories, selectedCategoryIds, out loadedCategories, out loadedCategoryIds);
                    projectInformation.PutValue(PROPERTY_LIBRARYCATEGORIES, loadedCategories);
                    projectInformation.PutValue(PROPERTY_LIBRARYCATEGORYIDS, loadedCategoryIds);
                    bSetObject = true;
                }
                if (config.Exists(CFG_DEFAULT_NAMESPACE))
                {
                    projectInformation.PutValue(PROPERTY_DEFAULTNAMESPACE, config.ReadString(CFG_DEFAULT_NAMESPACE));
                    bSetObject = true;
                }
                if (config.Exists(CFG_AUTHOR))
                {
                    projectInformation.PutValue(PROPERTY_AUTHOR, config.ReadString(CFG_AUTHOR));
                    bSetObject = true;
                }
                if (config.Exists(CFG_DESCRIPTION))
                {
                    projectInformation.PutValue(PROPERTY_DESCRIPTION, config.ReadString(CFG_DESCRIPTION));
                    bSetObject = true;
                }
                if (config.Exists(CFG_AUTOGENERATE_POUS))
                {
                    // This setting is a plain property on the object, not a PutValue key.
                    projectInformation.GeneratePropertyAccessorFunctions = config.ReadBool(CFG_AUTOGENERATE_POUS);
                    bSetObject = true;
                }
                // The finally block still runs after this return, which is how a successful run
                // reaches SetObject with the flag as it was collected.
                return;
            }
            catch (TestFailedException tex)
            {
                // Clearing the flag means SetObject gets false after any failure, even if some
                // properties were already written before the exception.
                bSetObject = false;
                // TestFailedException, for example the one LoadLibraryCategories throws when the
                // archive does not load, passes through without being wrapped again.
                throw tex;
            }
            catch (System.Exception exc)
            {
                bSetObject = false;
                System.Diagnostics.Debug.Assert(false, Strings.Error_FailedToSetTheProjectInformation + exc.Message);
                // Any other exception is wrapped in TestFailedException with its message appended
                // and the original kept as the inner exception.
                throw new TestFailedException(Strings.Error_FailedToSetTheProjectInformation + exc.Message, exc);
            }
            finally
            {
                if (projInfoObject != null)
                {
                    // Runs on success and on failure alike, so the object opened by
                    // GetObjectToModify is always handed back to SetObject.
                    APEnvironment.ObjectMgr.SetObject(projInfoObject, bSetObject, null);
                }
            }
        }

        /// <summary>
        /// Both strings must be non-null. The id list is split on semicolons, and tokens that do
        /// not parse as a Guid are dropped without error: "{guid};xyz;" gives one Guid, and an
        /// empty string gives an empty array. The category XML must load as a LibraryCategories
        /// object.
        /// </summary>
        public static void LoadLibraryCategories(string configAllCategories, string configSelectedCategoryIds, out ILibraryCategory[] allCategories, out System.Guid[] selectedCategoryIds)
        {
            if (configAllCategories == null)
            {
                System.Diagnostics.Debug.Assert(false, configAllCategories);
                throw new System.ArgumentNullException("configAllCategories");
            }

            if (configSelectedCategoryIds == null)
            {
                System.Diagnostics.Debug.Assert(false, configSelectedCategoryIds);
                throw new System.ArgumentNullException("configSelectedCategoryIds");
            }

            // Must be the same encoding SaveLibraryCategories used to produce the string.
            System.Text.Encoding encoding = TestActionSetProjectInformation.DataInConfigurationEncoding;

            //process category ids
            string[] categoryIdStrings = configSelectedCategoryIds.Split(';');
            System.Guid id;
            List<System.Guid> selectedCategoryIdList = new List<System.Guid>();
            foreach (string idString in categoryIdStrings)
            {
                if (System.Guid.TryParse(idString, out id))
                {
                    // Order and duplicates are kept as they appear in the text, and the ids are
                    // not checked against the loaded categories.
                    selectedCategoryIdList.Add(id);
                }
            }
            selectedCategoryIds = selectedCategoryIdList.ToArray();

            //process categories
            MemoryStream stream = new MemoryStream(encoding.GetBytes(configAllCategories), false);
            IArchiveReader arfactory = APEnvironment.CreateCompactXmlArchiveReader();
            arfactory.Initialize(stream);
            // The as cast makes an archive whose root is some other type count as a failure, the
            // same as an archive that loads nothing.
            LibraryCategories categories = arfactory.Load() as LibraryCategories;
            if (categories == null)
            {
                throw new TestFailedException("Loading of library categories failed");
            }
            allCategories = categories.Categories;
        }

        /// <summary>
        /// Inverse of LoadLibraryCategories. Each Guid is written with its default ToString format
        /// and the results are joined with semicolons, for example two ids give "id1;id2" and an
        /// empty array gives an empty string; Guid.TryParse accepts that format on load. The
        /// categories are serialized as compact XML and returned as text.
        /// </summary>
        public static void SaveLibraryCategories(ILibraryCategory[] allCategories, System.Guid[] selectedCategoryIds, out string configAllCategories, out string configSelectedCategoryIds)
        {
            if (allCategories == null)
            {
                throw new System.ArgumentNullException("allCategories");
            }

            if (selectedCategoryIds == null)
            {
                throw new System.ArgumentNullException("selectedCategoryIds");
            }

            //process category ids
            string[] idStrings = new string[selectedCategoryIds.Length];
            for (int i = 0; i < selectedCategoryIds.Length; i++)
            {
                idStrings[i] = selectedCategoryIds[i].ToString();
            }
            configSelectedCategoryIds = string.Join(";", idStrings);

            //process categories
            MemoryStream stream = new MemoryStream();
            IArchiveWriter arfactory = APEnvironment.CreateCompactXmlArchiveWriter();
            arfactory.Initialize(stream, DataInConfigurationEncoding);
            LibraryCategories categories = new LibraryCategories(allCategories);
            arfactory.Save(categories);
            // Closing first is harmless, because MemoryStream.ToArray still returns the written
            // bytes after the stream is closed.
            stream.Close();
            configAllCategories = DataInConfigurationEncoding.GetString(stream.ToArray());
        }

        /// <summary>
        /// Reads the whole stream as an XML document. If the root element has the given name, it
        /// returns a new stream holding only the root's inner XML and sets count from its Count
        /// attribute. Otherwise it rewinds the original stream and returns it unchanged, with count
        /// set to -1. A missing Count attribute makes int.Parse throw, since GetAttribute returns
        /// an empty string. In the match case the original stream is left at the position where
        /// loading stopped.
        /// </summary>
        internal static Stream UnwrapRootNode(Stream originalStream, string rootNodeName, out int count, out bool bRootNodeFound)
        {
            // Restoring this position in the else branch needs a seekable stream.
            long beforePosition = originalStream.Position;                                  //Save the current position, to restore it later.

            XmlDocument fileContent = new XmlDocument();
            fileContent.Load(originalStream);

            bRootNodeFound = fileContent.DocumentElement.Name == rootNodeName;                           //Testen, ob bezeichnete Wurzel

            if (bRootNodeFound)                                                                 //Wenn Wurzel, dann überführen und entpacken
            {
                count = int.Parse(fileContent.DocumentElement.GetAttribute("Count"));
                using (MemoryStream memStream = new MemoryStream())
                using (StreamWriter writer = new StreamWriter(memStream))
                {
                    // The inner XML can hold several top-level elements, so the returned content
                    // may be a fragment rather than a single document; StreamWriter writes it as
                    // UTF-8 without a byte order mark.
                    writer.Write(fileContent.DocumentElement.InnerXml);
                    writer.Flush();
                    // The new stream wraps the same byte array, which stays usable after the using
                    // blocks dispose memStream and the writer.
                    return new MemoryStream(memStream.GetBuffer(), 0, (int)memStream.Length);           //Memory Stream, beginnend von 0 öffnen, Length = ansonsten wird die volle länge verwedet
                }
            }
            else                                                                                //wenn nicht die Wurzel, dann unverändert
            {
                originalStream.Position = beforePosition;                                       //Stream wieder zurücksetzen
                bRootNodeFound = false;
                count = -1;
                return originalStream;
            }
        }

        /// <summary>
        /// Returns one message per failed check, so an empty list means the configuration passed.
        /// The out variable message is reused by every check, and each failure is added to the list
        /// before the next check overwrites it. The method expects Helpers.Configuration to
        /// implement ITestConfigurationHelper2.
        /// </summary>
        internal static ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            ITestConfigurationHelper2 configurationHelper = Helpers.Configuration as ITestConfigurationHelper2;
            ITestDataAccess config = Helpers.CreateTestDataAccess(action);

            List<IMessage> configurationMessages = new List<IMessage>();

            IConfigurationMessage message;

            if (!configurationHelper.ValidateOptionalNonEmptyStringParameterValue(action, CFG_COMPANY, out message))
            {
                configurationMessages.Add(message);
            }

            if (!configurationHelper.ValidateOptionalNonEmptyStringParameterValue(action, CFG_TITLE, out message))
            {
                configurationMessages.Add(message);
            }

            if (!configurationHelper.ValidateOptionalNonEmptyStringParameterValue(action, CFG_VERSION, out message))
            {
                configurationMessages.Add(message);
            }

            if (!configurationHelper.ValidateOptionalBoolParameterValue(action, CFG_RELEASED, out message))
            {
                configurationMessages.Add(message);
            }

            // The two category entries are checked only once at least one of them exists, and then
            // both are checked, matching Execute, which applies them only as a pair.
            if (config.Exists(CFG_LIBRARY_CATEGORIES) || config.Exists(CFG_LIBRARY_CATEGORY_IDS))
            {
                if (!configurationHelper.ValidateStringParameterValue(action, CFG_LIBRARY_CATEGORIES ,false, out message))
                {
                    configurationMessages.Add(message);
                }

                if (!configurationHelper.ValidateStringParameterValue(action, CFG_LIBRARY_CATEGORY_IDS, false, out message))
                {
                    configurationMessages.Add(message);
                }
            }

            // DefaultNamespace, Author and Description are not among the entries checked in this
            // method.
            if (!configurationHelper.ValidateOptionalBoolParameterValue(action, CFG_AUTOGENERATE_POUS, out message))
            {
                configurationMessages.Add(message);
            }

            return configurationMessages;
        }
    }
}
