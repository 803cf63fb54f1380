/*
 * Gives this assembly static access to the engine, the frame form, the active profile, instance
 * creation and type lookups, all through one lazily built bag of injected providers. Every static
 * member reads s_bag.Value, so the first call to any of them constructs a DependencyBag. That
 * bag's constructor hands the bag to the component model for injection, and later calls reuse the
 * same bag. APEnvironment caches no results: it forwards each call to the matching provider in the
 * bag.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.SafetyVersion
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy defers building the bag, and with it running injection, until a member first reads
        /// Value rather than when the class is initialised.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
        
        /// <summary>
        /// Replacing the Lazy discards the current bag, and the next Value read builds and injects
        /// a new one. References already returned to callers keep pointing at the old providers.
        /// </summary>
        static void ResetLazyDependencyBag()
        {
            s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
        }

        #region Engine

        public static IEngine3 Engine
        {
            get
            {
                // Reads the provider's Value on every access, so callers get whatever engine the
                // shared provider holds at that moment.
                return s_bag.Value.EngineProvider.Value;
            }
        }

        #endregion

        #region Frame Form

        public static IWinFormWrapper FrameForm
        {
            get
            {
                return s_bag.Value.FrameFormProxy.FrameForm;
            }
        }
        #endregion

        #region Customized Command

        public static ICustomizedCommand TryCreateCustomizedCommand(Guid typeGuid)
        {
            // Passes the GUID straight to the provider's TryCreate and returns its result
            // unchanged and uncast, as TryCreateObject does for plain objects.
            return s_bag.Value.AnyCustomizedCommandProvider.TryCreate(typeGuid);
        }

        #endregion

        #region Object

        public static object TryCreateObject(Guid typeGuid)
        {
            return s_bag.Value.AnyObjectProvider.TryCreate(typeGuid);
        }

        #endregion

        #region Profile Information
        public static Profile ActiveProfile
        {
            get
            {
                return s_bag.Value.ProfileInformation.Profile;
            }
        }

        public static string ProfileName
        {
            get 
            { 
                return s_bag.Value.ProfileInformation.ProfileName; 
            }
        }
        #endregion

        #region Customized Commands
        public static IEnumerable<Guid> CustomizedCommands
        {
            get
            {
                var provider = s_bag.Value.CustomizedCommandsProvider;
                // This is the one accessor that guards against a missing provider. The bag marks
                // this injection Optional, so the field can stay null, and callers then get null
                // rather than an empty sequence.
                return provider != null ? provider.TypeGuids : null;
            }
        }
        #endregion
        /// <summary>
        /// Both type lookups go through the same injected type-information provider, keyed only by
        /// GUID.
        /// </summary>
        public static Type GetTheType(Guid typeGuid)
        {
            return s_bag.Value.AnyTypeInfo.GetType(typeGuid);
        }
        public static TypeInformation GetTypeInformation(Guid typeGuid)
        {
            return s_bag.Value.AnyTypeInfo.GetTypeInformation(typeGuid);
        }
    }


   /// <summary>
   /// Holds the providers that the component model injects. Each property pairs an injection
   /// attribute with a private setter, so code outside the class cannot assign them.
   /// </summary>
   internal class DependencyBag : IDependencyInjectable
   {
      public DependencyBag()
      {
			// base.GetType() is the same call as GetType(). It yields the runtime type of this
			// instance, which is then passed along with the instance for injection.
			Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, base.GetType());
      }

      /// <summary>
      /// Left empty: the bag does no work after injection, and its accessors read the fields
      /// directly.
      /// </summary>
      public void InjectionComplete()
		{}


      #region Engine
      ISharedSingleInstanceProvider<IEngine3> _engineProvider;

		/// <summary>
		/// Marked Shared, unlike the any-instance providers below. APEnvironment.Engine reads Value
		/// from this provider on every access.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine3> EngineProvider
		{
			get
			{
            return _engineProvider;
			}
			private set
			{
            _engineProvider = value;
			}
		}
		#endregion

      #region Frame Form
      IWinFormWrapperProxy _frameFormProxy;

		[InjectFrameForm()]
		public IWinFormWrapperProxy FrameFormProxy
		{
			get
			{
            return _frameFormProxy;
			}
			private set
			{
            _frameFormProxy = value;
			}
		}
      #endregion

      #region Customized Command
      IAnyInstanceProvider<ICustomizedCommand> _anyCustomizedCommandProvider;

		[InjectAnyInstance()]
		public IAnyInstanceProvider<ICustomizedCommand> AnyCustomizedCommandProvider
		{
			get
			{
            return _anyCustomizedCommandProvider;
			}
			private set
			{
            _anyCustomizedCommandProvider = value;
			}
		}
      #endregion

      #region Object
      IAnyInstanceProvider<object> _anyObjectProvider;

		[InjectAnyInstance()]
		public IAnyInstanceProvider<object> AnyObjectProvider
		{
			get
			{
            return _anyObjectProvider;
			}
			private set
			{
            _anyObjectProvider = value;
			}
		}
      #endregion

      #region Profile Information
      private IProfileInformation _myProfile;

      [InjectActiveProfile()]
      public IProfileInformation ProfileInformation
      {
         get
         {
            return _myProfile;
         }
         private set
         {
            _myProfile = value;
         }
      }
      #endregion

      #region Customized Commands
      private ISharedMultipleInstancesProvider<ICustomizedCommand> _customizedCommands;

      /// <summary>
      /// Shared and Optional. Optional is why APEnvironment.CustomizedCommands null-checks this
      /// provider.
      /// </summary>
      [InjectMultipleInstances(Shared = true, Optional = true)]
      public ISharedMultipleInstancesProvider<ICustomizedCommand> CustomizedCommandsProvider
      {
         get
         {
            return _customizedCommands;
         }
         private set
         {
            _customizedCommands = value;
         }
      }
      #endregion
      #region Type information
      private IAnyTypeInformation _typeInfo;
      [InjectAnyTypeInformation]
      public IAnyTypeInformation AnyTypeInfo
      {
         get { return _typeInfo; } 
         private set { _typeInfo = value; } 
      }
      #endregion
   }
}
