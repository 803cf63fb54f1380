using System;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects; // ISVNode, IPointer
using PELTELOR.ElreVia.Utilities; // DPath

namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
    /// <summary>
    /// Helper class that offers functions that have to do with objects and projects
    /// DO NOT CHANGE ANYTHING IN THIS FILE
    /// </summary>
    public static class OH
    {
        /// <summary>Guid of the SVDevices structured view</summary>
        public static readonly Guid GUID_SVDEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");

        /// <summary>Readonly access to the SVDevices structured view</summary>
        /// <param name="nProj">project handle to get the structured view from</param>
        public static IStructuredView SVDevices(int nProj)
        {
            return APEnvironment.ObjectMgr.GetStructuredView(nProj, GUID_SVDEVICES);
        }


        /// <summary>Create an object in the structured view SVDevices</summary>
        /// <typeparam name="T">type of object that is expected to be produced by the creator function</typeparam>
        /// <param name="nProj">project handle</param>
        /// <param name="gdParent">guid of the parent node, under which to create that object</param>
        /// <param name="stName">name of the object in the structured view</param>
        /// <param name="creatorFunc">function that does the actual object creation/modification in the project system</param>
        /// <returns>the newly created (or openend and modified) object if everything went fine, or null</returns>
        /// <remarks>T has to be a derivate of IObject and creatorFunc has to return an object of type T</remarks>
        public static T CreateObj<T>(int nProj, Guid gdParent, string stName, Func<T> creatorFunc) where T : IObject
        {
            ISVNode parent = OH.SVDevices(nProj).GetNode(gdParent);
            // An unknown parent node gives default without calling creatorFunc.
            if (parent == null) return default(T);
            T output = default(T);
            try
            {
                // get the new object created by calling the creator func
                output = creatorFunc();
                
                // add it to proj system
                Guid gdNew = Guid.NewGuid();
                // The index -1 is passed through unchanged to AddObject; a new random guid
                // identifies the object.
                parent.AddObject(gdNew, output, stName, -1);

                // get it back and add the autogen property
                output = GH.Resolve<T>(nProj, gdNew);
                output = CH.AddAutoGenProperty<T>(output);
            }
            catch { }
            return output;
        }


        /// <summary>Add an object that already ready to SVDevices</summary>
        /// <param name="nProj">project handle</param>
        /// <param name="gdParent">guid of the parent node, under which to add that object</param>
        /// <param name="stName">name of the object in the structured view</param>
        /// <param name="o">the tree node/folder to add</param>
        /// <returns>the added object</returns>
        public static T AddObjToFolder<T>(int nProj, Guid gdParent, string stName, T o)
        {
            // o must be a node or a structuredviewfolder or something
            if (!typeof(IObject).IsAssignableFrom(typeof(T))) return default(T);

            ISVNode parent = OH.SVDevices(nProj).GetNode(gdParent);
            if (parent == null) return default(T);
            T output = default(T);
            try
            {
                // add it to proj system
                Guid gdNew = Guid.NewGuid();
                parent.AddObject(gdNew, (IObject)(object)o, stName, -1);

                // get it back and add the autogen property
                output = GH.Resolve<T>(nProj, gdNew);
                output = CH.AddAutoGenProperty<T>((IObject)(object)output);
            }
            catch { }
            return output;
        }
    }
}
