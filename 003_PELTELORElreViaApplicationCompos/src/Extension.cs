/*
 * Plugs this module into the composer through IComposerExtension3 and IComposerExtension2. Its one
 * real contribution is GeneratorFactories, which yields a single GeneratorFactory. Subeditor and
 * instance-data factories, script extenders and insert declaration specs come back empty, DeclSpec
 * is null, and SetDefaultModuleInstanceData does nothing. SetComposerHelperClass stores the helper
 * the composer passes in into CH.Helper.
 */
namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Composer;
  using PELTELOR.ElreVia.Core.Forms;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Utilities;
  using PELTELOR.ElreVia.VisualElem;
  using PELTELOR.ElreVia.VisualObject;
  using PELTELOR.ElreVia.ObjectsWin;
  using PELTELOR.ElreVia.Core.Config;
  using PELTELOR.ElreVia.Core.CustomPropertyPage;
  using PELTELOR.ElreVia.Core.Help;
  using PELTELOR.ElreVia.DeviceObject;
  using PELTELOR.ElreVia.STObject;
  using PELTELOR.ElreVia.InputAssistant;
  using PELTELOR.ElreVia.Core.Configuration;
  using System.Windows.Forms;


  [TypeGuid("{92196D45-764A-46E7-BE96-4627D7BECF52}")]
  public class Extension : PELTELOR.ElreVia.Composer.IComposerExtension3, PELTELOR.ElreVia.Composer.IComposerExtension2
  {
    #region IComposerExtension Member

    public PELTELOR.ElreVia.Composer.IModuleInstanceSubeditorFactory[] SubeditorFactories
    {
      get
      {
        // Each read builds a fresh empty array, so callers get zero factories and never share one
        // array object.
        List<PELTELOR.ElreVia.Composer.IModuleInstanceSubeditorFactory> add = new List<PELTELOR.ElreVia.Composer.IModuleInstanceSubeditorFactory>();
        return add.ToArray();
      }
    }

    public PELTELOR.ElreVia.Composer.IModuleInstanceDataFactory[] InstanceDataFactories
    {
      get
      {
        List<PELTELOR.ElreVia.Composer.IModuleInstanceDataFactory> add = new List<PELTELOR.ElreVia.Composer.IModuleInstanceDataFactory>();
        return add.ToArray();
      }
    }

    public PELTELOR.ElreVia.Composer.IGeneratorFactory[] GeneratorFactories
    {
      get
      {
        // A new GeneratorFactory is constructed on every read, so two reads never return the same
        // factory object.
        PELTELOR.ElreVia.Composer.IGeneratorFactory[] added =
          Fun.ToArr<GeneratorFactory>(Fun.Tuple(new GeneratorFactory()));
        return added;
      }
    }

    public PELTELOR.ElreVia.Composer.IDeclSpec DeclSpec
    {
      // Returns null rather than an empty spec, so the composer gets no declaration spec from this
      // extension.
      get { return null; }
    }

    public IEnumerable<object> GetScriptObjectExtender(PELTELOR.ElreVia.Composer.IModuleInstanceObject mio)
    {
      var retVal = new List<object>();
      return retVal;
    }

    public IEnumerable<object> GetScriptModuleExtender(IModule md)
    {
      var retVal = new List<object>();
      return retVal;
    }
    #endregion

    #region IComposerExtension2 Member
    public string ExtensionPrefix
    {
      // The same fixed string is returned on every call.
      get { return "ddg"; }
    }

    public void SetComposerHelperClass(IComposerHelper helperClass)
    {
      // Overwrites any helper stored earlier, so the last call wins.
      CH.Helper = helperClass;
    }

    public IEnumerable<IInsertDeclSpec> InsertDeclSpecs
    {
      get { return new List<IInsertDeclSpec>(); }
    }

    public void SetDefaultModuleInstanceData(ISec defSec, IModuleInstanceObject mio)
    { }
    #endregion

  }
}
