// The interface of the safety version service, whose declaration was not shipped with the part: written for this
// build with the members SafetyVersionService implements.
namespace PELTELOR.ElreVia.SafetyVersion
{
   /// <summary>
   /// Version strings of the safety extension; null when the installation check failed (the
   /// program is then asked to exit).
   /// </summary>
   public interface ISafetyVersionService
   {
      string GetFullVersionString();

      string GetPartialVersionString();
   }
}
