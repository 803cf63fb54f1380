/*
 * Provides shared static helpers for the input assistant and smart coding: visibility checks for
 * signatures and variables, lookups that walk the object tree upward to find the owning
 * application or device, collection of keywords, operators, standard types and conversion
 * operators from a shared scanner, and gathering of the library manager items whose symbols should
 * be offered. The scanner is created once and then reused by every method that needs operator text
 * or operator lists. The library and application lookups go through the object manager with a
 * project handle and object guid. Variable and signature collection is handed to collector objects
 * that are walked first and then asked for their result.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.InputAssistant
{
    #region Common

    /// <summary>
    /// Common for Input Assistant / Smart Coding.
    /// </summary>
    public abstract class Common
    {
        /// <summary>
        /// Cached scanner shared by every scanner-based helper; it is only reached through the
        /// Scanner property, which creates it on first use.
        /// </summary>
        private static IScanner s_scanner;

        public static readonly Guid GUID_SVPOUS = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");

        public static readonly Guid GUID_SVDEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");

        /// <summary>
        /// Types registered by the static constructor; the TypesToExclude property hands out this
        /// same list instance, so additions made through either one show up in both.
        /// </summary>
        public static List<Type> s_typesToExclude = new List<Type>();

        static Common()
        {
            // The static constructor runs before any member of Common is first used, so these two
            // entries are always present by then.
            s_typesToExclude.Add(typeof(IDeviceObject));
            s_typesToExclude.Add(typeof(IPlcLogicObject));
        }

        /// <summary>
        /// Returns the upper case name, extended by the library path or by "_P" for a context without application.
        /// </summary>
        public static string GetKey(string stName, IPreCompileContext pcc)
        {
            // Upper-casing with the invariant culture makes the key case-insensitive, e.g. "myVar"
            // becomes "MYVAR" before any suffix is added.
            string stKey = stName.ToUpperInvariant();
            // A context that is not an IPreCompileContext7 gets no suffix, so the key is just the
            // upper-case name.
            IPreCompileContext7 pcc7 = pcc as IPreCompileContext7;
            if (pcc7 != null)
            {
                // With no library path and an empty application guid, "myVar" becomes "MYVAR_P".
                // With a library path "Lib" it becomes "MYVAR_Lib", whatever the application guid
                // is.
                if (String.IsNullOrEmpty(((IPreCompileContext)pcc7).LibraryPath))
                {
                    if (((ICompileContextCommon)pcc7).ApplicationGuid == Guid.Empty)
                        stKey += "_P";
                }
                else
                    stKey = stKey + "_" + ((IPreCompileContext)pcc7).LibraryPath;
            }
            return stKey;
        }

        public static List<Type> TypesToExclude
        {
            get
            {
                return s_typesToExclude;
            }
        }

        #region Attributes

        /// <summary>
        /// Checks if to exclude a signature from presentation depending on its compile attribute.
        /// </summary>
        /// <remarks>
        /// Do not prohibit presentation of the following signatures: 
        /// - POUs with hidden attribute but with property attribute
        /// - POUs with attribute "show" set
        /// </remarks>
        /// <param name="signature">Signature to check.</param>
        /// <returns>
        /// true if the signature can be shown.
        /// false if the signature has one of the attributes, that must be excluded from presentation.
        /// </returns>
        public static bool Check(ISignature signature)
        {
            // IO configuration GVLs are accepted before any flag or attribute is tested, so even a
            // hidden or system one is shown.
            if (IsIOConfigGVL(signature))
                return true;

            // Because && binds tighter than ||, this reads as Hidden or Opaque or System, or
            // ((implicit from a library, or hidden by usage, implementation attribute or final
            // modifier) without the property attribute), or implicit code. If any of these holds,
            // only the show attribute keeps the signature visible.
            if (signature.GetFlag(SignatureFlag.Hidden) ||
                signature.GetFlag(SignatureFlag.Opaque) ||
                signature.GetFlag(SignatureFlag.System) ||
                (((
                signature.GetFlag(SignatureFlag.Implicit) && !String.IsNullOrEmpty(signature.LibraryPath))
                || VisibilityUtil.IsHiddenSignature(signature, GUIHidingFlags.UsageHidden | GUIHidingFlags.ImplAttributeHidden | GUIHidingFlags.ModifierFinal)
                ) && !signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) || signature.HasAttribute(CompileAttributes.ATTRIBUTE_IMPLICIT_CODE)))
                if (!signature.HasAttribute(CompileAttributes.ATTRIBUTE_SHOW))
                    return false;

            return true;
        }

        public static bool Check(ISignature6 signature, IVariable variable, ISignature signCurrent)
        {
            // Passing the complement of A_General asks for every hiding reason except the general
            // one; a variable is accepted when none of those reasons hides it.
            return !VisibilityUtil.IsHiddenVariable(signature, variable, ~GUIHidingFlags.A_General, signCurrent);
        }

        [Obsolete("Use Check(ISignature6, IVariable) instead")]
        public static bool Check(IVariable variable)
        {
            // Forwards with no owning signature and no current signature, so the visibility test
            // runs without any context about where the variable lives.
            return Check(null, variable, null);
        }

        #endregion

        #region Statics

        /// <summary>
        /// returns true if one of the types is structured or an array of struct/FB/unit.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsStructured(IType type)
        {
            // A null type counts as not structured, so callers do not need to check for null
            // first.
            if (type == null)
                return false;
            switch (type.Class)
            {
                case TypeClass.Struct:
                // References count as structured together with structs and units, so the assistant
                // treats a REFERENCE TO a struct like the struct itself.
                case TypeClass.Reference:
                case TypeClass.Unit:
                    return true;
                case TypeClass.Array:
                    // For an array the element type decides, and the call recurses through nested
                    // arrays: ARRAY OF ARRAY OF a struct goes Array, Array, Struct and returns
                    // true. A node of class Array that is not an IArrayType returns false.
                    IArrayType arrType = type as IArrayType;
                    if (arrType == null)
                        return false;
                    return IsStructured(arrType.Base);
                default:
                    return false;
            }
        }

        /// <summary>
        /// returns true if both signatures object guids are not empty and both signatures have the same parent.
        /// </summary>
        /// <param name="signature1"></param>
        /// <param name="signature2"></param>
        /// <returns></returns>
        public static bool IsBrother(ISignature signature1, ISignature signature2)
        {
            // Both signatures must exist and both must have a non-empty parent object guid; a
            // top-level signature never counts as a brother.
            if (signature1 == null || signature2 == null)
                return false;

            if (signature1.ParentObjectGuid == Guid.Empty || signature2.ParentObjectGuid == Guid.Empty)
                return false;

            // A signature is not its own brother, even though it shares its own parent. The test
            // compares references, so two distinct instances of the same signature still pass it.
            if (signature1 == signature2)
                return false;

            if (signature1.ParentObjectGuid == signature2.ParentObjectGuid)
                return true;

            return false;
        }

        /// <summary>
        /// Returns true if the signature is a child of the current signature.
        /// </summary>
        public static bool IsCallableChildMethod(ISignature signature, ISignature signCurrent)
        {
            if (signCurrent == null || signature == null)
                return false;

            // First case: the signature sits directly under signCurrent and is a method or
            // interface method. A method marked with the property attribute is not counted here.
            if (signature.ParentObjectGuid != Guid.Empty && signature.ParentObjectGuid == signCurrent.ObjectGuid)
                if (signature.POUType == Operator.METHOD ||
                    signature.POUType == Operator.IMETHOD)
                    if (!signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                        return true;

            // Second case: both have the same non-empty parent, e.g. two methods of one function
            // block. Nothing here excludes signature being signCurrent itself.
            if (signCurrent.ParentObjectGuid != Guid.Empty && signCurrent.ParentObjectGuid == signature.ParentObjectGuid)
                return true;

            return false;
        }

        /// <summary>
        /// Returns false if signParent has a sub signature with the name of signSub.
        /// </summary>
        /// <param name="pcc"></param>
        /// <param name="signSub"></param>
        /// <param name="signParent"></param>
        /// <returns></returns>
        public static bool IsDerived(IPreCompileContext pcc, ISignature signSub, ISignature signParent)
        {
            // Only the direct sub signatures of signParent are searched, and the name match is
            // case-sensitive: "Foo" and "FOO" do not match, so the result stays true.
            ISignature[] allSignatures = pcc.GetSubSignatures(signParent.ObjectGuid);
            foreach (ISignature signature in allSignatures)
                if (signature.Name == signSub.Name)
                    return false;
            return true;
        }

        public static bool CheckAccess(ISignature signature, IVariable variable)
        {
            // Interfaces skip both checks below, so for them only variables with the property
            // attribute are accessible.
            if (signature.POUType != Operator.INTERFACE)
            {
                // Parameters, locals and return values are reachable from inside any non-interface
                // POU.
                if (variable.GetFlag(VarFlag.Input) || variable.GetFlag(VarFlag.Output) || variable.GetFlag(VarFlag.InOut) || variable.GetFlag(VarFlag.Local) || variable.GetFlag(VarFlag.Return))
                    return true;

                // Public or private instance variables count too, but only inside methods, or
                // inside function blocks when the smart coding option to show all instance
                // variables is on.
                if (signature.POUType == Operator.METHOD
                    || (signature.POUType == Operator.FUNCTION_BLOCK && SmartCodingOptionsHelper.ShowAllInstanceVars))
                    if (variable.GetFlag(VarFlag.Public) || variable.GetFlag(VarFlag.Private))
                        return true;
            }

            // The property attribute grants access whatever the POU type is, interfaces included.
            if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                return true;

            return false;
        }

        #endregion

        /// <summary>
        /// Lazily creates one scanner with an empty source text and four boolean options switched
        /// off, then returns that same instance on every later call.
        /// </summary>
        private static IScanner Scanner
        {
            get
            {
                if (s_scanner == null)
                    s_scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(string.Empty, false, false, false, false);

                return s_scanner;
            }
        }

        /// <summary>
        /// Returns the name of the object that holds the variable's declaration, found through the
        /// object guid of its source position. It returns null when any input or that guid is
        /// missing, or when the object does not exist in the chosen project.
        /// </summary>
        public static string FindOriginBySourcePosition(IPreCompileContext pcc, IVariable variable)
        {
            if (pcc == null || variable == null || variable.SourcePosition == null || variable.SourcePosition.ObjectGuid == Guid.Empty)
                return null;

            // By default the object is looked up in the primary project. A library context
            // switches to the loaded project whose Id matches the library path, and keeps the
            // primary project when no project matches.
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            if (!String.IsNullOrEmpty(pcc.LibraryPath))
            {
                IProject library = GetProjectByLibraryId(pcc.LibraryPath);
                if (library != null)
                    nProjectHandle = library.Handle;
            }

            IMetaObjectStub originStub = null;
            // ExistsObject is checked first, so a guid that is missing from the chosen project
            // gives null instead of reaching GetMetaObjectStub.
            if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, variable.SourcePosition.ObjectGuid))
                originStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, variable.SourcePosition.ObjectGuid);

            if (originStub != null)
                return originStub.Name;

            return null;
        }

        public static IProject GetProjectByLibraryId(string stLibraryId)
        {
            // Returns the first loaded project whose Id matches the library id, ignoring case
            // (ordinal comparison), or null if none does.
            foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
                if (String.Compare(proj.Id, stLibraryId, StringComparison.OrdinalIgnoreCase) == 0)
                    return proj;

            return null;
        }

        #region Collect all from pool with filter

        /// <summary>
        /// The three callback types below are declared here but not used anywhere in this class.
        /// </summary>
        public delegate bool CollectVariablesCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel);

        public delegate bool CollectSignaturesCallback(IPreCompileContext pcc, ISignature signature, ISignature signParent);

        public delegate bool CollectSubSignaturesCallback(IPreCompileContext pcc, ISignature signature, ISignature signSub);

        #endregion

        #region Collect from scanner
        
        /// <summary>
        /// Filter for the keyword and operator collectors: returning false drops that operator, and
        /// a null callback accepts every operator.
        /// </summary>
        public delegate bool CollectOperatorsCallback(Operator op, string stOperator);

        public static string GetPOUTypeString(ISignature signature)
        {
            if (signature == null)
                throw new ArgumentNullException("signature");

            // The checks run in order: the enum flag wins over everything else, then the property
            // attribute, then the scanner's text for the POU type.
            if (signature.GetFlag(SignatureFlag.Enum))
                return "ENUM";

            if (signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
            {
                // A transition is also marked as a property, so it has to be checked inside the
                // property branch to get its own label.
                if (signature.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION))
                    return "TRANSITION";
                else
                    return "PROPERTY";
            }

            return Scanner.GetOperatorText(signature.POUType);
        }


        /// <summary>
        /// Returns an empty string for a missing variable or type, so callers can show the result
        /// directly.
        /// </summary>
        public static string GetTypeString(IVariable variable)
        {
            if (variable == null || variable.Type == null)
                return string.Empty;

            // Boolean types are shown as "BIT" rather than by the type's own text, and reference
            // types get the "REFERENCE TO " prefix added in front of the type text.
            if (variable.Type.Class == TypeClass.Boolean)
                return "BIT";
            else if (variable.Type.Class == TypeClass.Reference)
                return "REFERENCE TO " + variable.Type.ToString();

            return variable.Type.ToString();
        }

        public static string GetOperatorText(Operator op)
        {
            return Scanner.GetOperatorText(op);
        }

        #region Standard Types

        /// <summary>
        /// Builds one reserved-symbol item per distinct spelling of each standard data type. The
        /// lower-case and upper-case texts are each passed through the callback on their own, so
        /// the callback can accept one spelling and reject the other.
        /// </summary>
        public static IInputAssistantItem[] CollectStandardTypes(AcceptOperatorEventHandler callback)
        {
            Operator[] rgOps = Scanner.GetDataTypes();
            // Keyed by the operator text, so when both spellings are the same text only one item
            // is kept, and a later assignment overwrites an earlier item with the same key.
            LDictionary<string, IInputAssistantItem> ht = new LDictionary<string, IInputAssistantItem>();
            if (rgOps != null)
            {
                string category = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StandardDatatype");
                string val;
                foreach (Operator op in rgOps)
                {
                    // BIT is left out of the standard types offered here.
                    if (op == Operator.BIT)
                        continue;

                    val = Scanner.GetOperatorText(op, false /* not uppercase */);
                    if (callback == null || callback(op, val) == true)
                        ht[val] = new ReservedSymbolInputAssistantItem(val, category);

                    val = Scanner.GetOperatorText(op, true /* uppercase */);
                    if (callback == null || callback(op, val) == true)
                        ht[val] = new ReservedSymbolInputAssistantItem(val, category);
                }
            }
            // The array is sized from the dictionary count and filled from its values. With no
            // data types, or when the callback rejects everything, the result is an empty array
            // and never null.
            IInputAssistantItem[] result = new IInputAssistantItem[ht.Count];
            ht.Values.CopyTo(result, 0);
            return result;
        }

        #endregion

        #region Scanners and callbacks

        /// <summary>
        /// Returns true when no feature settings manager is available. Otherwise it reads the
        /// "support-extended-programming-features" setting of the "language-model" feature, passing
        /// true as the last argument.
        /// </summary>
        static bool SupportsExtendedProgrammingFeatures
        {
            get
            {
                IFeatureSettingsManager mgr = APEnvironment.FeatureSettingsMgrOrNull;
                return mgr == null || mgr.GetFeatureSettingValue("language-model", "support-extended-programming-features", true);
            }
        }

        /// <summary>
        /// Returns false for every operator when extended features are supported. Only when they
        /// are not supported does it flag the listed double-underscore operators so the collectors
        /// can leave them out.
        /// </summary>
        static bool IsExtendedProgrammingFeature(Operator op)
        {
            if (SupportsExtendedProgrammingFeatures)
                return false;

            switch (op)
            {
                case Operator.__CONTINUE:
                case Operator.__DELETE:
                case Operator.__FOR:
                case Operator.__INITNEW:
                case Operator.__NEW:
                case Operator.__PROXYOF:
                case Operator.__QUERYINTERFACE:
                case Operator.__QUERYPOINTER:
                case Operator.__SIZEOF:
                case Operator.__TRY:
                case Operator.__VARIADIC:
                case Operator.__XADR:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Adds TRUE and FALSE after the filtered keywords. These two are added every time and are
        /// never passed through the callback.
        /// </summary>
        public static LList<IInputAssistantItem> CollectKeywords(IECLanguage language, CollectOperatorsCallback callbackCollectorOperators)
        {
            LList<IInputAssistantItem> result = CollectKeywordsSkipBooleanConstants(language, callbackCollectorOperators);

            string stCategory = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Keyword");
            result.Add(new ReservedSymbolInputAssistantItem("TRUE", stCategory));
            result.Add(new ReservedSymbolInputAssistantItem("FALSE", stCategory));
            return result;
        }

        public static LList<IInputAssistantItem> CollectKeywordsSkipBooleanConstants(IECLanguage language, CollectOperatorsCallback callbackCollectorOperators)
        {
            // Keywords come from the scanner for the given language. A null array gives an empty
            // list.
            Operator[] opsKeywords = Scanner.GetKeywords(language);
            LList<IInputAssistantItem> result = new LList<IInputAssistantItem>();
            string stCategory = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Keyword");
            if (opsKeywords != null)
            {
                string operatorText;
                foreach (Operator op in opsKeywords)
                {
                    // Each keyword is first checked against the extended-feature filter, then
                    // against the callback, and is added only if it passes both.
                    operatorText = Scanner.GetOperatorText(op);
                    if (!IsExtendedProgrammingFeature(op))
                        if (callbackCollectorOperators == null || callbackCollectorOperators(op, operatorText) == true)
                            result.Add(new ReservedSymbolInputAssistantItem(operatorText, stCategory));
                }
            }
            return result;
        }

        public static LList<IInputAssistantItem> CollectOperators(IECLanguage language, CollectOperatorsCallback callbackCollectorOperatos, bool bIntelliSense)
        {
            // Operators come from the scanner for the given language. Unknown is skipped, and a
            // null array gives an empty list.
            Operator[] opsOperators = Scanner.GetOperators(language);
            LList<IInputAssistantItem> result = new LList<IInputAssistantItem>();
            if (opsOperators != null)
            {
                string stCategory = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Operator");

                string operatorText;
                foreach (Operator op in opsOperators)
                {
                    if (op == Operator.Unknown)
                        continue;

                    operatorText = Scanner.GetOperatorText(op);

                    // When bIntelliSense is false every operator goes on to the later filters.
                    // When it is true, an operator whose text has at most two characters or starts
                    // with "__" is kept only if it is one of the operators listed here. For
                    // example, a two-character text is dropped unless its operator is in that
                    // list.
                    if (!bIntelliSense
                        || operatorText.Length > 2 && !operatorText.StartsWith("__")
                        || op == Operator.ISTRIGGERED || op == Operator.EXTREF || op == Operator.CREATE_EVENT
                        || op == Operator.CREATE_TIMER || op == Operator.DEFINED || op == Operator.ISTICKCOUNT
                        || op == Operator.SIGOFCOUNT || op == Operator.MIN || op == Operator.MAX || op == Operator.LIMIT
                        || op == Operator.SWAP || op == Operator.MUX)
                        if (!IsExtendedProgrammingFeature(op))
                            if (callbackCollectorOperatos == null || callbackCollectorOperatos(op, operatorText) == true)
                                result.Add(new ReservedSymbolInputAssistantItem(operatorText, stCategory));
                }
            }
            return result;
        }

        public delegate bool CollectConversionOperatorsCallback(string stConversionOperator);

        public static LList<IInputAssistantItem> CollectConversionOperators(CollectConversionOperatorsCallback callback)
        {
            // Conversion operators come as plain strings from the scanner, so the callback gets
            // only the text and no Operator value.
            string[] rgConvOps = Scanner.GetConversionOperators();
            LList<IInputAssistantItem> result = new LList<IInputAssistantItem>();
            if (rgConvOps != null)
            {
                string stCategory = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ConversionOperator");
                foreach (string stConvOp in rgConvOps)
                    if (callback == null || callback(stConvOp) == true)
                        result.Add(new ReservedSymbolInputAssistantItem(stConvOp, stCategory));
            }

            return result;
        }

        public delegate bool CollectLabelsCallback(ILabelStatement labelStmt);

        #endregion

        #region Image indices

        /// <summary>
        /// Recognises IO configuration GVLs by name prefix. Names shorter than ten characters are
        /// rejected first, and the three-character check lets most other names return false before
        /// any StartsWith call.
        /// </summary>
        public static bool IsIOConfigGVL(ISignature signature)
        {
            string stName = signature.Name;
            if (stName.Length < 10)
                return false;

            if (stName[0] == 'I' && stName[1] == 'O' && stName[2] == 'C')
                if (signature.Name.StartsWith("IOCONFIG_GLOBALS_MAPPING") ||
                    signature.Name.StartsWith("IOCONFIG_GLOBALS") ||
                    signature.Name.StartsWith("IOCONFIGREMOTE_GLOBALS"))
                    return true;

            return false;
        }

        /// <summary>
        /// A GVL icon is used for IO configuration GVLs and for any signature that has the
        /// "inputassistant_usegvlicon" attribute.
        /// </summary>
        public static bool UseGVLIcon(ISignature signature)
        {
            Debug.Assert(signature != null, "signature != null");
            return IsIOConfigGVL(signature) || signature.HasAttribute("inputassistant_usegvlicon");
        }

        #endregion

        /// <summary>
        /// Walks from the object up through its parents and returns the nearest ancestor, the
        /// object itself included, whose type is an application object. It returns Guid.Empty when
        /// the walk reaches a root or a missing stub first.
        /// </summary>
        public static Guid GetApplicationGuid(int nProjectHandle, Guid objectGuid)
        {
            if (nProjectHandle < 0 ||
                objectGuid == Guid.Empty)
                return Guid.Empty;
            for (IMetaObjectStub objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid); objStub != null; objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objStub.ParentObjectGuid))
            {
                if (typeof(IApplicationObject).IsAssignableFrom(objStub.ObjectType))
                    return objStub.ObjectGuid;
                // The stub for the object itself is read without a prior ExistsObject check; the
                // loop also ends when GetMetaObjectStub returns null.
                if (objStub.ParentObjectGuid == Guid.Empty)
                    break;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Two modes. With an empty object guid it returns every application object in the project.
        /// With a given object it returns the application objects found on the way from that object
        /// up to its root, nearest first.
        /// </summary>
        public static LList<Guid> FindApplicationGuids(int nProjectHandle, Guid objectGuid)
        {
            LList<Guid> applicationGUIDs = new LList<Guid>();
            // A negative handle combined with an empty guid falls into the else branch and returns
            // null, not an empty list.
            if (nProjectHandle >= 0 && objectGuid == Guid.Empty)
            {
                // A null object array returns null, so callers have to tell null apart from an
                // empty list.
                Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
                if (allObjects == null)
                    return null;
                foreach (Guid guid in allObjects)
                {
                    IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                    if (metaObjectStub != null && typeof(IApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType))
                        applicationGUIDs.Add(guid);
                }
            }
            else
            {
                // In this mode an invalid handle, an empty guid or a missing object returns null.
                if (nProjectHandle < 0 || objectGuid == Guid.Empty || !APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
                    return null;
                for (IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid); metaObjectStub != null; metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, metaObjectStub.ParentObjectGuid))
                {
                    if (typeof(IApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType))
                        applicationGUIDs.Add(metaObjectStub.ObjectGuid);
                    // The walk stops at a root or at a parent that no longer exists, keeping the
                    // applications already found.
                    if (metaObjectStub.ParentObjectGuid == Guid.Empty || !APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, metaObjectStub.ParentObjectGuid))
                        break;
                }
            }
            return applicationGUIDs;
        }

        /// <summary>
        /// Finds the device above the object. If there is none, it tries the device above the
        /// active application. It then returns the target settings registered under that device's
        /// identification, or null when no device or device object is found.
        /// </summary>
        public static ITargetSettings GetTargetSettings(int nProjectHandle, Guid objectGuid)
        {
            Guid deviceGuid = GetDeviceGuid(nProjectHandle, objectGuid);
            if (deviceGuid == Guid.Empty)
            {
                Guid activeApplicationGuid = ActiveApplicationGuid;
                if (activeApplicationGuid != Guid.Empty)
                    deviceGuid = GetDeviceGuid(nProjectHandle, activeApplicationGuid);
            }
            if (deviceGuid != Guid.Empty)
            {
                IMetaObject objectToRead = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, deviceGuid);
                if (objectToRead != null)
                {
                    IDeviceObject deviceObject = objectToRead.Object as IDeviceObject;
                    if (deviceObject != null)
                        return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the object itself if it is a device, otherwise the nearest device ancestor. It
        /// returns Guid.Empty for bad input, a missing parent, or a root reached without finding a
        /// device.
        /// </summary>
        public static Guid GetDeviceGuid(int nProjectHandle, Guid guid)
        {
            if (nProjectHandle < 0 || guid == Guid.Empty || !APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guid))
                return Guid.Empty;
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid);
            if (metaObject == null)
                return Guid.Empty;
            if (metaObject.Object is IDeviceObject)
                return metaObject.ObjectGuid;
            while (metaObject.ParentObjectGuid != Guid.Empty)
            {
                // ExistsObject is checked before each parent is read, so a parent that is gone
                // ends the search with Guid.Empty.
                if (!APEnvironment.ObjectMgr.ExistsObject(metaObject.ProjectHandle, metaObject.ParentObjectGuid))
                    return Guid.Empty;
                metaObject = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ParentObjectGuid);
                if (metaObject == null)
                    return Guid.Empty;
                if (metaObject.Object is IDeviceObject)
                    return metaObject.ObjectGuid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Returns Guid.Empty when there is no primary project.
        /// </summary>
        public static Guid ActiveApplicationGuid
        {
            get
            {
                IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
                if (primaryProject != null)
                    return primaryProject.ActiveApplication;
                return Guid.Empty;
            }
        }

        /// <summary>
        /// An object counts as a pool object when its parent chain reaches a root without passing
        /// an application object. An application anywhere on the chain, the object itself included,
        /// or a missing parent makes it false.
        /// </summary>
        public static bool IsPoolObject(int nProjectHandle, Guid objectGuid)
        {
            if (nProjectHandle < 0 || objectGuid == Guid.Empty || !APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
                return false;

            for (IMetaObjectStub objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid); objStub != null; objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objStub.ParentObjectGuid))
            {
                if (typeof(IApplicationObject).IsAssignableFrom(objStub.ObjectType))
                    return false;
                if (objStub.ParentObjectGuid == Guid.Empty)
                    return true;
                if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objStub.ParentObjectGuid))
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Returns true when no feature settings manager is available. Otherwise it reads the
        /// "show-system-symbols" setting of the "smart-coding" feature, passing false as the last
        /// argument.
        /// </summary>
        private static bool ShowSystemSymbolsProgrammingFeatures
        {
            get
            {
                IFeatureSettingsManager mgr = APEnvironment.FeatureSettingsMgrOrNull;
                return mgr == null || mgr.GetFeatureSettingValue("smart-coding", "show-system-symbols", false);
            }
        }

        /// <summary>
        /// Get libs that provides variables
        /// </summary>
        /// <param name="iaScope"></param>
        /// <param name="bAll">Returns true if all should be returned, false if psydolibs should be filtered out</param>
        /// <returns></returns>
        public static LDictionary<string, ILibManItem> GetLibManItems(InputAssistantScope iaScope, bool bAll)
        {
            // The result maps each library path to the library manager item that provides it. A
            // negative project handle returns an empty dictionary.
            int nProjectHandle = iaScope.ProjectHandle;
            Guid objectGuid = iaScope.ObjectGuid;

            LDictionary<string, ILibManItem> result = new LDictionary<string, ILibManItem>();
            if (nProjectHandle < 0)
                return result;
            
            LList<ILibManObject> slibman = new LList<ILibManObject>();
            Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
            // Looks for a library manager object at the root of the project. The break ends the
            // scan after the first one found, so at most one root library manager is taken.
            foreach (Guid objGuid in allObjects)
            {
                IMetaObjectStub objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);
                if (objStub.ParentObjectGuid == Guid.Empty)
			{
                    if( typeof(ILibManObject).IsAssignableFrom( objStub.ObjectType ) )
                    {
                        IMetaObject libObj = APEnvironment.ObjectMgr.GetObjectToRead(objStub.ProjectHandle, objGuid);
                        slibman.Add((ILibManObject)libObj.Object);
                        break;
                    }
			}
            }
            
            LList<Guid> guids = null;
            // A pool object is visible from every application, so the library managers of all
            // applications are added. Otherwise only the applications above the object are used.
            if (IsPoolObject(nProjectHandle, objectGuid))
            {
                guids = FindApplicationGuids(nProjectHandle, Guid.Empty);
            }
            else
            {
                guids = FindApplicationGuids(nProjectHandle, objectGuid);
            }

            if (guids != null && guids.Count > 0)
            {
                foreach (Guid deviceObjectGuid in guids)
                {
                    IMetaObjectStub deviceStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, deviceObjectGuid);
                    // Takes the first library manager among each application's direct children;
                    // the break stops that application's scan there.
                    foreach (Guid guid in deviceStub.SubObjectGuids)
                    {
                        IMetaObjectStub objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                        if( typeof(ILibManObject).IsAssignableFrom( objStub.ObjectType ) )
                        {
                            IMetaObject libObj = APEnvironment.ObjectMgr.GetObjectToRead(objStub.ProjectHandle, objStub.ObjectGuid);
                            slibman.Add((ILibManObject)libObj.Object);
                            break;
                        }
                    }
                }
            }

            bool showSystemSymbolsFeature = ShowSystemSymbolsProgrammingFeatures;
            // Holds the Library flag of the primary project. When the primary project is a
            // library, system libraries are never filtered out.
            bool primaryproject = APEnvironment.Engine.Projects.PrimaryProject.Library;
            foreach (ILibManObject libManObject in slibman)
            {
                foreach (ILibManItem libMgrItem in libManObject)
                {
                    IExtendedLibManItemAttributes2 extattr = libMgrItem as IExtendedLibManItemAttributes2;
                    // Items that do not implement IExtendedLibManItemAttributes2 are skipped
                    // entirely.
                    if (extattr != null)
                    {
                        bool show = true;
                        // library in Library Manager
                        if (!primaryproject && extattr.SystemLibrary)
                            if (!showSystemSymbolsFeature && !bAll)
                            {
                                // A system library stays visible only if its managed library's
                                // project info has "ShowSmartCodingInfo" set to the boolean true.
                                // An exception during this check is swallowed and leaves show as
                                // true.
                                try
                                {
                                    string libraryPath = iaScope.GetLibraryPath(libMgrItem);
                                    // Both continue statements skip the item entirely,
                                    // dependencies included: one for an item with no library path,
                                    // one for a placeholder that has no effective resolution yet.
                                    if (String.IsNullOrEmpty(libraryPath))
                                        continue;

                                    //this special library reference for different compile path settings with several libraries,
                                    //that can not be resolved at the moment libray was added.
                                    if (libMgrItem is IPlaceholderLibManItem && (libMgrItem as IPlaceholderLibManItem).EffectiveResolution == null)
                                        continue;

                                    bool bIsVisible = false;
                                    IManagedLibraryRepository repo;
                                    IManagedLibrary lib = APEnvironment.ManagedLibraryMgr.FindLibrary(libraryPath, out repo);
                                    if (lib != null && lib.ProjectInfo != null)
                                    {
                                        object o = null;
                                        if (lib.ProjectInfo.ContainsValue("ShowSmartCodingInfo"))
                                        {
                                            object oT = lib.ProjectInfo.GetValue("ShowSmartCodingInfo");
                                            o = oT;
                                            if (oT is bool && (bool)o)
                                                bIsVisible = true;
                                        }
                                    }
                                    if (!bIsVisible)
                                        show = false;
                                }
                                catch (Exception) { }
                            }

                        if (show)
                        {
                            // Items without a namespace add nothing, not even their dependencies.
                            if (!string.IsNullOrEmpty(libMgrItem.Namespace))
                            {
                                string libraryPath = iaScope.GetLibraryPath(libMgrItem);
                                // The first item for a library path wins, so a later item or
                                // dependency with the same path does not replace it.
                                if (libraryPath != string.Empty && !result.ContainsKey(libraryPath))
                                    result.Add(libraryPath, libMgrItem);

                                ILibManItem[] deps = iaScope.GetDependencies(libMgrItem);
                                foreach (ILibManItem libMgrDepItem in deps)
                                {
                                    IExtendedLibManItemAttributes2 extattrDepItem = libMgrDepItem as IExtendedLibManItemAttributes2;
                                    // A dependency is added only if it publishes its symbols into
                                    // the container, is not hidden when referenced as a
                                    // dependency, and has a namespace.
                                    if(extattrDepItem != null &&  extattrDepItem.PublishSymbolsInContainer &&
                                        !extattrDepItem.HideWhenReferencedAsDependency &&
                                        !string.IsNullOrEmpty(libMgrDepItem.Namespace))
                                    {
                                        libraryPath = iaScope.GetLibraryPath(libMgrDepItem);
                                        if (libraryPath != string.Empty && !result.ContainsKey(libraryPath))
                                            result.Add(libraryPath, libMgrDepItem);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Signatures count as equal when they have the same set of variable names and each
        /// variable of signature1 has the same input, output and in-out flags as its namesake in
        /// signature2. The second loop only checks that names present in signature2 also exist in
        /// signature1.
        /// </summary>
        private static bool AreSignaturesEqual(ISignature signature1, ISignature signature2)
        {
            Debug.Assert(signature1 != null);
            Debug.Assert(signature2 != null);
            foreach (IVariable variable in signature1.All)
            {
                IVariable currentVariable = signature2[variable.Name];
                if (currentVariable == null || variable.GetFlag(VarFlag.Input) != currentVariable.GetFlag(VarFlag.Input) || variable.GetFlag(VarFlag.Output) != currentVariable.GetFlag(VarFlag.Output) || variable.GetFlag(VarFlag.InOut) != currentVariable.GetFlag(VarFlag.InOut))
                    return false;
            }

            foreach (IVariable variable in signature2.All)
            {
                IVariable currentVariable = signature1[variable.Name];
                if (currentVariable == null)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Fills four lists. Inputs, in-outs and outputs each get their own list, and allList gets
        /// those plus locals and return values. Variables with none of these flags are left out of
        /// every list.
        /// </summary>
        internal static void GetAllVariables(ISignature signature, out LList<VariableInfo> inputList, out LList<VariableInfo> inOutList, out LList<VariableInfo> outputList, out LList<VariableInfo> allList)
        {
            if (signature == null)
                throw new ArgumentNullException("signature");
            inputList = new LList<VariableInfo>();
            inOutList = new LList<VariableInfo>();
            outputList = new LList<VariableInfo>();
            allList = new LList<VariableInfo>();
            // For an ISignature2 the base signature chain is included, with inherited variables
            // first. Each variable goes only to the first matching list in the order input,
            // in-out, output, so a variable with several flags is counted once.
            if (signature is ISignature2)
            {
                LList<VariableInfo> variablesList = new LList<VariableInfo>();
                // Each base signature goes into this dictionary before it is descended into, so a
                // signature already in it is not walked again and a cyclic base chain ends.
                LDictionary<ISignature2, object> recursionCheck = new LDictionary<ISignature2, object>();
                GetAllVariables((ISignature2)signature, variablesList, null, recursionCheck);
                foreach (VariableInfo variable in variablesList)
                {
                    if (variable.Variable.GetFlag(VarFlag.Input))
                    {
                        inputList.Add(variable);
                        allList.Add(variable);
                    }
                    else if (variable.Variable.GetFlag(VarFlag.InOut))
                    {
                        inOutList.Add(variable);
                        allList.Add(variable);
                    }
                    else if (variable.Variable.GetFlag(VarFlag.Output))
                    {
                        outputList.Add(variable);
                        allList.Add(variable);
                    }
                    else if (variable.Variable.GetFlag(VarFlag.Local) || variable.Variable.GetFlag(VarFlag.Return))
                        allList.Add(variable);
                }
            }
            else
            {
                // Without ISignature2 there is no base chain, so every VariableInfo gets a null
                // inherited-from name. Return values are picked out of All because they have no
                // collection of their own.
                foreach (IVariable variable in signature.Inputs)
                {
                    VariableInfo variableInfo = new VariableInfo(variable, null);
                    inputList.Add(variableInfo);
                    allList.Add(variableInfo);
                }
                foreach (IVariable variable in signature.InOuts)
                {
                    VariableInfo variableInfo = new VariableInfo(variable, null);
                    inOutList.Add(variableInfo);
                    allList.Add(variableInfo);
                }
                foreach (IVariable variable in signature.Outputs)
                {
                    VariableInfo variableInfo = new VariableInfo(variable, null);
                    outputList.Add(variableInfo);
                    allList.Add(variableInfo);
                }
                foreach (IVariable variable in signature.Locals)
                {
                    VariableInfo variableInfo = new VariableInfo(variable, null);
                    allList.Add(variableInfo);
                }
                foreach (IVariable variable in signature.All)
                {
                    if (variable.GetFlag(VarFlag.Return))
                    {
                        VariableInfo variableInfo = new VariableInfo(variable, null);
                        allList.Add(variableInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the base signature's variables before the signature's own ones. The variables of
        /// each base are labelled with that base's OrgName, and the signature's own variables get
        /// the label passed in by the caller. Example: for an FB that extends FB_A, FB_A's
        /// variables are labelled "FB_A" and the FB's own variables get null at the top call.
        /// </summary>
        private static void GetAllVariables(ISignature2 signature, LList<VariableInfo> listToFill, string stInheritedFrom, LDictionary<ISignature2, object> htRecursionCheck)
        {
            ISignature2 signature2 = GetBaseSignature(signature);
            if (signature2 != null && !htRecursionCheck.ContainsKey(signature2))
            {
                htRecursionCheck.Add(signature2, null);
                GetAllVariables(signature2, listToFill, ((ISignature)signature2).OrgName, htRecursionCheck);
            }
            foreach (IVariable variable in ((ISignature)signature).All)
                listToFill.Add(new VariableInfo(variable, stInheritedFrom));
        }


        /// <summary>
        /// Returns null when there is no base expression or no precompile context. Otherwise the
        /// base expression is resolved with a global lookup in a scope built for Guid.Empty in the
        /// signature's own context.
        /// </summary>
        private static ISignature2 GetBaseSignature(ISignature2 signature)
        {
            if (signature == null)
                return null;
            if (signature.BaseExpression == null)
                return null;
            IPreCompileContext2 localPcc = GetPrecompileContextOfSignature((ISignature)signature);
            if (localPcc == null)
                return null;
            IPrecompileScope2 scope = localPcc.CreatePrecompileScope(Guid.Empty) as IPrecompileScope2;
            return scope.FindSignatureGlobal(signature.BaseExpression) as ISignature2;
        }

        /// <summary>
        /// A library signature is matched to the library context whose path is equal, ignoring
        /// case, and null is returned if none matches. A project signature's context comes from
        /// looking its object guid up in the language model.
        /// </summary>
        private static IPreCompileContext2 GetPrecompileContextOfSignature(ISignature signature)
        {
            if (signature == null)
                return null;
            if (!String.IsNullOrEmpty(signature.LibraryPath))
            {
                foreach (IPreCompileContext localPcc in ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).LibraryContexts)
                {
                    IPreCompileContext2 localPcc2 = (IPreCompileContext2)localPcc;
                    if (String.Equals(signature.LibraryPath, localPcc2.LibraryPath, StringComparison.OrdinalIgnoreCase))
                        return localPcc2;
                }
                return null;
            }
            IPreCompileContext localProjectPcc;
            ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).FindSignature(signature.ObjectGuid, out localProjectPcc);
            return localProjectPcc as IPreCompileContext2;
        }
		
		#region Collect Flat

        public static IInputAssistantItem[] CollectVariableCategory(
			ISelector selector,
			InputAssistantScope iaScope
			)
        {
			// The structured view flag of the selector decides between the structured and the flat
			// collector. Both are driven the same way: Walk first, then GetResult.
			VariableCategoriesCollectorBase collector = null;
			if (selector.GetFlag(SelectorFlags.StructuredView))
				collector = new StructuredVariableCategoriesCollector(selector, iaScope);
			else
				collector = new FlatVariableCategoriesCollector(selector, iaScope);
            
            collector.Walk();
            return collector.GetResult();
        }

		public static IInputAssistantItem[] CollectSignatures(
			ISelector selector,
            bool bSort,
            InputAssistantScope iasScope
			)
        {
            // When no scope is passed, one is built from the selector's project handle and object
            // guid.
            if (iasScope == null)
                iasScope = new InputAssistantScope(selector.nProjectHandle, selector.objectGuid);

            // The structured view flag picks the collector; bSort is handed to the collector
            // unchanged.
            SignatureCollector collector = null;
            if (selector.GetFlag(SelectorFlags.StructuredView))
                collector = new StructuredSignatureCollector(selector, iasScope, bSort);
            else
                collector = new FlatSignatureCollector(selector, iasScope, bSort);

            collector.Walk();
            return collector.GetResult();
        }

        #endregion
        #endregion
    }

    #endregion
}
