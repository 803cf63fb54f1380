/*
 * Registers CFC generation with the Application Composer under the prefix "cfc". Reading DeclSpec
 * gives a new CFCGeneratorDeclSpec each time. The generator and instance data factories come as
 * one-element arrays. Subeditors, the environment extender FB, script extenders and insert
 * declaration specs all come back empty or null, and the remaining hooks do nothing.
 * SetComposerHelperClass hands the composer helper to ACH.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{
  [TypeGuid("{771FF054-6104-44E6-ACC3-47639F12CA38}")]
  public class CFCGeneratorExtension : IComposerExtension4, IComposerExtension3, IComposerExtension2, IComposerExtension
  {
    #region IComposerExtension Members
    public IDeclSpec DeclSpec
    {
      get { return new CFCGeneratorDeclSpec(); }
    }

    /// <summary>
    /// Shared with CFCGeneratorDeclCreator, which builds the section name "cfc.CFCCreation" and the
    /// declaration ID from it.
    /// </summary>
    public static readonly string PREFIX = "cfc";
    public string ExtensionPrefix
    {
      get { return PREFIX; }
    }
    public IGeneratorFactory[] GeneratorFactories
    {
      get { return new IGeneratorFactory[1] { new CFCGeneratorFactory() }; }
    }

    public IModuleInstanceDataFactory[] InstanceDataFactories
    {
      get { return new IModuleInstanceDataFactory[1] { new CFCGeneratorInstanceDataFactory() }; }
    }

    public IModuleInstanceSubeditorFactory[] SubeditorFactories
    {
      get { return new IModuleInstanceSubeditorFactory[0]; }
    }

    public string GetEnvironmentExtenderFB()
    {
      return null;
    }

    public void OnEvironmentExtenderFBDeclared(System.Guid gdApp, int index)
    {
    }

    public IEnumerable<object> GetScriptModuleExtender(IModule md)
    {
      return new List<object>();
    }
    public IEnumerable<object> GetScriptObjectExtender(IModuleInstanceObject mio)
    {
      return new List<object>();
    }
    #endregion

    #region IComposerExtension4 Members
    public IEnumerable<IInsertDeclSpec> InsertDeclSpecs
    {
      get { return new List<IInsertDeclSpec>(); }
    }
    #endregion

    #region IComposerExtension2 Members
    /// <summary>
    /// Only the first helper is kept; later calls leave ACH.Helpers unchanged once it is set.
    /// </summary>
    public void SetComposerHelperClass(IComposerHelper helperClass)
    {
      if (ACH.Helpers == null)
        ACH.Helpers = helperClass;
    }
    #endregion

    #region IComposerExtension3 Members
    public void SetDefaultModuleInstanceData(ISec defSec, IModuleInstanceObject mio)
    {
    }

    #endregion
  }
}
