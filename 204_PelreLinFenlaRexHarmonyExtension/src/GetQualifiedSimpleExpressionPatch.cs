/*
 * Fills in a result when the online expression qualifier's GetQualifiedSimpleExpression returns an
 * empty string, using a Harmony postfix that DoPatching installs if the patch is enabled and the
 * target resolves. PostFix reads the qualifier's private typifier and online application id by
 * reflection and typifies the expression. It then either prefixes a variable with its declaring
 * signature's name or returns the expression text for qualifying user-defined types.
 * ParseExpression reaches a private static parser and caches its MethodInfo.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using System;
using System.Reflection;

namespace PelreLin.FenlaRex.HarmonyExtension.OnlineExpressionInterpreterPatch
{
    [DiaManualHarmonyPatch("{C4B37372-389D-4794-8510-AE73AB52B3A9}")]
    public static class GetQualifiedSimpleExpressionPatch
    {
        /// <summary>
        /// Harmony binds __instance, __result and expression by name, so expression must keep the
        /// target method's parameter name; __result is by ref so the returned string can be
        /// replaced.
        /// </summary>
        public static void PostFix(object __instance, IExpression expression, ref string __result)
        {
            // Only an empty result is reworked: null and any non-empty string from the original
            // method are left as they are.
            if (__result == null) { return; }
            if (!string.IsNullOrEmpty(__result)) { return; }

            IExpressionTypifier2 typifier = GetTypifier(__instance);
            if (typifier == null) { return; }

            // Typifying first fills expression.Type, which the user-defined type check below
            // reads.
            typifier.TypifyExpression(expression);

            _IUserdefType userType = expression.Type as _IUserdefType;
            if (userType == null)
            {
                string stQualifiedExpression;
                // Types that are not user-defined fall back to qualifying the variable by its
                // signature; when that fails the result stays empty.
                if (IsVariableOfUnqualifiedGVL(__instance, expression, out stQualifiedExpression))
                {
                    __result = stQualifiedExpression;
                    return;
                }
                __result = string.Empty;
                return;
            }

            var context = GetCompileContext(__instance);
            if (context == null)
            {
                __result = string.Empty;
                return;
            }

            // A non-negative ScopeId returns the expression text directly, skipping the signature
            // lookup below.
            if (0 <= userType.ScopeId)
            {
                __result = expression.ToString();
                return;
            }

            ISignature signature = context.GetSignatureById(userType.SignatureId);
            if (signature == null)
            {
                __result = string.Empty;
                return;
            }

            // Only function block and interface declarations keep the expression text; any other
            // POU type yields an empty string.
            if (Operator.FUNCTIONBLOCKDECLARATION != signature.POUType &&
                Operator.INTERFACEDECLARATION != signature.POUType)
            {
                __result = string.Empty;
                return;
            }

            __result = expression.ToString();
        }

        static IExpressionTypifier2 GetTypifier(object __instance)
        {
            return __instance.GetType().GetField("_typifier", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(__instance) as IExpressionTypifier2;
        }

        static ICompileContext GetCompileContext(object __instance)
        {
            Guid? GdOnlineApplication = AccessTools.Field(__instance.GetType(), "_gdOnlineApplication").GetValue(__instance) as Guid?;
            if (GdOnlineApplication == null)
            {
                return null;
            }

            Guid GdOnlineApplicationValue = (Guid)GdOnlineApplication;
            var context = APEnvironment.LanguageModelMgr.GetCompileContext(GdOnlineApplicationValue);
            return context;
        }

        /// <summary>
        /// With OrgName GVL_A and expression x this builds "GVL_A.x", then re-parses and typifies
        /// it. It returns false when the expression is not a variable, no context or signature is
        /// found, or the typified text has no type. It returns true when parsing or the typifier is
        /// unavailable.
        /// </summary>
        static bool IsVariableOfUnqualifiedGVL(object __instance, IExpression expression, out string stQualifiedExpression)
        {
            stQualifiedExpression = string.Empty;

            IVariableExpression variableExpression = expression as IVariableExpression;
            if (variableExpression == null) { return false; }

            ICompileContext compileContext = GetCompileContext(__instance);
            if (compileContext == null) { return false; }

            ISignature signature = compileContext.GetSignatureById(variableExpression.SignatureId);
            if (signature == null) { return false; }

            stQualifiedExpression = signature.OrgName + "." + expression.ToString();

            IExpression qualifiedExpression = ParseExpression(stQualifiedExpression);
            if (qualifiedExpression == null) { return true; }

            IExpressionTypifier2 typifier = GetTypifier(__instance);
            if (typifier == null) { return true; }

            typifier.TypifyExpression(qualifiedExpression);

            if (qualifiedExpression.Type == null) { return false; }

            return true;
        }

        /// <summary>
        /// Finds the interpreter's private static ParseExpression(string) from the runtime type of
        /// a newly created interpreter, caches it, and invokes it with no target. It returns null
        /// when the method is missing or the result is not an IExpression.
        /// </summary>
        private static IExpression ParseExpression(string stQualifiedExpression)
        {
            if (OnlineExpressionInterpreter_ParseExpressionMethodInfo == null)
            {
                Type OnlineExpressionInterpreterType = APEnvironment.CreateOnlineExpressionInterpreter().GetType();

                if (OnlineExpressionInterpreterType == null) { return null; }

                OnlineExpressionInterpreter_ParseExpressionMethodInfo =
                    OnlineExpressionInterpreterType.GetMethod("ParseExpression", BindingFlags.Static | BindingFlags.NonPublic, null, new Type[] { typeof(string) }, null);
                if (OnlineExpressionInterpreter_ParseExpressionMethodInfo == null) { return null; }
            }

            return OnlineExpressionInterpreter_ParseExpressionMethodInfo.Invoke(null, new object[] { stQualifiedExpression }) as IExpression;
        }

        private static MethodInfo OnlineExpressionInterpreter_ParseExpressionMethodInfo = null;

        public static void DoPatching()
        {
            if (!APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(GetQualifiedSimpleExpressionPatch)))
            {
                return;
            }
                
            Type targetClassInfo = APEnvironment.HarmonyService.GetTargetClass(
                "OnlineExpressionInterpreter.plugin", "PELTELOR.ElreVia.OnlineExpressionInterpreter.ExpressionQualifier");
            if (targetClassInfo == null) { return; }

            MethodInfo targetMethodInfo = APEnvironment.HarmonyService.GetTargetMethod(targetClassInfo, "GetQualifiedSimpleExpression");
            if (targetMethodInfo == null) { return; }

            // The Harmony id is the class name, and the postfix is found by its public method name
            // PostFix.
            Harmony patcher = new Harmony("GetQualifiedSimpleExpressionPatch");

            patcher.Patch(
                targetMethodInfo,
                postfix: new HarmonyMethod(typeof(GetQualifiedSimpleExpressionPatch).GetMethod("PostFix")));

        }
    }
}
