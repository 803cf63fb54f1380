/*
 * Extends script objects and script projects with an svn property. The extender yields an object
 * extension, a project extension or both, depending on which interfaces the base object
 * implements. Each extension's svn getter then classifies its target by the working-copy root and,
 * for objects, by the id and versioned state. It returns an unversioned, versioned or
 * unversioned-in-versioned-project view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.SubversionIntegration;
using PELTELOR.ElreVia.SubversionIntegration.ScriptDriver;

namespace PELTELOR.ElreVia.ScriptDriverSvn
{
    [TypeGuid("{E91F2E83-57E8-46bb-ACF9-D2548F717FFA}")]
    public sealed class SvnObjectExtender : IObjectExtender
    {
        public IEnumerable<Type> ExtendableTypes
        {
            get { return SUPPORTED_TYPES; }
        }

        /// <summary>
        /// Lazy iterator: the type tests run only when the result is enumerated, and a base object
        /// implementing neither interface yields an empty sequence.
        /// </summary>
        public IEnumerable<Object> GetExtensions<T>(IExtendedObject<T> extendedObject) where T : IBaseObject<T>
        {
            IScriptObject obj = extendedObject.BaseObject as IScriptObject;
            if (null != obj)
            {
                yield return new SvnScriptObjectExtender(obj);
            }

            IScriptProject sp = extendedObject.BaseObject as IScriptProject;
            if (null != sp)
            {
                yield return new SvnScriptProjectExtender(sp);
            }
        }

        /// <summary>
        /// These are the two interfaces GetExtensions tests for.
        /// </summary>
        private static readonly ReadOnlyCollection<Type> SUPPORTED_TYPES = new ReadOnlyCollection<Type>(
            new[]
            {
                typeof(IScriptObject),
                typeof(IScriptProject)
            }
        );
    }

    internal sealed class SvnScriptObjectExtender : ISvnExtension
    {
        private readonly IScriptObject _object;
        internal SvnScriptObjectExtender(IScriptObject obj)
        {
            _object = obj;
        }

        public IProvidesIsVersioned svn
        {
            // Evaluated on every access, so each read builds a new view reflecting the current
            // state.
            get 
            {
                var wcRootDir = ((ISvnProjectServices)Common.ProjectServices).GetWcRootDir(_object.handle);
                if (null == wcRootDir)
                {
                    return UnversionedObject.SINGLETON;
                }

                // A null id also falls back to the shared unversioned singleton, even inside a
                // working copy.
                var id = Common.CommonServices.CreateObjectId(_object.handle, _object.guid);
                if (null == id)
                {
                    return UnversionedObject.SINGLETON;
                }

                var svn = APEnvironment.SvnIntegrationOrNull;
                // Versioned objects get the existing-object view; otherwise the object lies in a
                // versioned project but is not itself under version control.
                if (svn.ProjectServices.IsVersioned(id))
                {
                    return new ExistingVersionedObject(_object, id);
                }
                else
                {
                    return new UnversionedObjectInVersionedProject(_object, id);
                }
            }
        }
    }

    internal sealed class SvnScriptProjectExtender : ISvnExtension
    {
        private readonly IScriptProject _project;

        internal SvnScriptProjectExtender(IScriptProject project)
        {
            _project = project;
        }

        public IProvidesIsVersioned svn
        {
            get
            {
                var wcRootDir = ((ISvnProjectServices)Common.ProjectServices).GetWcRootDir(_project.handle);
                // A project's view depends only on whether it has a working-copy root.
                return null != wcRootDir ? new VersionedProject(_project) : (IProvidesIsVersioned)new UnversionedProject(_project);
            }
        }
    }
}
