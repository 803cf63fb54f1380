using System.Reflection.Emit;
using System.Windows.Forms;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;


namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{
}
