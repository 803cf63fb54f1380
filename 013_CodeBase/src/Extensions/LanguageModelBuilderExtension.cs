using PELTELOR.ElreVia.Core.LanguageModel;
using System;

namespace CodeBase.Extensions
{
  /// <summary>
  /// Class for language model builder extension
  /// </summary>
  public static class LanguageModelBuilderExtension
  {
    #region Methods

    #region Public methods

    /// <summary>
    /// Create a GVL 
    /// </summary>
    /// <param name="lmbuilder">Language model builder object</param>
    /// <param name="gvlName">GVL name</param>
    /// <param name="gvlGuid">GVL guid</param>
    /// <param name="gvlInterfaceSnippet">GVL interface snippet</param>
    /// <param name="allowImplicit">Allow implicity declaration</param>
    /// <returns>GVL object</returns>
    public static ILMGlobVarlist CreateGlobVarlist(this ILanguageModelBuilder lmbuilder, string gvlName, Guid gvlGuid, string gvlInterfaceSnippet, bool allowImplicit)
    {
      // Hard cast: a builder that does not implement ILanguageModelBuilder3 throws
      // InvalidCastException.
      ILanguageModelBuilder3 lmbuilder3 = (ILanguageModelBuilder3)lmbuilder;
      ILMGlobVarlist gvl = lmbuilder3.CreateGlobVarlist(gvlName, gvlGuid);
      // The interface snippet is parsed after the GVL is created and becomes its declaration part.
      // allowImplicit is passed through unchanged.
      gvl.Interface = lmbuilder3.ParseInterfaceSnippet(gvlInterfaceSnippet, allowImplicit);
      return gvl;
    }

    /// <summary>
    /// Create a POU
    /// </summary>
    /// <param name="lmbuilder">Language model builder object</param>
    /// <param name="pouName">POU name</param>
    /// <param name="pouGuid">POU guid</param>
    /// <param name="pouInterfaceSnippet">POU interface snippet</param>
    /// <param name="pouBodySnippet">POU body snippet</param>
    /// <param name="allowImplicit">Allow implicity declaration</param>
    /// <returns>POU object</returns>
    public static ILMPOU CreatePou(this ILanguageModelBuilder lmbuilder, string pouName, Guid pouGuid, string pouInterfaceSnippet, string pouBodySnippet, bool allowImplicit)
    {
      ILanguageModelBuilder3 lmbuilder3 = (ILanguageModelBuilder3)lmbuilder;
      ILMPOU pou = lmbuilder3.CreatePou(pouName, pouGuid);
      pou.Interface = lmbuilder3.ParseInterfaceSnippet(pouInterfaceSnippet, allowImplicit);
      // The parsed ST body must be a sequence statement; otherwise the cast throws
      // InvalidCastException.
      pou.Body = (ISequenceStatement)lmbuilder3.ParseSTSnippet(pouBodySnippet, allowImplicit);
      return pou;
    }

    #endregion

    #endregion
  }
}
