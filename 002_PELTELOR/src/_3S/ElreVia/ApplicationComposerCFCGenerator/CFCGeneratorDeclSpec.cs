/*
 * Describes the shape of the CFC creation section for the composer's declaration analyzer and
 * checks its contents. The constructor builds one section spec, CFCCreation, with four subsection
 * specs. Each subsection spec lists its allowed definitions and is bound to a checker method that
 * receives the analyzer arguments, both module declarations and the section. Only
 * CreateCFCProgramChecker and CreateCFCIOCallChecker reject anything: they add error messages to
 * args.Messages and return false. DeclCreators supplies the CFCGeneratorDeclCreator that reads the
 * section into data objects.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{
  public class CFCGeneratorDeclSpec : IDeclSpec
  {
    private IList<ISecSpec> m_Secs;

    public CFCGeneratorDeclSpec()
    {
      m_Secs = new List<ISecSpec>();
      // ACH.SF is cast to IDefSpecFactory2 to reach the overload that takes a help topic. The
      // boolean after the "UPDATE" tuple is true exactly for the three subsections that Read walks
      // with DH.GetSecs by target, and false for CFCCreation and CreateCFCModuleCall, which Read
      // fetches with DH.GetSec.
      m_Secs.Add(((IDefSpecFactory2)ACH.SF).CreateSecSpec("CFCCreation", false,
                Fun.Tuple<string>("UPDATE"), false, "core_Application_Composer.chm::/ac_module_fb_sec_cfccreation.htm",
                Fun.Tuple<ISecSpec>(
                    
                    ACH.SF.CreateSecSpec("CreateCFCProgram", false,
                        Fun.Tuple<string>("UPDATE"), true,
                        Fun.Tuple<IDefSpec>(
                            ACH.SF.CreateDefSpec("StandardCallTask", false, new List<string>(), ACH.TF.GetDefTypeId()),
                            ACH.SF.CreateDefSpec("CustomCallTask", false, new List<string>(), ACH.TF.GetDefTypeId()),
                            ACH.SF.CreateDefSpec("ParentFolder", false, new List<string>(), ACH.TF.GetDefTypeId())
                        ), CreateCFCProgramChecker),

                    ACH.SF.CreateSecSpec("CreateCFCModuleCall", false,
                        Fun.Tuple<string>("UPDATE"), false,
                        Fun.Tuple<IDefSpec>(
                            ACH.SF.CreateDefSpec("PreferredCFCProgram", false, new List<string>(), ACH.TF.GetDefTypeId())
                        ), CreateCFCModuleCallChecker),

                    ACH.SF.CreateSecSpec("CreateCFCIOCall", false,
                        Fun.Tuple<string>("UPDATE"), true,
                        Fun.Tuple<IDefSpec>(
                            new DefSpecDecl("FB", true, new List<string>(), string.Empty),
                            ACH.SF.CreateDefSpec("PreferredCFCProgram", false, new List<string>(), ACH.TF.GetDefTypeId()),
                            ACH.SF.CreateDefSpec("FBInstanceBaseName", false, new List<string>(), ACH.TF.GetDefTypeId())
                        ), CreateCFCIOCallChecker),

                    ACH.SF.CreateSecSpec("CreateFolder", false,
                        Fun.Tuple<string>("UPDATE"), true,
                        Fun.Tuple<IDefSpec>(
                            ACH.SF.CreateDefSpec("ParentFolder", false, new List<string>(), ACH.TF.GetDefTypeId())
                        ), CreateFolderChecker)
                ),
                CFCCreationChecker));
    }

    bool CFCCreationChecker(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
    {
      return true;
    }

    /// <summary>
    /// Scans the full section, so a later definition of the same name overwrites an earlier one in
    /// the local variables.
    /// </summary>
    bool CreateCFCProgramChecker(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull,
      ISec sec, ISec secFull)
    {
      string standardCallTask = null;
      string customCallTask = null;
      foreach (var e in secFull.Entries)
      {
        IDef def = e as IDef;
        if (def != null)
        {
          if (GH.StrEqI((def.DefSyn).Name, "StandardCallTask"))
          {
            standardCallTask = (string)def.Value;
          }
          else if (GH.StrEqI((def.DefSyn).Name, "CustomCallTask"))
          {
            customCallTask = (string)def.Value;
          }
        }
      }
      // Exactly one call task is required. For example, only CustomCallTask passes; both or
      // neither give DeclCheck_NotTwoCalls.
      if ((standardCallTask == null && customCallTask == null) || (standardCallTask != null && customCallTask != null))
      {
        args.Messages.Add(new Msg(ELogSeverity.Error, Strings.DeclCheck_NotTwoCalls, secFull.SecSyn.Pos));
        return false;
      }
      if (standardCallTask != null)
      {
        // Only a standard task is checked against HIGH, MEDIUM and LOW; a custom task name is
        // accepted as written.
        if (!GH.StrEqI(standardCallTask, "HIGH") && !GH.StrEqI(standardCallTask, "MEDIUM") && !GH.StrEqI(standardCallTask, "LOW"))
        {
          args.Messages.Add(new Msg(ELogSeverity.Error, Strings.DeclCheck_StandardTaskHML, secFull.SecSyn.Pos));
          return false;
        }
      }

      return true;
    }

    bool CreateCFCModuleCallChecker(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull,
      ISec sec, ISec secFull)
    {
      return true;
    }

    bool CreateCFCIOCallChecker(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull,
      ISec sec, ISec secFull)
    {
      // The candidates are the Input and Output subsections of std.Io. Without std.Io the list is
      // empty, so every IO call fails the match below.
      var std = DH.GetSec("std.Io", mdclFull.Sections);
      IEnumerable<ISec> fitting = std == null ? new List<ISec>() : Fun.Cast<ISec>(Fun.Filter(e => (e is ISec) && (GH.StrEqI(((ISec)e).SecSyn.Name, "Input") || GH.StrEqI(((ISec)e).SecSyn.Name, "Output")), std.Entries));
      bool success = true;
      string neededID = secFull.SecSyn.Target;
      // A candidate with an empty target can never match.
      if (Fun.Find(s => (!string.IsNullOrEmpty(s.SecSyn.Target) && GH.StrEqI(s.SecSyn.Target, neededID)), fitting) == null)
      {
        args.Messages.Add(new Msg(ELogSeverity.Error, string.Format(Strings.DeclCheck_NoMatchingIOID, neededID), secFull.SecSyn.Pos));
        success = false;
      }
      // The ID check and the FB check both run, so one section can report two errors; success is
      // false if either fails.
      IDef fb = DH.GetDef("FB", secFull.Entries);
      DPath path = fb.Value as DPath;
      if (path == null)
      {
        args.Messages.Add(new Msg(ELogSeverity.Error, Strings.DeclCheck_CannotParseFB, fb.DefSyn.Pos));
        success = false;
      }
      else if (ACH.CI.FindDeclaration(mdclFull.DeclSyn.Pos.ProjectHandle, mdclFull.DeclSyn.Pos.ObjectGuid, path.ToString()) == null)
      {
        args.Messages.Add(new Msg(ELogSeverity.Error, string.Format(Strings.DeclCheck_CannotFindFBDecl_1, path.ToString()), fb.DefSyn.Pos));
        success = false;
      }
      return success;
    }

    bool CreateFolderChecker(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull,
      ISec sec, ISec secFull)
    {
      return true;
    }

    #region IDeclSpec Members
    /// <summary>
    /// Accepts every declaration; all checking happens in the section checkers.
    /// </summary>
    public bool Check(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull)
    {
      return true;
    }
    #endregion
    #region IExtensionDeclSpecProvider Members

    /// <summary>
    /// Builds a new list holding a new creator on each read.
    /// </summary>
    public IList<IExtensionDeclCreator> DeclCreators
    {
      get { return new List<IExtensionDeclCreator>(Fun.Tuple<CFCGeneratorDeclCreator>(new CFCGeneratorDeclCreator())); }
    }
    public IList<ISecSpec> SecSpecs
    {
      get { return m_Secs; }
    }
    #endregion
  }
}
