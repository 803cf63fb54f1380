using System;
using System.Collections.Generic;
using _3S.ElreVia.ActionObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Files;
using _3S.ElreVia.Core.Language;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.Core.Options.ToolsOptions;
using _3S.ElreVia.Core.Project.MessageMgnt;
using _3S.ElreVia.Core.Texts;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.MessageService;
using _3S.ElreVia.MethodObject;
using _3S.ElreVia.NWLObject;
using _3S.ElreVia.OptionStorageWin;
using _3S.ElreVia.Engine;
using _3S.ElreVia.ObjectsWin;
using _3S.ElreVia.Objects;
using _3S.ElreVia.PLCopenXML;
using _3S.ElreVia.PLCopenXML.AdditionalData;
using _3S.ElreVia.PropertyObject;
using _3S.ElreVia.POUObject;
using _3S.ElreVia.ProjectLocalization;
using _3S.ElreVia.MessageStorage;
using _3S.ElreVia.Refactoring;
using _3S.ElreVia.ImplementationObject;
using _3S.ElreVia.STObject;
using _3S.ElreVia.TransitionObject;
using _3S.ElreVia.VarDeclObject;
using _3S.ElreVia.Core.Project.ProjectWindows;
using _3S.ElreVia.Core.Templates;
using _3S.ElreVia.Core.Project;
using _3S.ElreVia.Core.Language.Assign;

namespace _3S.ElreVia.NWLObject
{
	internal static class APEnvironment
	{
		/// <summary>
		/// The dependency bag is built lazily on first access to any member.
		/// </summary>
		internal static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		/// <summary>
		/// Each property resolves its service from the bag on every access, so callers do not hold
		/// their own references.
		/// </summary>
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
		/// The name says this may be null; callers should check before use.
		/// </summary>
		public static ILocalizationManager LocalizationManagerOrNull => s_bag.Value.LocalizationManagerProvider.Value;

		public static IEnumerable<IPLCopenXMLAddDataProviderNWL> AddDataProviders => s_bag.Value.AddDataProvidersProvider.Value;

		public static IEnumerable<IPLCopenXMLAddDataReaderNWL> AddDataReaders => s_bag.Value.AddDataReadersProvider.Value;

		public static ISTImplementationObject CreateSTImplementationObject()
		{
			return s_bag.Value.STImplementationObjectProvider.Create();
		}
	}
	// namespace _3S.ElreVia.NWLObject
}
