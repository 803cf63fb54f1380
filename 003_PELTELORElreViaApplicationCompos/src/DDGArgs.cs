using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
    /// <summary>
    /// A simple helper class to store some values (like current application and project) that
    /// are constantly needed throughout the DDG and to buffer calculated things like library
    /// information, even between calls to precompile, for optimized performance
    /// </summary>
    public class DDGArgs
    {
        private int m_nProj;
        private Guid m_gdApp;
        private IDecl m_IDevice;
        private IDecl m_IBus;
        private IDecl m_IStack;

        // are buffered
        ICompileInfo3 m_CI;
        IPreCompileUtilities4 m_PCU;
        IGetLibInformation m_LibInfo;
        IEnumerable<IFbInstanceFactory> m_FBFactories;
        IVisualObjectSearchAlgorithms2 m_Searcher;
        IVisualElemCreatorFactory m_Elf;

        /// <summary>Create a new DDGArgs for the given project and app</summary>
        /// <param name="nProj">project handle</param>
        /// <param name="gdApp">application guid</param>
        public DDGArgs(int nProj, Guid gdApp)
        {
            m_nProj = nProj;
            m_gdApp = gdApp;
            // The PCU getter runs here, so precompile utilities are fetched during construction,
            // and the library info buffer is created once per instance and reused by every
            // GetItemPathFromProjectRec call.
            m_LibInfo = PCU.CreateBufferLibInfo();
        }

        /// <summary>Access precompile utilities, buffer them if neccessary</summary>
        public IPreCompileUtilities4 PCU
        {
            get
            {
                if (m_PCU == null)
                {
                    // A direct cast, so if the environment's utilities do not implement
                    // IPreCompileUtilities4 this throws InvalidCastException instead of caching
                    // null.
                    m_PCU = (IPreCompileUtilities4)APEnvironment.LanguageModelUtilities.PreCompileUtils;
                }
                return m_PCU;
            }
        }

        /// <summary>Access compile info, buffer it if neccessary</summary>
        public ICompileInfo3 BufferedCI
        {
            get
            {
                if (m_CI == null)
                {
                    // An "as" cast, so a compile info without ICompileInfo3 leaves m_CI null and
                    // it is requested again on every access.
                    m_CI = APEnvironment.CreateCompileInfoBuffered() as ICompileInfo3;
                }
                return m_CI;
            }
        }


        /// <summary>Access visual factory, buffer it if neccessary</summary>
        public IVisualElemCreatorFactory VisuFactory
        {
            get
            {
                if (m_Elf == null)
                {
                    m_Elf = APEnvironment.CreateVisualElemCreatorFactory();
                }
                return m_Elf;
            }
        }

        /// <summary>Acces visual object searcher, buffer it if neccessary</summary>
        public IVisualObjectSearchAlgorithms2 VisuSearcher
        {
            get
            {
                if (m_Searcher == null)
                {
                    // An "as" cast like BufferedCI: a helper without
                    // IVisualObjectSearchAlgorithms2 stays null and is recreated on each access.
                    m_Searcher = APEnvironment.CreateVisualizationAlgorithmHelper() as IVisualObjectSearchAlgorithms2;
                }
                return m_Searcher;
            }
        }

        /// <summary>Access to fb instance factories, buffered if neccessary</summary>
        /// <remarks>These won't change for a run of the DDG, but they might be heavy on the performace since
        /// they're a plugin extension point, so we want to access them only once</remarks>
        public IEnumerable<IFbInstanceFactory> FBFactories
        {
            get
            {
                if (m_FBFactories == null)
                {
                    // The enumerable is stored as returned and not materialised, so if it is lazy,
                    // each enumeration may still run the extension point again.
                    m_FBFactories = APEnvironment.CreateFbInstanceFactories();
                }
                return m_FBFactories;
            }
        }

        /// <summary>Readonly access to project handle</summary>
        public int ProjectHandle => m_nProj;

        /// <summary>Readonly access to app guid</summary>
        public Guid AppGuid => m_gdApp;

        /// <summary>Readonly access to IDevice</summary>
        public IDecl ItfDevice
        {
            get
            {
                if (m_IDevice == null)
                {
                    // A null result is not cached, so a project without this declaration repeats
                    // the lookup on every access.
                    m_IDevice = BufferedCI.FindDeclaration(m_nProj, m_gdApp, "IDevice");
                }
                return m_IDevice;
            }
        }

        /// <summary>Readonly access to Ibus</summary>
        public IDecl ItfBus
        {
            get
            {
                if (m_IBus == null)
                {
                    // Same as ItfDevice: a missing "IBus" declaration is looked up again on each
                    // access.
                    m_IBus = BufferedCI.FindDeclaration(m_nProj, m_gdApp, "IBus");
                }
                return m_IBus;
            }
        }

        /// <summary>Readonly access to IStack</summary>
        public IDecl ItfStack
        {
            get
            {
                if (m_IStack == null)
                {
                    // Same as ItfDevice: a missing "IStack" declaration is looked up again on each
                    // access.
                    m_IStack = BufferedCI.FindDeclaration(m_nProj, m_gdApp, "IStack");
                }
                return m_IStack;
            }
        }

        /// <summary>Wrapper for GetItemPathFromProjectRec</summary>
        public bool GetItemPathFromProjectRec(Stack<ILibManItem> itemPath, IProject proToLookIn, Guid gdApp, IProject proToLookFor)
        {
            // Passes the instance's buffered library info so repeated path searches share one
            // buffer.
            return PCU.GetItemPathFromProjectRec(itemPath, proToLookIn, gdApp, proToLookFor, m_LibInfo);
        }
    }
}
