using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    /// <summary>
    /// Little helper
    /// </summary>
    public static class GH
    {
        private static MD5 s_MD5Hasher = null;

        //Wrappers
        public static readonly Guid GUID_SVDEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");


        public static MD5 MD5Hasher
        {
            get
            {
                // Created on first use and then reused for every hash in this class.
                if (s_MD5Hasher == null)
                {
                    s_MD5Hasher = System.Security.Cryptography.MD5.Create();
                }
                return s_MD5Hasher;
            }
        }

        public static IStructuredView SVDevices(int nProj)
        {
            return APEnvironment.ObjectMgr.GetStructuredView(nProj, GUID_SVDEVICES);
        }

        public static int PrimaryProject
        { 
            get
            {
                return APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
        }

        public static void AddAutoGenProperty(int nProj, Guid gdObj)
        {
            // The object is resolved read-only. The wrapper then re-resolves it for writing and
            // commits when the using block ends.
            IObject o = Resolve<IObject>(nProj, gdObj);
            IObjectProperty prop = APEnvironment.CreateAutoGenProperty();

            using (ModifyObjectWrapper<IObject> p = new ModifyObjectWrapper<IObject>(o))
            {
                p.Obj.MetaObject.AddProperty(prop);
            }
            //commit is done automaticly by the using statement
        }
        
        /// <summary> 
        /// Generic method to create a new object and attach it to the given project hierarchy
        /// </summary>
        /// <typeparam name="T">Type of IObject to create</typeparam>
        /// <param name="nProj">handle of the primary project</param>
        /// <param name="gdParent">guid of parent object, the new object should be attached to</param>
        /// <param name="stName">CompilerName of new object</param>
        /// <returns>new Guid of added object, Empty guid if not possible (e.g. no permisission, read-only etc.)
        /// </returns>
        public static Guid CreateAndAddObjectOfType<T>(int nProj, Guid gdParent, string stName, Func<T> creatorFunc)
            where T : IObject
        {
            // Returns Guid.Empty when the parent is not a node of the devices view.
            ISVNode svNode = SVDevices(nProj).GetNode(gdParent);
            if (svNode == null)
            {
                return Guid.Empty;
            }


            T oNew = default(T);
            Guid gdObj = Guid.Empty;
            // Every exception from creation, adding or tagging is swallowed. The caller only sees
            // the returned guid, which stays Guid.Empty unless the object was added.
            try
            {
                oNew = creatorFunc();
                Guid gdNew = Guid.NewGuid();
                svNode.AddObject(gdNew, oNew as IObject, stName, -1);
                gdObj = gdNew;
                AddAutoGenProperty(nProj, gdObj);
            }
            catch
            {
            }
            return gdObj;
        }

        /// <summary> 
        /// Converts ints into a byte array suitable for use with ComputeHash.
        /// </summary>
        /// <param name="integers">Any arbitrary number of signed ints</param>
        internal static byte[] BytesFromInt(params int[] integers)
        {
            // The chain starts from one zero byte. Each int is hashed together with the previous
            // result, so the output depends on the order of the arguments. With no arguments, the
            // single zero byte is returned unhashed.
            byte[] result = new byte[1];
            
            foreach (var integer in integers)
            {
                byte[] intAsBytes = new byte[4];
                intAsBytes[0] = (byte)(integer & 0x000000FF);
                intAsBytes[1] = (byte)((integer & 0x0000FF00) >> 8);
                intAsBytes[2] = (byte)((integer & 0x00FF0000) >> 16);
                intAsBytes[3] = (byte)((integer & 0xFF000000) >> 24);
                result = GH.CombinedHash(result, intAsBytes);           
            }
            
            return result;
        }
        /// <summary> 
        /// Computes the MD5 hash of all given byte lists joined together.
        /// </summary>
        /// <param name="lists">Array of arbitrary number of collections, 
        /// any enumerable byte list will work.</param>
        public static byte[] CombinedHash(params IEnumerable<byte>[] lists)
        {
            // All lists are joined in argument order and hashed as one sequence. The result is
            // always 16 bytes.
            return GH.MD5Hasher.ComputeHash(Fun.ToArr(Fun.Join(lists)));
        }

        /// <summary>
        /// Generic method to create a new object and attach it to the given project hierarchy
        /// </summary>
        /// <typeparam name="T">Type of IObject2 to create</typeparam>
        /// <param name="nProj">handle of the primary project</param>
        /// <param name="gdParent">guid of parent object, the new object should be attached to</param>
        /// <param name="stName">CompilerName of new object</param>
        /// <returns>new Guid of added object, Empty guid if not possible (e.g. no permisission, read-only etc.)</returns>
        public static Guid CreateFactoryAndAddObjectOfType<T>(int nProj, Guid gdParent, string stName, Func<IObjectFactory> creatorFunc)
            where T : class, IObject
        {
            Guid gdNew = Guid.Empty;
            try
            {
                IObjectFactory oFact = creatorFunc();
                T oNew = oFact.Create() as T;
                // The factory result must be of type T, otherwise nothing is added.
                if (oNew == null)
                {
                    return Guid.Empty;
                }

                string stUniqueName = MakeNameUnique(nProj, gdParent, string.IsNullOrEmpty(stName) ? oFact.ObjectBaseName : stName);
                gdNew = Guid.NewGuid();
                APEnvironment.ObjectMgr.AddObject(nProj, gdParent, gdNew, oNew, stUniqueName, -1);
            }
            catch
            {
                return Guid.Empty;
            }
            return gdNew;
        }

        /// <summary>
        /// Finds all direct sub objects of the given parent object, which are of type <typeparamref name="T"/>
        /// </summary>
        /// <typeparam name="T">Type of the sub objects to find</typeparam>
        /// <param name="nProj">Project handle</param>
        /// <param name="gdParent">Guid of the parent object</param>
        /// <returns>The sub objects resolved in read-only mode</returns>
        public static IEnumerable<T> FindSubObjectsOfType<T>(int nProj, Guid gdParent)
        {
            IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdParent);
            // Results are produced lazily, so the object manager is queried while enumerating. Sub
            // objects that cannot be resolved as T are skipped.
            foreach (Guid g in mo.SubObjectGuids)
            {
                IMetaObjectStub m = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, g);
                if (typeof(T).IsAssignableFrom(m.ObjectType))
                {
                    T t = Resolve<T>(nProj, m.ObjectGuid);
                    if (t != null)
                    {
                        yield return t;
                    }
                }
            }
            yield break;
        }

        public static IEnumerable<T> FindAllRootsOfType<T>(int nProj)
        {
            // Roots are objects without a parent. Unlike FindSubObjectsOfType, an object that
            // fails to resolve yields default(T) rather than being skipped.
            return
                from stub in
                    Fun.Map<Guid, IMetaObjectStub>(gd => APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gd),
                    APEnvironment.ObjectMgr.GetAllObjects(nProj))
                where stub.ParentObjectGuid == Guid.Empty && typeof(T).IsAssignableFrom(stub.ObjectType)
                select Resolve<T>(nProj, stub.ObjectGuid);
        }

        internal static int GetEventCount(IEnumerable<ISetAlarm> alarms)
        {
            // Counts only the event alarms among the given alarms.
            return Fun.Filter<ISetAlarm>(alarm => alarm is ISetAlarmEvent, alarms).Count();
        }

        public static Guid FindSubObjectGuidOfType<T>(int nProj, Guid gdParent)
        {
            IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdParent);
            // Returns the first match in sub-object order, or Guid.Empty if there is none.
            foreach (Guid gd in mo.SubObjectGuids)
            {
                IMetaObjectStub mo2 = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gd);
                if (typeof(T).IsAssignableFrom(mo2.ObjectType))
                {
                    return mo2.ObjectGuid;
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Creates a unique compilerName in given parent object
        /// </summary>
        public static string MakeNameUnique(int nProj, Guid gdParent, string stName)
        {
            IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdParent);

            //make a list of all names in structured view node
            IList<string> strNames = new List<string>();
            foreach (Guid g in mo.SubObjectGuids)
            {
                IMetaObjectStub m = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, g);
                strNames.Add(m.Name.ToUpperInvariant());
            }

            // make unique name
            int n = 1;
            string stUnique = stName;
            // Names are compared upper-cased invariantly, so "alarm" collides with "Alarm". The
            // suffix is always built from the original name. If "Alarm" and "Alarm_1" exist, the
            // result is "Alarm_2". A null stName throws.
            while (strNames.Contains(stName.ToUpperInvariant()))
            {
                stName = stUnique + "_" + n.ToString();
                ++n;
            }
            return stName;
        }

        /// <summary>
        /// Adds the given object <typeparamref name="T"/> to the <see cref="IStructuredView"/>
        /// hierarchy.
        /// </summary>
        /// <typeparam name="T">Must be a (derived) interface of <see cref="IObject"/></typeparam>
        /// <param name="o">The object to add</param>
        /// <param name="gdParent">The superordinated folder, <see cref="Guid.Empty"/> for root</param>
        /// <param name="stName">The name of the new object</param>
        /// <returns>The added object</returns>
        public static T AddObjToFolder<T>(int nProj, Guid gdParent, string stName, T o)
        {
            // T is unconstrained, so the IObject check happens at run time. A non-object type gets
            // default(T).
            if (!typeof(IObject).IsAssignableFrom(typeof(T)))
            {
                return default(T);
            }

            ISVNode node = SVDevices(nProj).GetNode(gdParent);
            if (node == null)
            {
                return default(T);
            }
            
            T oNew = default(T);
            try
            {
                Guid gdNew = Guid.NewGuid();
                node.AddObject(gdNew, o as IObject, stName, -1);
                AddAutoGenProperty(nProj, gdNew);
                // The returned instance is resolved read-only again after adding, so it is not the
                // object that was passed in. Any failure gives default(T).
                oNew = Resolve<T>(nProj, gdNew);
            }
            catch 
            {
            }
            return oNew;
        }

        /// <summary>
        /// Resolve an Object by guid in read-only mode and type cast
        /// as automatation interface. ElreVia or CAA custom interfaces will be invalid
        /// after using this mode!
        /// </summary>
        /// <typeparam name="T">Automation interface of the implementet object</typeparam>
        /// <param name="nProj">Project handle</param>
        /// <param name="gd">Guid of the object</param>
        /// <returns>Object, which is cast-able to <typeparamref name="T"/>, resolved in read-only mode.
        /// To have a modifyable object, use <see cref="ResolveW{T}(int, Guid)"/>.</returns>
        public static T Resolve<T>(int nProj, Guid gd)
        {
            // Returns default(T) both when the object does not exist and when it is not a T.
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProj, gd);
            if (mo == null || !(mo.Object is T))
            {
                return default(T);
            }
            // The cast goes through object because T has no constraint that lets the compiler
            // convert directly.
            return (T)(object)mo.Object;
        }

        /// <summary>
        /// Resolve an <see cref="IObject"/> by guid in modifications mode and type cast
        /// as automatation interface.
        /// </summary>
        /// <typeparam name="T">Automation interface of the implementet object</typeparam>
        /// <param name="nProj">Project handle</param>
        /// <param name="gd">Guid of the object</param>
        /// <returns>Object, which is cast-able to <typeparamref name="T"/>, resolved in modification mode.
        /// Changes have to be saved with <see cref="Commit(IObject)"/>.</returns>
        public static T ResolveW<T>(int nProj, Guid gd)
        {
            // The object comes back writable, but changes persist only after Commit.
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(nProj, gd);
            if (mo == null || !(mo.Object is T))
            {
                return default(T);
            }
            return (T)(object)mo.Object;
        }

        /// <summary>
        /// Commit all changes after using <see cref="ResolveW{T}(int, Guid)"/>
        /// </summary>
        /// <param name="o">An object, which should save the changes. It should 
        /// be resolved with <see cref="ResolveW{T}(int, Guid)"/></param>
        public static void Commit(IObject o)
        {
            // o must be the writable instance from ResolveW. A null o throws.
            APEnvironment.ObjectMgr.SetObject(o.MetaObject, true);
        }
        
        /// <summary>
        /// Compare two strings irrespective of case.
        /// </summary>
        /// <remarks>
        /// Uses the invariant culture (<see cref="System.Globalization.CultureInfo.InvariantCulture"/>) for comparison.
        /// </remarks>
        /// <param name="str1">First string to compare.</param>
        /// <param name="str2">Second string to compare.</param>
        /// <returns>True, if both strings are equal ignoring case. Two null strings are considered equal.</returns>
        public static bool StrEqIC(string str1, string str2)
        {
            // Two nulls compare equal. A null and a non-null string do not.
            return String.Compare(str1, str2, StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        public static int? ParseInt(string stInt)
        {
            try
            {
                // Returns null for null input and for text that cannot be parsed as an int,
                // including overflow. Parsing uses the current culture.
                return stInt == null ? (int?) null : Int32.Parse(stInt);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Resolve text ref from all loaded text lists from all projects in attributte
        /// 'ProjectNamespacePath' or the primary project. Textlist and id name compare are
        /// case-insensitive.
        /// </summary>
        /// <param name="nProj">Primary project handle</param>
        /// <param name="textRef">The text reference to resolve..</param>
        /// <param name="tlo">Optional out parameter, which will return the parent text list stub, if found</param>
        /// <returns>Text list row or null, if not resolvable</returns>
        public static ITextListRow GetTextListRow(int nProj, ITextRef textRef, out ITextListObject tlo)
        {
            // A namespace path that names a loaded library project redirects the search there. If
            // no project matches, the search stays in nProj.
            if (textRef is ITextRef2 && !String.IsNullOrEmpty(((ITextRef2)textRef).ProjectNamespacePath))
            {
                var prj = ((IPreCompileUtilities3)ACH.PCU).GetProjectByLibNamespacePath(nProj, ((ITextRef2)textRef).ProjectNamespacePath);
                nProj = prj == null ? nProj : prj.Handle;                
            }

            foreach (Guid gd in APEnvironment.ObjectMgr.GetAllObjects(nProj))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gd);
                // The first text list whose name matches is searched. If the ID is not in it, the
                // loop goes on to any further list with the same name.
                if (typeof(ITextListObject).IsAssignableFrom(mos.ObjectType) && 
                  GH.StrEqIC(mos.Name, textRef.TextlistName))
                {
                    //Its our text list
                    tlo = GH.Resolve<ITextListObject>(nProj, gd);
                    for (var i = 0; i < tlo.Count; i++)
                    {
                        var o = tlo.GetTextListRowAt(i);
                        if (GH.StrEqIC(o.ID, textRef.Id))
                        {
                            //Its our textlistrow
                            return o;
                        }
                    }
                }
            }
            // tlo is null whenever no row is found, even when a list matched.
            tlo = null;
            return null;
        }

        /// <summary>
        /// Get the top-level module instance for the given instance. Go up the parent hierarchy until
        /// the first module instance with a top-level info is found. If this is not the case,
        /// go up to the top. The root module instance is always returned.
        /// </summary>
        /// <param name="mi">The module instance to get the root</param>
        /// <returns>See description</returns>
        public static IModuleInstance GetToplevelInst(IModuleInstance mi)
        {
            // mi itself counts, so an instance with its own top-level info is returned unchanged.
            var cur = mi;
            // The root is returned even when it has no top-level info. mi must not be null.
            for (; cur.Parent != null; cur = cur.Parent)
                if (cur.ToplevelInfo != null)
                    break;
            //If no toplevel info is found everywhere, return the root module instance
            return cur;
        }

        /// <summary>
        /// Get the root module instance for the given instance. Go up the parent hierarchy until
        /// the last module instance.
        /// </summary>
        /// <param name="mi">The module instance to get the root</param>
        /// <returns>See description</returns>
        public static IModuleInstance GetNotDecoupledToplevelInst(IModuleInstance mi)
        {
            var cur = mi;
            // Walks to the topmost parent and ignores top-level info.
            for (; cur.Parent != null; cur = cur.Parent)
                ;
            return cur;
        }
    }

    public class VarDecl : IVarDeclaration2
    {
        private String m_stName;
        private String m_stType;
        private VarDeclarationScope m_Scope;

        public VarDecl(String stName, String stType, VarDeclarationScope scope)
        {
            m_stName = stName;
            m_stType = stType;
            m_Scope = scope;
        }

        /// <summary>
        /// A new empty array is returned on each call, so callers cannot share or alter it.
        /// </summary>
        public string[] Pragmas { get { return new List<String>().ToArray(); } }
        public VarDeclarationScope Scope { get { return m_Scope; } }
        public string Name { get { return m_stName; } }
        public string Type { get { return m_stType; } }
        public string InitValue { get { return null; } }
        public string Address { get { return null; } }
        public string Comment { get { return null; } }
        public VarDeclarationFlags Flags { get { return VarDeclarationFlags.None; } }
    }

    class UndoStateObjAction : IUndoableAction
    {
        private Proc0 m_redo;
        private Proc0 m_undo;
        private string m_stDescription;

        public UndoStateObjAction(Proc0 redo, Proc0 undo, string stDescription)
        {
            m_redo = redo;
            m_undo = undo;
            m_stDescription = stDescription;
        }

        public string Description { get { return m_stDescription; } }

        public object Undo()
        {
            m_undo();
            return null;
        }

        public object Redo()
        {
            m_redo();
            return null;
        }

        /// <summary>
        /// Never merges, so each action stays a separate undo step.
        /// </summary>
        public bool Merge(IUndoableAction action)
        {
            return false;
        }
    }

    class UndoObjAction<T> : IUndoableAction where T : IObject
    {
        private int m_nProj;
        private Guid m_gdObj;
        private Proc1<T> m_redo;
        private Proc1<T> m_undo;
        private string m_stDescription;

        public UndoObjAction(int nProj, Guid gdObj, Proc1<T> redo, Proc1<T> undo, string stDescription)
        {
            m_nProj = nProj;
            m_gdObj = gdObj;
            m_redo = redo;
            m_undo = undo;
            m_stDescription = stDescription;
        }

        public string Description { get { return m_stDescription; } }

        public object Undo()
        {
            // If the object has been deleted since, undo does nothing and does not report it.
            if (APEnvironment.ObjectMgr.ExistsObject(m_nProj, m_gdObj))
            {
                // The wrapper reopens the object in write mode and commits after the delegate
                // runs, even if it throws.
                using (ModifyObjectWrapper<T> o = new ModifyObjectWrapper<T>(GH.Resolve<T>(m_nProj, m_gdObj)))
                {
                    m_undo(o.Obj);
                }
            }
            return null;
        }

        public object Redo()
        {
            if (APEnvironment.ObjectMgr.ExistsObject(m_nProj, m_gdObj))
            {
                using (ModifyObjectWrapper<T> o = new ModifyObjectWrapper<T>(GH.Resolve<T>(m_nProj, m_gdObj)))
                {
                    m_redo(o.Obj);
                }
            }
            return null;
        }

        /// <summary>
        /// Never merges, so each action stays a separate undo step.
        /// </summary>
        public bool Merge(IUndoableAction action)
        {
            return false;
        }
    }

    /// <summary>
    /// List of cleanup actions. Cleanup actions are executed in reverse order they were added.
    /// </summary>
    [TypeGuid("{AE80F1E4-02EA-4B54-ADAE-D17711F59076}")]
    [StorageVersion("3.5.4.0")]
    public class CleanupList : GenericObject2, ICleanupAction2
    {
        /// <summary> List of actions to cleanup </summary>
        [DefaultSerialization("Cleanups")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.4.0")]
        [StorageIgnorable]
        private List<ICleanupAction> m_Cleanups;


        /// <summary> Default constructor </summary>
        public CleanupList()
        {
            m_Cleanups = new List<ICleanupAction>();
        }

        /// <summary> Add a cleanup action </summary>
        /// <param name="cleanup"> The cleanup action to add </param>
        public void Add(ICleanupAction cleanup)
        {
            m_Cleanups.Add(cleanup);
        }

        /// <summary> Execute all cleanup actions in in reverse order they were added </summary>
        public void Clean()
        {
            CleanInternal(null);
        }
        /// <summary> Execute all cleanup actions in in reverse order they were added </summary>
        /// <param name="gdToplevel">Toplevel module instance, which is passed to all
        /// cleanup actions supporting it</param>
        public void Clean(Guid gdToplevel)
        {
            CleanInternal(gdToplevel);
        }

        /// <summary> Execute all cleanup actions in in reverse order they were added </summary>
        public void CleanInternal(Guid? gdToplevel)
        {
            // Cleanups run last-added first, so later steps are undone before the ones they depend
            // on.
            foreach (ICleanupAction cleanup in Fun.Reversed(m_Cleanups))
            {
                var cleanupE = cleanup as ICleanupAction2;
                // The top-level guid is only passed when one was given and the action supports it.
                // Otherwise the plain Clean runs, so Clean() never passes a guid to any action.
                if (cleanupE != null  && gdToplevel.HasValue)
                {
                    cleanupE.Clean(gdToplevel.Value);
                }
                else
                {
                    cleanup.Clean();
                }
            }
        }


    }

    /// <summary>
    /// Use this C#-C#-Wrapper to commit object changes in non-critical parts of the code.
    /// The object will be committed on exit of the code block (inc. exceptions).
    /// Usage: 
    /// <code>
    /// using (new ModifyObjectWrapper(obj))
    /// {
    ///    // modify the object
    /// }
    /// // object committed
    /// </code>
    /// </summary>
    internal class ModifyObjectWrapperW<T> : IDisposable
    {
        private int m_nProj;
        private Guid m_gdObj;
        private T m_Obj;
        public ModifyObjectWrapperW(T userObj)
        {
            // userObj must be an IObject. Otherwise obj is null and the next line throws.
            IObject obj = userObj as IObject;
            m_nProj = obj.MetaObject.ProjectHandle;
            m_gdObj = obj.MetaObject.ObjectGuid;
            // The object is kept as passed, so it must already be writable for the commit in
            // Dispose to save anything.
            m_Obj = userObj;
        }

        public T Obj { get { return m_Obj; } }

        public void Dispose()
        {
            // Commits even when the using block ends by an exception.
            GH.Commit(m_Obj as IObject);
        }
    }

    public class ModifyObjectWrapper<T> : IDisposable
    {
        private int m_nProj;
        private Guid m_gdObj;
        private T m_Obj;
        public ModifyObjectWrapper(T userObj)
        {
            // userObj must be an IObject. Only its project and guid are taken from it.
            IObject obj = userObj as IObject;
            m_nProj = obj.MetaObject.ProjectHandle;
            m_gdObj = obj.MetaObject.ObjectGuid;
            // Obj is a fresh writable instance, not userObj. Edits must go through Obj, or Dispose
            // commits nothing new. If the object cannot be resolved as T, Obj is default and
            // Dispose throws.
            m_Obj = GH.ResolveW<T>(m_nProj, m_gdObj);
        }

        public T Obj { get { return m_Obj; } }

        public void Dispose()
        {
            // Commits even when the using block ends by an exception.
            GH.Commit(m_Obj as IObject);
        }
    }

    public class LPos : ILoggerPosObject
    {
        int m_nProj;
        Guid m_gdObj;
        long m_Pos;
        short m_Len;

        public LPos(int nProj, Guid gdObj) : this(nProj, gdObj, -1, 0) { }

        public LPos(int nProj, Guid gdObj, long pos, short len)
        {
            m_nProj = nProj;
            m_gdObj = gdObj;
            m_Pos = pos;
            m_Len = len;
        }

        public int Project { get { return m_nProj; } }
        public Guid ObjectGuid { get { return m_gdObj; } }
        public long Position { get { return m_Pos; } }
        public short Length { get { return m_Len; } }
    }

    public class CMsg :  IMsg
    {
        private ELogSeverity m_Severity;
        private String m_stMessage;
        private ISourcePos m_Position;

        public CMsg(ELogSeverity severity, String stMessage, ISourcePos position)
        {
            m_Severity = severity;
            m_stMessage = stMessage;
            m_Position = position;
        }

        public ELogSeverity Severity { get { return m_Severity; } }
        public String Message { get { return m_stMessage; }}
        public ISourcePos Position { get { return m_Position; } }
    };

    public class SrcPos : ISourcePos
    {
        private int m_nProj;
        private Guid m_gdObj;
        private long m_PosId;
        private short m_Offset;
        private short m_Length;

        public SrcPos(int nProj, Guid gdObj, long posId, short offset, short length)
        {
            m_nProj = nProj;
            m_gdObj = gdObj;
            m_PosId = posId;
            m_Offset = offset;
            m_Length = length;
        }

        public int ProjectHandle { get { return m_nProj; } }
        public Guid ObjectGuid { get { return m_gdObj; } }
        public long PositionId { get { return m_PosId; } }
        public short Offset { get { return m_Offset; } }
        public short Length { get { return m_Length; } }
    };

    /// <summary>
    /// A list of settings used by the generator.
    /// </summary>
    [TypeGuid("{1127CFB8-7981-422F-AEB0-AB53430349D3}")]
    [StorageVersion("3.5.10.0")]
    public class AlarmGeneratorSettings : GenericObject2, IGeneratorSettings2, ICloneable
    {
        /// <summary> Path to alarm storage template. </summary>
        [DefaultSerialization("AlarmStorageTemplatePath")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.11.0")]
        [StorageIgnorable]
        private string m_stAlarmStorageTemplatePath;

        /// <summary>
        /// When stored data lacks this field, it reads as false.
        /// </summary>
        [DefaultSerialization("CreateSortedModuleAlarms")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.13.0")]
        [StorageDefaultValue(false)]
        private Boolean m_bCreateSortedModuleAlarms;

        /// <summary> Path to visualisation template. </summary>
        [DefaultSerialization("TemplatePath")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.10.0")]
        private string m_stTemplatePath = VisuCreator.STR_VISUTABLEPATH_DEFAULT;

        /// <summary> Name of the toplevel tab object. </summary>
        [DefaultSerialization("ToplevelTabName")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.10.0")]
        private string m_stToplevelTabName = VisuCreator.STR_VISU_DEFAULT;
        /// <summary>
        /// Stored as "ToplevelTab", while the public property is CreateToplevelTab.
        /// </summary>
        [DefaultSerialization("ToplevelTab")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.10.0")]
        private bool m_bToplevelTab = true;

        /// <summary>
        /// When stored data lacks this field, it reads as true, matching the initializer.
        /// </summary>
        [DefaultSerialization("CreatePageVisu")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.12.0")]
        [StorageDefaultValue(true)]
        private bool m_bCreatePageVisu = true;

        /// <summary> Default constructor </summary>
        public AlarmGeneratorSettings()
        {
        }

        /// <summary> Path to visualisation template. </summary>
        public string TemplatePath { get { return m_stTemplatePath; } set { m_stTemplatePath = value; } }

        /// <summary> Name of the toplevel tab object. </summary>
        public string ToplevelTabName { get { return m_stToplevelTabName; } set { m_stToplevelTabName = value; } }

        public bool CreateToplevelTab { get { return m_bToplevelTab; } set { m_bToplevelTab = value; } }

        /// <summary>
        /// May be null. The settings hash treats null as 0.
        /// </summary>
        public string AlarmStorageTempPath { get { return m_stAlarmStorageTemplatePath; } set { m_stAlarmStorageTemplatePath = value; } }

        public bool CreatePageVisu { get { return m_bCreatePageVisu; } set { m_bCreatePageVisu = value; } }

        public bool CreateSortedModuleAlarms { get { return m_bCreateSortedModuleAlarms; } set { m_bCreateSortedModuleAlarms = value; } }

        /// <summary>
        /// Stable string hash that does not depend on the runtime's string.GetHashCode, so the
        /// settings hash stays the same across processes. stSource must not be null. The buffer has
        /// 8 spare zero bytes so the reads at offset and offset + 4 never run past its end.
        /// </summary>
        public static int GetStringHashCode(string stSource)
        {
            Encoding encoding = Encoding.Unicode;
            byte[] bytes = new byte[stSource.Length * 2 + 8];            
            encoding.GetBytes(stSource).CopyTo(bytes, 0);
            int hash1 = (5381 << 16) + 5381;
            int hash2 = hash1;

            int offset = 0;
            int length = stSource.Length;
            // Each pass consumes 4 characters (8 bytes): two into hash1 and two into hash2. For a
            // 5 character string, one pass reads characters 0-3 and leaves length 1. The tail step
            // then reads character 4 plus one zero padding character.
            while (length > 2)
            {
                int key = BitConverter.ToInt32(bytes, offset);
                int key2 = BitConverter.ToInt32(bytes, offset + 4);
                hash1 = ((hash1 << 5) + hash1 + (hash1 >> 0x1b)) ^ key;
                hash2 = ((hash2 << 5) + hash2 + (hash2 >> 0x1b)) ^ key2;
                length -= 4;
                offset += 8;
            }
            // Only hash1 takes the leftover 1 or 2 characters. An empty string skips both steps
            // and returns the seeds combined.
            if (length > 0)
            {
                int lastKey = BitConverter.ToInt32(bytes, offset);
                hash1 = ((hash1 << 5) + hash1 + (hash1 >> 0x1b)) ^ lastKey;
            }
            // The final mix relies on unchecked int overflow wrapping, which is the C# default.
            return (hash1 + (hash2 * 0x5d588b65));
        }

        public byte[] GetGeneratorSettingsHashCode()
        {
            // The order of the values is part of the hash, because BytesFromInt chains them.
            // Reordering or inserting a value changes every stored hash. Booleans map true to 0
            // and false to 1. A null alarm storage path contributes 0 instead of a string hash,
            // which would throw on null.
            return GH.BytesFromInt(
                GetStringHashCode(m_stTemplatePath),
                GetStringHashCode(m_stToplevelTabName),
                m_bToplevelTab ? 0 : 1,
                m_stAlarmStorageTemplatePath != null ? GetStringHashCode(m_stAlarmStorageTemplatePath) : 0,
                m_bCreatePageVisu ? 0 : 1,
                m_bCreateSortedModuleAlarms ? 0 : 1
                );
        }
    }
}
