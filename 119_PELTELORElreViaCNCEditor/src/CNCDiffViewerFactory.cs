using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor
{
    [TypeGuid("{EC3BD09B-0BC4-4C55-A502-53BB96BA0D3F}")]
    public class CNCDiffViewerFactory: IEmbeddedDiffViewerFactory
    {
        /// <summary>
        /// Does the EmbeddedDiffViewerFactory accept given object type? Used to filter available diff viewers.
        /// </summary>
        /// <param name="objectType">The object type to check whether it is accepted or not</param>
        /// <returns>true: accepted object type; false: not accepted</returns>
        /// <since>2.3.8.0</since>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes) {
            // Unlike CNCObjectComparer, this does not check objectType for null, so a null type
            // throws.
            return typeof(ICNCObjectI).IsAssignableFrom(objectType);
        }

        /// <param name="nLeftProjectHandle">project handle of the left object's project</param>
        /// <param name="leftObjectGuid">The ID of the left object</param>
        /// <param name="nRightProjectHandle">project handle of the right object's project</param>
        /// <param name="rightObjectGuid">The ID of the right object</param>
        /// <returns>An Instance of the diffViewer which is already initialised with the acording object.
        /// - The diffViewer itself is invisible, and will become visible, when
        /// DiffViewer.OpenDiffViewer() is called.
        /// - The user has to call the Dispose()-Method of the diffViewer 
        /// when he is done.</returns>
        public IEmbeddedDiffViewer Create(
                int nLeftProjectHandle, Guid leftObjectGuid,
                int nRightProjectHandle, Guid rightObjectGuid,
                bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties,
                string stLeftLabel, string stRightLabel)
        {
            return new CNCDiffViewer(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid,
                bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
        }
    }

    [TypeGuid("{C64BE1B3-59FE-48E1-AA7A-90A1ACC0466D}")]
    class CNCObjectComparer : IObjectComparer
    {
        /// <summary>
        /// Does the comparer accept given object and embedded object types
        /// </summary>
        /// <param name="objectType">Actual (most derived) type of the object.</param>
        /// <param name="embeddedObjectTypes">Array of embedded object types 
        /// (e.g. ImplementationObject, MainDeclarationObject).</param>
        /// <returns>True if comparer accepts object, otherwise false.</returns>
        public bool AcceptsObjectType(System.Type objectType, System.Type[] embeddedObjectTypes)
        {
            return objectType != null && typeof(ICNCObjectI).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// Check equality of two objects: two objects of the same type and the same H-GUID (GUIDs of the 
        /// object and all embedded object are equal) can be still different (e.g. code part) 
        /// 
        /// The equality of two objects is checked on the left side since left object is object from project which 
        /// is actually opened in ELREVIA. Implement the right comparison whenever it's needed.
        /// 
        /// Both objects must be of same type and H-Guid
        /// </summary>
        /// <param name="leftObject">Left object to compare (from the project actually open in ELREVIA).</param>
        /// <param name="rightObject">Right object to compare (from foreign project).</param>
        /// <param name="bIgnoreWhitespace">True when white space should be ignored during code comparison,
        /// false otherwise.</param>
        /// <param name="bIgnoreComments">True when comments should be ignored during code comparison,
        /// false otherwise.</param>
        /// <param name="bIgnoreProperties">True when properties should be ignored during code comparison,
        /// false otherwise. Not used when comparing implementation objects.</param>
        /// <returns>True if two objects are equal, otherwise false.</returns>
        public bool CheckEquality(IObject leftObject, IObject rightObject,
                    bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            // Two missing objects count as equal; exactly one missing counts as different.
            if (null == leftObject && null == rightObject) {
                return true;
            }
            if (null == leftObject || null == rightObject) {
                return false;
            }
            // Both objects are cast to ICNCObjectI, so a non-CNC object throws here instead of
            // returning false.
            string stGCodeL = GetGCode((ICNCObjectI)leftObject);
            string stGCodeR = GetGCode((ICNCObjectI)rightObject);
            return GCodeEquals(stGCodeL, stGCodeR, bIgnoreWhitespace, bIgnoreComments);
        }

        /// <summary>
        /// Text programs give their document text directly. Any other source is treated as a table
        /// and converted, and throws if it is not one.
        /// </summary>
        static string GetGCode(ICNCObjectI cnc)
        {
            if (cnc.SourceObject is ICNCDin66025Object) {
                return ((ICNCDin66025Object)cnc.SourceObject).TextDocument.Text;
            }
            return GetTableGCode((ICNCTableObject)cnc.SourceObject);
        }

        /// <summary>
        /// retrieving gcode from a cnc-table-object is slightly ineffective (since we convert twice: table => queue => gcode),
        /// but this is no problem, since there is no large performance loss
        /// </summary>
        /// <param name="cncTable"></param>
        /// <returns></returns>
        static public string GetTableGCode(ICNCTableObject cncTable)
        {
            string stGCode;
            // The first argument is always false here; the returned text is what both the comparer
            // and TableWrapperTextDocument use as the table's G-code.
            cncTable.ConvertToGCode(false, out stGCode);
            return stGCode;
        }

        /// <summary>
        /// Two programs are equal when their filtered token streams match one by one in type and
        /// text and both end together; layout differences count only when the matching filter flag
        /// is off.
        /// </summary>
        static bool GCodeEquals(string stGCodeL, string stGCodeR,
                    bool bIgnoreWhitespace, bool bIgnoreComments)
        {
            IEnumerator<GToken> itL = GTokenFilter(new GScanner(0, 0, stGCodeL), bIgnoreWhitespace, bIgnoreComments);
            IEnumerator<GToken> itR = GTokenFilter(new GScanner(0, 0, stGCodeR), bIgnoreWhitespace, bIgnoreComments);
            bool bMoreL = itL.MoveNext();
            bool bMoreR = itR.MoveNext();
            bool bEqual = true;
            // The loop stops at the first mismatch, so the result is decided without scanning the
            // rest of either program.
            while (bMoreL && bMoreR && bEqual) {
                GToken tL = itL.Current;
                GToken tR = itR.Current;
                // Token text is cut from the string that was scanned, so each token must be paired
                // with its own source; swapping stGCodeL and stGCodeR would read the wrong
                // offsets.
                bEqual = tL.m_iType == tR.m_iType && TokenText(tL, stGCodeL) == TokenText(tR, stGCodeR);
                bMoreL = itL.MoveNext();
                bMoreR = itR.MoveNext();
            }
            // A program that is a strict prefix of the other leaves one iterator with tokens
            // remaining, so bMoreL differs from bMoreR and the result is false. Two empty token
            // streams compare equal.
            return bEqual && bMoreL == bMoreR;
        }

        // filter g-code tokens that are irrelevant to semantic equality
        static IEnumerator<GToken> GTokenFilter(IEnumerable<GToken> ts,
                                        bool bIgnoreWhitespace, bool bIgnoreComments)
        {
            foreach (GToken t in ts) {
                // Tokens of type 0xfd and 18 are dropped only when whitespace is ignored. Changing
                // these codes changes which differences count.
                if (bIgnoreWhitespace && (t.m_iType == 0xfd || t.m_iType == 18)) {
                    continue;
                }
                // Tokens of type 17 are dropped only when comments are ignored.
                if (bIgnoreComments && t.m_iType == 17) {
                    continue;
                }
                yield return t;
            }
        }

        /// <summary>
        /// Throws if the token's offset and length fall outside st.
        /// </summary>
        static string TokenText(GToken t, string st) {
            return st.Substring(t.m_iStartOffset, t.m_iLength);
        }
    }

    /// <summary>
    /// Static access point to the tool's services. The dependency bag is created on first use, so
    /// nothing is injected until a member is read.
    /// </summary>
    static class APEnvironment
    {
        /// <summary>
        /// Lazy builds the bag once, on first access, in a thread-safe way; every property below
        /// goes through this single instance.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static PELTELOR.ElreVia.Core.IMessageServiceWithKeys MessageService {
            get {
                return s_bag.Value.MessageServiceProvider.Value;
            }
                }
        public static PELTELOR.ElreVia.Core.Views.IWinFormWrapper FrameForm {
            get {
                return s_bag.Value.FrameFormProxy.FrameForm;
            }
                }
        public static PELTELOR.ElreVia.TextDocument.ITextDocument CreateTextDocument() {
            return s_bag.Value.TextDocumentProvider.Create();
        }
        public static PELTELOR.ElreVia.Core.Online.IOnlineManager2 OnlineMgr {
            get {
                return s_bag.Value.OnlineMgrProvider.Value;
            }
                }
        public static PELTELOR.ElreVia.InputAssistant.IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory() {
            return s_bag.Value.VariablesInputAssistantCategoryProvider.Create();
        }
        public static PELTELOR.ElreVia.Core.Objects.IObjectManager8 ObjectMgr {
            get {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
                }
        public static PELTELOR.ElreVia.OnlineUI.IOnlineUIServices2 OnlineUIMgr {
            get {
                return s_bag.Value.OnlineUIMgrProvider.Value;
            }
                }
        public static PELTELOR.ElreVia.LibManObject.ILibraryLoader10 LibraryLoader {
            get {
                return s_bag.Value.LibraryLoaderProvider.Value;
            }
                }
        public static PELTELOR.ElreVia.Refactoring.IRefactoringService RefactoringService {
            get {
                return s_bag.Value.RefactoringServiceProvider.Value;
            }
                }
        public static PELTELOR.ElreVia.CNCFBInstance.IFBAccess CreateFBAccess() {
            return s_bag.Value.FBAccessProvider.Create();
        }
        public static PELTELOR.ElreVia.Core.Components.PlugInName FBAccessPlugInName {
            get {
                // Assumes the owning component is an OwningPlugInComponent; otherwise the cast
                // throws.
                return ((OwningPlugInComponent)s_bag.Value.FBAccessTypeInfo.TypeInformation.OwningComponent).PlugInName;
            }
                }
        public static Guid FBAccessTypeGuid {
            get {
                return s_bag.Value.FBAccessProvider.TypeGuid;
            }
                }
        public static PELTELOR.ElreVia.Core.Messages.IMessageStorage MessageStorage {
            get {
                return s_bag.Value.MessageStorageProvider.Value;
            }
                }
        public static PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities LanguageModelUtilities {
            get {
                return s_bag.Value.LanguageModelUtilitiesProvider.Value;
            }
                }
        public static PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceService2 CrossReferenceService {
            get {
                return s_bag.Value.CrossReferenceServiceProvider.Value;
            }
                }
        public static PELTELOR.ElreVia.Core.Options.IOptionStorage OptionStorage {
            get {
                return s_bag.Value.OptionStorageProvider.Value;
            }
                }
        public static PELTELOR.ElreVia.ProjectCompare.IEmbeddedDiffViewer2 CreateIECEmbeddedDiffViewer() {
            return s_bag.Value.IECEmbeddedDiffViewerProvider.Create();
        }
        public static PELTELOR.ElreVia.Core.IEngine Engine {
            get {
                return s_bag.Value.EngineProvider.Value;
            }
                }
        public static PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager17 LanguageModelMgr {
            get {
                return s_bag.Value.LanguageModelMgrProvider.Value;
            }
                }
        public static PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6 CompilerVersionMgr {
            get {
                return s_bag.Value.CompilerVersionMgrProvider.Value;
            }
                }
        public static PELTELOR.ElreVia.PropertyView.IPropertyViewNodeItemFactory CreatePropertyViewNodeItemFactory() {
            return s_bag.Value.PropertyViewNodeItemFactoryProvider.Create();
        }
        public static IEnumerable<ITableEditorSupressor> TableEditorSupressors {
            get {
                return s_bag.Value.TableEditorSupressorsProvider.Value;
            }
                }
        /// <summary>
        /// The supressor provider is optional, so this reads false when no supressor is registered.
        /// </summary>
        public static bool ExistsAnyTableEditorSupressor { get { return TableEditorSupressors.Any(); } }
    }

    /// <summary>
    /// Holds the injected service providers. Dependencies are filled in during construction, so the
    /// properties are set once the constructor returns.
    /// </summary>
    class DependencyBag : PELTELOR.ElreVia.Core.ComponentModel.IDependencyInjectable
    {
        public DependencyBag() {
            // Injection runs against this instance's own runtime type, so every attribute-marked
            // property on this class gets filled.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// Nothing to do after injection; all work is done by the attribute-driven setters.
        /// </summary>
        public void InjectionComplete() {}


        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{f3878285-8e4f-490b-bb1b-9acbb7eb04db}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.TextDocument.ITextDocument> TextDocumentProvider {get; private set;}

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Online.IOnlineManager2> OnlineMgrProvider {get; private set;}

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{f769cd81-01ce-4a23-b68f-9da743f87fd5}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider {get; private set;}

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectManager8> ObjectMgrProvider {get; private set;}

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.OnlineUI.IOnlineUIServices2> OnlineUIMgrProvider {get; private set;}

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.LibManObject.ILibraryLoader10> LibraryLoaderProvider {get; private set;}

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Refactoring.IRefactoringService> RefactoringServiceProvider {get; private set;}

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{e463e1fa-94f1-4bf4-aab6-700ddf6f090a}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.CNCFBInstance.IFBAccess> FBAccessProvider {get; private set;}

        /// <summary>
        /// Uses the same GUID as FBAccessProvider, so the type information describes the same
        /// component that CreateFBAccess builds.
        /// </summary>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificTypeInformation("{e463e1fa-94f1-4bf4-aab6-700ddf6f090a}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISpecificTypeInformation FBAccessTypeInfo {get; private set;}

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Messages.IMessageStorage> MessageStorageProvider {get; private set;}

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities> LanguageModelUtilitiesProvider {get; private set;}

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{46b78f02-d871-41df-a993-382aff8fc20c}", Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceService2> CrossReferenceServiceProvider {get; private set;}

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Options.IOptionStorage> OptionStorageProvider {get; private set;}

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{cfe9061f-18db-4df0-ae74-b876e42e3108}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.ProjectCompare.IEmbeddedDiffViewer2> IECEmbeddedDiffViewerProvider {get; private set;}

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine> EngineProvider {get; private set;}

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager17> LanguageModelMgrProvider {get; private set;}

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6> CompilerVersionMgrProvider {get; private set;}

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{2464f36c-faa7-4680-ab6d-44da67ca9035}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.PropertyView.IPropertyViewNodeItemFactory> PropertyViewNodeItemFactoryProvider {get; private set;}

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IMessageServiceWithKeys> MessageServiceProvider {get; private set;}

        [PELTELOR.ElreVia.Core.ComponentModel.InjectFrameForm]
        public PELTELOR.ElreVia.Core.ComponentModel.IWinFormWrapperProxy FrameFormProxy {get; private set;}

        /// <summary>
        /// Optional, so startup does not fail when no supressor is present, and the sequence may be
        /// empty.
        /// </summary>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectMultipleInstances(Shared = true, Optional = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedMultipleInstancesProvider<PELTELOR.ElreVia.CNCEditor.ITableEditorSupressor> TableEditorSupressorsProvider {get; private set;}

    }
}
