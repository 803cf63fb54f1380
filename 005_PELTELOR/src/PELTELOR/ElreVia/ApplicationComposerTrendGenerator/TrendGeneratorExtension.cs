/*
 * Registers trend generation as a composer extension under the prefix "tre". It hands the composer
 * a TrendDeclSpec and a single TrendGeneratorFactory, offers no insert specs, instance data or
 * subeditor factories, and stores the composer helper it receives in ACH.Helpers.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TrendRecordingObjects;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
  [TypeGuid("{C0929A92-1094-4DBF-8714-757244BF06AC}")]
  public class TrendGeneratorExtension : IComposerExtension2
  {
    public static readonly string PREFIX = "tre";

    public static IEnumerable<ITrendRecordingProvider> TrendRecordingsProviders
    {
      get
      {
        // Wraps one new TrendRecordingFromDeclProvider and copies the result into a fresh List, so
        // each read returns a new list and a new provider.
        IEnumerable<ITrendRecordingProvider> providers = Fun.Tuple<TrendRecordingFromDeclProvider>(new TrendRecordingFromDeclProvider[] { new TrendRecordingFromDeclProvider() });
        return new List<ITrendRecordingProvider>(providers);
      }
    }   

    #region IComposerExtension Members

    public IDeclSpec DeclSpec
    {
      // A new TrendDeclSpec is created on every read.
      get { return new TrendDeclSpec(); }
    }

    public string ExtensionPrefix
    {
      get { return PREFIX; }
    }

    public IGeneratorFactory[] GeneratorFactories
    {
      get { return new IGeneratorFactory[1] { new TrendGeneratorFactory() }; }
    }

    public IEnumerable<IInsertDeclSpec> InsertDeclSpecs
    {
      get { return new List<IInsertDeclSpec>(); }
    }

    public IModuleInstanceDataFactory[] InstanceDataFactories
    {
      get { return new IModuleInstanceDataFactory[0]; }
    }

    public IModuleInstanceSubeditorFactory[] SubeditorFactories
    {
      get { return new IModuleInstanceSubeditorFactory[0]; }
    }

    public void SetComposerHelperClass(IComposerHelper helperClass)
    {
      // The helper goes into a static, so the most recently set one is what all readers of
      // ACH.Helpers see.
      ACH.Helpers = helperClass;
    }

    /// <summary>
    /// Has an empty body, so no default instance data is set.
    /// </summary>
    public void SetDefaultModuleInstanceData(ISec defSec, IModuleInstanceObject mio)
    {
    }

    #endregion
  }
}
