// Stand-in half of the host's visual editor plug-in (type IKeyboardHandling): compiled into part 138 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
namespace PELTELOR.ElreVia.VisualEditor.BrowserOnlineMode
{
    /// <summary>Keys the browser page hands on: true when the key went to the editor.</summary>
    internal interface IKeyboardHandling
    {
        bool HandleKey(bool down, int keyCode, int keyFlags);
    }
}
