/*
 * Two Harmony patches on the symbol configuration, plus a lazy holder for the object manager and
 * engine that the second patch needs. The prefix on SymbolConfigSignatureTable.UpdateCollection
 * replaces each incoming signature that the table already marks as updated with its underlying
 * base signature, and it skips the original method. The postfix on SymbolConfigWatcher's
 * late-language-model handler finds the symbol configuration under the application. Under read
 * access it compares the variable types of each selected signature and type with its symbol-set
 * copy. Only on a mismatch does it reopen the object for modification, copy the project variables
 * over and save.
 */
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Utilities;
using System.Reflection;
using PELTELOR.ElreVia.Core.LanguageModel;
using HarmonyLib;

namespace PelreLin.FenlaRex.HarmonyExtension.SymbolConfigPatch
{
    // 創建一個類用來管理和初始化所有依賴項
    internal static class APEnvironment
    {
        /// <summary>
        /// Has no body, so calling it resolves nothing; the bag is built only when ObjectMgr or
        /// Engine is first read.
        /// </summary>
        public static void Initialize()
        {
        }

        /// <summary>
        /// Either property builds the DependencyBag on first use; the default Lazy&lt;T&gt; mode is
        /// thread-safe, so only one bag is created.
        /// </summary>
        public static IObjectManager20 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;
        public static IEngine Engine => s_bag.Value.EngineProvider.Value;

        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    // 創建一個類來封裝依賴項
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Construction starts injection through the component model, which is meant to fill the
        /// two provider properties marked with InjectSingleInstance; they are read only after this
        /// constructor returns.
        /// </summary>
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Required by IDependencyInjectable; nothing happens after injection.
        /// </summary>
        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }
    }

    [DiaAutoHarmonyPatch(Constants.SYMBOL_CONFIG_PATCH_ID, "PELTELOR.ElreVia.SymbolConfigObject.SymbolConfigSignatureTable", "UpdateCollection")]
    internal static class SymbolSignatureTablePatch
    {
        /// <summary>
        /// Joins name and library with a semicolon, so Name "Prog" and LibraryId "Lib" give
        /// "Prog;Lib". Prefix uses this string as the key into the table's private
        /// _updatedSignatures and _dictSearchName2Signature.
        /// </summary>
        private static string GetSignatureSearchName(string stName, string stLib)
        {
            return string.Format("{0};{1}", stName, stLib);
        }

        private static string GetSignatureSearchName(ISymbolConfigSignature sign)
        {
            return GetSignatureSearchName(sign.Name, sign.LibraryId);
        }

        /// <summary>
        /// Rewrites the variable list in place. Each entry whose private _baseVar field holds an
        /// ISymbolConfigVariable is replaced by that base variable; other entries stay as they are.
        /// </summary>
        private static void UpdateSymbolVariables(ISymbolConfigSignature3 symbolSignature)
        {
            for (int i = 0; i < symbolSignature.Variables.Count; i++)
            {
                var tmp_var = symbolSignature.Variables[i];
                var v = tmp_var.GetPrivateFieldValue("_baseVar") as ISymbolConfigVariable;
                if (v != null)
                {
                    symbolSignature.Variables[i] = v;
                }
            }
        }

        /// <summary>
        /// Harmony prefix that returns false, so the original UpdateCollection is skipped. The
        /// call's only effect is this in-place rewrite of the caller's list. Signatures whose key
        /// is not in _updatedSignatures are left untouched.
        /// </summary>
        static bool Prefix(object __instance, IList<ISymbolConfigSignature> signatures)
        {
            for (int i = 0; i < signatures.Count; ++i)
            {
                string searchName = GetSignatureSearchName(signatures[i]);

                // Both private collections are read by reflection, by field name, on every
                // iteration, so renaming those fields in the patched type stops the lookup from
                // working.
                var _updatedSignatures = __instance.GetPrivateFieldValue("_updatedSignatures") as LHashSet<string>;
                var _dictSearchName2Signature = __instance.GetPrivateFieldValue("_dictSearchName2Signature") as LDictionary<string, ISymbolConfigSignature>;
                if (_updatedSignatures.Contains(searchName))
                {
                    var signature = _dictSearchName2Signature[searchName];
                    var _baseSignature = signature.GetPrivateFieldValue("_baseSignature") as ISymbolConfigSignature3;
                    // When the stored signature wraps a base one, the base replaces the incoming
                    // entry and its variables are unwrapped too; otherwise the stored signature
                    // itself is used.
                    signatures[i] = _baseSignature ?? signature;
                    if (_baseSignature != null)
                    {
                        UpdateSymbolVariables(_baseSignature);
                    }
                }
            }
            return false;
        }
    }

    [DiaAutoHarmonyPatch(Constants.SYMBOL_CONFIG_PATCH_ID, "PELTELOR.ElreVia.SymbolConfigObject.SymbolConfigWatcher", "OnLanguageModelMgr_AddLateLanguageModel")]
    internal static class SymbolConfigWatcherPatch
    {
        /// <summary>
        /// Always looks in the primary project. Returns the first sub-object of the application
        /// whose type implements ISymbolConfigObject, or null if the GUID is not an application
        /// object or has no such child.
        /// </summary>
        private static IMetaObjectStub GetChildSymbolConfig(Guid gdApplication)
        {
            // 獲取應用程序對象的元數據
            IMetaObjectStub stubApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, gdApplication);

            // 檢查應用程序對象類型是否支持應用程序對象
            if (!typeof(IApplicationObject).IsAssignableFrom(stubApplication.ObjectType))
            {
                return null;
            }

            // 遍歷應用程序對象的子對象
            foreach (Guid childGuid in stubApplication.SubObjectGuids)
            {
                // 獲取每一個子對象的元數據
                IMetaObjectStub childStub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, childGuid);

                // 檢查子對象類型是否為符號配置對象
                if (typeof(ISymbolConfigObject).IsAssignableFrom(childStub.ObjectType))
                {
                    return childStub;
                }
            }
            return null;
        }

        /// <summary>
        /// 從符號集獲取簽名
        /// </summary>
        /// <param name="signature">當前專案的簽名</param>
        /// <param name="symbolSetSignatures">符號集簽名列表</param>
        /// <returns>符號集簽名</returns>
        private static ISymbolConfigSignature3 FindSymbolSetSignature(ISymbolConfigSignature signature, IList<ISymbolConfigSignature3> symbolSetSignatures)
        {
            if (signature == null)
            {
                return null;
            }
            // Returns the first entry whose Name and LibraryId both match, ignoring case, so
            // "Prog"/"LibA" matches "PROG"/"liba"; no match gives null.
            foreach (var symbolSetSignature in symbolSetSignatures)
            {
                if (string.Equals(symbolSetSignature.Name, signature.Name, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(symbolSetSignature.LibraryId, signature.LibraryId, StringComparison.OrdinalIgnoreCase))
                {
                    return symbolSetSignature;
                }
            }
            return null;
        }

        /// <summary>
        /// 嘗試更新簽名的程式區域變量
        /// </summary>
        /// <param name="signature">當前專案的簽名</param>
        /// <param name="symbolSetSignature">符號集的程式簽名</param>
        /// <returns>若程式區域變量有檢查變更，則回傳true，否則回傳false</returns>
        private static bool TryUpdateSymbolSetVariables(ISymbolConfigSignature signature, ISymbolConfigSignature symbolSetSignature)
        {
            // 檢查signature和symbolSetSignature是否為null，如果是則返回false
            if (signature == null || symbolSetSignature == null)
            {
                // A missing counterpart counts as no change. Otherwise each symbol-set variable is
                // paired with the first project variable of the same name, ignoring case. The
                // symbol-set entry is replaced by the project variable only when their types
                // differ. For example, set x:INT against project X:DINT becomes X:DINT and the
                // result is true. Project-only variables are never added.
                return false;
            }

            // 初始化一個變數來追蹤是否有檢查到更新
            bool isUpdateChecked = false;

            // 遍歷symbolSetSignature中的每一個變數快照
            for (int index = 0; index < symbolSetSignature.Variables.Count; index++)
            {
                // 取得symbolSetSignature中的當前程式變數
                var symbolSetVar = symbolSetSignature.Variables[index];

                // 尋找signature變數與symbolSetVar匹配的變數
                var sgVar = signature.Variables.FirstOrDefault((v) => string.Equals(v.Name, symbolSetVar.Name, StringComparison.OrdinalIgnoreCase));

                // 檢查signature變數與symbolSetVar是否匹配
                if (sgVar != null && !string.Equals(sgVar.Type, symbolSetVar.Type, StringComparison.OrdinalIgnoreCase))
                {
                    // 更新symbolSetSignature中的簽名變數
                    symbolSetSignature.Variables[index] = sgVar;

                    // 更新簽名檢查旗標
                    isUpdateChecked = true;
                }
            }

            // 回傳檢查到簽名更新的結果
            return isUpdateChecked;
        }

        /// <summary>
        /// Does not stop at the first change, so every matching pair is updated. Selected
        /// signatures pair with SymbolSetSelectedSignatures and selected types with
        /// SymbolSetSelectedTypes; the result is true if any pair changed.
        /// </summary>
        private static bool TryUpdateSymbolSetVariables(ISymbolConfigObject14 symbolConfigObject)
        {
            // 檢查symbolConfigObject是否為null，如果是則返回false
            if (symbolConfigObject == null)
            {
                return false;
            }

            // 初始化一個變數來追蹤是否有檢查到更新
            bool isUpdateChecked = false;

            // 遍歷已選中的簽名，檢查並更新程式區域變量
            foreach (var signature in symbolConfigObject.SelectedSignatures)
            {
                // A selected signature with no symbol-set counterpart gets null here, which the
                // overload treats as no change.
                var symbolSetSignature = FindSymbolSetSignature(signature, symbolConfigObject.SymbolSetSelectedSignatures);
                if (TryUpdateSymbolSetVariables(signature, symbolSetSignature))
                {
                    isUpdateChecked = true;
                }
            }

            // 遍歷已選中的類型，檢查並更新程式區域變量
            foreach (var signature in symbolConfigObject.SelectedTypes)
            {
                var symbolSetSignature = FindSymbolSetSignature(signature, symbolConfigObject.SymbolSetSelectedTypes);
                if (TryUpdateSymbolSetVariables(signature, symbolSetSignature))
                {
                    isUpdateChecked = true;
                }
            }
            // 回傳檢查到簽名更新的結果
            return isUpdateChecked;
        }

        /// <summary>
        /// 檢查程式變數是否需要更新
        /// </summary>
        /// <param name="signature">當前專案的程式簽名</param>
        /// <param name="symbolSetSignature">符號集的程式簽名</param>
        private static bool NeedToUpdateSymbolSetVariables(ISymbolConfigSignature signature, ISymbolConfigSignature symbolSetSignature)
        {
            // 檢查signature和symbolSetSignature是否為null，如果是則返回false
            if (signature == null || symbolSetSignature == null)
            {
                // Mirrors the comparison in TryUpdateSymbolSetVariables without modifying anything
                // and stops at the first type mismatch. If the two drift apart, Postfix could skip
                // a needed write or open the object for modification for nothing.
                return false;
            }

            // 初始化一個變數來追蹤是否有檢查到需要更新的程式變數
            bool isUpdateChecked = false;

            // 遍歷symbolSetSignature中的每一個變數快照
            for (int i = 0; i < symbolSetSignature.Variables.Count; i++)
            {
                // 取得symbolSetSignature中的當前變數
                var symbolSetVar = symbolSetSignature.Variables[i];

                // 尋找signature變數中與symbolSetVar匹配的變數
                var sgVar = signature.Variables.FirstOrDefault((v) => string.Equals(v.Name, symbolSetVar.Name, StringComparison.OrdinalIgnoreCase));

                // 檢查signature變數與symbolSetVar是否匹配
                if (sgVar != null && !string.Equals(sgVar.Type, symbolSetVar.Type, StringComparison.OrdinalIgnoreCase))
                {
                    // 更新符號配置檢查旗標
                    isUpdateChecked = true;

                    // 跳出迴圈以停止不必要的迭代
                    break;
                }
            }
            return isUpdateChecked;
        }

        /// <summary>
        /// 檢查符號配置變數是否需要更新
        /// </summary>
        private static bool NeedToUpdateSymbolSetVariables(ISymbolConfigObject14 symbolConfigObject)
        {
            // 檢查symbolConfigObject是否為null，如果是則返回false
            if (symbolConfigObject == null)
            {
                // Checks signatures before types and returns on the first pair that needs
                // updating.
                return false;
            }

            // 遍歷已選中的簽名，檢查signature程式變數是否與symbolSetSignature不同
            foreach (var signature in symbolConfigObject.SelectedSignatures)
            {
                var symbolSetSignature = FindSymbolSetSignature(signature, symbolConfigObject.SymbolSetSelectedSignatures);
                if (NeedToUpdateSymbolSetVariables(signature, symbolSetSignature))
                {
                    return true;
                }
            }

            // 遍歷已選中的類型，檢查signature程式變數是否與symbolSetSignature不同
            foreach (var signature in symbolConfigObject.SelectedTypes)
            {
                var symbolSetSignature = FindSymbolSetSignature(signature, symbolConfigObject.SymbolSetSelectedTypes);
                if (NeedToUpdateSymbolSetVariables(signature, symbolSetSignature))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Harmony postfix, run after the watcher's handler. An empty ApplicationGuid, or an
        /// application without a symbol configuration child, ends it early.
        /// </summary>
        public static void Postfix(AddLanguageModelEventArgs e)
        {
            if (e.ApplicationGuid == Guid.Empty)
            {
                return;
            }
            var symbolConfigObject = GetChildSymbolConfig(e.ApplicationGuid);
            if (symbolConfigObject == null)
            {
                return;
            }
            // 先嘗試檢測是否需要更新程式變數區
            var metaObject = APEnvironment.ObjectMgr.GetObjectToRead(symbolConfigObject.ProjectHandle, symbolConfigObject.ObjectGuid);
            // The read-only check avoids taking write access when nothing differs. If the object
            // cannot be read, or is not ISymbolConfigObject14, control falls through to the modify
            // path.
            if (metaObject != null)
            {
                var symbolConfig = metaObject.Object as ISymbolConfigObject14;
                if (symbolConfig != null && !NeedToUpdateSymbolSetVariables(symbolConfig))
                {
                    // 如果不須更新，直接離開
                    return;
                }
            }
            // 如果需要更新，則解掛有讀權限的金鑰，並以有寫權限重新掛ITF
            metaObject = null;
            // Whatever GetObjectToModify returns must be released with SetObject exactly once. The
            // normal path releases it with the change flag and clears metaObject; finally releases
            // it unchanged only if an exception left it set.
            try
            {
                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(symbolConfigObject.ProjectHandle, symbolConfigObject.ObjectGuid);
                if (metaObject != null)
                {
                    bool isObjChange;
                    var symbolConfig = metaObject.Object as ISymbolConfigObject14;
                    // The flag given to SetObject is true only when a variable was actually
                    // replaced.
                    isObjChange = symbolConfig != null && TryUpdateSymbolSetVariables(symbolConfig);
                    // 解掛有可寫權限的金鑰
                    APEnvironment.ObjectMgr.SetObject(metaObject, isObjChange, null);
                    metaObject = null;
                }
            }
            finally
            {
                if (metaObject != null)
                {
                    APEnvironment.ObjectMgr.SetObject(metaObject, false, null);
                    metaObject = null;
                }
            }
        }
    }
}
