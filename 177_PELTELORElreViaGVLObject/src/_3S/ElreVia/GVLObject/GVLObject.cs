/*
 * Represents a global variable list in the object manager. It wraps an embedded variable
 * declaration object, optional network-variable properties, and two flags that add attributes to
 * its language model. GetLanguageModel builds an XML language model from the declaration snippets,
 * the parent application or PLC-logic id, snippets from child objects, and any linked-file
 * warning. Find/replace and refactoring go to the embedded declaration object, while the net-var
 * event variable is handled separately through a reserved position. A static ObjectModified
 * handler marks linked files as stale, and UpdateFileLink then exports or imports the declaration
 * text through an XML file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Xml;
using System.IO;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.GVLObject
{
    /// <summary>
    /// The static TypeGuid property reads this attribute back by reflection, so this attribute must
    /// stay on the class.
    /// </summary>
    [TypeGuid("{FFBFA93A-B94D-45fc-A329-229860183B1D}")]
    [StorageVersion("3.3.0.0")]
    public class GVLObject :
        GenericObject2,
        IGVLObject4,
        IGVLObject3,
        IGVLObject2,
        IGVLObject,
        IObject,
        IGenericObject,
        IArchivable,
        ICloneable,
        IComparable,
        ILanguageModelProvider,
        IFindReplace2,
        IFindReplace,
        ILanguageModelProviderWithDependencies,
        IGenericInterfaceExtensionProvider,
        IGenerateableObject,
        ISupportRefactoring
    {
        #region Constants

        /// <summary>
        /// Element names for the linked XML file. Export writes, and Import looks for, a root "GVL"
        /// element whose "Declarations" child holds the declaration text.
        /// </summary>
        const string XML_GVL = "GVL";
        const string XML_NAME = "Name";
        const string XML_DECLARATIONS = "Declarations";

        /// <summary>
        /// Position value reserved for the network-variable event variable. GetPositionText maps it
        /// to a fixed text instead of asking the declaration object, and
        /// RefactorNetworkEventVariable only rewrites cross references whose Position equals it.
        /// </summary>
        internal static long RESERVED_POSITION_FOR_NETVAR_EVENT = 281474976710655L;

        #endregion
        #region Class Members

        /// <summary>
        /// The embedded declaration object. It is assigned through the Interface setter so that its
        /// OwnerObject always points back at this object.
        /// </summary>
        private IVarDeclObject _interface;
        /// <summary>
        /// Stored as the concrete type so that Export can call its Export method; the public
        /// property exposes it only as the interface.
        /// </summary>
        private NetVarProperties _netVarProperties;
        private IMetaObject _metaObject;
        /// <summary>
        /// Per-object id generator, handed out through UniqueIdGenerator.
        /// </summary>
        private LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();
        /// <summary>
        /// May be null when the environment provides no implementation; the event methods below
        /// then throw NotImplementedException.
        /// </summary>
        private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;
        private string _stLinkedFileMessage = string.Empty;

        /// <summary>
        /// Returned by both Namespace and NamespaceGuid.
        /// </summary>
        private static readonly Guid GUID_POUNAMESPACE
            = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

        /// <summary>
        /// Key under which OnObjectModified looks up the file link property on the meta object.
        /// </summary>
        private static readonly Guid GUID_FILELINK
            = new Guid("{0E9188E9-4F07-4676-AFB5-399BCDDBC44B}");

        #endregion
        #region Constructors and Initialization
        /// <summary>
        /// Creates a fresh declaration object through the Interface setter, so its owner is set
        /// from the start.
        /// </summary>
        public GVLObject()
        {
            this.Interface = APEnvironment.CreateVarDeclObject();
            this._baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
        }

        /// <summary>
        /// Runs once per type, not once per instance. The handler therefore sees every modified
        /// object in the object manager and has to filter for GVL objects itself.
        /// </summary>
        static GVLObject()
        {
            APEnvironment.ObjectMgr.ObjectModified 
                += OnObjectModified;
        }

        #endregion
        #region IGVLObject Members

        /// <summary>
        /// The setter needs a non-null value, because it sets OwnerObject on the value it stores.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Reference)]
        [StorageVersion("3.3.0.0")]
        [DefaultSerialization("Interface")]
        public IVarDeclObject Interface
        {
            get { return this._interface; }
            set { 
                this._interface = value;
                this._interface.OwnerObject = this;
            }
        }

        /// <summary>
        /// The setter keeps the value only if it is a NetVarProperties instance; any other
        /// implementation is stored as null, and the getter then returns null.
        /// </summary>
        [StorageVersion("3.3.0.0")]
        [DefaultSerialization("NetVarProperties")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        public INetVarProperties NetVarProperties
        {
            get
            {
                return _netVarProperties;
            }
            set
            {
                _netVarProperties = value as NetVarProperties;
            }
        }

        /// <summary>
        /// Creates properties with two fresh task slot GUIDs but does not attach them. The caller
        /// must assign the result to NetVarProperties.
        /// </summary>
        public INetVarProperties CreateNetVarProperties()
        {
            return new NetVarProperties
            {
                guidTaskStartSlot = Guid.NewGuid(),
                guidTaskEndSlot = Guid.NewGuid()
            };
        }
            
        //IGVLObject Members
        public IVarDeclObject VarDeclObject
        {
            get { return this.Interface; }
        }
        #endregion

        #region IGenericObject members

        public bool CanRename
        {
            get { return true; }
        }

        public Guid Namespace
        {
            get { return NamespaceGuid; }
        }

        public static Guid NamespaceGuid
        {
            get { return GUID_POUNAMESPACE; }
        }

        /// <summary>
        /// Index [0] relies on the TypeGuid attribute on this class; without it the lookup throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static Guid TypeGuid
        {
            get
            {
                TypeGuidAttribute attr = (TypeGuidAttribute)
                    (typeof(GVLObject).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]);
                return attr.Guid;
            }
        }

        /// <summary>
        /// Splits the combined position into a position part and a type part. If the position part
        /// equals the reserved event value, the fixed "transmit on event" text is returned whatever
        /// the type is. Otherwise the original combined value, not the split one, is passed to the
        /// declaration object.
        /// </summary>
        public string GetPositionText(long nPosition)
        {
            long nPos;
            short nType;
            PositionHelper.SplitPosition(nPosition, out nPos, out nType);
            if (nPos == RESERVED_POSITION_FOR_NETVAR_EVENT)
                return Strings.TransmitOnEvent;
            if (this._interface == null)
                return null;
            return this._interface.GetPositionText(nPosition);
        }

        /// <summary>
        /// Pure delegation; with no declaration object the result is null and the ref arguments
        /// stay unchanged.
        /// </summary>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            if (this._interface == null)
                return null;
            return this._interface.GetContentString(
                ref nPosition, ref nLength, bWord);
        }

        public IMetaObject MetaObject
        {
            get { return this._metaObject; }
            set { this._metaObject = value; }
        }

        /// <summary>
        /// Identifier rules come from Common.CheckIdentifier; this object adds no checks of its
        /// own.
        /// </summary>
        public bool CheckName(string stName)
        {
            return Common.CheckIdentifier(stName);
        }

        /// <summary>
        /// Renaming triggers no work in this object.
        /// </summary>
        public void HandleRenamed()
        {
        }
        #endregion

        #region IGVLObject3 implementation

        /// <summary>
        /// Serialized from storage version 3.4.0.0. When true, GetLanguageModel puts {attribute
        /// 'parameterlist'} in front of the declarations.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Reference)]
        [StorageVersion("3.4.0.0")]
        [DefaultSerialization("ParameterList")]
        private bool _bParameterList;

        public bool ParameterList
        {
            get { return this._bParameterList; }
            set { this._bParameterList = value; }
        }

        #endregion

        #region IGVLObject4 implementation

        /// <summary>
        /// Requires MetaObject to be set. The parent GUID is returned only if its stub exists, has
        /// a non-empty GUID and is an application object; a top-level object or any other parent
        /// type gives an empty array.
        /// </summary>
        public Guid[] ObjectsToUpdate
        {
            get
            {
                Guid parentObjectGuid = this._metaObject.ParentObjectGuid;
                if (parentObjectGuid != Guid.Empty)
                {
                    IMetaObjectStub parent = APEnvironment.ObjectMgr.GetMetaObjectStub(
                        this._metaObject.ProjectHandle, parentObjectGuid);
                    if (parent == null || parent.ObjectGuid == Guid.Empty || 
                        !typeof(IApplicationObject).IsAssignableFrom(parent.ObjectType))
                        return new Guid[0];
                    return new Guid[] { parentObjectGuid };
                }

                return new Guid[0];
            }
        }

        #endregion

        #region AddAttributeSubsequent implementation
        /// <summary>
        /// Serialized from storage version 3.4.4.0. Older data without this field reads as false.
        /// When true, GetLanguageModel adds {attribute 'subsequent'}.
        /// </summary>
        [StorageVersion("3.4.4.0")]
        [DefaultSerialization("AddAttributeSubsequent")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private bool _bAddAttributeSubsequent;

        public bool AddAttributeSubsequent
        {
            get { return this._bAddAttributeSubsequent; }
            set { this._bAddAttributeSubsequent = value; }
        }
        #endregion
        #region ILanguageModelProvider Members

        /// <summary>
        /// Throws if the object has no meta object. The result has the form &lt;language-model
        /// [application-id|plclogic-id] [library-id]&gt;&lt;global-interface id
        /// name&gt;[&lt;interface&gt;][&lt;body&gt;]&lt;/global-interface&gt;&lt;/language-model&gt;.
        /// </summary>
        public string GetLanguageModel()
        {
            if (this._metaObject == null)
                throw new InvalidOperationException("This object does not belong to a meta object.");

            Guid guidApplication = Guid.Empty;
            Guid guidPlcLogic = Guid.Empty;
            // The parent is either an application or a PLC logic object, so at most one of the two
            // id attributes is written. A parent of any other type writes neither.
            if (this._metaObject.ParentObjectGuid != Guid.Empty)
            {
                IMetaObject userObj = APEnvironment.ObjectMgr.GetObjectToRead(
                    this._metaObject.ProjectHandle, this._metaObject.ParentObjectGuid);
                System.Diagnostics.Debug.Assert(userObj != null);
                if (userObj.Object is IApplicationObject)
                    guidApplication = userObj.ObjectGuid;
                else if (userObj.Object is IPlcLogicObject)
                    guidPlcLogic = userObj.ObjectGuid;
            }

            StringWriter sw = new StringWriter();
            XmlTextWriter xtw = new XmlTextWriter(sw);
            xtw.WriteStartElement("language-model");
            if (guidApplication != Guid.Empty)
                xtw.WriteAttributeString("application-id", guidApplication.ToString());
            if (guidPlcLogic != Guid.Empty)
                xtw.WriteAttributeString("plclogic-id", guidPlcLogic.ToString());
            IProject theProject = APEnvironment.Engine.Projects.GetProjectByHandle(this._metaObject.ProjectHandle);
            System.Diagnostics.Debug.Assert(theProject != null);
            // The library-id attribute is written only for library projects.
            if (theProject.Library)
                xtw.WriteAttributeString("library-id", theProject.Id);
            xtw.WriteStartElement("global-interface");
            xtw.WriteAttributeString("id", XmlConvert.ToString(this._metaObject.ObjectGuid));
            xtw.WriteAttributeString("name", this._metaObject.Name);

            // The embedded declaration object must implement ILanguageModelSnippetProvider, or
            // these casts throw InvalidCastException.
            string stDeclarations = ((ILanguageModelSnippetProvider)this.Interface).GetDeclarationSnippet();
            string stBody = ((ILanguageModelSnippetProvider)this.Interface).GetImplementationSnippet();

            StringBuilder sbDeclarations = new StringBuilder();


            // The attributes come before the declarations, in a fixed order. With both flags set,
            // the interface text begins "{attribute 'parameterlist'}", a newline, "{attribute
            // 'subsequent'}", a newline, and then the declaration snippet.
            if ((this as IGVLObject3).ParameterList)
            {
                sbDeclarations.AppendLine("{attribute 'parameterlist'}");
            }

            if (this.AddAttributeSubsequent)
            {
                sbDeclarations.AppendLine("{attribute 'subsequent'}");
            }

            sbDeclarations.Append(stDeclarations);

            // Child objects that provide implicit declarations are appended after this object's
            // own declarations, in SubObjectGuids order. Each snippet is followed by CRLF, and
            // null snippets are skipped.
            foreach (Guid guidChild in this._metaObject.SubObjectGuids)
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(
                    this._metaObject.ProjectHandle, guidChild);
                System.Diagnostics.Debug.Assert(mo != null);
                if (mo.Object is IImplicitDeclarationSnippetProvider)
                {
                    IImplicitDeclarationSnippetProvider snippetProvider = mo.Object as IImplicitDeclarationSnippetProvider;
                    string declSnippet = snippetProvider.GetImplicitDeclarationSnippet();
                    if (declSnippet != null)
                        sbDeclarations.AppendFormat("{0}\r\n", declSnippet);
                }
            }

            // Inserted at index 0, so the linked-file warning comes before the attribute lines as
            // well as the declarations.
            if (this._stLinkedFileMessage != string.Empty)
                sbDeclarations.Insert(0, "\r\n{warning '" + this._stLinkedFileMessage + "'}\r\n");
            // The interface element is left out when there is no text at all, and the body element
            // is left out when the body snippet is null.
            if (sbDeclarations.Length > 0)
                xtw.WriteElementString("interface", sbDeclarations.ToString());

            if (stBody != null)
                xtw.WriteElementString("body", stBody);

            // The two end elements close global-interface and then language-model.
            xtw.WriteEndElement();
            xtw.WriteEndElement();
            xtw.Close();
            return sw.ToString();
        }

        /// <summary>
        /// Shorthand for the shared refactoring helper used by Supports and Perform.
        /// </summary>
        internal static IRefactoringHelper RefactoringHelper
        {
            get { return APEnvironment.RefactoringService.Helper; }
        }

        #endregion
        #region IObject implentation
        /// <summary>
        /// Parent and child rules are shared through Common, not defined here.
        /// </summary>
        public bool AcceptsChildObject(Type childObjectType)
        {
            return Common.AcceptsChildObject(childObjectType);
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return Common.AcceptsParentObject(parentObject);
        }

        public int  CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return Common.CheckRelationships(parentObject, childObjects);
        }
        #endregion

        #region IGenericObject Implementation

        /// <summary>
        /// Builds a new one-element array on each call, holding only the declaration object.
        /// </summary>
        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return new IEmbeddedObject[] { this._interface}; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return this._idGen; }
        }

        #endregion

        #region IFindReplace Implementation

        /// <summary>
        /// Returns null when the declaration object does not implement IFindReplace.
        /// </summary>
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            IFindReplace findReplace = this._interface as IFindReplace;
            if (findReplace == null)
                return null;
            return findReplace.GetSearchableTextBlocks();
        }

        /// <summary>
        /// Takes one of two routes. If the declaration object implements IFindReplace2 it is called
        /// directly. Otherwise, if it offers "GetSearchableTextBlocks" as a generic function, the
        /// call goes through XML: an &lt;Input&gt; with nPosition and nLength, and a reply in the
        /// format that CallFunction below produces. If neither route applies, the result is null.
        /// </summary>
        public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
        {
            SearchableTextBlock[] stbBlocks = null;
            if (this._interface != null && this._interface is IFindReplace2)
            {
                stbBlocks = ((IFindReplace2)this._interface).GetSearchableTextBlocks(nPosition, nLength);
            }
            else if (this._interface != null && 
                this._interface is IGenericInterfaceExtensionProvider && 
                ((IGenericInterfaceExtensionProvider)this._interface).IsFunctionAvailable("GetSearchableTextBlocks"))
            {
                XmlDocument docArguments = new XmlDocument();
                docArguments.AppendChild(docArguments.CreateElement("Input"));
                docArguments.DocumentElement.AppendChild(docArguments.CreateElement("nPosition"));
                docArguments.DocumentElement["nPosition"].InnerText = nPosition.ToString();
                docArguments.DocumentElement.AppendChild(docArguments.CreateElement("nLength"));
                docArguments.DocumentElement["nLength"].InnerText = nLength.ToString();
                XmlDocument docResult = ((IGenericInterfaceExtensionProvider)this._interface).CallFunction("GetSearchableTextBlocks", docArguments);
                List<SearchableTextBlock> listBlocks = new List<SearchableTextBlock>();
                foreach (XmlNode nodeBlock in docResult.DocumentElement.ChildNodes)
                {
                    if (((nodeBlock is XmlElement)) && (nodeBlock.Name == "SearchableTextBlock"))
                    {
                        SearchableTextBlock stb = new SearchableTextBlock();
                        // A block without a Text element gets a null Text.
                        stb.Text = ((XmlElement)nodeBlock)["Text"] != null ? ((XmlElement)nodeBlock)["Text"].InnerText : null;
                        if (((XmlElement)nodeBlock)["PositionIds"] != null)
                        {
                            List<long> listPos = new List<long>();
                            foreach (XmlNode nodePos in ((XmlElement)nodeBlock)["PositionIds"].ChildNodes)
                            {
                                if (((nodePos is XmlElement)) && (nodePos.Name == "PositionId"))
                                {
                                    long nPos;
                                    // Entries that do not parse are dropped, so the array can be
                                    // shorter than the XML list. A missing PositionIds container
                                    // gives null rather than an empty array, matching
                                    // CallFunction, which leaves the container out for a null
                                    // array.
                                    if (long.TryParse(((XmlElement)nodePos).InnerText, out nPos))
                                    {
                                        listPos.Add(nPos);
                                    }
                                }
                            }
                            stb.PositionIds = listPos.ToArray();
                        }
                        else stb.PositionIds = null;
                        if (((XmlElement)nodeBlock)["PositionOffsets"] != null)
                        {
                            List<int> listPos = new List<int>();
                            foreach (XmlNode nodePos in ((XmlElement)nodeBlock)["PositionOffsets"].ChildNodes)
                            {
                                if (((nodePos is XmlElement)) && (nodePos.Name == "PositionOffset"))
                                {
                                    int nPos;
                                    if (int.TryParse(((XmlElement)nodePos).InnerText, out nPos))
                                    {
                                        listPos.Add(nPos);
                                    }
                                }
                            }
                            stb.PositionOffsets = listPos.ToArray();
                        }
                        else stb.PositionOffsets = null;
                        listBlocks.Add(stb);
                    }
                }
                stbBlocks = listBlocks.ToArray();
            }
            return stbBlocks;
        }

        /// <summary>
        /// Does nothing when the declaration object does not implement IFindReplace.
        /// </summary>
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            IFindReplace findReplace = this._interface as IFindReplace;
            if (findReplace == null)
                return;
            findReplace.Replace(nPosition, nLength, stReplacement);
        }

        #endregion

        #region IGenericInterfaceExtensionProvider Implementation

        /// <summary>
        /// The event methods only forward to the provider created in the constructor, and throw
        /// NotImplementedException when there is none.
        /// </summary>
        public void RaiseEvent(string stEvent, XmlDocument eventData)
        {
            if (this._baseGenericInterfaceExtensionProvider != null)
            {
                this._baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
            }
            else
            {
                throw new System.NotImplementedException();
            }
        }

        public void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            if (this._baseGenericInterfaceExtensionProvider != null)
            {
                this._baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
            }
            else
            {
                throw new System.NotImplementedException();
            }
        }

        public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            if (this._baseGenericInterfaceExtensionProvider != null)
            {
                this._baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
            }
            else
            {
                throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Only "GetSearchableTextBlocks" is offered, and the match is case-sensitive. A null name
        /// throws.
        /// </summary>
        public bool IsFunctionAvailable(string stFunction)
        {
            if (stFunction == null)
                throw new ArgumentNullException("stFunction");
            switch (stFunction)
            {
                case "GetSearchableTextBlocks":
                    return true;
            }
            return false;
        }

        /// <summary>
        /// An unknown function name returns an empty &lt;Output&gt; document. For
        /// "GetSearchableTextBlocks", functionData must contain nPosition and nLength elements with
        /// parseable numbers; otherwise the element access or Parse throws.
        /// </summary>
        public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
        {
            if (stFunction == null)
                throw new ArgumentNullException("stFunction");
            if (functionData == null)
                throw new ArgumentNullException("functionData");
            XmlDocument resultData = new XmlDocument();
            resultData.AppendChild(resultData.CreateElement("Output"));

            switch (stFunction)
            {
                case "GetSearchableTextBlocks":
                    {
                        long nPosition = long.Parse(functionData.DocumentElement["nPosition"].InnerText);
                        int nLength = int.Parse(functionData.DocumentElement["nLength"].InnerText);
                        // Calls this object's two-argument overload, which may in turn call the
                        // declaration object's own CallFunction.
                        SearchableTextBlock[] searchableBlocks = GetSearchableTextBlocks(nPosition, nLength);
                        if (searchableBlocks != null)
                        {
                            foreach (SearchableTextBlock searchableBlock in searchableBlocks)
                            {
                                // A null Text or array is left out of the XML, so the reader above
                                // restores it as null. For example, Text "x" with PositionIds
                                // [5,7] and null offsets gives
                                // <SearchableTextBlock><Text>x</Text><PositionIds><PositionId>5</PositionId><PositionId>7</PositionId></PositionIds></SearchableTextBlock>.
                                XmlElement eltBlock = resultData.CreateElement("SearchableTextBlock");
                                resultData.DocumentElement.AppendChild(eltBlock);

                                if (searchableBlock.Text != null)
                                {
                                    XmlElement eltText = resultData.CreateElement("Text");
                                    eltBlock.AppendChild(eltText);
                                    eltText.InnerText = searchableBlock.Text;
                                }
                                if (searchableBlock.PositionIds != null)
                                {
                                    XmlElement eltPositionIds = resultData.CreateElement("PositionIds");
                                    eltBlock.AppendChild(eltPositionIds);
                                    foreach (long nID in searchableBlock.PositionIds)
                                    {
                                        XmlElement eltPositionId = resultData.CreateElement("PositionId");
                                        eltPositionIds.AppendChild(eltPositionId);
                                        eltPositionId.InnerText = nID.ToString();
                                    }
                                }
                                if (searchableBlock.PositionOffsets != null)
                                {
                                    XmlElement eltPositionOffsets = resultData.CreateElement("PositionOffsets");
                                    eltBlock.AppendChild(eltPositionOffsets);
                                    foreach (int nOffset in searchableBlock.PositionOffsets)
                                    {
                                        XmlElement eltPositionOffset = resultData.CreateElement("PositionOffset");
                                        eltPositionOffsets.AppendChild(eltPositionOffset);
                                        eltPositionOffset.InnerText = nOffset.ToString();
                                    }
                                }
                            }
                        }
                    }
                    break;
            }
            return resultData;
        }

        #endregion
        #region Object Manager Notification

        /// <summary>
        /// The stub lookup must succeed, because its ObjectType is read without a null check.
        /// Modifications whose Editor is an IFileLink return early. Import, Export and this handler
        /// each pass a file link as the last argument to SetObject.
        /// </summary>
        static void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            IMetaObjectStub metaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(
                e.ProjectHandle, e.ObjectGuid);
            if (typeof(IGVLObject).IsAssignableFrom(metaObjStub.ObjectType))
            {
                if (e.Editor != null && typeof(IFileLink).IsAssignableFrom(e.Editor.GetType()))
                    return;
                IMetaObject metaObject =
                    APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
                IFileLink fileLink = metaObject.GetProperty(
                    GUID_FILELINK) as IFileLink;
                // The MinValue tick count never equals a real file write time. So the next Export
                // rewrites the file, or the next Import reloads it. The property is then stored
                // again on a modifiable copy.
                if (fileLink != null && !string.IsNullOrEmpty(fileLink.FileName))
                {
                    // the object was modified and a valid link exists -> the linked file with the content of the object must be updated
                    // lock the file within the object -> in this case no updates (writing to the linked file) are done
                    fileLink.TimeStamp = DateTime.MinValue.Ticks; // will set linked file dirty
                    metaObject = APEnvironment.ObjectMgr.GetObjectToModify(metaObject);
                    metaObject.AddProperty(fileLink as IObjectProperty);
                    APEnvironment.ObjectMgr.SetObject(metaObject, true, fileLink);
                }
            }
        }

        #endregion

        #region File Link Implementation

        /// <summary>
        /// Needs MetaObject. A write link exports and a read link imports; a failure builds a
        /// localized message containing the file name, and no link or success leaves the message
        /// empty. The language model is sent again only when the message changes, so the warning
        /// appears or disappears exactly once.
        /// </summary>
        public void UpdateFileLink()
        {
            FileLink fl = this._metaObject.GetProperty(FileLink.Guid) as FileLink;
            string stMessage = string.Empty;
            if (fl != null && !string.IsNullOrEmpty(fl.FileName))
            {
                if (fl.Linkage == LinkType.Write)
                {
                    if (!this.Export(fl))
                        stMessage = string.Format(
                            ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "FileNotExported"),
                            fl.FileName);
                }
                if (fl.Linkage == LinkType.Read)
                {
                    if (!this.Import(fl))
                        stMessage = string.Format(
                            ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "FileNotImported"),
                            fl.FileName);
                }
            }
            if (stMessage != this._stLinkedFileMessage)
            {
                this._stLinkedFileMessage = stMessage;
                APEnvironment.LanguageModelMgr.PutLanguageModel(this, true);
            }
        }

        /// <summary>
        /// Returns false for a missing file, a document without a GVL root, a root without a
        /// Declarations child, or any exception, which the catch block swallows. If the stored
        /// timestamp matches the file's write time, it returns true without reading the file.
        /// </summary>
        private bool Import(FileLink fl)
        {
            try
            {
                if (!File.Exists(fl.FileName))
                    return false;

                // evaluate timestamp of the linked file
                long nFileTS = File.GetLastWriteTime(fl.FileName).Ticks;
                if (fl.TimeStamp == nFileTS)
                {
                    // object is up to date - nothing to do
                    return true;
                }
                // read new object from file
                XmlDocument doc = new XmlDocument();
                // Without a resolver, external DTDs and entities in the linked file are not
                // fetched while it loads.
                doc.XmlResolver = null;
                doc.Load(fl.FileName);
                if (!doc.HasChildNodes)
                    return false;

                XmlNode el = null;
                // Only top-level nodes are searched, and the first GVL element wins.
                foreach (XmlNode node in doc.ChildNodes)
                {
                    if (node.NodeType == XmlNodeType.Element && node.Name == GVLObject.XML_GVL)
                    {
                        el = node;
                        break;
                    }
                }
                if (el == null)
                    return false;

                // Only the first Declarations child is used. InnerText also yields the CDATA
                // content that Export writes.
                foreach (XmlNode node in el.ChildNodes)
                {
                    if (node.Name == GVLObject.XML_DECLARATIONS)
                    {
                        // declarations
                        IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToModify(this._metaObject);
                        if (metaObject == null)
                            return false;
                        IGVLObject gvl = metaObject.Object as IGVLObject;
                        ITextVarDeclObject varDeclObject = gvl.Interface as ITextVarDeclObject;
                        varDeclObject.TextDocument.Text = node.InnerText;

                        // reset timestamp to actual linked file
                        fl.TimeStamp = File.GetLastWriteTime(fl.FileName).Ticks;
                        metaObject.AddProperty(fl as IObjectProperty);
                        APEnvironment.ObjectMgr.SetObject(metaObject, true, fl);
                        return true;
                    }
                }
                return false;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Skips the write only when the file exists and its write time equals the stored
        /// timestamp. Otherwise it builds
        /// &lt;GVL&gt;&lt;Declarations&gt;&lt;![CDATA[text]]&gt;&lt;/Declarations&gt;…&lt;/GVL&gt;
        /// and adds any net-var settings. FileMode.Create truncates an existing file, and the file
        /// is not shared while it is written.
        /// </summary>
        private bool Export(FileLink fl)
        {
            try // exporting is of course on a best effort basis
            {
                // evaluate timestamp of the linked file
                long nFileTS = File.GetLastWriteTime(fl.FileName).Ticks;
                if (File.Exists(fl.FileName) && fl.TimeStamp == nFileTS)
                {
                    // linked file is up to date - nothing to do
                    return true;
                }

                // create xml export
                XmlDocument doc = new XmlDocument();
                XmlNode gvl = doc.CreateElement(GVLObject.XML_GVL);
                doc.AppendChild(gvl);
                // declarations
                ITextVarDeclObject varDeclObject = this.Interface as ITextVarDeclObject;
                if (varDeclObject == null)
                    return false;
                XmlNode declarations = doc.CreateElement(GVLObject.XML_DECLARATIONS);
                gvl.AppendChild(declarations);
                XmlNode textNode = doc.CreateCDataSection(varDeclObject.TextDocument.Text);
                declarations.AppendChild(textNode);

                // Net-var settings are written under the same root. If that export fails, the
                // method returns before the file is opened.
                if (this._netVarProperties != null)
                {
                    if (!_netVarProperties.Export(doc, gvl))
                        return false;
                }

                // write file
                FileStream file = File.Open(fl.FileName, FileMode.Create, FileAccess.Write, FileShare.None);
                doc.Save(file);
                file.Close();

                // set file timestamp in gvl object
                IMetaObject3 metaObject = APEnvironment.ObjectMgr.GetObjectToModify(this._metaObject) as IMetaObject3;
                if (metaObject == null)
                    return false;
                fl.TimeStamp = File.GetLastWriteTime(fl.FileName).Ticks;
                metaObject.AddProperty(fl as IObjectProperty);
                APEnvironment.ObjectMgr.SetObject(metaObject, true, fl);
                return true;
            }
            catch
            {
            }
            return false;
        }
        #endregion

        #region ISupportRefactoring Members

        /// <summary>
        /// Only the embedded declaration object decides which refactoring operations are supported;
        /// the event variable does not change the answer.
        /// </summary>
        public bool Supports(Type operation)
        {
            return GVLObject.RefactoringHelper.CheckRefactoringSupportForEmbeddedObjects(
                operation, new IEmbeddedObject[] { this.Interface });
        }

        /// <summary>
        /// The event variable is refactored first, then the declaration object. The flags are
        /// OR-combined, so the result is true if either part changed.
        /// </summary>
        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
        {
            bool bChanged = false;

            this.RefactorNetworkEventVariable(crossReferences, ref bChanged);
            bChanged |= GVLObject.RefactoringHelper.PerformRefactoringForEmbeddedObjects(
                refactoringEvent, crossReferences, new IEmbeddedObject[] { this.Interface });

            return bChanged;
        }

        /// <summary>
        /// Example: the event variable is "g_bTrigger" and a rename from "g_bTrigger" to "g_bStart"
        /// has a cross reference at the reserved position with offset 0 and length 10. The
        /// substring matches, is replaced, and the variable becomes "g_bStart". With no properties
        /// or a blank variable, the method does nothing.
        /// </summary>
        private void RefactorNetworkEventVariable(ICrossRefCollection crossReferences, ref bool bChanged)
        {
            if ((this.NetVarProperties != null)
                && (!String.IsNullOrWhiteSpace(this.NetVarProperties.EventVariable))
            )
            {
                StringBuilder eventVariable = new StringBuilder(this.NetVarProperties.EventVariable);

                foreach (ICrossReferenceNode crossRefNode in crossReferences)
                {
                    // The bounds check uses the builder's current length, which keeps the later
                    // Substring within range.
                    if (crossRefNode.Position == GVLObject.RESERVED_POSITION_FOR_NETVAR_EVENT
                        && crossRefNode.PositionOffset >= 0
                        && (crossRefNode.PositionOffset + crossRefNode.Length <= eventVariable.Length)
                    )
                    {
                        IRefactoringRenameOperation operation = crossReferences.GetOperationFor(crossRefNode)
                            as IRefactoringRenameOperation;
                        if (operation != null)
                        {
                            string oldName = operation.OldName;
                            string newName = operation.NewName;

                            // Consider also shadowed text when refactoring
                            ICrossReferenceNode2 cnode2 = crossRefNode as ICrossReferenceNode2;
                            // When a shadowed text is present it overrides the rename's old or new
                            // name. Only non-empty values count.
                            if (cnode2 != null)
                            {
                                if (!String.IsNullOrEmpty(cnode2.ShadowedNewText))
                                    newName = cnode2.ShadowedNewText;
                                if (!String.IsNullOrEmpty(cnode2.ShadowedOldText))
                                    oldName = cnode2.ShadowedOldText;
                            }

                            if (oldName != newName)
                            {
                                string currentSubstring = eventVariable.ToString().Substring(
                                    (int)crossRefNode.PositionOffset,
                                    (int)crossRefNode.Length);

                                // The comparison ignores case, so "G_BTRIGGER" also matches
                                // "g_bTrigger". A mismatch leaves the text unchanged.
                                if (currentSubstring.Equals(oldName, StringComparison.OrdinalIgnoreCase))
                                {
                                    // The count equals the substring length, so only that exact
                                    // segment of the builder is replaced.
                                    eventVariable.Replace(currentSubstring, newName,
                                        (int)crossRefNode.PositionOffset, currentSubstring.Length);
                                }
                            }
                        }
                    }
                }

                string newEventVariable = eventVariable.ToString();
                // The property is assigned only when the text really changed. Otherwise bChanged
                // keeps the caller's value.
                if (newEventVariable != this.NetVarProperties.EventVariable)
                {
                    // Event variable changed (Attention: Do not modify the CrossRefCollection directly within the Perform method)
                    this.NetVarProperties.EventVariable = newEventVariable;

                    bChanged = true;
                }
            }
        }

        #endregion
    }
}
