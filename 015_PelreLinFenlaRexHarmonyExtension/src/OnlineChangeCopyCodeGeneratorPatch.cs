/*
 * Adds a second condition to the online-change copy code generator's memory-retain flag test.
 * Transpiler finds GetFlag(MEMORYRETAIN) called on local 9 and clones the conditional branch that
 * follows it. It then inserts a call to NotPersistentRetainNewMode with the old signature (local
 * 2) and the variable, followed by the cloned branch. The helper compares direct memory addresses
 * through IsSameMAddress and GetDirectVarAddress. DoPatching applies the same transpiler to three
 * overloads.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PELTELOR.ElreVia.Core.LanguageModel;
using HarmonyLib;
using PELTELOR.ElreVia.GVLObject;

namespace PelreLin.FenlaRex.HarmonyExtension.Compiler35180Patch
{
    [DiaManualHarmonyPatch("{5C7569FC-F227-4727-9D66-342F658E50FE}")]
    internal static class OnlineChangeCopyCodeGeneratorPatch
    {
        /// <summary>
        /// IL local slot the transpiler matches on and reloads; a patched method that keeps the
        /// variable in another slot gets no match and its IL stays unchanged.
        /// </summary>
        private const int VARIABLE_LOCAL_INDEX = 9;

        private static IEnumerable<CodeInstruction> Transpiler( IEnumerable<CodeInstruction> instructions )
        {
            List<CodeInstruction> codes = new List<CodeInstruction>(instructions);

            int index = -1;
            // Find the statement
            for ( int i = 3; i < codes.Count - 1; i++ )
            {
                // The test needs MEMORYRETAIN two instructions before GetFlag and the load of
                // local 9 three before it. The loop starts at 3 so that i - 3 is valid, and stops
                // one short of the end so the instruction after the call exists.
                if ( codes[ i ].opcode == OpCodes.Callvirt &&
                     string.Equals( ( (MethodInfo) codes[ i ].operand ).Name, "GetFlag", StringComparison.Ordinal )
                     && codes[ i - 2 ].opcode == OpCodes.Ldc_I4 && Convert.ToInt64( codes[ i - 2 ].operand ) == (long) VarFlag.MEMORYRETAIN &&
                     codes[ i - 3 ].opcode == OpCodes.Ldloc_S )
                {
                    if ( codes[ i - 3 ].operand is LocalBuilder localBuilder && localBuilder.LocalIndex == VARIABLE_LOCAL_INDEX )
                    {
                        // The instruction right after GetFlag is taken to be the branch that
                        // consumes the flag.
                        index = i + 1;
                        break;
                    }
                }
            }

            if ( index > 0 )
            {
                // The clone goes after the helper call, so it branches on the helper's bool with
                // the original opcode and target. Code that the flag test guarded now also depends
                // on the helper's result.
                var varSign = codes[ index++ ].Clone();
                codes.Insert( index++, new CodeInstruction( OpCodes.Ldloc_2) );
                codes.Insert( index++, new CodeInstruction( OpCodes.Ldloc_S, VARIABLE_LOCAL_INDEX ) );
                codes.Insert( index++, new CodeInstruction( OpCodes.Call,
                    AccessTools.Method( typeof(OnlineChangeCopyCodeGeneratorPatch), nameof(NotPersistentRetainNewMode) ) ) );
                codes.Insert( index, varSign );
            }
            return codes;
        }

        /// <summary>
        /// Converts a memory-located direct address into a byte offset plus a bit offset. It
        /// returns -1 with bitOffset 0 when there is no address, or the address is not in memory,
        /// is incomplete or has no components. Example: size Word with components {3, 10} gives 3*2
        /// + 10/8 = 7 and bitOffset 10%8 = 2; size DWord with {3} gives 12.
        /// </summary>
        public static int GetDirectVarAddress( IVariable variable, out int bitOffset )
        {
            bitOffset = 0;
            var variableAddress = variable?.Address;

            if ( variableAddress == null )
                return -1;

            if(variableAddress.Location != DirectVariableLocation.Memory)
                return -1;

            int multiplier;

            switch ( variableAddress.Size )
            {
                case DirectVariableSize.Word:
                    multiplier = 2; break;
                case DirectVariableSize.DWord:
                    multiplier = 4; break;
                case DirectVariableSize.LWord:
                    multiplier = 8;break;
                default:
                    multiplier = 1;break;
            }

            if ( variableAddress.Incomplete || variableAddress.Components.Length == 0 )
            {
                return -1;
            }
            int varAddress = variableAddress.Components[ 0 ] * multiplier;

            // offset
            if( variableAddress.Components.Length > 1 )
            {
                varAddress += variableAddress.Components[ 1 ] / 8;
                bitOffset = variableAddress.Components[1] % 8;
            }

            return varAddress;
        }

        /// <summary>
        /// True only when the old signature's variable with the same Id and the new variable both
        /// resolve to memory addresses with equal byte and bit offsets. A null signature or any
        /// unresolved address gives false.
        /// </summary>
        private static bool IsSameMAddress(_ISignature oldSignature, _IVariable variable )
        {
            if(oldSignature == null)
            {
                return false;
            }

            int oldVarAddress = GetDirectVarAddress( oldSignature[variable.Id ], out int oldBitOffset );

            if(oldVarAddress == -1)
            {
                return false;
            }
            //VarAddress.M
            int newVarAddress = GetDirectVarAddress(variable as IVariable, out int newBitOffset );

            if(newVarAddress == -1)
            {
                return false;
            }
            return oldVarAddress == newVarAddress && oldBitOffset == newBitOffset;
        }

        /// <summary>
        /// Outside new mode this is always true, so the original behaviour is kept. In new mode it
        /// is true only for a non-persistent variable whose memory address is unresolved or has
        /// moved.
        /// </summary>
        private static bool NotPersistentRetainNewMode(_ISignature oldSignature, _IVariable ivariable)
        {
            return  ( !ivariable.GetFlag( VarFlag.GVL_Persistent ) && !IsSameMAddress( oldSignature, ivariable ) )
                    || !APEnvironment.PersistentGVLService.IsNewMode();
        }

        public static void DoPatching()
        {
            try
            {
                if (!APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(OnlineChangeCopyCodeGeneratorPatch)))
                {
                    return;
                }
                var harmony = new Harmony("OnlineChangeCopyCodeGeneratorPatch");

                Type targetType = AccessTools.TypeByName("PELTELOR.ElreVia.Compiler35180.OnlineChange.OnlineChangeCopyCodeGenerator");
                if (targetType == null)
                {
                    return;
                }
                // All three overloads share one parameter list and get the same transpiler, which
                // relies on each of them keeping the old signature in local 2 and the variable in
                // local 9.
                MethodInfo method1 = AccessTools.Method(targetType, "\u0001", new Type[]
                {
                        typeof(bool),
                        typeof(_IOnlineChangeDetails),
                        typeof(IEnumerable<_ISignature>),
                        typeof(_ISignature),
                        typeof(_ISequenceStatement),
                        typeof(_ICompiledPOU)
                });

                harmony.Patch(method1, transpiler: new HarmonyMethod(typeof(OnlineChangeCopyCodeGeneratorPatch), nameof(Transpiler)));
                
                MethodInfo method2 = AccessTools.Method(targetType, "\u0002", new Type[]
                {
                        typeof(bool),
                        typeof(_IOnlineChangeDetails),
                        typeof(IEnumerable<_ISignature>),
                        typeof(_ISignature),
                        typeof(_ISequenceStatement),
                        typeof(_ICompiledPOU)
                });
                harmony.Patch(method2, transpiler: new HarmonyMethod(typeof(OnlineChangeCopyCodeGeneratorPatch), nameof(Transpiler)));

                MethodInfo method3 = AccessTools.Method(targetType, "\u0003", new Type[]
                {
                        typeof(bool),
                        typeof(_IOnlineChangeDetails),
                        typeof(IEnumerable<_ISignature>),
                        typeof(_ISignature),
                        typeof(_ISequenceStatement),
                        typeof(_ICompiledPOU)
                });
                harmony.Patch(method3, transpiler: new HarmonyMethod(typeof(OnlineChangeCopyCodeGeneratorPatch), nameof(Transpiler)));
            }
            catch (Exception)
            {
            }
        }
    }
}
