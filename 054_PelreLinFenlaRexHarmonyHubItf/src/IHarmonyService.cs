using HarmonyLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

namespace PelreLin.FenlaRex.HarmonyHub.Itf
{
    /// <summary>
    /// Reflection and IL helpers for locating methods and matching instruction runs.
    /// </summary>
    public interface IHarmonyService
    {
        #region Methods
        /// <summary>
        /// 取得目標 Class Type
        /// </summary>
        /// <param name="assemblyName">目標 Assembly 檔名</param>
        /// <param name="classFullName">目標 Class 完整路徑(含名稱空間)</param>
        /// <returns></returns>
        Type GetTargetClass(string assemblyName, string classFullName);

        /// <summary>
        /// 取得目標方法
        /// </summary>
        /// <param name="targetClass">目標 Class Type</param>
        /// <param name="methodName">目標 Class 的方法名稱</param>
        /// <returns></returns>
        MethodInfo GetTargetMethod(Type targetClass, string methodName);

        /// <summary>
        /// Looks the method up by metadata token instead of name, which tells overloads apart.
        /// </summary>
        MethodInfo GetTargetMethod(Type targetClass, int token);

        /// <summary>
        /// 計算方法的指定區段內 指令碼 的 hash code
        /// </summary>
        /// <param name="codes"></param>
        /// <param name="start">起始指令索引</param>
        /// <param name="end">結束指令索引</param>
        /// <returns></returns>
        uint GenerateCodesSignature(IList<CodeInstruction> codes, int start, int end);

        /// <summary>
        /// 取得與目標區段的指令碼內容一致的起始索引
        /// </summary>
        /// <param name="codes"></param>
        /// <param name="targetInst"></param>
        /// <returns></returns>
        IList<int> FindSignatureIndexByHash(IList<CodeInstruction> codes, InstructionsInfo targetInst);
        #endregion
    }
}
