using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.HarmonyHub.Itf
{
    /// <summary>
    /// Hardmony config 相關的類別物件建立
    /// </summary>
    public interface IHarmonyConfigurationFactory
    {
        /// <summary>
        /// Harmony Config 檔的版本號
        /// </summary>
        Version Version { get; }

        /// <summary>
        /// 建立 IHarmonyExtensionConfiguration 物件(以預設 patcher 資訊建立)
        /// </summary>
        /// <returns>建立完成的 IHarmonyExtensionConfiguration</returns>
        IHarmonyExtensionConfiguration CreateHarmonyExtConfig();

        /// <summary>
        /// 指定 patcher 清單，建立 IHarmonyExtensionConfiguration 物件
        /// </summary>
        /// <param name="patcherList">指定的 patcher 清單</param>
        /// <returns>建立完成的 IHarmonyExtensionConfiguration</returns>
        IHarmonyExtensionConfiguration CreateHarmonyExtConfig(IList<IHarmonyPatcherConfiguration> patcherList);

        /// <summary>
        /// 指定的 Harmony Config 檔名，建立 IHarmonyExtensionConfiguration 物件
        /// </summary>
        /// <param name="configFile">Harmony Config 檔名</param>
        /// <returns>建立完成的 IHarmonyExtensionConfiguration</returns>
        IHarmonyExtensionConfiguration CreateHarmonyExtConfig(string configFile);

        /// <summary>
        /// 以指定參數建立 PatcherConfiguration
        /// </summary>
        /// <param name="id">Path Class 的 guid</param>
        /// <param name="description">此 patch 的說明</param>
        /// <param name="enabled">控制此 patch 的 enable 狀態</param>
        /// <returns>建立完成的 IHarmonyPatcherConfiguration</returns>
        IHarmonyPatcherConfiguration CreatePatcherConfig(string id, string description, bool enabled);

        /// <summary>
        /// 以指定參數建立 PatcherConfiguration
        /// </summary>
        /// <param name="id">Path Class 的 guid</param>
        /// <param name="description">此 patch 的說明</param>
        /// <param name="enabled">控制此 patch 的 enable 狀態</param>
        /// <param name="patchList">指定的 PatchConfiguration 清單</param>
        /// <returns>建立完成的 IHarmonyPatcherConfiguration</returns>
        IHarmonyPatcherConfiguration CreatePatcherConfig(string id, string description, bool enabled, IList<IHarmonyPatchConfiguration> patchList);

        /// <summary>
        /// 以指定參數建立 PatchConfiguration
        /// </summary>
        /// <param name="id">Path Class 的 guid</param>
        /// <param name="description">此 patch 的說明</param>
        /// <param name="enabled">控制此 patch 的 enable 狀態</param>
        /// <returns>建立完成的 IHarmonyPatchConfiguration</returns>
        IHarmonyPatchConfiguration CreatePatchConfig(string id, string description, bool enabled);
    }
}
