/*
 * Runs when the application signals that its UI is ready, as the base patcher is bound to
 * EventId.UIReady. DoPatching then installs the column width patches and discards any exception
 * they throw.
 */
using System;
using System.ComponentModel.Composition;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.WatcherListColWidthPatch;
/// <summary>
/// Zeigt, dass die APP UI bereit ist.
/// </summary>
[Export(typeof(IDIAPatcher))]
[DiaPatcher("{87709AD0-344A-44EC-A1A5-94C5D16F0132}")]
public class UiReadyPatcher : DIAPatcher<UiReadyPatcher>
{
    public UiReadyPatcher() : base(EventId.UIReady)
    {
    }

    protected override void DoPatching(object targetObj)
    {
        try
        {
            WatcherListColWidthPatch.DoPatching();
        }
        catch (Exception)
        {
        }
    }
}
