/*
 * Gives the CFC generator one static access point to the platform's object factories and shared
 * services. Every member goes through a single DependencyBag that is built on first use. The
 * Create methods hand back whatever the matching provider's Create returns: GVL, POU, folder, CFC
 * element, pin, text, connection and implementation objects, plus binary archive readers and
 * writers. The properties return the provider's Value for the object manager, the language model
 * manager and the option storage.
 */
using System;

using PELTELOR.ElreVia.Core.Plugins;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{
  internal static class APEnvironment
  {
    /// <summary>
    /// Lazy with its default mode builds the bag once, on the first call to any member, even when
    /// several threads touch it at the same time.
    /// </summary>
    private static System.Lazy<DependencyBag> s_bag = new System.Lazy<DependencyBag>(() => new DependencyBag());

    public static IGVLObject CreateGVLObject()
    {
      return s_bag.Value.GVLObjectProvider.Create();
    }

    /// <summary>
    /// Nothing is cached here, so each read goes back to the provider's Value.
    /// </summary>
    public static IObjectManager13 ObjectMgr
    {
      get
      {
        return s_bag.Value.ObjectMgrProvider.Value;
      }
    }

    public static IArchiveWriter CreateNewBinaryArchiveWriter()
    {
      return s_bag.Value.NewBinaryArchiveWriterProvider.Create();
    }

    public static IArchiveReader CreateNewBinaryArchiveReader()
    {
      return s_bag.Value.NewBinaryArchiveReaderProvider.Create();
    }

    public static IPOUObject CreatePOUObject()
    {
      return s_bag.Value.POUObjectProvider.Create();
    }

    public static IFolderObject CreateFolderObject()
    {
      return s_bag.Value.FolderObjectProvider.Create();
    }

    public static ICFCElement CreateCFCBoxElementObject()
    {
      return s_bag.Value.CFCBoxElementObjectProvider.Create();
    }

    public static ICFCItem CreateCFCInputPinObject()
    {
      return s_bag.Value.CFCInputPinObjectProvider.Create();
    }

    public static ICFCItem CreateCFCOutputPinObject()
    {
      return s_bag.Value.CFCOutputPinObjectProvider.Create();
    }

    public static ICFCText CreateCFCTextObject()
    {
      return s_bag.Value.CFCTextObjectProvider.Create();
    }

    public static ICFCConnection CreateCFCConnectionObject()
    {
      return s_bag.Value.CFCConnectionObjectProvider.Create();
    }

    public static ICFCElement CreateCFCInputElementObject()
    {
      return s_bag.Value.CFCInputElementObjectProvider.Create();
    }

    public static ICFCElement CreateCFCOutputElementObject()
    {
      return s_bag.Value.CFCOutputElementObjectProvider.Create();
    }

    public static ILanguageModelManager LanguageModelMgr
    {
      get
      {
        return s_bag.Value.LanguageModelMgrProvider.Value;
      }
    }

    public static IOptionStorage OptionStorage
    {
      get
      {
        return s_bag.Value.OptionStorageProvider.Value;
      }
    }

    public static ICFCImplementationObject CreateCFCImplementationObject()
    {
      return s_bag.Value.CFCImplementationObjectProvider.Create();
    }

  }
}
