/*
 * Reads and writes two project-level option values, a repository list and an unmanaged library
 * mapping table, under a fixed subkey of the project option root. Each getter first checks that
 * the stored value has the expected collection type and otherwise returns a new empty collection.
 * Setters store whatever is passed.
 */
namespace PELTELOR.ElreVia.LibManObject
{
   #region Using directives

   using System.Collections;

   using PELTELOR.ElreVia.Core.Options;
   #endregion

   internal abstract class OptionsHelper
   {
      #region Static members
      private static readonly string REPOSITORIES = "Repositories";
      private static readonly string UNMANAGED_LIBRARY_MAPPING = "UnmanagedLibraryMapping";
      
      private static readonly string SUB_KEY = "{743BB663-138C-4141-903E-C0CE1DD0588E}";
      
      public static ArrayList Repositories
      {
         get
         {
            if (OptionKey.HasValue(REPOSITORIES, typeof(ArrayList)))
            {
               ArrayList arl = (ArrayList)OptionKey[REPOSITORIES];

               // A stored null list is replaced by an empty one. The loop below walks backwards so
               // that RemoveAt does not shift entries that have not been checked yet.
               if (arl == null)
               {
                  arl = new ArrayList();
               }

               // Remove null entries
               for (int i = arl.Count - 1; i >= 0; i--)
               {
                  if (arl[i] == null)
                  {
                     arl.RemoveAt(i);
                  }
               }

               return arl;
            }

            return new ArrayList();
         }
         set { OptionKey[REPOSITORIES] = value; }
      }

      public static Hashtable UnmanagedLibraryMapping
      {
         get
         {
            if (OptionKey.HasValue(UNMANAGED_LIBRARY_MAPPING, typeof(Hashtable)))
            {
               return (Hashtable)OptionKey[UNMANAGED_LIBRARY_MAPPING];
            }

            return new Hashtable();
         }
         set { OptionKey[UNMANAGED_LIBRARY_MAPPING] = value; }
      }

      private static IOptionKey OptionKey
      {
         // The subkey is looked up afresh on every access, so reads and writes go through whatever
         // the project option root is at that moment.
         get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SUB_KEY); }
      }
      #endregion
   }
}
