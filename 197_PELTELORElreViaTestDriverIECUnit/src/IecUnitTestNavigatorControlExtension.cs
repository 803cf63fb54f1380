/*
 * Lets the navigator show a special icon for objects that are test POUs. The extension gives no
 * extra filter or rendering callback, only an icon callback. That callback looks up the object's
 * name as a signature in the language model's pre-compile contexts and swaps the icon when the
 * signature carries the "test" attribute.
 */
using System.Drawing;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestDriverIECUnitTestWin
{
   /// <summary>
   /// The TypeGuid identifies this extension type to the component model.
   /// </summary>
   [TypeGuid("4EB333FB-D666-42AA-A510-9C8BD86D82DA")]
   class IecUnitTestNavigatorControlExtension : INavigatorControlExtension2
   {
      #region ICONS

      /// <summary>
      /// The icon resource is converted to a Bitmap once and shared by every callback, so it is not
      /// converted again for each object drawn.
      /// </summary>
      static Image ICON_UNIT_TEST_POU = Resources.Icon_TestPou.ToBitmap();

      #endregion

      #region INavigatorControlExtension2 Members

      public NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control)
      {
         // Returning null adds no filtering. The same holds for the rendering callback below.
         return null;
      }

      public NavigatorIconCallback GetAdditionalIconCallback(INavigatorControl control)
      {
         return NavigatorIconCallback;
      }

      public NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control)
      {
         return null;
      }

      #endregion

      /// <summary>
      /// Changes icon only when a matching test signature is found. Otherwise the icon passed in by
      /// the caller is left as it was.
      /// </summary>
      private void NavigatorIconCallback(INavigatorControl control, IMetaObjectStub metaObject, object data, ref Image icon)
      {
         if (metaObject == null)
         {
            return;
         }

         // The loop does not break after a match. Every context is checked, and any context whose
         // signature has the "test" attribute is enough to set the icon.
         foreach (Core.LanguageModel.IPreCompileContext compileContext in APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, false))
         {
            Core.LanguageModel.ISignature signature = compileContext.GetSignature(metaObject.Name);

            if (signature != null
                && signature.HasAttribute("test"))
            {
               icon = ICON_UNIT_TEST_POU;
            }
         }
      }
   }
}
