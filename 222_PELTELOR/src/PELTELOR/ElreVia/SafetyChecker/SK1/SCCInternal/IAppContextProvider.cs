/*
 * Offers a cursor over all objects and a lookup of the first object whose name matches exactly,
 * optionally including malformatted ones.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser;


namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
  [ConditionalActivateMessages("AP.Safety")]
  internal interface IAppContextProvider
  {

    #region Interface

    ObjectCursor AllObjects { get; }

    AbstractObjectProvider FindFirstObjectExact(string stObj, bool bAlsoMalformatted);

    #endregion
  }
}
