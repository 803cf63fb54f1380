using System;
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core; // this build: IProject
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor
{
    internal static class Common
    {
        /// <summary>
        /// Compared against the device identification type in IsMotionDevice.
        /// </summary>
        private const int MOTION_DEVICE_TYPE = 0x1006;

        /// <summary>
        /// The CompilerVersion valid for the current Application
        /// </summary>
        /// <value>CompilerVersion valid for the current Application</value>
        public static Version CompilerVersionToUse
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionToUse(); }
        }

        #region -------------- CNC Wrappers --------------

        /// <summary>
        /// The CNC Version for the given CNC object
        /// </summary>
        /// <param name="cnc">The CNC object</param>
        /// <returns>The Version</returns>
        public static Version CNCVersionToUse(ICNCObjectI cnc)
        {
            return CNCVersionToUse(cnc.Settings);
        }

        /// <summary>
        /// The CNC Version for the given CNC Settings
        /// </summary>
        /// <param name="settings">The CNC Settings</param>
        /// <returns>The Version</returns>
        public static Version CNCVersionToUse(ICNCSettings settings)
        {
            // The version comes from the settings' function block access object, not from the
            // compiler version.
            CNCFBInstance.IFBAccess access = settings.Access;
            return access.Version;
        }
        
        #endregion

        #region --------------- Dev & App & PrgSrc ---------------

        /// <summary>
        /// Walks upward through parent GUIDs, testing the starting object itself first; returns the
        /// first object whose type implements t, or null once the root's empty parent GUID is
        /// reached.
        /// </summary>
        private static IObject FindParentObjectOfType(Type t, int nProjHandle, Guid gdObj)
        {
            if (gdObj == Guid.Empty)
                return null;
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjHandle, gdObj);
            if (ReflectionHelper.CheckImplementsInterface(mos.ObjectType, t.FullName))
                return APEnvironment.ObjectMgr.GetObjectToRead(nProjHandle, gdObj).Object;
            return FindParentObjectOfType(t, nProjHandle, mos.ParentObjectGuid);
        }

        /// <summary>
        /// The search starts at obj itself, so a device object passed in is returned as its own
        /// device.
        /// </summary>
        private static IDeviceObject FindDeviceObject(IObject obj)
        {
            if (obj == null)
                return null;
            IMetaObject mo = obj.MetaObject;
            return (IDeviceObject)FindParentObjectOfType(typeof(IDeviceObject),
                mo.ProjectHandle, mo.ObjectGuid);
        }

        internal static bool AcceptsParentObject(IObject parentObj)
        {
            // ~toplevel~ != parentObj iff ~toplevel~ = null
            return (parentObj == null)
                && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0)     // special: toplevel in sl1
                || ((parentObj != null) && IsAppBelowMotionDevice(parentObj));
        }

        /// <summary>
        /// All three conditions are needed: a device must be found above or at obj, obj itself must
        /// be an application, and that device must be a motion device.
        /// </summary>
        internal static bool IsAppBelowMotionDevice(IObject obj)
        {
            IDeviceObject dev = FindDeviceObject(obj);
            String stApp = typeof(IApplicationObject).FullName;
            return (dev != null)
                && ReflectionHelper.CheckImplementsInterface(obj, stApp)
                && IsMotionDevice(dev);
        }
        
        internal static bool IsMotionDevice(IDeviceObject devObj)
        {
            // Devices that implement the newer interface are checked by their identification
            // without simulation; others fall back to the plain identification.
            IDeviceObject5 dev5 = devObj as IDeviceObject5;
            Core.Device.IDeviceIdentification devId = (dev5 != null)
                ? dev5.DeviceIdentificationNoSimulation
                : devObj.DeviceIdentification;
            return devId.Type == MOTION_DEVICE_TYPE;
        }

        #endregion

        #region -------------- Scanner ---------------

        /// <summary>
        /// Check if a string is a valid ElreVia Identifier
        /// </summary>
        /// <param name="stName">the identifier string to check</param>
        /// <returns>true if valid, else false</returns>
        public static bool CheckIdentifier(string stName)
        {
            IScanner scn = APEnvironment.LanguageModelMgr.CreateScanner(stName, false, false, false, false);
            IToken tok;
            // The string is accepted when the scanner reports a positive result for an identifier
            // token.
            int nRes = scn.Match(TokenType.Id, true, out tok);
            return nRes > 0;
        }
        
        /// <summary>
        /// Check if a string is ASCII only (less than 128 unicode characters)
        /// </summary>
        /// <param name="st">the string to check</param>
        /// <returns>true if ASCII only</returns>
        public static bool IsASCII(string st)
        {
            // Every character below 128 takes one UTF-8 byte, so counts match only for pure ASCII;
            // "é" gives 2 bytes for length 1 and returns false.
            return System.Text.Encoding.UTF8.GetByteCount(st) == st.Length;
        }

        /// <summary>
        /// Create a Message Marker Pragma
        /// </summary>
        /// <param name="lPos"> The position in the source file to which the message refers</param>
        /// <param name="sev"> The severity of the message </param>
        /// <param name="stMsg"> The message text</param>
        /// <param name="bShowCompile"> If true the Message should be shown after a compile </param>
        public static string CreateMsgPragma(long lPos, CNCMessageSeverity sev, string stMsg, bool bShowCompile)
        {
            // Also the fallback text for any severity not listed in the switch.
            string stSev = "error";
            switch (sev)
            {
                case CNCMessageSeverity.ERROR:
                    stSev = "error";
                    break;
                case CNCMessageSeverity.WARNING:
                    stSev = "warning";
                    break;
                case CNCMessageSeverity.INFO:
                    stSev = "info";
                    break;
            }

            // Doubled braces are literal braces in String.Format; for position 12, WARNING and
            // "it's" the result is "{p 12 }\n{warning 'it$'s'}\n".
            string stFormat = bShowCompile
                ? "{{p {0} }}\n{{{1} '{2}' show_compile}}\n"
                : "{{p {0} }}\n{{{1} '{2}'}}\n";
            return String.Format(stFormat, lPos, stSev, STEscape(stMsg));
        }

        /// <summary>
        /// Create a Message Marker Pragma
        /// </summary>
        /// <param name="lPos"> The position in the source file to which the message refers</param>
        /// <param name="sev"> The severity of the message </param>
        /// <param name="stMsg"> The message text</param>
        public static string CreateMsgPragma(long lPos, CNCMessageSeverity sev, string stMsg)
        {
            return CreateMsgPragma(lPos, sev, stMsg, false);
        }

        public static void AppendMsgPragmas(IEnumerable<ICNCMessage> messages, ICollection<string> errStrs)
        {
            foreach (ICNCMessage msg in messages)
            {
                errStrs.Add(CreateMsgPragma(msg.PositionLM, msg.Severity, msg.Text));
            }
        }

        
        #endregion

        #region --------------- CNCSettings, CNCObject ---------------
        
        private static IEnumerable<Guid> GetSubObjGuids(int nProj, Guid gdObj)
        {
            return APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdObj).SubObjectGuids;
        }

        /// <summary>
        /// A project handle of -1 means no project and yields null; with an empty parent GUID every
        /// object of the project is searched, otherwise only the parent's direct children, and the
        /// first ICNCSettings stub wins.
        /// </summary>
        public static IMetaObjectStub FindCNCSettings(int nProj, Guid gdParent) 
        {
            if (nProj != -1) 
            {
                IEnumerable<Guid> objs = (gdParent != Guid.Empty)
                                       ? GetSubObjGuids(nProj, gdParent)
                                       : APEnvironment.ObjectMgr.GetAllObjects(nProj);

                foreach (Guid objGuid in objs)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, objGuid);
                    if (typeof(ICNCSettings).IsAssignableFrom(mos.ObjectType))
                        return mos;
                }
            }
            return null;
        }

        public static IMetaObjectStub FindCNCSettings(IObject oParent) 
        {
            // With no parent the primary project is used, falling back to -1 when no project is
            // open.
            int nProj = (oParent == null)
                      ? APEnvironment.Engine.Projects.PrimaryProject?.Handle ?? -1
                      : oParent.MetaObject.ProjectHandle;
            Guid gdObj = (oParent == null)
                       ? Guid.Empty
                       : oParent.MetaObject.ObjectGuid;
            return FindCNCSettings(nProj, gdObj);
        }

        /// <summary>
        /// Only direct children of the application are checked, not deeper descendants.
        /// </summary>
        public static bool ContainsCNCObject(IMetaObjectStub mosApp)
        {
            foreach (Guid objGuid in mosApp.SubObjectGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mosApp.ProjectHandle, objGuid);
                if (typeof(ICNCObjectI).IsAssignableFrom(mos.ObjectType))
                    return true;
            }
            return false;
        }

        public static bool ContainsCNCObject(int nProjectHandle, Guid gdApp)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdApp);
            return ContainsCNCObject(mos);
        }

        public static bool ContainsCNCObject(IMetaObject moApp)
        {
            return ContainsCNCObject(moApp.ProjectHandle, moApp.ObjectGuid);
        }

        public static bool ContainsCNCObject(IObject oApp)
        {
            return ContainsCNCObject(oApp.MetaObject);
        }
        #endregion

        #region --------------- ST Specific ---------------

        /// <summary>
        /// Prefixes each '$' and single quote with '$' so the text can sit inside an ST string
        /// literal; "a'b$" becomes "a$'b$$".
        /// </summary>
        public static string STEscape(string st)
        {
            StringBuilder builder = new StringBuilder(st.Length);
            foreach (char c in st)
            {
                if (c == '$' || c == '\'')
                    builder.Append("$");
                builder.Append(c);
            }
            return builder.ToString();
        }
        #endregion

        #region --------------- IECVAr collections ---------------
        
        /// <summary>
        /// Binds cnc as the second argument of IsNumericS, filters the used variables with it and
        /// copies the result into a new list.
        /// </summary>
        public static IList<GVarRef> FilterNumeric(ICNCProgramSource cnc)
        {
            IEnumerable<GVarRef> gvrs = cnc.UsedIECVariables;
            Fun1<GVarRef, bool> f = Fun.Bind2nd<GVarRef, ICNCProgramSource, bool>(IsNumericS, cnc);
            IEnumerable<GVarRef> numElems = Fun.Filter(f, gvrs);
            return new List<GVarRef>(numElems);
        } 

        public static bool IsNumericS(GVarRef varRef, ICNCProgramSource cnc)
        {
            string stHash;
            IType varType = cnc.GetIECVarType(varRef.stVarname, out stHash);
            return IsNumeric(varType);
        }

        /// <summary>
        /// Every numeric variable used by the source must have an offline value under its name;
        /// non-numeric variables are ignored, and a source using no variables returns true.
        /// </summary>
        public static bool AreIECVarsSet(ICNCObjectI cnc)
        {
            ICNCProperty cncWrap = CNCProperty.GetCNCPropertyToRead(((IObject)cnc).MetaObject);
            Dictionary<String, Double> vars = OfflineVarVal.ToDict(cncWrap.OfflineValues);
            foreach (GVarRef varRef in cnc.SourceObject.UsedIECVariables)
            {
                if (IsNumericS(varRef, cnc.SourceObject) &&
                    !vars.ContainsKey(varRef.stVarname))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A null type counts as non-numeric; otherwise the low four bits of the type class must
        /// not all be zero.
        /// </summary>
        private static bool IsNumeric(IType t)
        {
            return (t != null)
                && (((int)t.Class & 0xF) != 0);
        }

        #endregion

        #region --------------- LanguageModel synchronization code ---------------

        private static bool IsCNCObject(IMetaObjectStub mos)
        {
            return typeof(CNCObject).IsAssignableFrom(mos.ObjectType);
        }

        private static bool HasCompileMode(IMetaObjectStub mos, CNCCompileMode cm)
        {
            ICNCProperty prop = CNCProperty.GetCNCPropertyToRead(mos);
            return prop.CompileMode == cm;
        }

        private static bool IsCNCObjectWithCompileMode(IMetaObjectStub mos, CNCCompileMode cm)
        {
            return IsCNCObject(mos) && HasCompileMode(mos, cm);
        }

        /// <summary>
        /// Top-level objects are those whose parent GUID is empty.
        /// </summary>
        private static IEnumerable<IMetaObjectStub> GetToplevelObjectStubs(int nProj)
        {
            foreach (Guid gdObj in APEnvironment.ObjectMgr.GetAllObjects(nProj))
            {
                IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdObj);
                if (mo.ParentObjectGuid == Guid.Empty)
                    yield return mo;
            }
        }

        private static IEnumerable<IMetaObjectStub> GetSubObjectStubs(int nProj, Guid gdObj)
        {
            IMetaObjectStub moParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdObj);
            foreach (Guid g in moParent.SubObjectGuids)
            {
                IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, g);
                yield return mo;
            }
        }

        /// <summary>
        /// Called before compile with SMC_CNC_REF; objects are filtered lazily and each match is
        /// read and its language model put again.
        /// </summary>
        internal static void UpdateLanguageModelOfCNCObjectsWithCompileMode(int nProj, Guid gdApp, CNCCompileMode cm)
        {
            // With an empty application GUID only top-level objects are scanned; otherwise the
            // application's direct children are joined with the top-level objects.
            IEnumerable<IMetaObjectStub> subObjects = gdApp == Guid.Empty
                                                       ? GetToplevelObjectStubs(nProj)
                                                       : Fun.Join(GetSubObjectStubs(nProj, gdApp),
                                                                  GetToplevelObjectStubs(nProj)); 
            IEnumerable<IMetaObjectStub> cncObjects = Fun.Filter((IMetaObjectStub mos) => IsCNCObjectWithCompileMode(mos, cm), subObjects);
            foreach (IMetaObjectStub mos in cncObjects)
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
                APEnvironment.LanguageModelMgr.PutLanguageModel(((CNCObject)mo.Object), true);
            }
        }

        #endregion
    }

    /// <summary>
    /// Creating an instance is what subscribes to BeforeCompile; the handler stays registered for
    /// the lifetime of the language model manager's event.
    /// </summary>
    internal class CNCBeforeCompileHook
    {
        internal CNCBeforeCompileHook()
        {
            APEnvironment.LanguageModelMgr.BeforeCompile += new CompileEventHandler(OnBeforeCompile);
        }

        private static bool s_bInBeforeCompile = false;
        public static bool InBeforeCompile 
        { 
            get { return s_bInBeforeCompile; } 
        }

        /// <summary>
        /// Does nothing when no primary project is open.
        /// </summary>
        private void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
            if (proj != null)
            {
                try
                {
                    // Lets other code see that it is running inside this update; the finally block
                    // clears the flag even if the update throws.
                    s_bInBeforeCompile = true;
                    UpdateLanguageModel(proj, e.ApplicationGuid);
                }
                finally
                {
                    s_bInBeforeCompile = false;
                }
            }
        }

        internal void UpdateLanguageModel(IProject proj, Guid gdApp)
        {
            System.Diagnostics.Trace.Assert(proj != null);
            // Only CNC objects in SMC_CNC_REF compile mode are refreshed here.
            Common.UpdateLanguageModelOfCNCObjectsWithCompileMode(proj.Handle, gdApp, CNCCompileMode.SMC_CNC_REF);
        }
    }
}
