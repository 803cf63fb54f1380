/*
 * Holds the providers that the component model fills in when the bag is constructed. APEnvironment
 * reads them without any further setup. Six providers are marked Shared and are read through
 * Value. The three input-assistant providers are not marked Shared and are used through Create.
 * The private setters are assigned by injection, not by code here.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.TestDriverIECUnitTest;

namespace PELTELOR.ElreVia.TestDriverIECUnitTestWin
{
   internal class DependencyBag : IDependencyInjectable
   {
      /// <summary>
      /// Injection happens entirely in the constructor, so every provider property is set by the
      /// time APEnvironment's Lazy hands out the instance.
      /// </summary>
      public DependencyBag()
      {
         // Passing the runtime type lets the injector find the InjectSingleInstance attributes
         // declared on this class's properties.
         ComponentModel.Singleton.InjectDependencies(this, this.GetType());
      }
#pragma warning disable 649

      /// <summary>
      /// Shared = true sets this provider to supply a shared instance, which APEnvironment exposes
      /// through the provider's Value.
      /// </summary>
      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<ITestPouFactory> TestPouFactoryProvider
      { get; private set; }

      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<IAssertionFunctionFactory> AssertionFunctionFactoryProvider
      { get; private set; }

      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine9> EngineProvider
      { get; private set; }

      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager4> LanguageModelMgrProvider
      { get; private set; }

      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<IIecUnitTestContextFactory> IecUnitTestContextFactoryProvider
      { get; private set; }

      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<PELTELOR.ElreVia.TestManager.ILibraryReferenceFactory> LibraryReferenceFactoryProvider
      { get; private set; }

      /// <summary>
      /// Without Shared, the provider is of type ISingleInstanceProvider, and APEnvironment uses
      /// its Create method.
      /// </summary>
      [InjectSingleInstance]
      public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider
      { get; private set; }

      [InjectSingleInstance]
      public ISingleInstanceProvider<IStructuredTypesInputAssistantCategory> StructuredTypesInputAssistantCategoryProvider
      { get; private set; }

      [InjectSingleInstance]
      public ISingleInstanceProvider<IStandardTypesInputAssistantCategory> StandardTypesInputAssistantCategoryProvider
      { get; private set; }
      /// <summary>
      /// Part of IDependencyInjectable. Nothing needs doing after injection, because the providers
      /// are used only as they were set.
      /// </summary>
      public void InjectionComplete() { }
   }
}
