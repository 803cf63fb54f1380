using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Utilities; // DPath
using PELTELOR.ElreVia.Core.Objects; // IMetaObject
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
    /// <summary>
    /// Helper Class that contains static methods for often used functionality
    /// DO NOT CHANGE ANYTHING IN THIS CLASS
    /// </summary>
    public static class GH
    {
        public static readonly Guid GUID_TOPLEVELEDITOR = new Guid("{3BFE57EC-4FFD-4618-83CB-CAA14B6C6FED}");

        /// <summary>
        /// Lazily created and shared; the MD5 instance is not thread-safe, so concurrent hashing
        /// from several threads must be avoided.
        /// </summary>
        private static MD5 s_MD5Hasher = null;
        public static MD5 MD5Hasher
        {
            get
            {
                if (s_MD5Hasher == null) s_MD5Hasher = MD5.Create();
                return s_MD5Hasher;
            }
        }

        /// <summary>Readonly access to the primary project's handle</summary>
        public static int PrimaryProjectHandle
        {
            get
            {
                IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
                if (proj == null) return -1;
                return proj.Handle;
            }
        }

        /// <summary>Parse a string into an integer</summary>
        /// <param name="stText">string containing an integer</param>
        /// <returns>the parsed integer or null, if the string wasn't an integer</returns>
        public static int? TryToParseInt(string stText)
        {
            int val;
            try
            {
                // Uses the current culture; null input throws ArgumentNullException, which is not
                // caught here.
                val = int.Parse(stText);
            }
            catch (FormatException) { return null; }
            catch (OverflowException) { return null; }
            return val;
        }

        /// <summary>Hash the given integers into a byte array</summary>
        public static byte[] BytesFromInt(params int[] integers)
        {
            // The one-byte zero seed is hashed together with the first value, so even an empty
            // argument list returns this one-byte array rather than a hash.
            byte[] ret = new byte[1];
            foreach (int i in integers)
            {
                // The four bytes of the integer, low byte first: for 0x1234 the array is
                // {0x34, 0x12, 0, 0}.
                byte[] barr = new byte[]
                {
                    (byte)(i & 0x000000FF),
                    (byte)((i & 0x0000FF00) >> 8),
                    (byte)((i & 0x00FF0000) >> 16),
                    (byte)((i & 0xFF000000) >> 24)
                };
                // Chains the hashes: each step hashes the previous 16-byte result followed by the
                // next four bytes.
                ret = CombinedHash(ret, barr);
            }
            return ret;
        }

        /// <summary>Hash several byte arrays to another byte array</summary>
        /// <param name="lists">the arrays to hash</param>
        /// <returns>the combined hash</returns>
        public static byte[] CombinedHash(params IEnumerable<byte>[] lists)
        {
            // The arrays are concatenated before hashing, so the boundaries between them do not
            // affect the result.
            return MD5Hasher.ComputeHash(Fun.ToArr<byte>(Fun.Join<byte>(lists)));
        }


        /// <summary>Remove the object with guid gd from the project nProj</summary>
        public static void RemoveObject(int nProj, Guid gd)
        {
            APEnvironment.ObjectMgr.RemoveObject(nProj, gd);
        }

        /// <summary>Safely get the object with the guid gd</summary>
        /// <typeparam name="T">Type of that object that is expected</typeparam>
        /// <param name="nProj">Project to look in</param>
        /// <param name="gd">Guid of the object to get</param>
        /// <returns>The object if it exists and is of the given type, null otherwise</returns>
        public static T Resolve<T>(int nProj, Guid gd)
        {
            IMetaObject oo = APEnvironment.ObjectMgr.GetObjectToRead(nProj, gd);
            // Returns default both for a missing object and for one of another type; callers
            // cannot tell the two apart.
            if ((oo == null) || (!(oo.Object is T))) return default(T);
            return (T)oo.Object;
        }

        /// <summary>Safely get the object with the guid gd for modification</summary>
        /// <typeparam name="T">Type of that object that is expected</typeparam>
        /// <param name="nProj">Project to look in</param>
        /// <param name="gd">Guid of the object to get</param>
        /// <returns>The object if it exists and is of the given type, null otherwise</returns>
        /// <remarks>Modify the object and commit it by calling GH.Commit once you're finished!</remarks>
        public static T ResolveW<T>(int nProj, Guid gd)
        {
            IMetaObject oo = APEnvironment.ObjectMgr.GetObjectToModify(nProj, gd);
            // The object is opened for modification even when the type check fails and default is
            // returned.
            if ((oo == null) || (!(oo.Object is T))) return default(T);
            return (T)oo.Object;
        }

        /// <summary>Commit changes to a writable objet</summary>
        /// <param name="o">the object to commit</param>
        /// <remarks>to be used only for writable objects, fetched via GH.ResolveW!</remarks>
        public static void Commit(IObject o)
        {
            APEnvironment.ObjectMgr.SetObject(o.MetaObject, true, null);
        }

        /// <summary>String comparison ignoring case</summary>
        /// <param name="str1">first string to compare</param>
        /// <param name="str2">second string to compare</param>
        public static bool StrEqIC(string str1, string str2)
        {
            return String.Compare(str1, str2, StringComparison.InvariantCultureIgnoreCase) == 0;
        }



        /// <summary>Enumerate device diagnosis instances of any list of instances. Use this when
        /// collecting the diagnosis instance for a device</summary>
        /// <param name="instances">the collection to filter</param>
        /// <returns>instances of device diagnosis</returns>
        public static IEnumerable<IModuleInstance> FilterForDeviceDiagnosis(IEnumerable<IModuleInstance> instances)
        {
            return Fun.Filter<IModuleInstance>(IsDDGInstance, instances);
        }

        /// <summary>Is a module instance a device diagnosis one?</summary>
        /// <param name="mi">instance to check</param>
        /// <returns>true if the instance is a device diagnosis</returns>
        public static bool IsDDGInstance(IModuleInstance mi)
        {
            DPath path = new DPath(mi.ModulePath, '.');
            // Compares only the last dot-separated part of the module path, ignoring case;
            // "Lib.DeviceDiagnosis" matches.
            return StrEqIC(path.Components[path.NumComponents-1], "DeviceDiagnosis");
        }


        /// <summary>Find the toplevel device above an object</summary>
        public static IDeviceObject FindToplevelDeviceOfObject(IObject o)
        {
            int nProj = o.MetaObject.ProjectHandle;

            // first handle dircetly given device
            if (o is IDeviceObject && o.MetaObject.ParentObjectGuid == Guid.Empty)
            {
                return (IDeviceObject)o;
            }

            // search for parent devices from there, only return toplevels though!
            Guid gdParent = o.MetaObject.ParentObjectGuid;
            while(gdParent != Guid.Empty)
            {
                // Assumes every parent guid resolves; an unresolvable parent makes oTemp null and
                // the next line throws.
                IObject oTemp = GH.Resolve<IObject>(nProj, gdParent);
                if (oTemp is IDeviceObject && oTemp.MetaObject.ParentObjectGuid == Guid.Empty)
                {
                    return (IDeviceObject)oTemp;
                }
                gdParent = oTemp.MetaObject.ParentObjectGuid;
            }

            // Reached when no device ancestor has an empty parent guid, including objects that are
            // not under any device.
            return null;
        }


        /// <summary>Enumerate all children of a project node of a specific type</summary>
        /// <typeparam name="T">type of object to enumerate</typeparam>
        /// <param name="nProj">project handle</param>
        /// <param name="gd">parent guid</param>
        /// <returns>list of children of that type</returns>
        public static IEnumerable<T> EnumChildrenOfType<T>(int nProj, Guid gd)
        {
            IObject io = GH.Resolve<IObject>(nProj, gd);
            if (io == null) return new List<T>();
            return EnumChildrenOfType<T>(io);
        }

        /// <summary>Enumerate all children of a project node of a specific type</summary>
        /// <typeparam name="T">type of object to enumerate</typeparam>
        /// <param name="o">parent object</param>
        /// <returns>list of children of that type</returns>
        public static IEnumerable<T> EnumChildrenOfType<T>(IObject o)
        {
            int nProj = o.MetaObject.ProjectHandle;
            // loop over all children
            foreach(Guid gdChild in o.MetaObject.SubObjectGuids)
            {
                // first get meta object stub
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdChild);
                // Checks the stub's type first, so only matching children are fully loaded.
                if (typeof(T).IsAssignableFrom(stub.ObjectType))
                {
                    // only resolve the real object after checking the type, could be heavy on performance otherwise
                    yield return GH.Resolve<T>(nProj, gdChild);
                }
            }
        }

        /// <summary>Enumerate all objects in the project, regardless of where they're docked in the structured view,
        /// of a specific type</summary>
        /// <typeparam name="T">the type of object to enumerate</typeparam>
        /// <param name="nProj">the project handle</param>
        public static IEnumerable<T> EnumAllOfType<T>(int nProj)
        {
            // just use all objects of that project
            foreach (Guid gdAll in APEnvironment.ObjectMgr.GetAllObjects(nProj))
            {
                // only resolve the real object after checking the type, could be heavy on performance otherwise
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdAll);
                if (typeof(T).IsAssignableFrom(stub.ObjectType))
                {
                    yield return GH.Resolve<T>(nProj, gdAll);
                }
            }
        }


        /// <summary>Make a name unique under a parent guid</summary>
        /// <param name="nProj">project handle</param>
        /// <param name="gdParent">guid of the object under which to uniqueify this name</param>
        /// <param name="stName">the name to uniqueify</param>
        /// <returns>the uniqueified name</returns>
        public static string MakeNameUnique(int nProj, Guid gdParent, string stName)
        {
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProj, gdParent);
            if (mo == null) return stName;
            // Assumes every child resolves; a missing child throws on Name.
            IList<string> SubNames = new List<string>(Fun.Map<Guid, string>(
                (Guid gd) => {
                    return APEnvironment.ObjectMgr.GetObjectToRead(nProj, gd).Name;
                }, mo.SubObjectGuids));

            return UniqueName(stName, SubNames);
        }


        /// <summary>Make a name unique, by adding a number at the end: stName_1</summary>
        /// <param name="stName">the name to uniqueify</param>
        /// <param name="names">a list of names already taken</param>
        /// <returns>the uniqueified name</returns>
        public static string UniqueName(string stName, IList<string> names)
        {
            int nCount = 1;
            string stTemp = stName;
            // The comparison is case-sensitive (List.Contains). With "A" and "A_1" taken, "A"
            // becomes "A_2"; the counter keeps the original base, so suffixes never stack as
            // "A_1_1".
            while (names.Contains(stName))
            {
                stName = stTemp + "_" + nCount.ToString();
                nCount++;
            }
            return stName;
        }


        /// <summary>Get a project by its handle</summary>
        public static IProject GetProjectFromHandle(int nProj)
        {
            // Returns null when no open project has this handle.
            return Fun.Find<IProject>((IProject prj) => { return prj.Handle == nProj; }, APEnvironment.Engine.Projects.Projects);
        }


        /// <summary>Get the toplevel module instance above any module instance, if the toplevel instance
        /// is decoupled, just return the lazy parent of it</summary>
        /// <param name="mi">the instance above which to find the toplevel instance</param>
        /// <returns>the toplevel instance</returns>
        public static IModuleInstance GetNotDecoupledToplevelInst(IModuleInstance mi)
        {
            IModuleInstance miRet = mi;
            // Climbs to the outermost instance without stopping at decoupled ones, so the result
            // always has no parent.
            while (miRet.Parent != null)
            {
                miRet = miRet.Parent;
            }
            return miRet;
        }
    }
}
