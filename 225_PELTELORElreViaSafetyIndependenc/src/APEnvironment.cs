using System;
using PELTELOR.ElreVia.Core.Staging;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Registry;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Dock;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Safety;

namespace PELTELOR.ElreVia.SafetyIndependence
{
	/// <summary>
	/// This class serves as a substitute for the not available AP-Environment, to be able to work with different profiles/build systems/structures.
	/// </summary>
	static class APEnvironment
	{
		/// <summary>
		/// Provides the current engine.
		/// </summary>
		/// <value>
		/// The current engine.
		/// </value>
		public static IEngine3 Engine
		{
			// All services resolve through one bag, created on first use. Each property then reads
			// that bag's provider on every access.
			get { return s_bag.Value.EngineProvider.Value; }
		}

		/// <summary>
		/// Provides the current object manager.
		/// </summary>
		/// <value>
		/// The current object manager.
		/// </value>
		public static IObjectManager8 ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		/// <summary>
		/// Provides the current language model manager.
		/// </summary>
		/// <value>
		/// The current language model manager.
		/// </value>
		public static ILanguageModelManager25 LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		/// <summary>
		/// Provides the current compiler version manager.
		/// </summary>
		/// <value>
		/// The current compiler version manager.
		/// </value>
		public static ICompilerVersionManager6 CompilerVersionMgr
		{
			get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
		}

		public static ICommandManager3 CommandManagerOrNull
		{
			// Returns null if the engine's command manager does not implement ICommandManager3.
			get { return Engine.CommandManager as ICommandManager3; }
		}

		/// <summary>
		/// Provides an <see cref="IStandardCommand"/> that, when executed, opens the Goto Definition dialog.
		/// </summary>
		/// <returns>The <see cref="IStandardCommand"/>.</returns>
		public static IStandardCommand CreateGotoDefinitionCommand()
		{
            return s_bag.Value.GotoDefinitionCommandProvider.Create();
        }

        /// <summary>
		/// Provides an <see cref="IViewFactory"/> creating views for showing legacy cross references.
        /// </summary>
		/// <returns>The <see cref="IViewFactory"/> creating legacy cross reference views.</returns>
        public static IViewFactory CreateLegacyCrossRefViewFactory()
        {
			return s_bag.Value.LegacyCrossRefViewFactoryProvider.Create();
        }

        /// <summary>
        /// Provides an <see cref="IStandardCommand"/> that, when executed, creates a view for legacy cross references.
        /// </summary>
        /// <returns>The <see cref="IStandardCommand"/>.</returns>
        public static IStandardCommand CreateLegacyCrossRefCommand()
        {
            return s_bag.Value.LegacyCrossRefCommandProvider.Create();
        }

        /// <summary>
        /// Provides an <see cref="IStandardCommand"/> that, when executed, creates a view for browsing cross references.
        /// </summary>
        /// <returns>The <see cref="IStandardCommand"/>.</returns>
        public static IStandardCommand CreateLegacyBrowseCrossReferencesCommand()
        {
			return s_bag.Value.LegacyBrowseCrossReferencesCommandProvider.Create();
        }


		/// <summary>
		/// Provides the send archive <see cref="IStandardCommand"/>.
		/// </summary>
		/// <returns>The <see cref="IStandardCommand"/>.</returns>
		public static IStandardCommand CreateSendSaveArchiveCommand()
		{
			return s_bag.Value.SendSaveArchiveCommandProvider.Create();
		}

		/// <summary>
		/// Provides the document <see cref="IStandardCommand"/>.
		/// </summary>
		/// <returns>The <see cref="IStandardCommand"/>.</returns>
		public static IStandardCommand CreateDocumentCommand()
		{
			return s_bag.Value.DocumentCommandProvider.Create();
		}

		/// <summary>
		/// Provides the print <see cref="IStandardCommand"/>.
		/// </summary>
		/// <returns>The <see cref="IStandardCommand"/>.</returns>
		public static IStandardCommand CreatePrintCommand()
		{
			return s_bag.Value.PrintCommandProvider.Create();
		}

		/// <summary>
		/// Provides an <see cref="IModelessEditorViewFactory"/> that is used to create editors for <see cref="T:PELTELOR.ElreVia.DeviceObject.IDevice"/> objects.
		/// </summary>
		/// <returns>The <see cref="IModelessEditorViewFactory"/> for <see cref="T:PELTELOR.ElreVia.DeviceObject.IDevice"/> objects.</returns>
		public static IModelessEditorViewFactory CreateDeviceEditorFactory()
		{
			return s_bag.Value.DeviceEditorFactoryProvider.Create();
        }

		/// <summary>
		/// Provides an <see cref="T:ILogicalDevice"/> instance created with the <see cref="T:PELTELOR.ElreVia.Core.Components.IComponent"/> infrastructure.
		/// </summary>
		/// <returns>The new <see cref="T:ILogicalDevice"/> instance.</returns>
		public static ILogicalDevice CreateLogicalDevice()
		{
			return s_bag.Value.LogicalDeviceProvider.Create();
        }

		/// <summary>
		/// Provides the current <see cref="T:IEditorService"/> instance.
		/// </summary>
		/// <value>The current <see cref="T:IEditorService"/> instance.</value>
		public static IEditorService EditorService
		{
			get { return s_bag.Value.EditorServiceProvider.Value; }
		}

		/// <summary>
		/// Lazy with default thread safety, so the bag is built exactly once, even under concurrent
		/// first access.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });

	}
}
