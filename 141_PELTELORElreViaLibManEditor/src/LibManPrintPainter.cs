/*
 * Renders a library manager's dependency tree as indented plain text and prints it page by page.
 * The constructor walks every top-level library and its dependencies once and builds the whole
 * text up front. PrintPage then reads that text line by line from one reader kept between calls,
 * so each call resumes where the previous page stopped. A name already on the current path is
 * printed with a recursion marker and is not descended into, which keeps cyclic dependencies from
 * looping.
 */
namespace PELTELOR.ElreVia.LibManEditor
{
   using System;
   using System.Drawing;
   using System.IO;
   using PELTELOR.ElreVia.Core.Printing;
   using PELTELOR.ElreVia.LibManObject;
   using PELTELOR.ElreVia.Utilities;

   internal class LibManPrintPainter : IPrintPainter
   {
      internal LibManPrintPainter(ILibManObject lmo)
      {
         if (lmo == null)
         {
            throw new ArgumentNullException("lmo");
         }

         LStringBuilder sb = new LStringBuilder();
         // The stack holds the names of the ancestors of the item being written, and its depth
         // sets the indent at five spaces per level.
         LStack<string> nameStack = new LStack<string>();
         BuildString(sb, lmo.GetAllLibraries(false), nameStack);

         _reader = new StringReader(sb.ToString());
      }

      /// <summary>
      /// Writes each item's name at the current depth, then recurses into its dependencies with the
      /// name pushed. Example: A depends on B and B depends on A gives A, then B indented five
      /// spaces, then A indented ten spaces, then the marker at fifteen spaces.
      /// </summary>
      private static void BuildString(LStringBuilder sb, ILibManItem[] items, LStack<string> nameStack)
      {
         System.Diagnostics.Debug.Assert(sb != null);

         if (items != null)
         {
            foreach (ILibManItem item in items)
            {
               for (int i = 0; i < nameStack.Count; ++i)
               {
                  sb.Append("     ");
               }
               sb.AppendLine(item.Name);

               // The name is written before this check, so a repeated ancestor still shows up
               // once, followed by the marker one level deeper.
               if (nameStack.Contains(item.Name))
               {
                  for (int i = 0; i < nameStack.Count + 1; ++i)
                  {
                     sb.Append("     ");
                  }
                  sb.AppendLine("(recursive reference)");
               }
               else
               {
                  nameStack.Push(item.Name);
                  BuildString(sb, item.GetDependencies(), nameStack);
                  // Popping restores the path, so each sibling is checked only against its own
                  // ancestors.
                  nameStack.Pop();
               }
            }
         }
      }

      /// <summary>
      /// Returns true while text remains, which tells the caller another page is needed;
      /// nConsumedHeight is the height drawn on this page.
      /// </summary>
      public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
      {
         using (Font printFont = new Font(FontFamily.GenericSansSerif, 8.25f))
         {
            string line = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789_";
            // The height is measured once from a fixed sample of letters, digits and underscore,
            // plus one unit of spacing, so every line moves down by the same step.
            int nLineHeight = g.MeasureString(line, printFont).ToSize().Height + 1;
            int nYTop = pageRect.Top;
            string s;
            while (_reader.Peek() != -1)
            {
               // A line is drawn only if it fits entirely; otherwise the page ends and the line
               // stays unread for the next call.
               if (nYTop + nLineHeight > pageRect.Bottom)
               {
                  nConsumedHeight = nYTop - pageRect.Top;
                  return true;
               }

               s = _reader.ReadLine();
               g.DrawString(s, printFont, Brushes.Black, pageRect.Left, nYTop);

               nYTop += nLineHeight;
            }

            nConsumedHeight = nYTop - pageRect.Top;
            return false;
         }
      }

      private StringReader _reader;
   }
}
