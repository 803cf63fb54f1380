/*
 * Gives the rest of the assembly static access to services supplied by the component model. One
 * DependencyBag is built lazily on first use, and each member reads from one of its injected
 * providers. The properties return a provider's Value for shared services, while the Create
 * methods call Create on the non-shared providers instead.
 */
using System;
using PELTELOR.ElreVia.TestDriverIECUnitTest;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.TestDriverIECUnitTestWin
{
   internal static class APEnvironment
   {
      /// <summary>
      /// Lazy&lt;T&gt; in its default mode is thread-safe, so the bag and its dependency injection
      /// run at most once, on the first read of any member below.
      /// </summary>
      private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

      internal static ITestPouFactory TestPouFactory
      {
         get { return s_bag.Value.TestPouFactoryProvider.Value; }
      }

      internal static IAssertionFunctionFactory AssertionFunctionFactory
      {
         get { return s_bag.Value.AssertionFunctionFactoryProvider.Value; }
      }

      internal static PELTELOR.ElreVia.Core.IEngine9 Engine
      {
         get { return s_bag.Value.EngineProvider.Value; }
      }

      public static PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager4 LanguageModelMgr
      {
         get { return s_bag.Value.LanguageModelMgrProvider.Value; }
      }

      public static IIecUnitTestContextFactory IecUnitTestContextFactory
      {
         get { return s_bag.Value.IecUnitTestContextFactoryProvider.Value; }
      }

      public static PELTELOR.ElreVia.TestManager.ILibraryReferenceFactory LibraryReferenceFactory
      {
         get { return s_bag.Value.LibraryReferenceFactoryProvider.Value; }
      }

      /// <summary>
      /// Unlike the properties above, this and the next two methods go through
      /// ISingleInstanceProvider.Create rather than a shared Value.
      /// </summary>
      public static IInputAssistantService CreateInputAssistantService()
      {
         return s_bag.Value.InputAssistantServiceProvider.Create();
      }

      public static IStructuredTypesInputAssistantCategory CreateStructuredTypesInputAssistantCategory()
      {
         return s_bag.Value.StructuredTypesInputAssistantCategoryProvider.Create();
      }

      public static IStandardTypesInputAssistantCategory CreateStandardTypesInputAssistantCategory()
      {
         return s_bag.Value.StandardTypesInputAssistantCategoryProvider.Create();
      }
   }
}
