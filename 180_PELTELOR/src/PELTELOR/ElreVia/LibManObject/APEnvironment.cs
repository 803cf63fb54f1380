/*
 * Gives the library manager code one static entry point to services that a component model
 * supplies by injection. The first read of any member builds a single DependencyBag through the
 * lazy s_bag field. The bag's constructor asks ComponentModel.Singleton to fill its attributed
 * provider properties, and every member here then reads one of those providers. Members that
 * return Value hand out the provider's held instance, while the Create and TryCreate members call
 * the provider again on each use. The members that take a Guid let the caller pick the
 * implementation by type GUID at call time.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Make;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Messages.Filter;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Script;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DocExport;
using PELTELOR.ElreVia.LanguageModel;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.ProjectInfoObject;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManObject
{
	internal static partial class APEnvironment
	{
		/// <summary>
		/// Each getter below dereferences s_bag.Value, so whichever member is touched first pays
		/// for building and injecting the whole bag, and any failure in that injection surfaces at
		/// that first call.
		/// </summary>
		public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }
		/// <summary>
		/// The name comes from the profile information injected with InjectActiveProfile, not from
		/// a provider.
		/// </summary>
		public static string ProfileName { get { return s_bag.Value.ProfileInformation.ProfileName; } }
		/// <summary>
		/// The JSON exporter provider is the only specific-instance injection here marked Optional
		/// = true; this method passes the result of its Create straight through.
		/// </summary>
		public static IJSONDocExport TryCreateJSONDocExporter() { return s_bag.Value.JSONDocExporterProvider.Create(); }
		public static IVersion CreateVersionImpl() { return s_bag.Value.VersionImplProvider.Create(); }
		public static ITargetSettingsManager TargetSettingsMgr { get { return s_bag.Value.TargetSettingsMgrProvider.Value; } }
		public static ITargetSettingsProvider TargetSettingsProvider { get { return s_bag.Value.TargetSettingsProviderProvider.Value; } }
		public static IObjectManager9 ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
		/// <summary>
		/// Returns the Type held by the type information injected for the meta object GUID, not an
		/// instance of it.
		/// </summary>
		public static Type MetaObjectType { get { return s_bag.Value.MetaObjectTypeInfo.Type; } }

		/// <summary>
		/// Plain, new, encrypted and new-encrypted archive formats each get their own providers,
		/// each bound to its own type GUID in DependencyBag; the New writers are typed
		/// IArchiveWriter2, while every reader shares IArchiveReader.
		/// </summary>
		public static IArchiveWriter CreateBinaryArchiveWriter() { return s_bag.Value.BinaryArchiveWriterProvider.Create(); }
		public static IArchiveReader CreateBinaryArchiveReader() { return s_bag.Value.BinaryArchiveReaderProvider.Create(); }

		public static IArchiveWriter2 CreateNewBinaryArchiveWriter() { return s_bag.Value.NewBinaryArchiveWriterProvider.Create(); }

		public static IArchiveWriter CreateEncryptedBinaryArchiveWriter() { return s_bag.Value.EncryptedBinaryArchiveWriterProvider.Create(); }
		public static IArchiveReader CreateEncryptedBinaryArchiveReader() { return s_bag.Value.EncryptedBinaryArchiveReaderProvider.Create(); }
		/// <summary>
		/// Exposes the reader's registered type GUID without creating a reader instance.
		/// </summary>
		public static Guid EncryptedBinaryArchiveReaderTypeGuid { get { return s_bag.Value.EncryptedBinaryArchiveReaderProvider.TypeGuid; } }

		public static IArchiveWriter2 CreateNewEncryptedBinaryArchiveWriter() { return s_bag.Value.NewEncryptedBinaryArchiveWriterProvider.Create(); }
		public static IArchiveReader CreateNewEncryptedBinaryArchiveReader() { return s_bag.Value.NewEncryptedBinaryArchiveReaderProvider.Create(); }
		public static Guid NewEncryptedBinaryArchiveReaderTypeGuid { get { return s_bag.Value.NewEncryptedBinaryArchiveReaderProvider.TypeGuid; } }

		public static IManagedLibraryManager10 ManagedLibraryMgr { get { return s_bag.Value.ManagedLibraryMgrProvider.Value; } }
		public static LibraryLoader LibraryLoader { get { return s_bag.Value.LibraryLoaderProvider.Value; } }
		public static PELTELOR.ElreVia.Core.Messages.IMessageStorage MessageStorage { get { return s_bag.Value.MessageStorageProvider.Value; } }
		public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }
		public static IEngine8 Engine { get { return s_bag.Value.EngineProvider.Value; } }
		public static ILanguageModelManager22 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }
		public static ICompilerVersionManager6 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }
		public static ILibraryUIServices LibraryUIServices { get { return s_bag.Value.LibraryUIServicesProvider.Value; } }
		/// <summary>
		/// Unlike the fixed providers, these resolve the implementation from the typeGuid argument
		/// at call time; LibraryObject uses the project converter variant with its stored converter
		/// GUID.
		/// </summary>
		public static IProjectConverter CreateProjectConverter(Guid typeGuid) { return s_bag.Value.AnyProjectConverterProvider.Create(typeGuid); }
		public static IOnlineHelpService CreateOnlineHelpService(Guid typeGuid) { return s_bag.Value.AnyOnlineHelpServiceProvider.Create(typeGuid); }
		/// <summary>
		/// Untyped variant: any type can be requested by GUID, and the caller casts the returned
		/// object.
		/// </summary>
		public static object TryCreate(Guid typeGuid) { return s_bag.Value.AnyProvider.TryCreate(typeGuid); }
		/// <summary>
		/// Both enumerable sources are injected with Optional = true; the first is shared and read
		/// through Value, the second comes from its provider's Create on every call.
		/// </summary>
		public static IEnumerable<ILibraryMappingProvider> LibraryMappingProviders { get { return s_bag.Value.LibraryMappingProvidersProvider.Value; } }
		public static IEnumerable<ISecondLevelPlaceholderResolution> CreateSecondLevelPlaceholderResolutions() { return s_bag.Value.SecondLevelPlaceholderResolutionsProvider.Create(); }
		public static IOEMLibraryLicenseProvider OEMLibraryLicenseProviderOrNull { get { return s_bag.Value.OEMLibraryLicenseProviderProvider.Value; } }

		/// <summary>
		/// Lazy&lt;T&gt; built from a factory defaults to thread-safe, once-only creation, so
		/// concurrent first reads share one bag; if the DependencyBag constructor throws, that
		/// exception is cached and rethrown on later reads.
		/// </summary>
		private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	internal partial class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Passes its own runtime type so the injector works from the attributed properties of
			// this class; no code in this class assigns those properties otherwise.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		#region IDependencyInjectable Members

		/// <summary>
		/// Left empty: the bag only stores its providers and derives nothing from them.
		/// </summary>
		public void InjectionComplete()
		{
		}

		#endregion

		/// <summary>
		/// The attributes choose how each provider is resolved: InjectSpecificInstance binds to one
		/// type GUID, InjectSingleInstance names no GUID and goes by the property's type, and
		/// InjectAnyInstance defers the GUID to call time. Shared = true always pairs with an
		/// ISharedSingleInstanceProvider or ISharedMultipleInstancesProvider property, which
		/// APEnvironment reads through Value.
		/// </summary>
		[InjectSpecificInstance("{b61a143c-9103-402c-8288-c7164fdb12ac}", Optional = true)]
		public ISingleInstanceProvider<IJSONDocExport> JSONDocExporterProvider { get; private set; }
		[InjectSpecificInstance("{78562ae7-5a2e-4542-9033-c5c093009235}")]
		public ISingleInstanceProvider<IVersion> VersionImplProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager9> ObjectMgrProvider { get; private set; }
		[InjectSpecificTypeInformation("{81297157-7ec9-45ce-845e-84cab2b88ade}")]
		public ISpecificTypeInformation MetaObjectTypeInfo { get; private set; }
		[InjectSpecificInstance("{09f6e846-4a4c-42b7-a18a-fc6b591081d8}")]
		public ISingleInstanceProvider<IArchiveWriter> BinaryArchiveWriterProvider { get; private set; }
		[InjectSpecificInstance("{fc219efa-ad09-425e-9f61-dd7d291245d0}")]
		public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider { get; private set; }
		[InjectSpecificInstance("{0ac4fa61-b0f0-45ad-ac61-149faa314427}")]
		public ISingleInstanceProvider<IArchiveWriter2> NewBinaryArchiveWriterProvider { get; private set; }
		[InjectSpecificInstance("{7489d2fe-d305-4953-8555-bd52fe2fecaa}")]
		public ISingleInstanceProvider<IArchiveWriter> EncryptedBinaryArchiveWriterProvider { get; private set; }
		[InjectSpecificInstance("{2ff55cf0-b016-4686-bc31-3e2cf74cfe71}")]
		public ISingleInstanceProvider<IArchiveReader> EncryptedBinaryArchiveReaderProvider { get; private set; }
		[InjectSpecificInstance("{7d5b0bc9-d106-49e3-8d91-3546e25cf0a7}")]
		public ISingleInstanceProvider<IArchiveWriter2> NewEncryptedBinaryArchiveWriterProvider { get; private set; }
		[InjectSpecificInstance("{970a32a2-504f-4ace-adf0-9b92985b7cf7}")]
		public ISingleInstanceProvider<IArchiveReader> NewEncryptedBinaryArchiveReaderProvider { get; private set; }
		[InjectSpecificInstance("{2846ad45-4ab1-4511-8fb7-fa0376c588d6}", Shared = true)]
		public ISharedSingleInstanceProvider<IManagedLibraryManager10> ManagedLibraryMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<LibraryLoader> LibraryLoaderProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine8> EngineProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
		[InjectSpecificInstance("{881aeb4e-87ad-46e8-aec5-486b81054262}", Shared = true)]
		public ISharedSingleInstanceProvider<ILibraryUIServices> LibraryUIServicesProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
		[InjectAnyInstance]
		public IAnyInstanceProvider<IProjectConverter> AnyProjectConverterProvider { get; private set; }
		[InjectAnyInstance]
		public IAnyInstanceProvider<IOnlineHelpService> AnyOnlineHelpServiceProvider { get; private set; }
		/// <summary>
		/// Together with MetaObjectTypeInfo, one of the two members that hold information rather
		/// than a provider; it feeds ProfileName.
		/// </summary>
		[InjectActiveProfile]
		public IProfileInformation ProfileInformation { get; private set; }
		[InjectAnyInstance]
		public IAnyInstanceProvider<object> AnyProvider { get; private set; }
		[InjectMultipleInstances(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<ILibraryMappingProvider> LibraryMappingProvidersProvider { get; private set; }
		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<ISecondLevelPlaceholderResolution> SecondLevelPlaceholderResolutionsProvider { get; private set; }
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IOEMLibraryLicenseProvider> OEMLibraryLicenseProviderProvider { get; private set; }
	}
}
