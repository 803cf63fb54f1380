/*
 * Describes one parsed code object: a format report, meta information, string and value tables
 * looked up by integer id, a declaration list and four instruction lists. The public interfaces
 * after ICodeObject define the parts it exposes, so code outside the internal namespace can read
 * them.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Instructions;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{

  [ConditionalActivateMessages("AP.Safety")]
  internal interface ICodeObject
  {

    #region Interface


    IFormatReport FormatReport { get; }

    IObjectMetaInfo ObjectMetaInfo { get; }

    IStringTable StringTable { get; }

    IValueTable ValueTable { get; }

    List<DeclarationEntry> DeclarationTable { get; }

    List<Instruction> Precode { get; }

    List<Instruction> Taskcode { get; }

    List<Instruction> Postcode { get; }

    List<Instruction> Callcode { get; }

    #endregion
  }

  // Disable "Missing XML Comment" warning for this documented-elsewhere file: 
#pragma warning disable 1591

  [ConditionalActivateMessages("AP.Safety")]
  public interface IFormatReport
  {

    bool ReportedMalformat { get; }

    bool EncounteredIncompatFwdNewCodes { get; }

    /// <summary>
    /// EncounteredFwdNew takes a CodesClass, so the question is asked separately for each class of
    /// codes, such as Opcodes or Scopes.
    /// </summary>
    bool EncounteredFwdNew(CodesClass cc);
  }

  [ConditionalActivateMessages("AP.Safety")]
  public interface IObjectMetaInfo
  {

    string ObjectName { get; }

    string ObjectVersionString { get; }

    string ObjectComment { get; }

    string CreatorDisplay { get; }

    /// <summary>
    /// Type, Useage and Level use SafetyObjectType, SafetyUseage and SafetyCodeLevel. Each of these
    /// enums also has a MASK member besides its real values.
    /// </summary>
    SafetyObjectType Type { get; }

    SafetyUseage Useage { get; }

    SafetyCodeLevel Level { get; }
  }

  [ConditionalActivateMessages("AP.Safety")]
  public interface IStringTable
  {

    string GetString(int nStringId);
  }

  [ConditionalActivateMessages("AP.Safety")]
  public interface IValueTable
  {

    /// <summary>
    /// All three lookups take the same value id, so one id yields a TypeClass, a binary int and a
    /// string form.
    /// </summary>
    TypeClass GetValueType(int nValueId);

    int GetValueBinary(int nValueId);

    string GetValueStringRepresentation(int nValueId);
  }
#pragma warning restore 1591
}
