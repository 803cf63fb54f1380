/*
 * Declares checks for numeric, TIME, WORD and BYTE/DWORD variables, each returning a string.
 * Several take a flag for a constant definition, a constant assignment or placement at IO. The two
 * ForbiddenScope members are read-only properties rather than methods.
 */
using System;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;


namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.SubsetDeltas
{
  [ConditionalActivateMessages("AP.Safety")]
  internal interface ISubsetVarTypes
  {
      string ChkNumericVarNonsubDecl(Boolean bConstDefn);

      /// <summary>
      /// The TIME group covers forbidden scope, global at IO, global not at IO, local, and access
      /// to outputs and inputs.
      /// </summary>
      string ChkTimeVarForbiddenScope { get; }
      string ChkTimeVarGlobalAtIO();
      string ChkTimeVarGlobalNonIO(Boolean bConstDefn);
      string ChkTimeVarLocal(Boolean bConstDefn);
      string ChkTimeVarAccessOutput(Boolean bConstDefn);
      string ChkTimeVarAccessInput(Boolean bAssignConst);


      string ChkWordVarForbiddenScope { get; }
      string ChkWordVarGlobalAtIO(Boolean bAtOut);
      string ChkWordVarGlobalNonIO(Boolean bConstDefn);
      string ChkWordVarLocal(Boolean bConstDefn);
      string ChkWordVarOwnInput();
      string ChkWordVarAccessInput();

      /// <summary>
      /// ChkByteDwordVarNonsubDecl takes an at-IO flag where the numeric check takes a
      /// constant-definition flag.
      /// </summary>
      string ChkByteDwordVarNonsubDecl(Boolean bAtIO);
      string ChkByteDwordVarAccessSub();
  }
}
