/*
 * Answers lookups by section and key, knowing only the device editor section with the appearance
 * callback key; other pairs give null or false.
 */
namespace OEMCustomizations.OEMCustomization
{
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.DeviceEditor;

  [TypeGuid("deda89fc-581a-46c9-a45d-da12ec622261")]
  public class OEMCustomizationProvider :IOEMCustomizationProvider
  {
    public const string DeviceEditorKey = "DeviceEditor";
    const string AppearanceCallbackKey = "AppearanceCallback";

    public object GetValue(string stSection, string stKey)
    {
      if(stSection == DeviceEditorKey &&
        stKey == AppearanceCallbackKey)
      {
        // Each call returns a new delegate bound to the service's callback.
        return new EditorPageAppearanceCallback(AP.OEMCustomizationService.AppearanceCallback);
      }

      return null;
    }

    /// <summary>
    /// Uses the same exact, case-sensitive match as GetValue, so both agree.
    /// </summary>
    public bool HasValue(string stSection, string stKey)
    {
      if( stSection == DeviceEditorKey &&
          stKey == AppearanceCallbackKey)
      {
        return true;
      }

      return false;
    }
  }
}
