/*
 * Gives the rest of the assembly static access to shared services. Each property reads one
 * provider from a single DependencyBag and returns that provider's Value.
 * CreateSTImplementationObject instead calls Create on its provider. The bag is built lazily on
 * the first use of any member, and every member goes through that one instance.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Files;
using PELTELOR.ElreVia.Core.Language;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Options.ToolsOptions;
using PELTELOR.ElreVia.Core.Project.MessageMgnt;
using PELTELOR.ElreVia.Core.Texts;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.OptionStorageWin;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.Objects;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.PLCopenXML.AdditionalData;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.MessageStorage;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core.Project.ProjectWindows;
using PELTELOR.ElreVia.Core.Templates;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Core.Language.Assign;

namespace PELTELOR.ElreVia.NWLObject
{
	internal static partial class APEnvironment
	{
		/// <summary>
		/// Lazy with only a factory uses the default thread-safe mode, so concurrent first access
		/// builds the bag once. The field is internal and not readonly, so code in the assembly can
		/// assign another Lazy, and later reads then go through the new bag.
		/// </summary>
		internal static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

		public static IObjectManager6 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

		public static IRefactoringService RefactoringService => s_bag.Value.RefactoringServiceProvider.Value;

		public static IMessageStorage MessageStorage => s_bag.Value.MessageStorageProvider.Value;

		public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;

		public static IEngine3 Engine => s_bag.Value.EngineProvider.Value;

		public static ILanguageModelManager16 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

		public static ICompilerVersionManager6 CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;

		public static ILanguageModelUtilities LanguageModelUtilities => s_bag.Value.LanguageModelUtilitiesProvider.Value;

		public static ICrossReferenceService2 CrossReferenceService => s_bag.Value.CrossReferenceServiceProvider.Value;

		/// <summary>
		/// The provider's value is returned with no null check here. The name marks null as a
		/// possible result, so callers test for it.
		/// </summary>
		public static ILocalizationManager LocalizationManagerOrNull => s_bag.Value.LocalizationManagerProvider.Value;

		public static IEnumerable<IPLCopenXMLAddDataProviderNWL> AddDataProviders => s_bag.Value.AddDataProvidersProvider.Value;

		public static IEnumerable<IPLCopenXMLAddDataReaderNWL> AddDataReaders => s_bag.Value.AddDataReadersProvider.Value;

		public static ISTImplementationObject CreateSTImplementationObject()
		{
			// Unlike the properties, which return a held Value, this calls Create on the provider
			// each time it is used.
			return s_bag.Value.STImplementationObjectProvider.Create();
		}
	}
	// namespace PELTELOR.ElreVia.NWLObject
}
