/*
 * Gives the rest of the assembly static access to engine, object, message, online, frame-form,
 * message-storage, argument, test-data and logger services. The first read of any member creates
 * one DependencyBag, whose constructor has the component model fill its provider properties. Most
 * members then return the provider's Value. CreateTestDataAccess and
 * CreateLoggerTextTranslatorFactory call Create on their provider instead, and FrameForm reads
 * through a proxy. No setup call is needed before use, because the bag builds itself on demand.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Logging;
using PELTELOR.ElreVia.TestManager;

namespace PELTELOR.ElreVia.TestDrvLogMsgStorage
{
    internal static class APEnvironment
    {
        #region Engine

        public static IEngine9 Engine
        {
            get 
            {
                // Reading s_bag.Value here, as in every member below, builds the bag and runs
                // injection the first time any member is used.
                return s_bag.Value.EngineProvider.Value;
            }
        }
        #endregion

        #region ObjectMgr

        public static IObjectManager ObjectMgr
        {
            get 
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }
        #endregion

        #region MessageService

        public static IMessageServiceWithKeys MessageService
        {
            get 
            {
                return s_bag.Value.MessageServiceProvider.Value;
            }
        }
        #endregion

        #region OnlineMgr

        public static IOnlineManager OnlineMgr
        {
            get 
            {
                return s_bag.Value.OnlineMgrProvider.Value;
            }
        }
        #endregion

        #region FrameForm

        public static IWinFormWrapper FrameForm
        {
            get 
            {
                // Unlike the other members, the frame form comes from a proxy's FrameForm property
                // and not from a provider's Value.
                return s_bag.Value.FrameFormProxy.FrameForm;
            }
        }
        #endregion

        #region MessageStorage

        public static IMessageStorage MessageStorage
        {
            get 
            {
                return s_bag.Value.MessageStorageProvider.Value;
            }
        }
        #endregion

        #region ArgumentsHelper
        
        public static IArgumentsHelper ArgumentsHelper
        {
            get
            {
                return s_bag.Value.ArgumentsHelperProvider.Value;
            }
        }

        #endregion

        #region TestDataAccess

        public static ITestDataAccess CreateTestDataAccess()
        {
            // This returns whatever Create yields on each call and does not read a stored Value.
            return s_bag.Value.TestDataAccessProvider.Create();
        }

        #endregion

        #region LoggerHelper

        public static ILoggerHelper LoggerHelper
        {
            get
            {
                return s_bag.Value.LoggerHelperProvider.Value;
            }
        }
        #endregion

        #region LoggerTextTranslatorFactory

        public static ILoggerTextTranslatorFactory CreateLoggerTextTranslatorFactory()
        {
            // Like CreateTestDataAccess, this goes through Create on a provider whose attribute
            // has no Shared flag.
            return s_bag.Value.LoggerTextTranslatorFactoryProvider.Create();
        }
        #endregion

        /// <summary>
        /// Lazy&lt;T&gt; with its default thread-safety mode runs the factory only once, even when
        /// threads race on first access. So every member reads the same injected bag.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so the provider properties are set before
            // Lazy hands the bag out. Passing GetType() lets the component model read the
            // attributes on this type.
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// IDependencyInjectable requires this member. It stays empty because all state arrives
        /// through the injected properties.
        /// </summary>
        public void InjectionComplete()
        {
            // not needed here
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        /// <summary>
        /// The string argument selects a specific instance and is passed through as it stands.
        /// </summary>
        [InjectSpecificInstance("{FA128F1C-8E99-49f7-AA5E-B6D4A81E21DF}", Shared = true)]
        public ISharedSingleInstanceProvider<IArgumentsHelper> ArgumentsHelperProvider { get; private set; }

        /// <summary>
        /// Unlike ArgumentsHelperProvider, this attribute sets no Shared flag, and the property
        /// type is ISingleInstanceProvider.
        /// </summary>
        [InjectSpecificInstance("{1FD4471B-ADB6-4d84-8785-9D787115F666}")]
        public ISingleInstanceProvider<ITestDataAccess> TestDataAccessProvider { get; private set; }

        [InjectSpecificInstance("{6472ACBB-8ADC-4468-985E-2396B9225761}", Shared = true)]
        public ISharedSingleInstanceProvider<ILoggerHelper> LoggerHelperProvider { get; private set; }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<ILoggerTextTranslatorFactory> LoggerTextTranslatorFactoryProvider { get; private set; }
    }
}
