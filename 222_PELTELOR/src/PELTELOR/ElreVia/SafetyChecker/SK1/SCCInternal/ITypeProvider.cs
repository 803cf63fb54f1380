/*
 * Describes an element's type by name, by TypeClass, by a PInsttype object provider and by an
 * elementary flag.
 */
using PELTELOR.ElreVia.Core.Messages;


namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{

  [ConditionalActivateMessages("AP.Safety")]
  internal interface ITypeProvider
  {

    #region Interface

    string PTypename { get; }

    TypeClass PTypeclass { get; }

    AbstractObjectProvider PInsttype { get; }

    bool PIsElementary { get; }

    #endregion

  }
}
