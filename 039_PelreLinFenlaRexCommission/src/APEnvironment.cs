/*
 * Gives the commissioning code static access to platform services. Each property reads a provider
 * from one DependencyBag, which a Lazy builds on first use and whose constructor has the component
 * model inject the provider properties. Most getters return the provider's Value.
 * DeviceTypeHelper, DataElementHelper, PSHelper, FileHelper and DeviceObjectHelper are instead
 * looked up from the utility allocator on each access, and LogWrapper asks the log factory for a
 * new wrapper on each read. The file also declares the exception types for mismatched devices,
 * incompatible versions and bad calibration data.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.STObject;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.Core.Utilities;
using System;

namespace PelreLin.FenlaRex.Commission
{
    /// <summary>
    /// Provide interface to access ElreVia related service. 
    /// </summary>
    static class APEnvironment
    {
        /// <summary>
        /// Create a new ST implementation object
        /// </summary>
        public static ISTImplementationObject CreateSTImplementationObject()
        {
            // Calls Create on the one provider injected without Shared instead of reading a Value,
            // so each call goes back to the provider for an object.
            return s_bag.Value.STImplementationObjectProvider.Create();
        }

        public static IEngine Engine
        {
            // Reading any property first forces s_bag.Value, so the first access anywhere builds
            // the DependencyBag and runs injection; later reads reuse that bag.
            get { return s_bag.Value.ElreViaEngineProvider.Value; }
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        public static IObjectManager20 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IUtilityAllocator UtilityAllocator
        {
            // The allocator itself comes from a shared provider, and the helper properties below
            // all go through it.
            get { return s_bag.Value.UtilityAllocator.Value; }
        }

        /// <summary>
        /// Not cached here: each read calls GetUtility again, so a caller that needs the helper
        /// several times can hold it in a local.
        /// </summary>
        public static IDeviceTypeHelper DeviceTypeHelper => UtilityAllocator.GetUtility<IDeviceTypeHelper>();

        public static IDataElementHelper2 DataElementHelper => UtilityAllocator.GetUtility<IDataElementHelper2>();

        public static IProjectStructureHelper PSHelper => UtilityAllocator.GetUtility<IProjectStructureHelper>();

        /// <summary>
        ///  Log Service
        /// </summary>
        public static ILogWrapper LogWrapper => s_bag.Value.LogWrapperFactory.Value.Create();

        /// <summary>
        /// LanguageModelMgr in ElreVia component environment
        /// </summary>
        public static ILanguageModelManager LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value; 

        /// <summary>
        /// Online Manager from ElreVia
        /// </summary>
        public static IOnlineManager OnlineMgr => s_bag.Value.OnlineMgrProvider.Value; 

        /// <summary>
        /// DeviceMgr in ElreVia component environment
        /// </summary>
        public static IDeviceManager DeviceMgr => s_bag.Value.DeviceMgrProvider.Value; 

        /// <summary>
        /// Interface of ICommissioningObjectManager
        /// </summary>
        public static ICommissioningObjectManager CommissioningObjectMgr => s_bag.Value.CommissioningObjectMgrProvider.Value; 

        /// <summary>
        /// Device Repository Service
        /// </summary>
        public static IDiaDeviceRepository2 DiaDeviceRepo => s_bag.Value.DiaDeviceRepositoryProvider.Value;  

        /// <summary>
        /// ESI Parser Service
        /// </summary>
        public static IEsiParser ESIParser => s_bag.Value.ESIParserProvider.Value; 

        /// <summary>
        /// File Helper Service
        /// </summary>
        public static IFileHelper FileHelper => UtilityAllocator.GetUtility<IFileHelper>(); 

        /// <summary>
        /// Device Helper Processor Service
        /// </summary>
        public static IDeviceObjectHelper DeviceObjectHelper => UtilityAllocator.GetUtility<IDeviceObjectHelper>(); 

        /// <summary>
        /// CoE Read Service
        /// </summary>
        public static ICoEOnlineServiceFactory CoEOnlineServiceFactory => s_bag.Value.CoEOnlineReadServiceFactoryProvider.Value; 

        /// <summary>
        /// ElreVia Message Service
        /// </summary>
        public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

        /// <summary>
        /// Like the other provider-backed getters, this reads the bag on every access rather than
        /// keeping the instance in a field of this class.
        /// </summary>
        public static IDeviceController DeviceController => s_bag.Value.DeviceControllerProvider.Value;

        public static IEtherCATDeviceHelper ECATDeviceHelper => s_bag.Value.ECATDeviceHelperProvider.Value;

        #region private variables
        // Gets the container for all Dependency Injection
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag()); 
        #endregion
    }

    /// <summary>
    /// Dependency Injection bag for all dependencies
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// APEnvironment's Lazy builds this on first access in its default thread-safe mode, so
        /// concurrent first reads still produce a single bag.
        /// </summary>
        public DependencyBag()
        {
            // Hands this instance and its runtime type to the component model, which sets the
            // properties marked with InjectSingleInstance; every APEnvironment getter depends on
            // this having finished, and it does because it runs before the Lazy publishes the bag.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        } 

        #region IDependencyInjectable methods

        /// <summary>
        /// Required by IDependencyInjectable after injection; the bag needs no further setup, so it
        /// is empty.
        /// </summary>
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Shared = true is used on every provider in this bag except
        /// STImplementationObjectProvider, and those providers are typed
        /// ISharedSingleInstanceProvider.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        /// <summary>
        /// Injected without Shared and typed ISingleInstanceProvider, which matches the Create call
        /// in CreateSTImplementationObject.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ISTImplementationObject> STImplementationObjectProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> ElreViaEngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUtilityAllocator> UtilityAllocator { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILogWrapperFactory> LogWrapperFactory { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICommissioningObjectManager> CommissioningObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDiaDeviceRepository2> DiaDeviceRepositoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEsiParser> ESIParserProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICoEOnlineServiceFactory> CoEOnlineReadServiceFactoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceController> DeviceControllerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEtherCATDeviceHelper> ECATDeviceHelperProvider { get; private set; }
        #endregion
    }

    /// <summary>
    /// Exception when Configuration Device object does not match 
    /// </summary>
    public class InValidDeviceObjectException : Exception
    {
        /// <summary>
        /// The parameterless form leaves the message to Exception's default text.
        /// </summary>
        public InValidDeviceObjectException()
        {

        }

        public InValidDeviceObjectException(string msg) : base(msg)
        {

        }
    }

    /// <summary>
    /// Has only a message constructor, so every throw must describe the mismatch.
    /// </summary>
    public class DeviceTypeNotMatchException : Exception
    {
        public DeviceTypeNotMatchException(string msg) : base(msg)
        {
            
        }
    }

    /// <summary>
    /// Master firmware version is not compatible for E-Cat Slave.
    /// </summary>
    public class IncompatibleVersionException : Exception
    {
        public IncompatibleVersionException(string msg) : base(msg)
        {

        }
    }

    /// <summary>
    /// Invalid calibration data.
    /// </summary>
    public class InvalidCalibrationData : Exception
    {
        /// <summary>
        /// Like the other exception types here, it only forwards the message to Exception and adds
        /// no fields.
        /// </summary>
        public InvalidCalibrationData(string msg) : base(msg)
        {
        }
    }
}
