/*
 * Holds the string IDs that are passed as the first argument of the patch attributes. Some patch
 * classes reference these constants, and others repeat the same literal.
 */
namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{
  static internal class Constants
  {
    // PatchIDs
    public const string ECAT_MASTER_EDITOR_PATCH_ID = "{318065ED-4F15-479B-B482-1EEDE12378BF}";
    /// <summary>
    /// Used by both the Refill patch and the OnTreeTableViewMouseUp patch on the trace signal pane.
    /// </summary>
    public const string TRACE_SIGNAL_PATCH_ID = "{2DC6299F-7455-46AD-A4B2-87A772790BA0}";
    public const string DEVICE_EDITOR_LIBH_PATCH_ID = "{F0B2B504-BDA5-4CEC-ACC3-D6A0AB4915B6}";
    public const string DEVICE_EDITOR_DISPOSE_PATCH_ID = "{97F2E616-A4D9-4AA6-96FD-4AA9362E1F66}";
    public const string INPUT_ASSISTANT_DIALOG_PATCH_ID = "{3E691BE4-74C0-4C69-9F43-EB648A3B4B4F}";
    public const string TRACE_EDITOR_PATCH_ID = "{386D5B03-B707-4CAF-8D3A-98C75C3E5CD0}";
    public const string SAND_DOCK_CONTAINER_PATCH_ID = "{AA5D42C3-59EE-4CE1-B3CE-5224743DAE3C}";
    public const string ONLINE_UI_MGR_LOGOUT_PATCH_ID = "{FFF17872-C058-4BEA-B498-91406D1C57D6}";
    public const string CUSTOM_TOOL_STRIP_PATCH_ID = "{DBF901A8-39A9-4189-80FE-EF3C5D428B75}";
    public const string SELECT_ONLINE_STATE_DLG_PATCH_ID = "{A1DAA3D8-4CAC-4093-9B94-3F7E10E90A53}";
    public const string SELECT_ONLINE_DEVICE_DLG_PATCH_ID = "{CAF50AD8-65E6-467C-9642-2B06B48C41BC}";
    /// <summary>
    /// Same value as the literal written directly in the BuildIecIdentifierPatch attribute, so a
    /// change here must also be made there.
    /// </summary>
    public const string BUILD_IEC_IDENTIFIER_PATCH_ID = "{CD470E10-03E0-4A1C-8AD7-6561F99DF617}";
    /// <summary>
    /// Same value as the literal written directly in the DoOnlineControlsPatch attribute.
    /// </summary>
    public const string ECAT_MASTER_CYCLE_TIME_PATCH_ID = "{3BFB0CFA-A5E9-45C3-96C5-9D63B52F46D3}";
  }
}
