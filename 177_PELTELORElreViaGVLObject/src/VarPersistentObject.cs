using System;
using System.Reflection;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.CompileObjectFactory;
using PELTELOR.ElreVia.Core.Objects.Commands;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.CPath;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.RecipeManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.LanguageModelUtilities; // ICrossRefCollection (this build: the stand-in host declares it there)
using System.Xml.Serialization;



namespace PELTELOR.ElreVia.GVLObject
{
    #region GlobalVerlist

    /// <summary>
    /// Stored members carry StorageVersion and DefaultSerialization attributes, and the keys given
    /// there ('Interface', 'NetVarProperties', 'persvarlist', 'guidinit', 'guidcyclic',
    /// 'dymmattributecount') are the storage names of those members. A C# member can be renamed
    /// freely, but a key has to stay as written for stored data to keep mapping onto the same
    /// member.
    /// </summary>
    [StorageVersion("3.3.0.0")]
    [TypeGuid("{261bd6e6-249c-4232-bb6f-84c2fbeef430}")]
    public class VarPersistentObject : GenericObject2, IPersistentGVLObject3, IObject, ILanguageModelProviderWithDependencies, IFindReplace2, IGenericInterfaceExtensionProvider, ISupportRefactoring
    {
        private static readonly Guid GUID_GUIDGVL = new Guid("{32296483-2FDA-4B85-BF20-32B829E00490}");
        /// <summary>
        /// Embedded declaration object. Text lookup, search, replace and refactoring calls are
        /// forwarded to it, it is the only entry in EmbeddedObjects, and GetDeclarationSnippet
        /// reads the declaration text from it.
        /// </summary>
        private IVarDeclObject _interface;
        /// <summary>
        /// Holds only the concrete NetVarProperties type; the setter of NetVarProperties discards
        /// any other implementation.
        /// </summary>
        private NetVarProperties _netVarProperties;




        #region Dummy

#pragma warning disable 0420
        /// <summary>
        /// Counter that GetDeclarationSnippet writes into a 'dummy' attribute in front of the
        /// declaration of extended persistent lists. CleanList increments it after finding dummy
        /// entries or a mismatch, so each such cleanup changes the declaration text that is
        /// generated. It is stored under the key exactly as spelled here, with a default of 0.
        /// </summary>
        [DefaultSerialization("dymmattributecount")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [StorageDefaultValue(0)]
        [StorageVersion("3.4.4.30-3.4.999.999;3.5.1.0")]
        private int _nDummyAttributeCount;
#pragma warning restore 0420

        #endregion



        /// <summary>
        /// Assigned by the host through MetaObject. Until it is set, MyPersistents returns an empty
        /// throwaway list, ExtendedPersistent returns false and GetLanguageModel throws.
        /// </summary>
        private IMetaObject _metaObject;
        /// <summary>
        /// Optional provider created in the constructor. RaiseEvent, AttachToEvent and
        /// DetachFromEvent forward to it and throw NotImplementedException when it is null.
        /// </summary>
        private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;

        #region Persistent Variable Manager

        /// <summary>
        /// Entries read from storage through ListToSerialize before the object guid is known. The
        /// MetaObject setter hands them to the manager and clears this field.
        /// </summary>
        private LList<PersVariable> _persvariableTemp;

        /// <summary>
        /// Chooses in GetLanguageModel whether GetInterface receives the manager's entry list
        /// together with the extended-persistent setting, or null and false.
        /// </summary>
        private bool _bDoInternalList = false;

        /// <summary>
        /// Namespace guid returned by both Namespace and NamespaceGuid.
        /// </summary>
        private static readonly Guid GUID_POUNAMESPACE = new Guid(0xE5B60C93, 0x5445, 0x4e40, 0xAD, 0xA9, 0xCD, 0x9C, 0x00, 0x55, 0x49, 0xB4);
        #endregion
        #region CONSTRUCTOR, GENERAL
        /// <summary>
        /// Creates the embedded declaration first, because the Interface setter needs a non-null
        /// value to set its owner. The extension provider may come back null, which the event
        /// methods handle by throwing.
        /// </summary>
        public VarPersistentObject()
        {
            Interface = APEnvironment.CreateVarDeclObject();
            _baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();

            #region Persistent Variable Manager
            PersistentVariableManager pvm = PersistentVariableManager.Singleton;
            if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))
            {
            APEnvironment.LanguageModelMgr.AfterLazyLibraryLoad += delegate(object o, EventArgs e)
                {
                    // a lazy lib has been loaded and we may need to adjust the language model
                    if (_metaObject != null && APEnvironment.ObjectMgr.ExistsObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid))
                    {
                        APEnvironment.LanguageModelMgr.PutLanguageModel(this, false);
                    }
                };
            }
            #endregion

        }


        /// <summary>
        /// Stored under 'Interface'. The setter dereferences the new value to set OwnerObject, so
        /// assigning null throws a NullReferenceException instead of clearing the field.
        /// </summary>
        [StorageVersion("3.3.0.0")]
        [DefaultSerialization("Interface")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        public IVarDeclObject Interface
        {
            get
            {
                return _interface;
            }

            set
            {
                _interface = value;
                _interface.OwnerObject = this;
            }
        }       
        #region Persistent Variable Manager
        /// <summary>
        /// Load-only hook for the 'persvarlist' key. The getter always returns null, so no entries
        /// are written under this key. The setter copies a loaded array into _persvariableTemp,
        /// where it waits until MetaObject is assigned.
        /// </summary>
        [DefaultSerialization("persvarlist")]
        [StorageVersion("3.4.4.20")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private PersVariable[] ListToSerialize
        {
            get
            {
                return null;
            }
            set
            {
                // A null or empty array leaves any earlier buffer as it is rather than clearing
                // it.
                if (value == null || value.Length == 0) return;
                _persvariableTemp = new LList<PersVariable>();
                _persvariableTemp.AddRange(value);
            }
        }
        #endregion




        /// <summary>
        /// The setter casts with as. Any INetVarProperties whose concrete type is not
        /// NetVarProperties is therefore stored as null, and the getter returns null afterwards.
        /// </summary>
        [DefaultSerialization("NetVarProperties")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [StorageVersion("3.3.0.0")]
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
        /// Returns a new settings object with fresh random guids for the task start and end slots.
        /// The result is not attached to this list; a caller has to assign it through
        /// NetVarProperties.
        /// </summary>
        public INetVarProperties CreateNetVarProperties()
        {
            return new NetVarProperties()
            {
                guidTaskStartSlot = Guid.NewGuid(),
                guidTaskEndSlot = Guid.NewGuid()
            };
        }



        public IVarDeclObject VarDeclObject    
        {
            get
            {
                return this.Interface;
            }
        }

        /// <summary>
        /// Renaming is always allowed; whether a new name is valid is decided by CheckName.
        /// </summary>
        public bool CanRename
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Every instance reports the same static namespace guid.
        /// </summary>
        public Guid Namespace
        {
            get
            {
                return NamespaceGuid;
            }
        }

        public static Guid NamespaceGuid
        {
            get
            {
                return GUID_POUNAMESPACE;
            }
        }

        /// <summary>
        /// Reads the TypeGuid attribute of the class through reflection on each call. If the
        /// attribute were removed from the class, the [0] index would throw.
        /// </summary>
        public static Guid TypeGuid
        {
            get
            {
                return ( (TypeGuidAttribute)typeof( VarPersistentObject ).GetCustomAttributes( typeof( TypeGuidAttribute ), false )[0] ).Guid;
            }
        }
        
        
        /// <summary>
        /// Both text helpers return null instead of throwing while no embedded declaration is set.
        /// Otherwise they return whatever the declaration returns for the position.
        /// </summary>
        public string GetPositionText(long nPosition)
        {
            if (_interface == null)
                return null;
            return _interface.GetPositionText(nPosition);
        }
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            if (_interface == null)
                return null;
            return _interface.GetContentString(ref nPosition, ref nLength, bWord);
        }

        /// <summary>
        /// Setting a non-null meta object moves any entries buffered by ListToSerialize into the
        /// manager list for this object guid, then drops the buffer. The move therefore happens at
        /// most once per load. Setting null keeps the buffer for a later assignment.
        /// </summary>
        public IMetaObject MetaObject
        {
            get
            {
                return _metaObject;
            }
            set
            {
                _metaObject = value;
                #region Persistent Variable Manager
                if ((null != _persvariableTemp) && (null != _metaObject))
                {
                    MyPersistents.AddRange(_persvariableTemp);
                    _persvariableTemp = null;
                }
                #endregion


            }
        }

        /// <summary>
        /// Validity of a new name is decided by Common.CheckIdentifier alone.
        /// </summary>
        public bool CheckName(string stName)
        {
            return Common.CheckIdentifier(stName);
        }

        /// <summary>
        /// Renaming needs no work in this object; the method body is empty.
        /// </summary>
        public void HandleRenamed()
        {
        }

        /// <summary>
        /// Returns the parent guid only when the parent is an application. It returns an empty
        /// array when the parent guid is empty, unknown or of another type. _metaObject must be set
        /// before this is read.
        /// </summary>
        public Guid[] ObjectsToUpdate
        {
            get
            {
                // The _metaObject.ParentObjectGuid value can be an Empty Guid when
                // the containing VarPersistentObject instance gets loaded while the object hierarchy is restored by the ObjectManager.
                if (_metaObject.ParentObjectGuid != Guid.Empty)
                {
                    IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
                    // A missing stub, an empty stub guid and a non-application parent all give the
                    // same empty result.
                    if (metaObjectStub == null || metaObjectStub.ObjectGuid == Guid.Empty || !typeof(IApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType))
                    {
                        return new Guid[] {};
                    }
                    return new Guid[] { _metaObject.ParentObjectGuid };
                }
                else
                {
                    return new Guid[] { };
                }
            }
        }

        /// <summary>
        /// True from 3.3.1.40. In the non-extended path of GetInterface it decides whether AT
        /// addresses are written; older versions write only name, type and initial value.
        /// </summary>
        public static bool CompilerVersionGreater33140
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 40) ||
                    APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0);
            }
        }

        /// <summary>
        /// True from 3.4.0.0. It gates the conditional call of __var_persistent_write at the end of
        /// the __persinit body.
        /// </summary>
        public static bool CompilerVersionGreater34000
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,0,0); }
        }

        /// <summary>
        /// True from 3.3.2.10. It switches the implicit __Index__ variables of __persinit from INT
        /// to DINT.
        /// </summary>
        public static bool CompilerVersionGreater33210
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 10); }
        }

        /// <summary>
        /// True from 3.3.1.0. It is needed for ParseSignature to add {allowpaths}, for GetInterface
        /// to re-declare variables instead of passing the text through, and for either
        /// write-instance helper to produce anything.
        /// </summary>
        public static bool CompilerVersionGreater3310
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0); }
        }
       
       
        /// <summary>
        /// Decides whether the checksums of an existing compiled signature can be reused. It takes
        /// the signature with the same name from the reference context of the primary project's
        /// active application and skips its leading variables whose names start with __. It
        /// succeeds only when the remaining variables match MyPersistents one to one by name,
        /// ignoring case. Example: a reference signature with five __ variables followed by a and b
        /// matches entries [A, b], because 5 + 2 equals its length of 7.
        /// </summary>
        private bool OverrideWithReferenceContextCRC(ISignature currentSignature, out ISignature3 referenceSignature)
        {
            referenceSignature = null;
            // only the reference context of the active application of the primary project is used
            IProject refProject = APEnvironment.Engine.Projects.PrimaryProject;
            // A missing primary project, no active application or no reference context all return
            // false, with referenceSignature left null.
            if (refProject == null)
                return false;
            Guid guidCurrentAppId = refProject.ActiveApplication;
            if (guidCurrentAppId == Guid.Empty)
                return false;
            ICompileContext refCtx = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(guidCurrentAppId);

            if (refCtx == null)
                return false;
            // the reference context is needed here
            referenceSignature = refCtx.GetSignature(currentSignature.Name) as ISignature3;
            // A signature of that name that does not implement ISignature3 counts as no match.
            if (referenceSignature == null)
                return false;
            // Counts the leading __ variables. The count stops at the first ordinary name, so a __
            // name appearing later in the list is compared as an ordinary entry.
            int nRefVarIndex = 0;
            // we need to skip __bInitNew and __dwChecksum and __ulLength
            foreach (IVariable v in referenceSignature.All)
            {
                if (!v.Name.StartsWith("__"))
                    break;
                nRefVarIndex++;
            }
            // Now we have to compare Name lists - if both are not equal, then we need to use checksums
            if (nRefVarIndex + MyPersistents.Count != referenceSignature.All.Length)
            {
                // The counts must match exactly; the name walk below relies on both lists having
                // the same remaining length.
                return false;
            }
            // The comparison uses each entry's Name in manager order, so a reorder in the manager
            // list also prevents the override.
            foreach (PersVariable persVar in MyPersistents)
            {
                IVariable refVar = referenceSignature.All[nRefVarIndex++];
                // in some cases the checksum is unchanged although a variable has been deleted
                // because the crc for __ulLength is created with the sum of all element sizes
                if (!refVar.Name.Equals(persVar.Name, StringComparison.OrdinalIgnoreCase))
                    return false;
            }
            return true;
        }

        public string GetInterface(ISignature2 sign, string stInterface,  string stName, string stApplicationName, out ISignature2 signout, LList<PersVariable> varsSorted, bool bExtendedPersistent)
        {

            // RETAIN is taken from the first variable's flag only. An empty signature yields a
            // plain PERSISTENT header.
            string         stPERSISTENT = string.Empty;
            if (sign.All.Length > 0 && sign.All[0].GetFlag(VarFlag.Retain) )
            {
                stPERSISTENT = "RETAIN";
            }
            


            // Example: when the first variable is retain, the header reads VAR_GLOBAL PERSISTENT
            // RETAIN; otherwise the format leaves a trailing blank after PERSISTENT.
            string stStandardHeader = String.Format( s_stDeclString, stPERSISTENT );


            StringBuilder sb = new StringBuilder();
            bool bCompilerVersionGreater34140    =  APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 80);
            bool bCompilerVersionGreater34200    =  APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0);
            bool bCompilerVersionGreater34400    =  APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0);
            bool bCompilerVersionGreater34430    =  APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 30);
            bool bCompilerVersionGreater34500    =  APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 0);
            bool bCompilerVersionGreater34520    =  APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 20);
            bool bCompilerVersionGreater34560    =  APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 60);
            bool bCompilerVersionGreater345110   =  APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 110);
            bool bCompilerVersionGreater35000    =  APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0);
            bool bCompilerVersionGreater35010    =  APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0);
            bool bCompilerVersionGreater35020    =  APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0);
            bool bCompilerVersionGreater35030    =  APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 40);
            bool bCompilerVersionGreater35040    =  APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0);
            bool bCompilerVersionGreater35050    =  APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0);
            bool bCompilerVersionGreater35060    =  APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 40);
            bool bCompilerVersionGreater35070    =  APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0);
            bool bCompilerVersionGreater35073    =  APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30);

            string stStringAttribute = "attribute '{0}'";
            string stStringAttributeValue = "attribute '{0}' := '{1}'";

            bool bCompilerVersionGreater34430_3500x = bCompilerVersionGreater34430 &&
                       (!bCompilerVersionGreater35000 || bCompilerVersionGreater35010);

            bool bCompilerVersionGreater34500_3500x = bCompilerVersionGreater34500 &&
                       (!bCompilerVersionGreater35000 || bCompilerVersionGreater35020 );

            bool bCompilerVersionGreater34520_3500x = bCompilerVersionGreater34520 &&
                       (!bCompilerVersionGreater35000 || bCompilerVersionGreater35010 );

            bool bCompilerVersionGreater34560_3500x = bCompilerVersionGreater34560 &&
                       (!bCompilerVersionGreater35000 || bCompilerVersionGreater35030 );

            bool bCompilerVersionGreater35350       = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 50);
            bool bCompilerVersionGreater34561       = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 61);
            bool bCompilerVersionGreater34570       = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 70);

            bool bDummyGapSize = bCompilerVersionGreater34561 &&
                      (!bCompilerVersionGreater35000 || bCompilerVersionGreater35040);
            bool bDummyUnknownSizeAsDword = bCompilerVersionGreater34561 &&
                      (!bCompilerVersionGreater35000 || bCompilerVersionGreater35350);
            bool bStoreDummySize = bCompilerVersionGreater34570 &&
                      (!bCompilerVersionGreater35000 || bCompilerVersionGreater35040);


            // bCorrectCheckSum enables Checksum_Type and Checksum_Name attributes, dummy name
            // cleanup and the error scan below. bCheckSumDummy drops dummy initial values and
            // shortens dummy checksum names.
            bool bCorrectCheckSum = bCompilerVersionGreater34430_3500x;
            bool bCheckSumDummy   = bCompilerVersionGreater34520_3500x;


            // Errors are collected only when bCorrectCheckSum is set. A signature with an Error or
            // Exception message later skips the re-declaration, and the user text is passed
            // through unchanged.
            bool bHasError = false;
            if (bCorrectCheckSum)
            {
                foreach( IMessage msg in sign.Messages )
                {
                    if( msg.Severity == Severity.Error || msg.Severity == Severity.Exception )
                    {
                        bHasError = true;
                    }
                }
            }

            if (bCompilerVersionGreater34400)
            {
                string[] attr = sign.Attributes;
                foreach( string att in attr )
                {
                    string attval = sign.GetAttributeValue( att );
                    if( bCompilerVersionGreater35070 && att == CompileAttributes.ATTRIBUTE_COMMENT )
                    {
                        sb.AppendLine( "(*" + attval + "*)" );
                    }
                    else
                    if( bCompilerVersionGreater35070 && att == CompileAttributes.ATTRIBUTE_DOCUCOMMENT )
                    {
                        // Prefixing after each line break keeps every line of a multi-line docu
                        // comment marked; for example a\r\nb becomes ///a\r\n///b.
                        string attvalDoc = attval.Replace( "\r\n", "\r\n///" );
                        sb.AppendLine( "///" + attvalDoc );
                    }
                    else
                    {
                        string stAttr = null;
                        // A null or empty value writes the attribute without := so it stays a
                        // plain flag attribute.
                        if (string.IsNullOrEmpty( attval ))
                        {
                            stAttr = string.Format( stStringAttribute, att);
                        }
                        else
                        {
                            stAttr = string.Format( stStringAttributeValue, att, attval );
                        }
                        sb.AppendLine( "{" + stAttr + "}" );
                    }
                }
            }

            {

                bool bHasCheckSums = false;

                if( !bCompilerVersionGreater35000)
                {
                    ISignature3 checksums;
                    if (OverrideWithReferenceContextCRC(sign, out checksums ))
                    {
                        sb.AppendLine("{attribute 'checksum_override' := '" + checksums.Checksum + "'}");
                        sb.AppendLine("{attribute 'checksumnoinit_override' := '" + checksums.ChecksumNoInit + "'}");
                        bHasCheckSums = true;
                    }
                }
                {
                    // For extended lists without pinned checksums, the overrides come from a plain
                    // rendering. GetInterface calls itself with no entry list and
                    // bExtendedPersistent false, parses that text and pins its checksums, so the
                    // overrides equal the checksums of the list without dummy entries and gap
                    // arrays. The inner call cannot recurse again because it passes false.
                    if (bExtendedPersistent)
                    {
                        if (bCorrectCheckSum && !bHasCheckSums)
                        {
                            ISignature2 signoutTemp;

                            // The inner signout is discarded; only the text is used, and it is
                            // parsed again below with multiple underlines allowed.
                            string stDeclTemp = GetInterface(sign, stInterface, stName, stApplicationName, out signoutTemp, null, false );
                            // The scanner setup matches ParseSignature apart from the {allowpaths}
                            // prefix and the auto-define flag, which stays false here.
                            IScanner lscanner = APEnvironment.LanguageModelMgr.CreateScanner(stDeclTemp, false, false, true, false );
                            lscanner.AllowMultipleUnderlines = true;
                            IParser3 parser = APEnvironment.LanguageModelMgr.CreateParser(lscanner) as IParser3;
                            signoutTemp = parser.ParseGlobalVarlist(stName) as ISignature2;

                            // The parsed signature must implement ISignature4, since its Checksum
                            // and ChecksumNoInit are read through that cast.
                            sb.AppendLine("{attribute 'checksum_override' := '" + (signoutTemp as ISignature4).Checksum + "'}");
                            sb.AppendLine("{attribute 'checksumnoinit_override' := '" + (signoutTemp as ISignature4).ChecksumNoInit + "'}");
                            bHasCheckSums = true;
                        }

                        if( bCompilerVersionGreater35030 )
                        {
                            string stLabel = string.Format("attribute 'init_related_code' := '{0}'"
                                                    ,_guidInitFunction.ToString());
                            sb.AppendLine("{" + stLabel + "}");                                
                        }

                    }


                    // Every generated interface carries the fixed authentication guid, on both the
                    // early-exit and the full path.
                    sb.AppendLine("{attribute 'authentification' := '" + GUID_AUTHENTIFICATION + "'}");


                    if (bCompilerVersionGreater35000 ||
                        (bCompilerVersionGreater34140 &&
                          !bCompilerVersionGreater34200) ||
                        (bCompilerVersionGreater345110 && !bCompilerVersionGreater35000))
                        sb.AppendLine("{attribute 'vfinitonly'}");
                    else
                        sb.AppendLine("{attribute 'noinit'}");


                    // The bookkeeping variables sit in their own implicit block. The list name
                    // feeds __CRC and __MaxOffset, and the application name is stored in
                    // __stApplicationName.
                    sb.AppendLine("{implicit on}");

                    sb.AppendLine(stStandardHeader);
                    sb.AppendLine(String.Format(s_stImplVarsTemplate,
                        stName,
                        stApplicationName));

                    sb.AppendLine("{implicit off}");
                    sb.AppendLine("END_VAR");

                    // Early exit taken when errors were found, or below 3.3.1.0. The original
                    // declaration text follows the header as it is and signout is the input
                    // signature itself, so no __mapvar or dummy variables exist in that case.
                    if (bHasError || !CompilerVersionGreater3310)
                    {
                        sb.Append(stInterface);
                        signout = sign;
                        return sb.ToString();
                    }



                    // Second block: each user variable is declared again, one per line, inside an
                    // implicit VAR_GLOBAL PERSISTENT section that is later parsed alone into
                    // signout.
                    StringBuilder sbImplicitBack = new StringBuilder();
                    sbImplicitBack.AppendLine("{implicit on}");
                    sbImplicitBack.AppendLine(stStandardHeader);
                    
                    // Numbers the __mapvar names. It starts at 0 on every call, so a name depends
                    // only on the position of its variable among the dotted names.
                    int nAdditionalVarCount = 0;



                    // Non-extended path: variables come from the parsed signature in declaration
                    // order, each cast to IVariable3.
                    if (!bExtendedPersistent)
                    {
                        foreach (IVariable ivar in sign.All )
                        {
                            IVariable3 ivar3 = (IVariable3)ivar;
                            sbImplicitBack.Append("{messageguid '" + sign.ObjectGuid.ToString( ) + "'}");
                            
                            


                            string stCodeline =  string.Empty;


                            if( bCompilerVersionGreater34400 )
                            {
                                string[] attr = ivar.Attributes;
                                foreach( string att in attr )
                                {
                                    string attval = ivar.GetAttributeValue( att );
                                    if( !bCompilerVersionGreater35073 ||
                                        !(att == CompileAttributes.ATTRIBUTE_COMMENT) )
                                    {
                                        if( bCompilerVersionGreater35020 )
                                        {
                                            if( att == CompileAttributes.ATTRIBUTE_COMMENT && !bCompilerVersionGreater35060 )
                                            {
                                                if( bCompilerVersionGreater35050 )
                                                    sbImplicitBack.AppendLine( "(*" + attval + "*)" );
                                                else
                                                    sbImplicitBack.AppendLine( "//" + attval );
                                                continue;
                                            }else
                                            if( att == CompileAttributes.ATTRIBUTE_DOCUCOMMENT)
                                            {
                                                sbImplicitBack.AppendLine( "///" + attval );
                                                continue;
                                            }
                                        }

                                        string stAttr = null;
                                        if (string.IsNullOrEmpty( attval ))
                                        {
                                            stAttr = string.Format( stStringAttribute, att);
                                        }
                                        else
                                        {
                                            stAttr = string.Format( stStringAttributeValue, att, attval );
                                        }
                                        sbImplicitBack.AppendLine( "{" + stAttr + "}" );
                                    }
                                }
                            }


                            // A dotted name is replaced by a hidden __mapvarN carrying a map_to
                            // attribute with the original path. GetWriteInstanceFunctionCode later
                            // generates the copy into that path. Example: Prg.x : INT := 5 as the
                            // first dotted variable becomes __mapvar0 : INT := 5 with map_to
                            // 'Prg.x'.
                            if( ivar.Name.Contains( "." ) )
                            {
                                sbImplicitBack.AppendLine( "{attribute 'hide'}" );

                                string stAttribute = string.Format( "attribute 'map_to' := '{0}'", ivar.OrgName );
                                sbImplicitBack.AppendLine( "{" + stAttribute + "}" );

                                // The counter advances only for dotted names, so __mapvar0,
                                // __mapvar1 and so on are numbered without gaps.
                                string stName2 = "__mapvar" + nAdditionalVarCount.ToString();
                                nAdditionalVarCount++;

                                if (ivar.Initial != null)
                                    stCodeline = String.Format("{0} : {1} := {2};\r\n",stName2, ivar.Type, ivar.Initial);
                                else
                                    stCodeline = String.Format("{0} : {1};\r\n",stName2, ivar.Type);
                            }
                            else
                            {
                                if (CompilerVersionGreater33140)
                                {
                                    string stAt = string.Empty;
                                    if (ivar.Address != null)
                                        stAt = string.Format("AT {0}", ivar.Address.ToString());
                                    string stInit = string.Empty;
                                    if (ivar.Initial != null)
                                        stInit = string.Format(":= {0}", ivar.Initial.ToString());
                                    stCodeline = string.Format("{0} {1}: {2} {3};\r\n",
                                        ivar.OrgName,
                                        stAt,
                                        ivar.Type,
                                        stInit);
                                }
                                else
                                {
                                    if (ivar.Initial != null)
                                        stCodeline = String.Format("{0} : {1} := {2};\r\n",
                                            ivar.OrgName,
                                            ivar.Type,
                                            ivar.Initial);
                                    else
                                        stCodeline = String.Format("{0} : {1};\r\n",
                                            ivar.OrgName,
                                            ivar.Type);
                                }
                            }


                            sbImplicitBack.Append("{p " + ivar.SourcePosition.Position + "}");
                            sbImplicitBack.Append(' ', (int)ivar.SourcePosition.PositionOffset);
                            sbImplicitBack.Append(stCodeline);
                            if( bCompilerVersionGreater35060 && !string.IsNullOrEmpty( ivar.Comment ) )
                                sbImplicitBack.AppendLine( "(*" + ivar.Comment + "*)" );
                        }
                    }
                    else
                    {
                        // Extended path: variables come from varsSorted, the manager's entry list.
                        // It may contain entries whose names start with Dummy__; these become
                        // hidden byte arrays or are left out.
                        if (bExtendedPersistent)
                        {
                            nAdditionalVarCount = 0;
                            
                            // special handling when persistent vars need to be recovered ...
                            bool bVarsHaveBeenCreated = false;
                            // When the manager has no entries yet but the signature has variables,
                            // temporary entries are copied from the signature so the same code can
                            // run. They are removed from varsSorted again after the loop.
                            if (varsSorted.Count == 0 && sign.All.Length != 0)
                            {
                                bVarsHaveBeenCreated = true;
                                foreach (IVariable ivar in sign.All)
                                {
                                    IVariable3 ivar3 = (IVariable3)ivar;
                                    PersVariable pivar = new PersVariable();
                                    PersistentVariableManager.CopyVar(ivar3, out pivar);
                                    varsSorted.Add(pivar);
                                }
                            }

                            // Entries are emitted in list order. That order, not the declaration
                            // order, determines the layout of the re-declared block.
                            foreach (PersVariable ivar in varsSorted)
                            {
                                string stCodeline = string.Empty;

                                sbImplicitBack.Append("{messageguid '" + sign.ObjectGuid.ToString() + "'}");
                                
                                if (ivar.Name.StartsWith("Dummy__"))
                                {
                                    sbImplicitBack.Append("{p -1}");
                                }

                                string[] attr = ivar.Attributes;
                                int attrInt = 0;
                                foreach (string att in attr)
                                {
                                    // attrInt advances for every attribute, including a comment or
                                    // docu-comment attribute that is skipped with continue or
                                    // filtered out, so AttributesValue stays aligned with Attributes.
                                    string attval = ivar.AttributesValue[attrInt];
                                    attrInt += 1;
                                    if ( !bCompilerVersionGreater35073 || !(att == CompileAttributes.ATTRIBUTE_COMMENT))
                                    {

                                        if (bCompilerVersionGreater35030)
                                        {
                                            if (att == CompileAttributes.ATTRIBUTE_COMMENT)
                                            {
                                                sbImplicitBack.AppendLine("(*" + attval + "*)");
                                                continue;
                                            }
                                            else if (att == CompileAttributes.ATTRIBUTE_DOCUCOMMENT)
                                            {
                                                sbImplicitBack.AppendLine("///" + attval);
                                                continue;
                                            }
                                        }
                                        string stAttr = null;
                                        if (string.IsNullOrEmpty(attval))
                                        {
                                            stAttr = string.Format(stStringAttribute, att);
                                        }
                                        else
                                        {
                                            stAttr = string.Format(stStringAttributeValue, att, attval);
                                        }
                                        sbImplicitBack.AppendLine("{" + stAttr + "}");
                                    }
                                }
                                if (ivar.Name.Contains(".") && !ivar.Name.Contains("Dummy__"))
                                {
                                    sbImplicitBack.AppendLine("{attribute 'hide'}");
                                    string stAttribute = string.Format("attribute 'map_to' := '{0}'", ivar.Name);
                                    if( bCompilerVersionGreater35070 )
                                    {
                                        string stChecksumNameAttr = string.Format( "attribute 'Checksum_Name' := '{0}'", ivar.Name.ToUpperInvariant() );
                                        sbImplicitBack.AppendLine("{" + stChecksumNameAttr + "}");

                                        string stType = string.Format( "attribute 'Checksum_Type' := '{0}'", ivar.TypeCRC.ToString() );
                                        sbImplicitBack.AppendLine("{" + stType + "}");

                                    }

                                    sbImplicitBack.AppendLine("{" + stAttribute + "}");

                                    string stName2 = "__mapvar" + nAdditionalVarCount.ToString();
                                    nAdditionalVarCount++;
                                    // Entries store absent values as empty strings, so emptiness,
                                    // not null, decides whether an initial value or an address is
                                    // written.
                                    if (ivar.Initial != string.Empty)
                                        stCodeline = String.Format("{0} : {1} := {2};\r\n", stName2, ivar.Type, ivar.Initial);
                                    else
                                        stCodeline = String.Format("{0} : {1};\r\n", stName2, ivar.Type);

                                } 
                                else 
                                {
                                    string stVarName = ivar.Name;
                                    // Dummy names are turned into plain identifiers: dots always
                                    // become __, and with bCorrectCheckSum brackets do too.
                                    // Example: Dummy__a.b[2] becomes Dummy__a__b__2__.
                                    if( stVarName.Contains( "." ) && stVarName.Contains( "Dummy__" ) )
                                      stVarName = stVarName.Replace( ".", "__" );

                                    if (stVarName != null && stVarName.Contains("Dummy__"))
                                    {
                                        if (bCorrectCheckSum)
                                        {
                                            if (stVarName.Contains("[") && stVarName.Contains("Dummy__"))
                                            {
                                                stVarName = stVarName.Replace("[", "__");
                                            }
                                            if (stVarName.Contains("]") && stVarName.Contains("Dummy__"))
                                            {
                                                stVarName = stVarName.Replace("]", "__");
                                            }
                                        }
                                    }

                                    // Example: entry x with Address %MW0, Type INT and empty
                                    // Initial gives "x AT %MW0: INT ;".
                                    string stAt = string.Empty;
                                    if (ivar.Address != string.Empty)
                                        stAt = string.Format("AT {0}", ivar.Address);
                                    string stInit = string.Empty;
                                    if (ivar.Initial != string.Empty)
                                        stInit = string.Format(":= {0}", ivar.Initial);

                                    bool bIsDummy = false;

                                    if( ivar.Name.StartsWith( "Dummy__" ) )
                                    {
                                        bIsDummy = true;
                                        if( bCompilerVersionGreater34500_3500x && ivar.TypeCRC == 0 )
                                            continue;
                                        if( bCheckSumDummy )
                                            stInit = string.Empty;

                                        sbImplicitBack.AppendLine("{attribute 'hide'}");


                                        if (bCorrectCheckSum)
                                        {
                                            string stChecksumName;
                                            // Patch for more then 77 persistent variables
                                            if (bCheckSumDummy)
                                            {
                                                // The checksum name is the part after the
                                                // seven-character Dummy__ prefix, upper-cased; with
                                                // bCheckSumDummy everything from the last __ on is
                                                // cut off. Example: Dummy__speed__3 gives SPEED, or
                                                // SPEED__3 without bCheckSumDummy. The original Name
                                                // is used here, so dots are still present.
                                                stChecksumName = ivar.Name.Substring(7).ToUpperInvariant();
                                                if (stChecksumName.Contains("__"))
                                                {
                                                    int nPos = stChecksumName.LastIndexOf("__");
                                                    stChecksumName = stChecksumName.Substring(0, nPos);
                                                }
                                            }
                                            else
                                            {
                                                stChecksumName = ivar.Name.Substring(7).ToUpperInvariant();
                                            }

                                            string stName2 = string.Format("attribute 'Checksum_Name' := '{0}'", stChecksumName);
                                            sbImplicitBack.AppendLine("{" + stName2 + "}");
                                        }


                                        sbImplicitBack.AppendLine("{attribute 'hide'}");
                                    }

                                    // The declared type starts as the entry's type text and is
                                    // replaced only for dummies.
                                    string stType = ivar.Type;
                                    if( bCorrectCheckSum )
                                    {
                                        // A dummy whose TypeSize is -1 is declared as DWORD
                                        // without a Checksum_Type when bDummyUnknownSizeAsDword is
                                        // set. Every other variable gets its type checksum.
                                        if( ivar.TypeSize == -1 && bDummyUnknownSizeAsDword && bIsDummy )
                                        {
                                            stType = "DWORD";
                                        }
                                        else
                                        {
                                        string stName2 = string.Format( "attribute 'Checksum_Type' := '{0}'", ivar.TypeCRC.ToString() );
                                        sbImplicitBack.AppendLine( "{" + stName2 + "}" );

                                        // Size of a dummy byte array: TypeSize, replaced by
                                        // CompiledTypeSize when that is positive, plus GapBefore
                                        // when that is not negative. Example with bDummyGapSize:
                                        // TypeSize 4, CompiledTypeSize 6 and GapBefore 2 give 8.
                                        // With bStoreDummySize, 8 is written back and GapBefore is
                                        // set to 0, so a later pass over the same entry computes 8
                                        // again instead of 10.
                                        int nnnn = ivar.TypeSize;
                                        if (bIsDummy)
                                        {

                                            if( bDummyGapSize )
                                            {
                                                if (ivar.CompiledTypeSize > 0)
                                                    nnnn = ivar.CompiledTypeSize;

                                                if (ivar.GapBefore >= 0)
                                                    nnnn += ivar.GapBefore;

                                                if( bStoreDummySize )
                                                {
                                                ivar.CompiledTypeSize = nnnn;
                                                ivar.GapBefore = 0;
                                                }
                                            }
                                        }

                                        if( bIsDummy )
                                        {
                                            if( bCompilerVersionGreater34560_3500x)
                                                stType = string.Format( "ARRAY [0..{0}-1] OF BYTE" , nnnn );
                                        }
                                        }
                                    }

                                    // Same four-part layout as the non-extended path: name,
                                    // optional AT address, type, optional initial value.
                                    stCodeline = String.Format("{0} {1}: {2} {3};\r\n",
                                        stVarName,
                                        stAt,
                                        stType,
                                        stInit);
                                }


                                // For entries, the position and its column offset are plain values
                                // stored on the entry rather than a position object.
                                sbImplicitBack.Append("{p " + ivar.SourcePosition + "}");
                                sbImplicitBack.Append(' ', (int)ivar.SourcePositionOffset);
                                sbImplicitBack.Append(stCodeline);
                                if (bCompilerVersionGreater35073 && !string.IsNullOrEmpty( ivar.Comment ))
                                    sbImplicitBack.AppendLine("(*" + ivar.Comment + "*)");
                            }

                            // Temporary entries made from the signature are removed, so the
                            // caller's list is empty again as it was passed in.
                            if (bVarsHaveBeenCreated)
                            {
                                varsSorted.Clear();
                            }
                        }
                    }

                    // The implicit block is parsed alone into signout. signout therefore holds the
                    // re-declared variables, including __mapvar and dummy ones, but not the
                    // bookkeeping variables of the header. The returned text is both parts joined.
                    sbImplicitBack.AppendLine("END_VAR");
                    sbImplicitBack.AppendLine("{implicit off}");
                    string stAdditonalBlock = sbImplicitBack.ToString();
                    // stAdditonalBlock is the same text as sbImplicitBack, which is converted
                    // again for the return value.
                    signout = ParseSignature(stName, stAdditonalBlock);
                    return sb.ToString() + sbImplicitBack.ToString();
                }
            }
        }


        public static ISignature2 ParseSignature(string stName, string stInterface)
        {
            string stFixtInterface = null;
            if (CompilerVersionGreater3310)
            {
                stFixtInterface = "{allowpaths}" + stInterface;
            }
            else
            {
                stFixtInterface = stInterface;
            }
            bool bAutoDefine = false;
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
            {
                bAutoDefine = true;
            }
            IScanner lscanner = APEnvironment.LanguageModelMgr.CreateScanner(stFixtInterface, bAutoDefine, false, true, false);
            lscanner.AllowMultipleUnderlines = true;
            IParser3 parser = APEnvironment.LanguageModelMgr.CreateParser(lscanner) as IParser3;
            return parser.ParseGlobalVarlist(stName) as ISignature2;
        }

        /// <summary>
        /// Counts array dimensions through nested array types by recursing into the element type.
        /// Example: ARRAY [0..1, 0..2] OF ARRAY [0..3] OF INT gives 2 + 1 + 0 = 3, and any
        /// non-array type gives 0.
        /// </summary>
        public static int GetArrayRanges(IType type)
        {
            if (type.Class != TypeClass.Array)
                return 0;

            IArrayType array = type as IArrayType;
            return array.Dimensions.Length + GetArrayRanges(array.Base);
        }

        public static int GetNumberOfImplicitIndexVariables(ISignature signPersistent)
        {
            int nIndexVars = 0;
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 10))
            {
                nIndexVars = 3;
            }
            // Only the maximum is kept, since the counts are not added up across variables.
            foreach (IVariable var in signPersistent.All)
            {
                int nAdditionalCount = GetArrayRanges(var.Type);
                if (nIndexVars < nAdditionalCount)
                {
                    nIndexVars = nAdditionalCount;
                }
            }
            return nIndexVars;
        }

        public static string GetInitialisationFunctionInterface(ISignature2 sign, string stName, bool bExtendedPersistent)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("{implicit on}");
            {
                bool bPragmaAvailable34430 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 30);
                bool bPragmaAvailable35000 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0);
                bool bPragmaAvailable      = bPragmaAvailable34430 && !bPragmaAvailable35000 || APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0);
                if (bPragmaAvailable)
                {
                    if (bExtendedPersistent)
                    {
                        // The flag value is written as a fixed number; only extended lists receive
                        // it.
                        string label = string.Format("attribute '{0}' := '{1}'", CompileAttributes.ATTRIBUTE_POU_FLAG, ((uint)32).ToString());
                        sb.AppendLine("{" + label + "}");
                    }
                }
            }
            {
                sb.AppendLine("FUNCTION __persinit");
                sb.AppendLine("VAR");
                // these two variables are at the beginning in order to avoid memory gaps
                sb.AppendFormat("dwChecksumNew : DWORD := __CRC({0});\r\n", stName);
                sb.AppendFormat("ulLengthNew : UDINT := __MaxOffset({0});\r\n", stName);
                sb.AppendLine("ulStartOffsetToInit : UDINT := 0;");
                sb.AppendLine("bInitRetains : BOOL := TRUE;");
                sb.AppendLine("bInCopyCode : BOOL := FALSE;");
                // With a null signature no index variables are declared; the other locals are
                // still written.
                if (sign != null)
                {
                    // GetNumberOfImplicitIndexVariables is called again on every loop test, and
                    // its result does not change between iterations.
                    for (int n = 0; n < GetNumberOfImplicitIndexVariables(sign); n++)
                    {
                        if (CompilerVersionGreater33210)
                        {
                            sb.AppendFormat("__Index__{0} : DINT;\r\n", n);
                        }
                        else
                        {
                            sb.AppendFormat("__Index__{0} : INT;\r\n", n);
                        }
                    }
                }
                sb.AppendLine("END_VAR");


                sb.AppendLine("{implicit off}");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Factory guids used to create the recipe manager and the recipe definition when
        /// SaveActualValues finds none below the parent.
        /// </summary>
        static private readonly Guid RecipeManObjectFactory = new System.Guid("{E0FF89FC-3462-44FD-9A21-620B3680F5E6}");
        static private readonly Guid RecipeDefinitionObjectFactory = new System.Guid("{9A012DC5-D96A-468E-B79B-735DAE2DBD47}");
        
        
        /// <summary>
        /// gets the code snippet for the INIT function
        /// </summary>
        internal static string GetInitialisationFunctionCode(ISignature2 sign, string stName, string stApplicationName, Guid guidObject)
        {
            // A null signature gives empty code, while the POU element is still written by
            // GetLanguageModel.
            if (sign == null)
                return string.Empty;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("{implicit on}");
            // Generated logic: when the stored checksum equals the new one, nothing happens.
            // Otherwise the start offset is 0, or the old length when the init-new flag is set,
            // and each variable whose offset divided by 8 is at least that start is initialized.
            // Then the new checksum, length and application name are stored. Example: with old
            // length 20 and the flag set, a variable at 16 keeps its value and one at 24 is
            // initialized.
            sb.AppendFormat("IF {0}.__dwChecksum = dwChecksumNew THEN\r\n", stName);
            sb.AppendLine("RETURN;");
            sb.AppendLine("END_IF");
            bool bEnhancedInit = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0);
            if (bEnhancedInit)
            {
                sb.AppendFormat("IF {0}__GVL.__bInitNew2[0] THEN\r\n", stName);
            }
            else
            {
                sb.AppendFormat("IF {0}.__bInitNew THEN\r\n", stName);
            }
            // The stored length is read before it is overwritten at the end, so it still describes
            // the previous layout.
            sb.AppendFormat("ulStartOffsetToInit := {0}.__ulLength;\r\n", stName);
            sb.AppendLine("END_IF");
            // Iterates signout, so the bookkeeping variables of the header are not initialized by
            // this loop.
            foreach (IVariable ivar in sign.All)
            {
                // The offset is converted to UDINT before the comparison with the unsigned start
                // offset.
                sb.AppendFormat("IF DINT_TO_UDINT(__LOCALOFFSET({0}.{1})/8) >= ulStartOffsetToInit THEN\r\n", stName, ivar.Name);
                sb.AppendFormat("__INIT({0}.{1});\r\n", stName, ivar.Name);
                sb.AppendLine("END_IF");
            }
            // Stored only after the per-variable loop, so the next run compares against this
            // layout.
            sb.AppendFormat("{0}.__dwCheckSum := dwCheckSumNew;\r\n", stName);
            sb.AppendFormat("{0}.__ulLength := ulLengthNew;\r\n", stName);
            sb.AppendFormat("{0}.__stApplicationName := '{1}';\r\n", stName, stApplicationName);
            if (CompilerVersionGreater34000)
            {
                sb.Append("{IF defined(pou: __var_persistent_write)}");
                sb.Append("__var_persistent_write();");
                sb.Append("{END_IF}");
            }
            sb.Append("{implicit off}");

            return sb.ToString();
        }

        internal static string GetWriteInstanceFunctionInterface(ISignature2 sign, string stName)
        {
            if (sign == null || !CompilerVersionGreater3310)
                return null;
            foreach (IVariable ivar in sign.All)
            {
                if( ivar.HasAttribute( "map_to" ) )
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("{attribute 'signature_flag' := '1073741824'}");
                    sb.AppendLine("{attribute 'call_after_global_init_slot' := '123'}");
                    sb.AppendLine("{implicit on}");
                    sb.AppendLine("FUNCTION __var_persistent_write");
                    sb.AppendLine("VAR");
                    sb.AppendLine("END_VAR");
                    sb.AppendLine("{implicit off}");
                    return sb.ToString();
                }
            }
            return null;
        }

        /// <summary>
        /// For each map_to variable, emits a conditional block. When the path is defined, the value
        /// of the hidden variable is copied to it; otherwise a warning built from the resource
        /// string WarningInstancePath and the path is raised at the variable's source position.
        /// Example: map_to 'Prg.x' on __mapvar0 gives Prg.x := __mapvar0; inside {IF defined
        /// (variable:Prg.x)}.
        /// </summary>
        internal static string GetWriteInstanceFunctionCode(ISignature2 sign, Guid guidObject)
        {
            if (sign == null || !CompilerVersionGreater3310)
                return string.Empty;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("{implicit on}");
            foreach (IVariable ivar in sign.All)
            {
                if (ivar.HasAttribute("map_to") )
                {
                    string stPath = ivar.GetAttributeValue("map_to");
                    // The path comes from the attribute value, not from the variable name, so the
                    // copy always targets the original dotted path.
                    string stDefineMapped = string.Format("IF defined (variable:{0})" ,
                        stPath );
                    sb.Append("{" + stDefineMapped + "}\r\n");
                    sb.AppendFormat("{0} := {1};\r\n", stPath, ivar.Name);
                    sb.Append("{ELSE}\r\n");
                    sb.Append("{messageguid '"+ guidObject.ToString() + "'}");
                    sb.Append("{p " + ivar.SourcePosition.Position + "}\t");                    
                    // The warning text is looked up in the Strings resources and receives the path
                    // as its single format argument.
                    string stWarning = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "WarningInstancePath");
                    string stWarningFormatted = string.Format(stWarning, stPath);
                    if( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0) ||
                        (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 70) &&
                        !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( 3, 5, 0, 0 ) ))
                    {
                        sb.Append("{warning '" + stWarningFormatted + "'");
                        sb.AppendFormat(", Length := {0}", stPath.Length);
                        sb.Append("}");
                    }
                    else
                    {
                        sb.Append("{warning '" + stWarningFormatted + "'}");
                    }
                    sb.Append("{END_IF}\r\n");                    
                }
                
            }

            sb.Append("{implicit off}");
            return sb.ToString();
        }

        internal bool DoInternalList
        {
            get { return _bDoInternalList; }
            set { _bDoInternalList = value; }
        }


        /// <summary>
        /// checks that no application holds more than one persistent variable list.
        /// </summary>
        /// <returns>true, if the input is acceptable for the language model.</returns>
        bool CheckUnique(int nProjectHandle, out string message)
        {
            // Walks every object in the project. For each persistent list it climbs all ancestors
            // and records each application it meets; meeting one a second time means two lists lie
            // below it, and the message names that application. Nested applications are recorded
            // separately, so a list below an inner application also counts for the outer one.
            message = "";
            LHashSet<Guid> set = new LHashSet<Guid>();
            foreach (Guid objGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);
                // Only persistent list types take part in the check; all other objects are passed
                // over.
                if (typeof(IPersistentGVLObject).IsAssignableFrom(stub.ObjectType))
                {
                    string stName = stub.Name;
                    Guid guidParent = stub.ParentObjectGuid;
                    while (guidParent != Guid.Empty)
                    {
                        IMetaObjectStub stubParent = APEnvironment.ObjectMgr.GetMetaObjectStub(
                            nProjectHandle, guidParent);
                        // The climb does not stop at the first application, so every enclosing
                        // application is checked.
                        if (typeof(IApplicationObject).IsAssignableFrom(stubParent.ObjectType))
                        {
                            if (set.Contains(guidParent))
                            {
                                message = string.Format(Strings.AmbiguousPersistantVarsList, stubParent.Name);
                                return false;
                            }
                            set.Add(guidParent);
                        }
                        guidParent = stubParent.ParentObjectGuid;
                    }
                }

            }
            return true;
        }
        

        public string GetLanguageModel()
        {
            if (_metaObject == null)
                throw new InvalidOperationException("This object does not belong to a meta object.");
            Guid guidApplication = Guid.Empty;
            string applicationName = string.Empty;
            IMetaObject parentObject = null;

            // Without a parent, application id and application name stay empty;
            // __stApplicationName then holds an empty string.
            if (_metaObject.ParentObjectGuid != Guid.Empty)
            {
                parentObject = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
                Debug.Assert(parentObject != null);
                // Debug builds assert when the parent is not an application. Release builds
                // continue without an application id or name.
                if (parentObject.Object is IApplicationObject)
                {
                    guidApplication = parentObject.ObjectGuid;
                    applicationName = parentObject.Name;
                }
                else
                {
                    Debug.Assert(false);
                }
            }

            // The writer writes into a StringWriter, and the XML text is read from it after Close.
            StringWriter texWriter = new StringWriter();
            XmlTextWriter xmlWriter = new XmlTextWriter(texWriter);
            xmlWriter.WriteStartElement("language-model");
            if (guidApplication != Guid.Empty)
            {
                xmlWriter.WriteAttributeString("application-id", guidApplication.ToString());
            }

            // object-id is written only from 3.2.1.20.
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 20))
            {
                xmlWriter.WriteAttributeString("object-id", _metaObject.ObjectGuid.ToString());
            }

            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
            Debug.Assert(project != null);

            // Library projects add their project id as library-id.
            if (project.Library)
                xmlWriter.WriteAttributeString("library-id", project.Id);
                 
            xmlWriter.WriteStartElement("global-interface");

            xmlWriter.WriteAttributeString("id", XmlConvert.ToString(_metaObject.ObjectGuid));
            xmlWriter.WriteAttributeString("name", _metaObject.Name);

            // The declaration is parsed once to drive GetInterface, which returns the header text
            // and signout. Both POUs below are built from signout, not from sign.
            string declarationSnippet = GetDeclarationSnippet();
            ISignature2 sign = ParseSignature(_metaObject.Name, declarationSnippet);
            ISignature2 signout = null;
            string stHeader;
            // With DoInternalList set, the manager entries and the device's extended-persistent
            // setting are used; otherwise the plain path without entries runs.
            if (DoInternalList)
            {
                stHeader = GetInterface(sign, declarationSnippet, _metaObject.Name, applicationName, out signout, MyPersistents, ExtendedPersistent());
            }
            else
            {
                stHeader = GetInterface(sign, declarationSnippet, _metaObject.Name, applicationName, out signout, null, false);
            }
            

            // The implementation snippet of the declaration becomes the body element when it is
            // not null.
            string body = ((ILanguageModelSnippetProvider)Interface).GetImplementationSnippet();

            StringBuilder sbInterface = new StringBuilder();

            string message;

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
            {
                if ((parentObject != null && !CheckUnique(parentObject.ProjectHandle, out message)))
                {
                    sbInterface.Append(string.Format("{{error '{0}'}}", message));
                }
            }
            sbInterface.Append(stHeader);
          
            // search for subobjects contributing to the interface
            Guid[] subguids = _metaObject.SubObjectGuids;

            // Children implementing IImplicitDeclarationSnippetProvider add their declaration
            // snippets after the header, each followed by a line break. A null snippet is skipped.
            foreach (Guid guidSub in subguids)
            {
                IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, guidSub);
                Debug.Assert(meta != null);
                if (meta.Object is IImplicitDeclarationSnippetProvider)
                {
                    IImplicitDeclarationSnippetProvider prov = meta.Object as IImplicitDeclarationSnippetProvider;
                    string interfaceSegment = prov.GetImplicitDeclarationSnippet();
                    if (interfaceSegment != null)
                        sbInterface.AppendFormat("{0}\r\n", interfaceSegment);
                }
            }

            // An empty interface or a null body is left out instead of being written as an empty
            // element.
            if (sbInterface.Length > 0)
                xmlWriter.WriteElementString("interface", sbInterface.ToString());

            if (body != null)
                xmlWriter.WriteElementString("body", body);

            xmlWriter.WriteEndElement();
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
            {
                xmlWriter.WriteStartElement("global-interface");

                xmlWriter.WriteAttributeString("id", XmlConvert.ToString(GUID_GUIDGVL));
                xmlWriter.WriteAttributeString("name", _metaObject.Name + "__GVL");

                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
                {
                    xmlWriter.WriteElementString("interface", s_stGlobalDecl_3560);
                }
                else
                {
                    xmlWriter.WriteElementString("interface", s_stGlobalDecl);
                }

                xmlWriter.WriteEndElement();
            }

            
            {
                // __persinit takes the stored _guidInitFunction as its id, and GetInterface refers
                // to the same guid in init_related_code. The slot attributes are fixed values.
                xmlWriter.WriteStartElement("pou");

                xmlWriter.WriteAttributeString("id", this._guidInitFunction.ToString());
                xmlWriter.WriteAttributeString("name", "__persinit");
                xmlWriter.WriteAttributeString("online_change_slot", "8465");
                xmlWriter.WriteAttributeString("download_slot", "8465");
                xmlWriter.WriteElementString("interface", GetInitialisationFunctionInterface(signout, _metaObject.Name, ExtendedPersistent()));
                // Both parts are built from signout. A null signout, which can happen when a
                // parser result does not implement ISignature2, gives an empty body and no index
                // variables.
                xmlWriter.WriteElementString("body", GetInitialisationFunctionCode(signout, _metaObject.Name, applicationName, _metaObject.ObjectGuid));

                xmlWriter.WriteEndElement();
            }

            {
                string stInterfaceExecuteFunctionBlock = GetWriteInstanceFunctionInterface(signout, _metaObject.Name);


                // Without map_to variables the write POU is not written and its model is removed
                // under _guidCyclicFunction, so a model put for it earlier is dropped.
                if (stInterfaceExecuteFunctionBlock == null)
                {
                    APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_metaObject.ProjectHandle, _guidCyclicFunction);
                }
                else if (stInterfaceExecuteFunctionBlock != null)
                {
                    xmlWriter.WriteStartElement("pou");

                    xmlWriter.WriteAttributeString("id", _guidCyclicFunction.ToString() );
                    xmlWriter.WriteAttributeString("name", "__var_persistent_write");
                    xmlWriter.WriteAttributeString("slot", "32500");
                    xmlWriter.WriteElementString("interface", stInterfaceExecuteFunctionBlock);
                    xmlWriter.WriteElementString("body", GetWriteInstanceFunctionCode(signout, _metaObject.ObjectGuid));

                    xmlWriter.WriteEndElement();
                }
            }


            // Closes language-model; the writer is then closed before the text is read.
            xmlWriter.WriteEndElement();

            xmlWriter.Close();

            return texWriter.ToString();
        }
        #endregion

        #region Behavior

        /// <summary>
        /// Child acceptance and relationship checks use the shared Common helpers, and parent
        /// acceptance is decided by the factory.
        /// </summary>
        public bool AcceptsChildObject(System.Type childObjectType)
        {
            return Common.AcceptsChildObject(childObjectType);
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return VarPersistentObjectFactory.CheckAcceptsParentObject(parentObject);
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return Common.CheckRelationships(parentObject, childObjects);
        }

        #endregion

        #region IObject Members

        /// <summary>
        /// Reports the embedded declaration as the only embedded object. The array holds null when
        /// none is set.
        /// </summary>
        public IEmbeddedObject[] EmbeddedObjects
        {
            get
            {
                return new IEmbeddedObject[] { _interface };
            }
        }

        /// <summary>
        /// Unique ids come from a generator owned by this instance.
        /// </summary>
        LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();
        public IUniqueIdGenerator UniqueIdGenerator
        {
            get
            {
                return _idGen;
            }
        }

        #endregion

        #region IFindReplace Members

        /// <summary>
        /// Returns null when the declaration does not implement IFindReplace.
        /// </summary>
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            IFindReplace findReplace = _interface as IFindReplace;
            return (findReplace != null ? findReplace.GetSearchableTextBlocks() : null);
        }

        #endregion

        #region PELTELOR.ElreVia.Core.Objects.IFindReplace2 Members

        /// <summary>
        /// Uses IFindReplace2 on the declaration when it is available. Otherwise it asks the
        /// declaration's extension provider through the XML protocol that CallFunction below also
        /// serves, with an Input root holding nPosition and nLength. Returns null when neither
        /// route applies.
        /// </summary>
        public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
        {
            SearchableTextBlock[] stb = null;
            if (_interface != null && _interface is IFindReplace2)
            {
                stb = ((IFindReplace2)_interface).GetSearchableTextBlocks(nPosition, nLength);
            }
            else if(_interface != null && _interface is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)_interface).IsFunctionAvailable("GetSearchableTextBlocks"))
            {
                // Input document: root Input with nPosition and nLength elements, their values
                // written as decimal text.
                XmlDocument parameters = new XmlDocument();
                parameters.AppendChild(parameters.CreateElement("Input"));

                parameters.DocumentElement.AppendChild(parameters.CreateElement("nPosition"));
                parameters.DocumentElement["nPosition"].InnerText = nPosition.ToString();

                parameters.DocumentElement.AppendChild(parameters.CreateElement("nLength"));
                parameters.DocumentElement["nLength"].InnerText = nLength.ToString();

                XmlDocument result = ((IGenericInterfaceExtensionProvider)_interface).CallFunction("GetSearchableTextBlocks", parameters);

                List<SearchableTextBlock> listResult = new List<SearchableTextBlock>();
                // Each SearchableTextBlock element is rebuilt. Ids and offsets that are not
                // elements of the expected name, or that do not parse, are skipped, and a missing
                // PositionIds or PositionOffsets element gives a null array.
                foreach (XmlNode node in result.DocumentElement.ChildNodes)
                {
                    if (node is XmlElement && node.Name == "SearchableTextBlock")
                    {
                        SearchableTextBlock tb = new SearchableTextBlock();
                        tb.Text = (node["Text"] != null ? node["Text"].InnerText : null);

                        if (node["PositionIds"] != null)
                        {
                            List<long> pids = new List<long>();
                            foreach (XmlNode idnode in node["PositionIds"].ChildNodes)
                            {
                                long pid;
                                if (idnode is XmlElement && idnode.Name == "PositionId" && long.TryParse(((XmlElement)idnode).InnerText, out pid))
                                    pids.Add(pid);
                            }
                            tb.PositionIds = pids.ToArray();
                        }
                        else
                        {
                            tb.PositionIds = null;
                        }

                        if (node["PositionOffsets"] != null)
                        {
                            List<int> offsets = new List<int>();
                            foreach (XmlNode offsetnode in node["PositionOffsets"].ChildNodes)
                            {
                                int offset;
                                if (offsetnode is XmlElement && offsetnode.Name == "PositionOffset" && int.TryParse(((XmlElement)offsetnode).InnerText, out offset))
                                    offsets.Add(offset);
                            }
                            tb.PositionOffsets = offsets.ToArray();
                        }
                        else
                        {
                            tb.PositionOffsets = null;
                        }

                        listResult.Add(tb);
                    }
                }
                stb = listResult.ToArray();
            }
            return stb;
        }

        #endregion

        #region PELTELOR.ElreVia.Core.Objects.IFindReplace Members

        /// <summary>
        /// Silently does nothing when the declaration does not support IFindReplace.
        /// </summary>
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            IFindReplace findReplace = _interface as IFindReplace;
            if (findReplace != null)
                findReplace.Replace(nPosition, nLength, stReplacement);
        }

        #endregion

        #region PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider Members

        /// <summary>
        /// Event calls go to the provider created in the constructor; when none exists they throw
        /// NotImplementedException.
        /// </summary>
        public void RaiseEvent(string stEvent, XmlDocument eventData)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
                _baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
            else
                throw new NotImplementedException();
        }

        public void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
                _baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
            else
                throw new NotImplementedException();
        }

        public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
                _baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Only GetSearchableTextBlocks is offered; a null name throws.
        /// </summary>
        public bool IsFunctionAvailable(string stFunction)
        {
            if (stFunction == null)
                throw new ArgumentNullException("stFunction");

            switch (stFunction)
            {
                case "GetSearchableTextBlocks":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Serves GetSearchableTextBlocks over XML. It reads nPosition and nLength from the input
        /// root, where long.Parse and int.Parse throw on missing or malformed values, calls the
        /// overload above, and writes each block under Output in the shape that overload parses. An
        /// unknown function name returns an empty Output element.
        /// </summary>
        public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
        {
            if (stFunction == null)
                throw new ArgumentNullException("stFunction");
            if (functionData == null)
                throw new ArgumentNullException("functionData");

            XmlDocument result = new XmlDocument();
            result.AppendChild(result.CreateElement("Output"));
            switch (stFunction)
            {
                case "GetSearchableTextBlocks":
                    {
                        long nPosition  = long.Parse(functionData.DocumentElement["nPosition"].InnerText);
                        int nLength     = int.Parse(functionData.DocumentElement["nLength"].InnerText);

                        SearchableTextBlock[] tbs = GetSearchableTextBlocks(nPosition, nLength);
                        if (tbs != null)
                        {
                            foreach (SearchableTextBlock tb in tbs)
                            {
                                XmlElement resElemTB = result.CreateElement("SearchableTextBlock");
                                result.DocumentElement.AppendChild(resElemTB);

                                if (tb.Text != null)
                                {
                                    XmlElement resElemTBText = result.CreateElement("Text");
                                    resElemTB.AppendChild(resElemTBText);
                                    resElemTBText.InnerText = tb.Text;
                                }

                                if (tb.PositionIds != null)
                                {
                                    XmlElement resElemPositionIds = result.CreateElement("PositionIds");
                                    resElemTB.AppendChild(resElemPositionIds);
                                    foreach (long pid in tb.PositionIds)
                                    {
                                        XmlElement resElemPositionId = result.CreateElement("PositionId");
                                        resElemPositionIds.AppendChild(resElemPositionId);
                                        resElemPositionId.InnerText = pid.ToString();
                                    }
                                }

                                if (tb.PositionOffsets != null)
                                {
                                    XmlElement resElemPositionOffsets = result.CreateElement("PositionOffsets");
                                    resElemTB.AppendChild(resElemPositionOffsets);
                                    foreach (int offset in tb.PositionOffsets)
                                    {
                                        XmlElement resElemPositionOffset = result.CreateElement("PositionOffset");
                                        resElemPositionOffsets.AppendChild(resElemPositionOffset);
                                        resElemPositionOffset.InnerText = offset.ToString();
                                    }
                                }
                            }
                        }
                    }
                    break;
            }
            return result;
        
        }

        
        #endregion

        #region PELTELOR.ElreVia.Core.LanguageModel.ISnippetProvider


        /// <summary>
        /// gets the declaration snippet; for extended persistent variables it is prefixed by the dummy attribute.
        /// </summary>
        internal string GetDeclarationSnippet()
        {
            bool cond1 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 30);
            bool cond2 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0);
            bool cond3 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0);
            bool addDummy = cond1 && !cond2 || cond3;


            if (addDummy && ExtendedPersistent())
            {
                // The counter makes the text change whenever CleanList increments it.
                // ExtendedPersistent runs only inside the version window, because && stops at a
                // false left side.
                string stAddDummy = "{attribute 'dummy' := '" + _nDummyAttributeCount.ToString() + "'}\r\n";
                return stAddDummy + ((ILanguageModelSnippetProvider)Interface).GetDeclarationSnippet();
            }

            return ((ILanguageModelSnippetProvider)Interface).GetDeclarationSnippet();
        }


        #endregion


        #region IPersistentGVLObject3 Members
        #region Persistent Variable Manager

        /// <summary>
        /// Queries the shared manager by object guid on each access. Without MetaObject a fresh
        /// empty list is returned, so anything added to it is lost.
        /// </summary>
        public LList<PersVariable> MyPersistents
        {
            get
            {
                if (_metaObject == null)
                    return new LList<PersVariable>(0);
                return PersistentVariableManager.Singleton.GetPersistentVariablesByGuid(this._metaObject.ObjectGuid);
            }
        }

        /// <summary>
        /// Reports whether the entry list no longer matches the declaration. It returns false for
        /// an empty list and true when any entry is a Dummy__ placeholder. Otherwise it is true
        /// when the freshly parsed declaration differs in count, or in any name at the same
        /// position, ignoring case. Example: entries [a, b] against a declaration of b followed by
        /// a give true.
        /// </summary>
        public bool CheckIfListIsChanged()
        {
            // if there are more variables in the PersistentVariableManager list than in the interface
            // than the list will be replaced, bc the next elrevia download will reset it to the interface values

            // The list is also treated as changed when it differs from the interface,
            // not only when it contains "Dummy" variables.
            bool bHasDummyVariables = false;

            if (MyPersistents.Count == 0)
            {
                return false;
            }
            else
            {
                foreach( PersVariable persVar in MyPersistents )
                {
                    if( persVar.Name.StartsWith( "Dummy__" ) )
                    {
                        bHasDummyVariables = true;
                        break;
                    }
                }

                bool bHasChanged = false;
                if( !bHasDummyVariables )
                {
                    // Temporarily Get new declaration Snippet and parse it again for a check
                    string stDeclSnippet = GetDeclarationSnippet();
                    // Parses the declaration including any dummy attribute, which is an attribute
                    // rather than a variable and so does not change the count.
                    ISignature2 sign = ParseSignature(_metaObject.Name, stDeclSnippet);
                    if (sign.All.Length != MyPersistents.Count)
                    {
                        // If count of vars is different than bHasChanged is definitively changed
                        bHasChanged = true;
                    }
                    else
                    {
                        // if name of vars is different in given order than bHasChanged is definitively changed
                        int ii = 0;
                        for (ii = 0; ii < MyPersistents.Count; ii++)
                        {
                            IVariable vardecl = sign.All[ii];
                            PersVariable persVar = MyPersistents[ii];
                            if (!String.Equals(vardecl.Name, persVar.Name, StringComparison.OrdinalIgnoreCase))
                            {
                                bHasChanged = true;
                                break;
                            }
                        }
                    }
                }

                return bHasDummyVariables || bHasChanged;
            }
        }

        /// <summary>
        /// Runs the same comparison as CheckIfListIsChanged and then always clears a non-empty
        /// list. Only when dummies or a mismatch were found is _nDummyAttributeCount incremented,
        /// which changes the text GetDeclarationSnippet produces.
        /// </summary>
        public void CleanList()
        {
            // if there are more variables in the PersistentVariableManager list than in the interface
            // than the list will be replaced, bc the next elrevia download will reset it to the interface values

            // The list is also treated as changed when it differs from the interface,
            // not only when it contains "Dummy" variables.
            bool bHasDummyVariables = false;

            if (MyPersistents.Count == 0)
            {
                return;
            }
            else
            {
                foreach (PersVariable persVar in MyPersistents)
                {
                    if( persVar.Name.StartsWith( "Dummy__" ) )
                    {
                        bHasDummyVariables = true;
                        break;
                    }
                }


                bool bHasChanged = false;
                if( !bHasDummyVariables )
                {
                    // Temporarily Get new declaration Snippet and parse it again for a check
                    string stDeclSnippet = GetDeclarationSnippet();
                    ISignature2 sign = ParseSignature(_metaObject.Name, stDeclSnippet);
                    if (sign.All.Length != MyPersistents.Count)
                    {
                        // If count of vars is different than bHasChanged is definitively changed
                        bHasChanged = true;
                    }
                    else
                    {
                        // if name of vars is different in given order than bHasChanged is definitively changed
                        int ii = 0;
                        for (ii = 0; ii < MyPersistents.Count; ii++)
                        {
                            IVariable vardecl = sign.All[ii];
                            PersVariable persVar = MyPersistents[ii];
                            if (!String.Equals(vardecl.Name, persVar.Name, StringComparison.OrdinalIgnoreCase))
                            {
                                bHasChanged = true;
                                break;
                            }
                        }
                    }
                }

                // A matching list is cleared too; the counter stays unchanged in that case.
                if (!bHasDummyVariables && !bHasChanged)
                {
                    MyPersistents.Clear();
                    return;
                }
                MyPersistents.Clear();
                _nDummyAttributeCount++;
            }
        }


        /// <summary>
        /// Expands an element into its leaf paths by asking the compile context for sub-elements.
        /// No sub-elements returns the element itself, and so does a single sub-element ending in
        /// ^. Anything else recurses into every sub-element with a null signature name, giving a
        /// flat list in the order the context returns.
        /// </summary>
        public LList<string> GetRecursiveSubelements(ICompileContext comcon, string stElem, string stSignatureName)
        {
            // Check recursively down the GVL variables and return all elements that are not other variablelists (except DUTs) in an array
            LList<string> ret = new LList<string>();

            bool bFound;
            string[] ss = comcon.SubElements(stSignatureName, stElem, out bFound);
            // A null or empty answer ends the recursion for this element.
            if (ss == null || ss.Length == 0)
            {
                ret.Add(stElem);
                return ret;
            }
            else if (ss.Length == 1 && ss[0].EndsWith("^"))
            {
                // list type
                ret.Add(stElem);
            }
            else
            {
                foreach (string stRet in ss)
                {
                    // Deeper levels pass no signature name, so only the first level is looked up
                    // within the list's signature.
                    ret.AddRange(GetRecursiveSubelements(comcon, stRet, null));
                }
            }

            return ret;
        }






        /// <summary>
        /// SaveActualValues
        /// </summary>
        /// <returns>
        ///
        ///  -2: didn't save and don't want to store (USER PROMPT)
        ///  -1: didn´t save due to error
        ///   0: saved with errors
        ///   1: ok
        /// </returns>
        public int SaveActualValues()
        {
            // Order of work: find or create a recipe manager under the parent object, then the
            // recipe definition named PersistentVariables below it. It asks before overwriting an
            // existing PersVars recipe, syncs the definition's variables with the list and saves
            // it. When the application is logged in, it then reads the current values into
            // PersVars. Requires a primary project and MetaObject.
            int     nProject    = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid    guidParent  = _metaObject.ParentObjectGuid;

            //GetMetaStub --> recipes in plcfolders or devices
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProject, guidParent);

            Guid guidRecManager     = Guid.Empty;   // save GUID when recmanager already exists
            Guid guidRecDefinition  = Guid.Empty;    // save GUID when recdefile already exists
            IMetaObject metadef     = null;

            // The first child whose type implements IRecipeManObject is used.
            foreach (Guid guidSub in stub.SubObjectGuids)
            {
                IMetaObjectStub stub2 = APEnvironment.ObjectMgr.GetMetaObjectStub(nProject, guidSub);
                if (typeof(IRecipeManObject).IsAssignableFrom(stub2.ObjectType))
                {
                    guidRecManager = guidSub;
                    break;
                }
            }


            #region section which deals with onlinemodification

            // May be null; every online-modification call below checks for that first.
            IOnlineUIServices5 iousvc = APEnvironment.OnlineUIMgrOrNull;

            //create RecManObject when it dosent exist
            if (guidRecManager == Guid.Empty)
            {
                // Add without undo because it possible that modifications added before this action should not affect this object
                IUndoManager undomanag = APEnvironment.ObjectMgr.GetUndoManager(nProject);
                // The manager is created inside a compound undo action with online modification
                // allowed, and both are ended in finally even when AddObject throws. A manager
                // that supports IRecipeManObject3 is created with RecipesInPlc false.
                try
                {
                    undomanag.BeginCompoundAction("CreateRecipeMgr");

                    IObjectFactory factory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(RecipeManObjectFactory);
                    IObject obj = factory.Create();
                    if (obj is IRecipeManObject3)
                    {
                        IRecipeManObject3 rMan3 = (IRecipeManObject3)obj;
                        rMan3.RecipesInPlc = false;
                    }
                    if (iousvc != null)
                        iousvc.BeginAllowOnlineModification();
                    // The new manager is added directly below the parent with an empty name.
                    guidRecManager = APEnvironment.ObjectMgr.AddObject(nProject, stub.ObjectGuid, Guid.NewGuid(), obj, "", -1);
                    
                }
                finally
                {
                    if (iousvc != null)
                        iousvc.EndAllowOnlineModification();
                    undomanag.EndCompoundAction();
                }
            }



            // The method ends with -1 only when the guid is still empty after the creation
            // attempt.
            IMetaObjectStub stubRecManager = null;
            if (guidRecManager != Guid.Empty)
                stubRecManager = APEnvironment.ObjectMgr.GetMetaObjectStub(nProject, guidRecManager);
            else
                return -1;

            //look for the recipe definition below the recipe manager
            IMetaObjectStub recstub = null;
            foreach (Guid guidSub in stubRecManager.SubObjectGuids)
            {
                recstub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProject, guidSub);
                // Matched by type and the exact name PersistentVariables. A created definition
                // gets the same name, so the next run finds it.
                if (typeof(IRecipeDefinitionObject).IsAssignableFrom(recstub.ObjectType) && recstub.Name == "PersistentVariables")
                {
                    guidRecDefinition = guidSub;
                    break;
                }
            }

            //create RecDefinitionObject when it dosent exist
            if (guidRecDefinition == Guid.Empty)
            {
                // Unlike the manager, the definition is created without a compound undo action,
                // but still with online modification allowed.
                try
                {
                    if (iousvc != null)
                        iousvc.BeginAllowOnlineModification();

                    IObjectFactory factory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(RecipeDefinitionObjectFactory);
                    IObject obj = factory.Create();
                    guidRecDefinition = APEnvironment.ObjectMgr.AddObject(nProject, guidRecManager, Guid.NewGuid(), obj, "PersistentVariables", -1);
                    
                }
                finally
                {
                    if (iousvc != null)
                        iousvc.EndAllowOnlineModification();
                }

            }

            //cancel if recdefile is missing
            if (guidRecDefinition == Guid.Empty)
            {
                return -1;
            }

            //check if recipe "PersVars" already exists and prompt -> overwrite
            bool bNewRec = true;
            {
                // bNewRec ends true when no recipe is named PersVars, including when the
                // definition has no recipes at all.
                IRecipeDefinitionObject recDefiObj = (IRecipeDefinitionObject)APEnvironment.ObjectMgr.GetObjectToRead(nProject, guidRecDefinition).Object;

                foreach (IRecipe rp in recDefiObj.Recipes)
                {
                    if (rp.Name == "PersVars")
                    {
                        bNewRec = false;
                        break;
                    }
                    else
                        bNewRec = true;
                }
            }
            //maybe override existing "PersVars"
            const int NOTHING_WRONG             =  1;
            // Return codes as listed in the summary. The -1 exits happen before the recipe
            // definition is modified, though a recipe manager may already have been created by
            // then.
            const int ERROR_OCCURED_BUT_SAVED   =  0;
            const int ERROR_OCCURED_NOT_SAVED   = -1;
            const int USER_NOT_WANT_TO_SAVE     = -2;

            if (!bNewRec)
            {
                // Answering No returns -2 without touching the definition.
                PromptResult pr = APEnvironment.MessageService.Prompt(Strings.OverwritePersistentVariables, PromptChoice.YesNo, PromptResult.Yes, "PromptOverwriteValues");
                if (pr.Equals(PromptResult.No))
                    return USER_NOT_WANT_TO_SAVE;
            }

            #endregion

            // The lengthy-operation callback is finished in the outer finally on every path,
            // including the early return when no application is logged in.
            IProgressCallback icallback = APEnvironment.Engine.StartLengthyOperation();
            try
            {
                icallback.NextTask(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SavingPersistentValues"), 1, String.Empty);

                // The definition is opened for modification here and stored with SetObject in the
                // inner finally, so changes made before an exception are stored as well.
                metadef = APEnvironment.ObjectMgr.GetObjectToModify(nProject, guidRecDefinition);

                IRecipeDefinitionObject2 recdefObj = null;
                
                try
                {
                    recdefObj = metadef.Object as IRecipeDefinitionObject2;

                    if (bNewRec)
                    {
                        IRecipe recPersistent = recdefObj.CreateRecipe("PersVars");
                        recdefObj.Recipes.Add(recPersistent);
                    }

                    // With a compiled reference context the variables come from the compiled
                    // signature and are expanded to leaf paths. Without one, the declaration is
                    // parsed and expanded by hand in the else branch.
                    ICompileContext comcon = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(stub.ObjectGuid);
                    if (comcon != null)
                    {
                        ISignature sign = comcon.GetSignature(_metaObject.ObjectGuid);
                        // Records every recipe variable name kept, renamed or created during the
                        // sync; anything not recorded is deleted afterwards.
                        Dictionary<string, string> processedVariables = new Dictionary<string, string>();

                        foreach (IVariable ivar in sign.All)
                        {

                            string stName = ivar.OrgName;
                            string stSignName = sign.OrgName;
                            // compile Date are packed into struct and are not visible in pureVar
                            // but it should be saved - so handled seperatly
                            if (ivar.HasAttribute("map_to"))
                            {
                                // For map_to variables the mapped instance path is used, and a
                                // null signature name turns off all list-name prefixing for it.
                                stName = ivar.GetAttributeValue("map_to");
                                stSignName = null;
                            }

                            // do this separate here
                            LList<string> vars = GetRecursiveSubelements(comcon, stName, stSignName);

                            // Leaf paths containing __ anywhere are skipped, which also covers the
                            // hidden __ variables of the header.
                            foreach (string stSub in vars)
                            {
                                // compiledata go in struct - skip that
                                if (stSub.Contains("__"))
                                    continue;

                                string stVar = stSub;
                                // The flag marks a leaf that lacks the list-name prefix and
                                // therefore has to be renamed when found.
                                bool bRemoveSignatureName = false;
                                // Full Path of subelement should be stored with signature name - PureVariable doesn't contain this
                                if (stSignName != null && !stVar.StartsWith(stSignName))
                                {
                                    bRemoveSignatureName = true;
                                }

                                // get and override existing Recipevariables
                                bool bFound = true;
                                // First pass: a recipe variable named exactly like the leaf is
                                // kept, and renamed to List.leaf when the leaf lacks the list
                                // name. Example: with list PersistentVars and leaf x, recipe
                                // variable x becomes PersistentVars.x.
                                foreach (IRecipeVariable recVar in recdefObj.Variables)
                                {
                                    if (recVar.VariableName == stVar)
                                    {
                                        if (bRemoveSignatureName)
                                        {
                                            // add signature name
                                            recVar.VariableName = stSignName + "." + stVar;
                                        }
                                        bFound = false;
                                        processedVariables[recVar.VariableName] = recVar.VariableName;
                                        break;
                                    }
                                    else
                                        bFound = true;
                                }

                                // Second pass for unmatched leaves tries the other spelling. A
                                // leaf without prefix is searched for as List.leaf; a leaf with
                                // the prefix is searched for without it, and the recipe variable
                                // is renamed to the full leaf. Example: leaf PersistentVars.y and
                                // recipe variable y give PersistentVars.y.
                                if (bFound)
                                {
                                    // "MyStruct.Var" comes without the signature name
                                    bRemoveSignatureName = false;
                                    string stName2 = stSub;
                                    if (stSignName != null && !stSub.StartsWith(stSignName))
                                    {
                                        stName2 = stSignName + "." + stSub;
                                    }
                                    if (stSignName != null && stSub.StartsWith(stSignName + "."))
                                    {
                                        stName2 = stSub.Substring(stSignName.Length + 1);
                                        bRemoveSignatureName = true;
                                    }

                                    foreach (IRecipeVariable recVar in recdefObj.Variables)
                                    {
                                        if (recVar.VariableName == stName2)
                                        {
                                            if (bRemoveSignatureName)
                                            {
                                                // remove unknown signature name
                                                recVar.VariableName = stSub;
                                            }
                                            bFound = false;
                                            processedVariables[recVar.VariableName] = recVar.VariableName;
                                            break;
                                        }
                                        else
                                            bFound = true;
                                    }
                                }


                                // create new Recipevariables for what not exists/found
                                if (bFound)
                                {
                                    // Leaves that are still unmatched get a new recipe variable,
                                    // prefixed with the list name unless already prefixed or
                                    // coming from a map_to path.
                                    IRecipeVariable recVar = recdefObj.CreateVariable();
                                    string stName3 = stSub;
                                    if (stSignName != null && !stSub.StartsWith(stSignName))
                                    {
                                        stName3 = stSignName + "." + stSub;
                                    }
                                    recVar.VariableName = stName3;
                                    recdefObj.Variables.Add(recVar);
                                    // The key is the final name after any rename, so the deletion
                                    // pass below compares against current names.
                                    processedVariables[recVar.VariableName] = recVar.VariableName;
                                }

                            }
                        }

                        // delete recipevariables which are not within the structure or GVL anymore
                        LList<IRecipeVariable> removeProcessed = new LList<IRecipeVariable>();

                        // Unrecorded recipe variables are collected first and removed in a second
                        // loop, so the collection is not changed while it is enumerated.
                        foreach (IRecipeVariable recVar in recdefObj.Variables)
                        {
                            if (!processedVariables.ContainsKey(recVar.VariableName))
                            {
                                removeProcessed.Add(recVar);
                            }
                        }

                        foreach (IRecipeVariable recVar in removeProcessed)
                        {
                            recdefObj.Variables.Remove(recVar);
                        }
                    }
                    else
                    {
                        // Without a reference context, structured and array variables are expanded
                        // by a work-list loop into leaf entries in complist, which are then added
                        // when missing. Other variables are added directly.
                        string stDeclSnippet = GetDeclarationSnippet();
                        ISignature2 sign = ParseSignature(_metaObject.Name, stDeclSnippet);
                        foreach (IVariable ivar in sign.All)
                        {
                            // TypeClass decides whether a variable needs expansion; every other
                            // class is handled as a single recipe variable.
                            if (   ivar.Type.Class == TypeClass.Structured
                                || ivar.Type.Class == TypeClass.Array)
                            {
                                // got compileDate
                                List<PersVariable> nextl = new List<PersVariable>();
                                // nprextl collects composite entries still to expand and is never
                                // cleared. userdeflst holds the entries already expanded, and
                                // complist the leaves.
                                List<PersVariable> nprextl = new List<PersVariable>();
                                // replace internal compiledata by ...
                                List<PersVariable> complist = new List<PersVariable>();
                                // ... user defined data types
                                List<PersVariable> userdeflst = new List<PersVariable>();

                                PersVariable persv = new PersVariable();
                                persv.Name = ivar.OrgName;
                                persv.Type = ivar.Type.ToString();
                                persv.TypeUserdef = ivar.Type.Class.ToString();

                                nextl.Add(persv);

                                // kind of recursive creation of type
                                IPreCompileContext4 preconCtx = APEnvironment.LanguageModelMgr.GetPrecompileContext(stub.ObjectGuid) as IPreCompileContext4;
                                // subTypeIterate keeps the value set for the last entry of each
                                // round, so a round whose last entry was already expanded stops
                                // the loop.
                                bool subTypeIterate = true;
                                bool bSubelementsFound = false;
                                while (subTypeIterate)
                                {
                                    bool bAlreadyDone = false;
                                    nprextl.AddRange(nextl.ToArray());

                                    foreach (PersVariable a in nextl)
                                    {
                                        foreach (PersVariable b in userdeflst) // if same name already done?
                                        {
                                            if (a.Name == b.Name)
                                            {
                                                bAlreadyDone = true;
                                                break;
                                            }
                                            else
                                                bAlreadyDone = false;
                                        }
                                        if (bAlreadyDone)
                                        {
                                            subTypeIterate = false;
                                            continue;
                                        }
                                        subTypeIterate = true;

                                        // For a user-defined type, the type name is parsed as an
                                        // expression and resolved in a fresh global scope. When
                                        // exactly one signature is found, its members not starting
                                        // with __ become Name.member entries, with composite ones
                                        // queued and simple ones kept as leaves. A missing
                                        // context, parser, scope or signature skips the entry.
                                        if (a.TypeUserdef == "Userdef")
                                        {
                                            ICompileContext compileContext = APEnvironment.LanguageModelMgr.GetCompileContext(stub.ObjectGuid);
                                            if (compileContext == null) continue;
                                            IScope2 iscope = compileContext.CreateGlobalIScope() as IScope2;

                                            IScanner Scan = APEnvironment.LanguageModelMgr.CreateScanner(a.Type, false, false, false, false);
                                            IParser4 parser = APEnvironment.LanguageModelMgr.CreateParser(Scan) as IParser4;
                                            if (parser == null || iscope == null) continue;
                                            IExpression iExpres = parser.ParseExpression();

                                            // Zero or several matching signatures are both treated
                                            // as unresolved.
                                            ISignature[] iSig = iscope.FindSignature(iExpres);
                                            ISignature signReturn = null;
                                            if (iSig != null && iSig.Length == 1)
                                                signReturn = iSig[0];

                                            if (signReturn == null) continue;

                                            foreach (IVariable ivarType in signReturn.All)
                                            {
                                                {
                                                    //skip intern stuff
                                                    if (ivarType.Name.StartsWith("__"))
                                                        continue;

                                                    // Example: entry cfg of a type with member speed
                                                    // yields cfg.speed, queued again when speed is
                                                    // itself user-defined or an array.
                                                    string newName = a.Name + '.' + ivarType.OrgName;

                                                    string newTypeUserdef = ivarType.Type.Class.ToString();
                                                    string newType = ivarType.Type.ToString();

                                                    PersVariable persvControl = new PersVariable();
                                                    persvControl.Name = newName;
                                                    persvControl.TypeUserdef = newTypeUserdef;
                                                    persvControl.Type = newType;

                                                    if (persvControl.TypeUserdef == "Userdef" || persvControl.Type.StartsWith("ARRAY"))
                                                    {
                                                        nprextl.Add(persvControl);
                                                    }
                                                    else
                                                        complist.Add(persvControl);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Other composite entries, such as arrays, are
                                            // expanded through the precompile context on the path
                                            // List.entry, and each sub-element name is appended to
                                            // the entry name without a separator.
                                            IIdentifierInfo[] iisubelements = preconCtx.FindSubelements(Guid.Empty, _metaObject.Name + "." + a.Name, FindSubelementsFlags.IgnoreCurrentSubelementKind, ref bSubelementsFound);
                                            foreach (IIdentifierInfo iisubelement in iisubelements)
                                            {
                                                string newName = a.Name + iisubelement.Name;

                                                string newTypeUserdef = iisubelement.Type.Class.ToString();
                                                string newType = iisubelement.Type.ToString();

                                                PersVariable persvControl = new PersVariable();
                                                persvControl.Name = newName;
                                                persvControl.TypeUserdef = newTypeUserdef;
                                                persvControl.Type = newType;

                                                if (persvControl.TypeUserdef == "Userdef" || persvControl.Type.StartsWith("ARRAY"))
                                                {
                                                    nprextl.Add(persvControl);
                                                }
                                                else
                                                    complist.Add(persvControl);
                                            }
                                        }
                                        // Marks the entry as expanded so later rounds skip it by
                                        // name.
                                        userdeflst.Add(a);
                                    }
                                    // The next round visits everything gathered in nprextl so far,
                                    // including entries already expanded; the name check above
                                    // skips those.
                                    nextl.Clear();
                                    nextl.AddRange(nprextl.ToArray());
                                }

                                // Create new recipevariables for what not exists/found
                                foreach (PersVariable pvar in complist)
                                {
                                    // Leaves are added unless a recipe variable already has the
                                    // name with or without the list prefix; a new one gets the
                                    // prefixed name.
                                    if (!string.IsNullOrEmpty(pvar.Name))
                                    {
                                        bool bFound = true;
                                        string stVar = pvar.Name;
                                        foreach (IRecipeVariable recVar in recdefObj.Variables)
                                        {
                                            if (recVar.VariableName == stVar)
                                            {
                                                bFound = false;
                                                break;
                                            }
                                            else
                                                bFound = true;
                                        }

                                        if (bFound)
                                        {
                                            if (!stVar.StartsWith(sign.OrgName))
                                            {
                                                // add signature name
                                                stVar = sign.OrgName + "." + stVar;
                                            }
                                            foreach (IRecipeVariable recVar in recdefObj.Variables)
                                            {
                                                if (recVar.VariableName == stVar)
                                                {
                                                    bFound = false;
                                                    break;
                                                }
                                                else
                                                    bFound = true;
                                            }
                                        }
                                        if (bFound)
                                        {
                                            IRecipeVariable recVar = recdefObj.CreateVariable();
                                            recVar.VariableName = stVar;
                                            recdefObj.Variables.Add(recVar);
                                        }
                                    }
                                }
                                // Composite variables are handled completely above and are not
                                // added under their own name.
                                continue;
                            }

                            // Var declaration

                            string siVar = ivar.OrgName;
                            // Simple variable: same lookup as for leaves, first by plain name and
                            // then with the list prefix, with the prefixed name used for a new
                            // recipe variable.
                            bool bFoundi = true;
                            foreach (IRecipeVariable recVar in recdefObj.Variables)
                            {
                                if (recVar.VariableName == siVar)
                                {
                                    bFoundi = false;
                                    break;
                                }
                                else
                                    bFoundi = true;
                            }

                            if (bFoundi)
                            {
                                if (!siVar.StartsWith(sign.OrgName))
                                {
                                    // add signature name
                                    siVar = sign.OrgName + "." + siVar;
                                }
                                foreach (IRecipeVariable recVar in recdefObj.Variables)
                                {
                                    if (recVar.VariableName == siVar)
                                    {
                                        bFoundi = false;
                                        break;
                                    }
                                    else
                                        bFoundi = true;
                                }
                            }

                            if (bFoundi)
                            {
                                IRecipeVariable recVari = recdefObj.CreateVariable();
                                recVari.VariableName = siVar;
                                recdefObj.Variables.Add(recVari);
                            }
                        }
                    }
                }
                finally
                {
                    // Saved even after an exception in the sync, so the definition keeps whatever
                    // had been applied.
                    APEnvironment.ObjectMgr.SetObject(metadef, true);
                }

                // Without a logged-in application the definition is saved but no values are read,
                // and the result is 0.
                IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(stub.ObjectGuid);
                if (app == null || !app.IsLoggedIn)
                    return ERROR_OCCURED_BUT_SAVED;

                if (recdefObj != null)
                {
                    CheckForInvalidTypes(recdefObj);

                    // Types are checked first, then current values are read from the PLC into
                    // PersVars; the online access object is disposed afterwards.
                    using (IRecipeDefinitionOnlineAccess rdoa = (recdefObj as IRecipeDefinitionObject2).CreateOnlineAccess())
                    {
                        if (rdoa != null)
                            rdoa.ReadToRecipe("PersVars", 3000, null);
                    }

                }
                return NOTHING_WRONG;
            }
            finally
            {
                icallback.Finish();
            }
        }

        /// <summary>
        /// Writes current values of persistent variables to PLC.
        /// </summary>
        /// <returns>true on success. false otherwise.</returns>
        public bool RestoreValues()
        {
            // determine MetaObjectStub for Application object (pou) that are package manager
            int nProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // Needs a logged-in application, a recipe manager under the parent, a definition named
            // PersistentVariables and a recipe PersVars. Any missing piece returns false with
            // nothing written, and unlike SaveActualValues nothing is created here.
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProject, _metaObject.ParentObjectGuid);
            Guid guidRecManager = Guid.Empty;
            Guid guidRecDefinition = Guid.Empty;
            IMetaObject metadef = null;

            IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(stub.ObjectGuid);
            if (app == null || !app.IsLoggedIn)
                return false;

            // check for recipe manager
            IMetaObjectStub stub2 = null;
            foreach (Guid guidSub in stub.SubObjectGuids)
            {
                stub2 = APEnvironment.ObjectMgr.GetMetaObjectStub(nProject, guidSub);
                if (typeof(IRecipeManObject).IsAssignableFrom(stub2.ObjectType))
                {
                    guidRecManager = guidSub;
                    break;
                }
            }
            // stub2 now refers to the recipe manager, because the search loop broke on it and a
            // missing manager has already returned.
            if (guidRecManager == Guid.Empty)
                return false;

            //check for recipe definition
            IMetaObjectStub recstub = null;
            foreach (Guid guidSub in stub2.SubObjectGuids)
            {
                recstub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProject, guidSub);
                if (typeof(IRecipeDefinitionObject).IsAssignableFrom(recstub.ObjectType) && recstub.Name == "PersistentVariables")
                {
                    guidRecDefinition = guidSub;
                    break;
                }
            }

            if (guidRecDefinition == Guid.Empty)
                return false;

            metadef = APEnvironment.ObjectMgr.GetObjectToRead(nProject, guidRecDefinition);
            IRecipeDefinitionObject2 recdefObj = metadef.Object as IRecipeDefinitionObject2;

            //check if recipe "PersVars" exists
            bool bNewRec = false;
            // Here bNewRec is true when the PersVars recipe exists.
            foreach (IRecipe rp in recdefObj.Recipes)
            {
                if (rp.Name == "PersVars")
                {
                    bNewRec = true;
                    break;                
                }
            }

            if (!bNewRec)
                return false;

            {
                if (recdefObj != null)
                {
                    CheckForInvalidTypes(recdefObj);

                    // Writes PersVars to the PLC after the type check; true is returned even when
                    // no online access could be created.
                    using (IRecipeDefinitionOnlineAccess rdoa = (recdefObj as IRecipeDefinitionObject2).CreateOnlineAccess())
                    {
                        if (rdoa != null)
                            rdoa.WriteRecipe("PersVars", 300, true);

                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Check the supplied RecipeDefinitionObject for invalid types. In case there were found any information will be added to the messages
        /// </summary>
        /// <param name="rdo">The RecipeDefinitionObject supplied for checking</param>
        private void CheckForInvalidTypes(IRecipeDefinitionObject rdo)
        {
            // When no checker implementation is available, nothing is checked and no messages are
            // added.
            Debug.Assert(rdo != null, "rdo != null");

            IRecipeDefinitionChecker checker = APEnvironment.TryCreateRecipeDefinitionChecker();
            if (checker != null)
                checker.CheckForInvalidTypesToMessageStorage(rdo);
        }


        /// <summary>
        /// Counts the Dummy__ entries in the manager list and reports the count through the message
        /// service; an empty list reports nothing.
        /// </summary>
        public void ShowDummyGaps()
        {
            bool bHasDummyVariables = false;
            int nCnt = 0;
            if (MyPersistents.Count == 0)
            {
                return;
            }
            foreach (PersVariable persVar in MyPersistents)
            {
                if (persVar.Name.StartsWith("Dummy__"))
                {
                    bHasDummyVariables = true;
                    nCnt += 1;
                }
            }
            if (bHasDummyVariables)
                APEnvironment.MessageService.Information("Actually " + Convert.ToString(nCnt) + " gap(s) found. To save storage space run 'Clean dummy gaps' command.", "DummyVariablesFound", nCnt);
            else
                APEnvironment.MessageService.Information("Actually no dummy variables found.", "NoDummyVariablesFound");
        }

        #endregion

               
        public bool ExtendedPersistent()
        {
            bool bCompilerVersionGreater35010 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0);
            Guid guidTarget = Guid.Empty;
            Guid guidDevice = Guid.Empty;
            if (_metaObject == null) return false;
            Guid guidParent = _metaObject.ParentObjectGuid;
            // The climb stops at the first device, so a device nested in another device decides
            // for the list.
            while (guidParent != Guid.Empty)
            {
                IMetaObjectStub objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(
                        _metaObject.ProjectHandle, guidParent);
                if (typeof(IDeviceObject).IsAssignableFrom(objStub.ObjectType))
                {
                    guidDevice = objStub.ObjectGuid;
                    break;
                }
                guidParent = objStub.ParentObjectGuid;
            }
            // check extended persistent var against device settings
            if (guidDevice == Guid.Empty) return false;
            IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, guidDevice);
            IDeviceObject idev = meta.Object as IDeviceObject;
            // IDeviceObject.DeviceIdentification is used here, because the target guid of the
            // device object depends on the application instead of the device
            if (idev == null)
                return false;

            // TargetSettingsMgr.Settings is used because the application id is not valid at this point in time
            ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(idev.DeviceIdentification);
            if (ts == null)
                return false;

            // The version-dependent default applies only when the setting itself is absent from
            // the target settings.
            return ts.GetBoolValue(LocalTargetSettings.ExtendedPersistentVariables.Path, bCompilerVersionGreater35010);
        }
        #endregion

        #region ISupportRefactoring Members

        /// <summary>
        /// Refactoring support and execution are delegated to the embedded declaration, which is
        /// the only object passed.
        /// </summary>
        public bool Supports(Type operation)
        {
            return RefactoringHelper.CheckRefactoringSupportForEmbeddedObjects(operation, new IEmbeddedObject[] { this.Interface });
        }

        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
        {
            return RefactoringHelper.PerformRefactoringForEmbeddedObjects(refactoringEvent, crossReferences, new IEmbeddedObject[] { this.Interface });
        }

        #endregion

        #region ILanguageModelProviderWithDependencies Members

        /// <summary>
        /// Stored id of the __persinit POU, which GetInterface also writes into init_related_code.
        /// A newly constructed object starts with a random guid.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("guidinit")]
        [StorageVersion("3.3.0.0")]
        private Guid _guidInitFunction = Guid.NewGuid();

        /// <summary>
        /// Id of the __var_persistent_write POU; it is also used to remove that POU's model when no
        /// map_to variables exist.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("guidcyclic")]
        [StorageVersion("3.3.1.0")]
        private Guid _guidCyclicFunction = Guid.NewGuid();

        #endregion



        /// <summary>
        /// Header of the list block; {0} is RETAIN or empty.
        /// </summary>
        private static string s_stDeclString = @"
			VAR_GLOBAL PERSISTENT {0}
			";

        private static string s_stImplVarsTemplate = @"
				{{attribute 'hide'}}
				__stApplicationName : STRING(31) := '{1}';
				{{attribute 'hide'}}
				__dwChecksum : DWORD := __CRC({0});
				{{attribute 'hide'}}
				__ulLength : DWORD := __MaxOffset({0});
				{{attribute 'hide'}}
				__bInitNew : BOOL  := FALSE;
				{{attribute 'hide'}}
				__bDummyForAlignment   : ARRAY [0..2] OF BYTE;
			";

        public static string s_stGlobalDecl = @"
			{implicit on}
			{attribute 'qualified_only'}
			VAR_GLOBAL CONSTANT
				{attribute 'hide'}
				{attribute 'noinit'}
				{warning disable C0228}
				__bInitNew2 : ARRAY [0..0] OF BOOL;
			END_VAR
			{implicit off}
			";

        public static string s_stGlobalDecl_3560 = @"
			{implicit on}
			{attribute 'qualified_only'}
			VAR_GLOBAL CONSTANT
				{attribute 'hide'}
				{attribute 'noinit'}
				{warning disable C0228}
				__bInitNew2 : ARRAY [0..0] OF BOOL := [0];
			END_VAR
			{implicit off}
			";

        /// <summary>
        /// Written into every generated interface as the authentication attribute.
        /// </summary>
        public static Guid GUID_AUTHENTIFICATION = new Guid("{d433c4d1-208a-4b7a-b4ba-e3c77e67e46b}");
    }

    #endregion
}
