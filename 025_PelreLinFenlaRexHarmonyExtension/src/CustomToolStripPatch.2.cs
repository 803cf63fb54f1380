using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using System.Reflection.Emit;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{ 
}
