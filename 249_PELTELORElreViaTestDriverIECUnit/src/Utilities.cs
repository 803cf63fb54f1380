/*
 * Helpers for the test agent: fixed GUIDs; parsing attribute strings into enum, integer and list
 * values; joining values into delimited text; creating POU methods from declaration and ST text;
 * and adding the test manager placeholder library to an application. The library path fetches the
 * application's library manager for modification and removes entries that have the same name but a
 * version matching neither reference. It adds the placeholder when no entry matches, then passes
 * the object back through SetObject and resolves unbound placeholders. On any exception along that
 * path, the object is passed back with false and the error goes no further.
 */
namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.Linq;
    using System.Text;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.MethodObject;
    using PELTELOR.ElreVia.ObjectManagerUtilities;
    using PELTELOR.ElreVia.POUObject;
    using PELTELOR.ElreVia.STObject;
    using PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.LanguageModel;
    using PELTELOR.ElreVia.TestManager.Execution;
    using PELTELOR.ElreVia.VarDeclObject;

    #endregion

    /// <summary>
    /// Fixed identifiers, each parsed once when the class is initialised.
    /// </summary>
    internal static class Guids
    {
        #region Members

        public static readonly Guid ArgumentsHelper = new Guid("{FA128F1C-8E99-49f7-AA5E-B6D4A81E21DF}");

        public static readonly Guid CompilerMessageCategory = new Guid("{97F48D64-A2A3-4856-B640-75C046E37EA9}");

        public static readonly Guid DownloadMessageCategory = new Guid("{142f9dd8-31bf-4221-934c-a7ee8ff50fe0}");

        public readonly static Guid DEVICES_STRUCTURED_VIEW = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");

        public static readonly Guid LibraryPlaceholderResolution = new Guid("{b303f5ce-75ff-4668-a777-7da8debb449c}");

        public static readonly Guid POUNamespace = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

        #endregion
    }

    public static class Utilities
    {
        #region Members

        /// <summary>
        /// The resolution that AddTestManagerLibrary maps the placeholder name below to.
        /// </summary>
        private const string TESTMANAGER_LIBRARY = "Test Manager IEC Unit Test, 5.0.0.0 (Intern)";
        private const string TESTMANAGER_PLACEHOLDER_LIBRARY = "TestManager";

        #endregion

        #region Methods

        /// <summary>
        /// Uses the text after the last dot, so "Prefix.Continue" and "Continue" both parse to
        /// Continue. Blank input, or a trailing dot such as "X.", returns Continue. An unknown name
        /// makes Enum.Parse throw, and the match is case-sensitive.
        /// </summary>
        public static FailureMode ConvertStringToFailureMode(string stEnumRepr)
        {
            if (!string.IsNullOrWhiteSpace(stEnumRepr))
            {
                int iDotPos = stEnumRepr.LastIndexOf('.');
                if (iDotPos >= 0)
                {
                    var stEnumVal = stEnumRepr.Substring(iDotPos + 1);
                    if (stEnumVal.Length > 0)
                    {
                        var enumValue = Enum.Parse(typeof(FailureMode), stEnumVal);
                        return (FailureMode)enumValue;
                    }
                }
                else
                {
                    var enumValue = Enum.Parse(typeof(FailureMode), stEnumRepr);
                    return (FailureMode)enumValue;
                }
            }

            return FailureMode.Continue;
        }

        /// <summary>
        /// A blank value returns the default, which is 0 unless given. Any parse failure, such as
        /// "12a" or a number outside the Int64 range, becomes a TestFailedException that carries
        /// the value, the key and the original message.
        /// </summary>
        public static long GetOptionalLongAttribute(IVariable variable, String stKey, Int64 lDefaultValue = 0)
        {
            var stLongValue = variable.GetAttributeValue(stKey);
            if (string.IsNullOrWhiteSpace(stLongValue))
            {
                return lDefaultValue;
            }

            Int64 lLongValue;
            try
            {
                lLongValue = Int64.Parse(stLongValue);
            }
            catch (Exception ex)
            {
                throw new TestFailedException(Strings.Error_TheValue0OfTheAttribute1FailedToConvertToA64BitInteger, stLongValue, stKey, ex.Message);
            }

            return lLongValue;
        }

        /// <summary>
        /// Empty pieces are removed before trimming, so "a, ,b" split on "," gives "a", "", "b". A
        /// piece made only of whitespace becomes an empty string and stays in the array. Blank
        /// input returns an empty array.
        /// </summary>
        public static string[] SplitOptionalStringArray(string stValue, string[] seperators)
        {
            if (!string.IsNullOrWhiteSpace(stValue))
            {
                string[] arrayString;
                arrayString = stValue.Split(seperators, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < arrayString.Length; i++)
                {
                    arrayString[i] = arrayString[i].Trim();
                }

                return arrayString;
            }

            return Array.Empty<string>();
        }

        /// <summary>
        ///     Splits a attribute value by semicolon or new line symbols getting the index of each item within the collection. 
        ///     For example for the string "First;Second;Third" or "First\r\nSecond\r\nThird" the following collection will have
        ///     the following items:
        ///     A[0] : "First"
        ///     A[1] : "Second"
        ///     A[2] : "Third"
        /// </summary>
        /// <param name="stValue"> Attribute value</param>
        /// <returns> Array of items. Empty if the attribute value is empty.</returns>
        public static string[] SplitStringBySemicolonOrNewLine(string stValue)
        {
            string[] stItems;
            if (string.IsNullOrWhiteSpace(stValue))
            {
                return Array.Empty<string>();
            }

            // Line breaks take priority: "\r" and "\n" each split, and empty entries are removed,
            // so "A\r\nB" gives two items and any semicolons inside those items are kept.
            stItems = stValue.Split(new string[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            // Only when the text has one line or fewer is it split on ';'. That split keeps empty
            // items and does not trim, so "A;;B" gives "A", "", "B".
            return stItems.Length <= 1 ? stValue.Split(';') : stItems;
        }

        public static IPOUMethodObject CreatePOUMethod(string stVarDecl, string stImpl)
        {
            IPOUMethodObject pouMethodObject = APEnvironment.CreatePOUMethodObject();

            // The direct cast throws if the interface is of another type; the assert catches only
            // a null interface.
            ITextVarDeclObject textualInterface = (ITextVarDeclObject)pouMethodObject.Interface;
            Trace.Assert(textualInterface != null, "POUMethodObject has no TextVarDeclObject");
            textualInterface.TextDocument.Text = stVarDecl;

            // The ST implementation replaces whatever implementation the new method object had.
            ISTImplementationObject imp = APEnvironment.CreateSTImplementationObject();
            pouMethodObject.Implementation = imp;
            imp.TextDocument.Text = stImpl;

            return pouMethodObject;
        }

        /// <summary>
        /// Uses the name expression text when the signature implements ISignature2, and OrgName
        /// otherwise.
        /// </summary>
        public static string GetNameOfSignature(ISignature signature) => signature is ISignature2 sig2 ? sig2.NameExpression.ToString() :
                                                                         signature.OrgName;

        /// <summary>
        /// Each value is trimmed and followed by the delimiter, and then the last delimiter is cut
        /// off: ["a ", " b"] with "," gives "a,b". With no values the builder is empty and Remove
        /// gets a negative start and throws, so callers check for an empty array first.
        /// </summary>
        public static string BuildCsv(string[] values, string delimiter)
        {
            var builder = new StringBuilder();
            foreach (string eachValue in values)
            {
                builder.Append(eachValue.Trim());
                builder.Append(delimiter);
            }
            builder.Remove(builder.Length - delimiter.Length, delimiter.Length);

            return builder.ToString();
        }

        public static Guid GetApplicationGuidOfObject(int nProjectHandle, Guid testPouObjectGuid)
        {
            var owningApplication = APEnvironment.ObjectManagerUtilities.FindOwningObject(nProjectHandle,
                                                                                           testPouObjectGuid,
                                                                                           typeof(IApplicationObject));
            // Returns Guid.Empty when no owning application object is found.
            return owningApplication?.ObjectGuid ?? Guid.Empty;
        }

        public static void AddTestManagerLibrary(int nProjectHandle, Guid applicationGuid) => AddPlaceholderLibrary(nProjectHandle,
                                                                                                                    applicationGuid,
                                                                                                                    TESTMANAGER_PLACEHOLDER_LIBRARY,
                                                                                                                    TESTMANAGER_LIBRARY);

        /// <summary>
        /// Any exception is caught here: the object is passed back with false and the method
        /// returns normally, so the caller gets no sign that the library was not added.
        /// </summary>
        public static void AddPlaceholderLibrary(int nProjectHandle, Guid applicationGuid, string sPlaceholder, string stResolution)
        {
            IMetaObject metaAppObject = null;
            try
            {
                metaAppObject = GetLibManObject(nProjectHandle, applicationGuid);
                // No library manager under the application means nothing is fetched, so there is
                // nothing to hand back.
                if (metaAppObject == null)
                {
                    return;
                }

                // An object that is not an ILibManObject5 is handed back with false, and nothing
                // is added.
                var libMan = metaAppObject?.Object as ILibManObject5;
                if (libMan == null)
                {
                    APEnvironment.ObjectMgr.SetObject(metaAppObject, false);
                    return;
                }

                var addedLibRef = CheckLibraryIsAlreadyAdded(libMan, sPlaceholder, stResolution);

                // Null means no usable entry exists, so the placeholder is created, added and
                // redirected to the resolution before the object is committed.
                if (addedLibRef is null)
                {
                    var libManItem = libMan.CreatePlaceholderLibManItem(sPlaceholder, stResolution);
                    libMan.Add(libManItem);
                    libMan.PlaceholderRedirection.SetRedirectedPlaceholderResolution(sPlaceholder, stResolution);
                    // The object is committed with its redirection before the resolution runs, so
                    // that step works on the saved library manager.
                    APEnvironment.ObjectMgr.SetObject(metaAppObject, true);
                    APEnvironment.LibraryLoader.ResolveUnboundPlaceholdersRecursively(nProjectHandle, metaAppObject.ObjectGuid, libManItem, null);
                }
                else
                {
                    // An entry that already exists is not changed here; it is only re-resolved
                    // after the object is handed back. Entries removed during the check are passed
                    // back with false too.
                    APEnvironment.ObjectMgr.SetObject(metaAppObject, false);
                    APEnvironment.LibraryLoader.ResolveUnboundPlaceholdersRecursively(nProjectHandle, metaAppObject.ObjectGuid, addedLibRef, null);
                }
            }
            catch
            {
                if (metaAppObject != null)
                {
                    APEnvironment.ObjectMgr.SetObject(metaAppObject, false);
                }
            }
        }

        /// <summary>
        /// Looks at entries whose parsed name equals the name of the resolution or of the
        /// placeholder. During the scan, an entry whose version matches neither reference is
        /// removed from the library manager. An entry counts as already added only when both its
        /// version and its company equal the placeholder's; an entry that matches just the
        /// resolution's version is kept but skipped. Null tells the caller to add the placeholder.
        /// </summary>
        private static ILibManItem CheckLibraryIsAlreadyAdded(ILibManObject libMan, string sPlaceholder, string stResolution)
        {
            var libraryRef = LibraryReference.CreateFromString(stResolution);
            var placeholderRef = LibraryReference.CreateFromString(sPlaceholder);

            var libsWithSameName =
                libMan.GetAllLibraries()
                      .Where(l => new[] { libraryRef.Name, placeholderRef.Name }.Contains(LibraryReference.CreateFromString(l.Name).Name));

            foreach (var libEntry in libsWithSameName)
            {
                var libraryReference = LibraryReference.CreateFromString(libEntry.Name);

                if (libraryReference.Version != libraryRef.Version &&
                    libraryReference.Version != placeholderRef.Version)
                {
                    libMan.Remove(libEntry);
                    continue;
                }

                if (libraryReference.Version != placeholderRef.Version ||
                    libraryReference.Company != placeholderRef.Company)
                {
                    continue;
                }

                return libEntry;
            }

            return null;
        }

        /// <summary>
        /// Among the library manager stubs found for the application, takes the first one whose
        /// direct parent is the application and fetches it for modification. Returns null when no
        /// such stub exists.
        /// </summary>
        private static IMetaObject GetLibManObject(int nProjectHandle, Guid applicationGuid)
        {
            var libManObjectStubs = APEnvironment.ObjectManagerUtilities.GetAllMetaObjectStubs(nProjectHandle,
                                                                                                typeof(ILibManObject),
                                                                                                applicationGuid);
            if (!libManObjectStubs.Any())
            {
                return null;
            }
            var libManObjectStub = libManObjectStubs.FirstOrDefault(l => l.ParentObjectGuid == applicationGuid);
            return libManObjectStub is null ?
                                                null :
                                                APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, libManObjectStub.ObjectGuid);
        }
        #endregion
    }
}
