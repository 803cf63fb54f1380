using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using System.Reflection.Emit;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{ 
}
