using System.ComponentModel;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Engine
{
    /// <summary>
    /// Derives from CancelEventArgs, so handlers may set Cancel. This type does not act on Cancel
    /// itself.
    /// </summary>
    [ReleasedClass]
    public class TestManagerEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Fields are set only in the constructors, so apart from Cancel these arguments do not
        /// change after creation.
        /// </summary>
        private ITestManager _previousManager;
        private ITestManager _currentManager;
        private ITestRepositoryDefinition _previousRepository;
        private ITestRepositoryDefinition _currentRepository;

        /// <summary>
        /// ctor for the initial assignment
        /// </summary>
        /// <param name="currentManager"></param>
        /// <param name="currentRepository"></param>
        public TestManagerEventArgs(ITestManager currentManager, ITestRepositoryDefinition currentRepository)
        {
            // The previous manager and repository stay null here, so handlers must expect null on
            // the initial assignment.
            this._currentManager = currentManager;
            this._currentRepository = currentRepository;
        }
        
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="currentManager"></param>
        /// <param name="currentRepository"></param>
        public TestManagerEventArgs(ITestManager previousManager, ITestRepositoryDefinition previousRepository, ITestManager currentManager, ITestRepositoryDefinition currentRepository)
        {
            this._previousManager = previousManager;
            this._previousRepository = previousRepository;
            this._currentManager = currentManager;
            this._currentRepository = currentRepository;
        }
        
        /// <summary>
        /// get the previous test manager
        /// </summary>
        public ITestManager PreviousManager
        {
            get
            {
                return this._previousManager;
            }
        }

        /// <summary>
        /// get the current test manager
        /// </summary>
        public ITestManager CurrentManager
        {
            get
            {
                return this._currentManager;
            }
        }

        /// <summary>
        /// get the previous repository definition
        /// </summary>
        public ITestRepositoryDefinition PreviousRepository
        {
            // Null when the instance came from the initial-assignment constructor.
            get
            {
                return this._previousRepository;
            }
        }

        /// <summary>
        /// get the current repository definition
        /// </summary>
        public ITestRepositoryDefinition CurrentRepository
        {
            get
            {
                return this._currentRepository;
            }
        }
    }
}
