/*
 * Stands in as license info for libraries that use no license: the license check passes on every
 * call, both texts are null, and only the display name given to the constructor carries data.
 */
namespace PELTELOR.ElreVia.LibManObject
{
   #region Using directives

   #endregion

   /// <summary>
   /// Fallback license info for libraries that don't uses licenses at all.
   /// </summary>
   internal class EmptyLibraryLicenseInfo : ILibraryLicenseInfo
   {
      public EmptyLibraryLicenseInfo(string displayName)
      {
         this.DisplayName = displayName;
      }

      #region ILibraryLicenseInfo Members

      public bool CheckLicense()
      {
         return true;
      }

      public string DetailsText
      {
         get { return null; }
      }

      public string NoLicenseText
      {
         get { return null; }
      }

      public string DisplayName { get; private set; }

      #endregion
   }
}
