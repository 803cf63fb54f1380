/*
 * Caches one LibraryInfo per library key. The key is the item name, extended with '#' and the
 * resolved display name for placeholders that have a resolution, so one placeholder resolved to
 * different libraries keeps separate entries. Lookups for an unknown key return null rather than
 * throwing.
 */
namespace PELTELOR.ElreVia.LibManEditor
{
   using System.Collections.Generic;
   using PELTELOR.ElreVia.LibManObject;
   using PELTELOR.ElreVia.Utilities;


   internal class LibraryInfoTable
   {
      public void Clear()
      {
         _libraryInfos.Clear();
      }

      private IDictionary<string, LibraryInfo> LibraryInfos { get { return _libraryInfos; } }

      public IEnumerable<LibraryInfo> AllLibraryInfos { get { return _libraryInfos.Values; } }

      public LibraryInfo GetLibraryInfoOfItem(ILibManItem lim)
      {
         string libId = GetLibId(lim);

         if (LibraryInfos.ContainsKey(libId))
            return LibraryInfos[GetLibId(lim)];

         return null;
      }

      private static string GetLibId(ILibManItem li)
      {
         if (li is IPlaceholderLibManItem)
         {
            // A placeholder without a resolution, or whose resolution has no display name, falls
            // back to the bare name.
            if ((li as IPlaceholderLibManItem).EffectiveResolution?.DisplayName != null)
            {
               return li.Name + "#" + (li as IPlaceholderLibManItem).EffectiveResolution.DisplayName;
            }
         }
         
         return li.Name;
      }

      internal bool ContainsInfoOfItem(ILibManItem lmi)
      {
         return LibraryInfos.ContainsKey(GetLibId(lmi));
      }

      internal void AddInfoOfItem(ILibManItem lmi, LibraryInfo info)
      {
         // Assigning by key overwrites any earlier info for the same key instead of throwing on a
         // duplicate.
         LibraryInfos[GetLibId(lmi)] = info;
      }

      private LDictionary<string, LibraryInfo> _libraryInfos = new LDictionary<string, LibraryInfo>();

   }
}
