/*
 * Compares libraries by their effective name, ignoring case, and uses that to tell whether a tree
 * node's library already appears among its ancestors, which marks a cyclic dependency chain.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
   internal abstract class LibraryComparer
   {
      /// <summary>
      /// A placeholder with an effective resolution compares by the resolved display name; any
      /// other item compares by its own name.
      /// </summary>
      static string GetLibManItemName (ILibManItem5 li1)
      {
         var placeholder = li1 is IPlaceholderLibManItem pli1 ? pli1 : null;
         var redirected = placeholder?.EffectiveResolution;
         return redirected != null ? redirected.DisplayName : li1.Name;
      }
      public static bool AreLibrariesEqual(ILibManItem5 li1, ILibManItem5 li2)
      {
         return string.Equals(GetLibManItemName(li1), GetLibManItemName(li2), StringComparison.OrdinalIgnoreCase);
      }

      public static bool IsLibOwnAncestor(LibraryTreeNode ltn)
      {
         // The walk climbs parents until one is not a LibraryTreeNode, such as the root.
         for (var anc = ltn.Parent as LibraryTreeNode; anc != null; anc = anc.Parent as LibraryTreeNode)
         {
            var ancLib = anc.Item as ILibManItem5;
            var curLib = ltn.Item as ILibManItem5;
            if (AreLibrariesEqual(ancLib, curLib))
               return true;
         }
         return false;
      }
   }
}
