using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.StandIn;
using Xunit;

namespace PELTELOR.ElreVia.CodeARM.Tests
{
    public class ARMTests
    {
        const string RiscFrontEnd = "{901DECDD-9EB4-4a5b-951F-42FB21B27718}";
        const string ARM = "{CC6D601F-AB32-4991-AC54-1EE1B3E1C871}";

        /// <summary>
        /// Parses and typifies the expression with the host's language model, creates the RISC front end by its type
        /// guid, sets it up with target settings that name the ARM back end (with or without a hardware FPU) and
        /// generates a POU whose body is the expression as a statement.
        /// </summary>
        static ICompiledCode Generate(string stExpression, bool bFPU = false)
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            var manager = (PELTELOR.ElreVia.StandIn.LanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
            CompiledApplication application = manager.AddCompiledApplication(Guid.NewGuid(), "Application");
            IExpression expr = ((IParser2)manager.CreateParser(manager.CreateScanner(stExpression, false, false, false, false))).ParseExpression();
            ((IExpressionTypifier2)manager.CreateTypifier(application.ApplicationGuid, 0, false, false)).TypifyExpression(expr);

            var frontEnd = (IRiscFrontEnd)ComponentManager.Singleton.CreateInstance(new Guid(RiscFrontEnd));
            var targetSettings = new PELTELOR.ElreVia.StandIn.TargetSettings();
            targetSettings.SetValue("codegenerator\\backend-guid", ARM);
            targetSettings.SetValue(CGConstants.TRG_FPU, bFPU ? "true" : "false");
            frontEnd.Setup(targetSettings);
            var adapter = new CodeAdapter(frontEnd, application.CreateGlobalIScope());
            ICompiledCode code = adapter.GenerateCode(new CompiledPOU("PLC_PRG", new SequenceStatement(new ExpressionStatement(expr))));
            Assert.Empty(adapter.Errors);
            return code;
        }

        static byte[] Bytes(ICompiledCode code)
        {
            var stream = new MemoryStream();
            ((ICompiledCode2)code).GetCode().CopyTo(stream);
            return stream.ToArray();
        }

        static uint[] Words(ICompiledCode code)
        {
            byte[] bytes = Bytes(code);
            return Enumerable.Range(0, bytes.Length / 4).Select(i => BitConverter.ToUInt32(bytes, 4 * i)).ToArray();
        }

        [Fact]
        public void Generate_IntegerExpression_LoadsTheBigConstantsFromALiteralPoolAfterTheCode()
        {
            Assert.Equal(new uint[]
            {
                0xE92D4400, // stmdb sp!, {r10, lr}
                0xE1A0A00D, // mov r10, sp
                0xE92D0030, // stmdb sp!, {r4, r5}
                0xE59F401C, // ldr r4, [pc, #0x1c] (100000 at 0x30)
                0xE59F5014, // ldr r5, [pc, #0x14] (200000 at 0x2C)
                0xE0844005, // add r4, r4, r5
                0xE59F5008, // ldr r5, [pc, #0x8] (300000 at 0x28)
                0xE0040594, // mul r4, r4, r5
                0xE8BD0030, // ldmia sp!, {r4, r5}
                0xE8BD8400, // ldmia sp!, {r10, pc}
                300000, 200000, 100000,
            }, Words(Generate("(100000 + 200000) * 300000")));
        }

        [Fact]
        public void Generate_ComparisonWithSmallLiterals_UsesImmediatesAndConditionalMoves()
        {
            Assert.Equal(new uint[]
            {
                0xE92D4400, 0xE1A0A00D, 0xE92D0030,
                0xE3A04003, // mov r4, #3
                0xE2844004, // add r4, r4, #4
                0xE3A05005, // mov r5, #5
                0xE0040594, // mul r4, r4, r5
                0xE3540028, // cmp r4, #40
                0xB3A04001, // movlt r4, #1
                0xA3A04000, // movge r4, #0
                0xE8BD0030, 0xE8BD8400,
            }, Words(Generate("(3 + 4) * 5 < 40")));
        }

        [Fact]
        public void Generate_RealExpressionWithFPU_UsesVfpDoubleInstructionsWithPcRelativeConstants()
        {
            ICompiledCode code = Generate("1.5 * 2.5 + 4.0", true);

            Assert.Equal(new uint[]
            {
                0xE92D4400, 0xE1A0A00D,
                0x60000000, // the unused slot of the integer register push
                0xED2D8A04, // vpush {s16-s19}
                0xED9F8B09, // vldr d8, [pc, #36] (1.5 at 0x3C)
                0xED9F9B06, // vldr d9, [pc, #24] (2.5 at 0x34)
                0xEE288B09, // vmul.f64 d8, d8, d9
                0xED9F9B02, // vldr d9, [pc, #8] (4.0 at 0x2C)
                0xEE388B09, // vadd.f64 d8, d8, d9
                0xECBD8A04, // vpop {s16-s19}
                0xE8BD8400,
            }, Words(code).Take(11));
            byte[] bytes = Bytes(code);
            Assert.Equal(new[] { 4.0, 2.5, 1.5 }, new[] { 0x2C, 0x34, 0x3C }.Select(n => BitConverter.ToDouble(bytes, n)));
        }

        [Fact]
        public void Disassemble_GeneratedCode_ListsTheInstructionsAndTheLiteralPool()
        {
            ICompiledCode code = Generate("(100000 + 200000) * 300000");
            var writer = new StringWriter();

            Assert.True(code.GenerateDisassembly(writer));

            string[] lines = writer.ToString().Split(new[] { Environment.NewLine, "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Contains("00000000    E92D4400:\tSTMDB\tR13!, 0x4400 {R10,R14}", lines);
            Assert.Contains("0000000C BP E59F401C:\tLDR\tR4, [R15, #+0x001C]  (@0x00000030)", lines);
            Assert.Contains("0000001C    E0040594:\tMUL\tR4, R4, R5", lines);
            Assert.Contains("00000024    E8BD8400:\tLDMIA\tR13!, 0x8400 {R10,R15}", lines);
            Assert.Contains("0000002C    00030D40:   200000", lines);
        }

        /// <summary>
        /// The stand-in adapter, except that the front end's statement <c>BitStatement</c> becomes the back end's access
        /// to bit 3 of a register: the source (the coil's input) in one register and the bit's container in the next.
        /// </summary>
        class BitAccessAdapter : CodeAdapter, ICodeAdapter6
        {
            public readonly IStatement BitStatement = new ExpressionStatement(null);
            readonly Access m_access;
            readonly IRiscFrontEnd m_frontEnd;

            public BitAccessAdapter(IRiscFrontEnd frontEnd, IScope scope, Access access) : base(frontEnd, scope)
            {
                m_frontEnd = frontEnd;
                m_access = access;
            }

            public new void Generate(IExprement node)
            {
                if (node != BitStatement)
                {
                    base.Generate(node);
                    return;
                }
                var backEnd = (ARM)m_frontEnd.GetType().GetField("m_backend", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(m_frontEnd);
                IRegister regSrc = backEnd.AllocateRegister(TypeClass.DWORD);
                IRegister regDest = backEnd.AllocateRegister(TypeClass.DWORD);
                backEnd.CodeRegisterBitAccess(regSrc, regDest, m_access, 3);
                backEnd.FreeRegister(regDest);
                backEnd.FreeRegister(regSrc);
            }
        }

        /// <summary>The words of a POU whose body is one register bit access of the kind (the source in r4, the container in r5).</summary>
        static uint[] GenerateBitAccess(Access access)
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            var manager = (PELTELOR.ElreVia.StandIn.LanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
            CompiledApplication application = manager.AddCompiledApplication(Guid.NewGuid(), "Application");
            var frontEnd = (IRiscFrontEnd)ComponentManager.Singleton.CreateInstance(new Guid(RiscFrontEnd));
            var targetSettings = new PELTELOR.ElreVia.StandIn.TargetSettings();
            targetSettings.SetValue("codegenerator\\backend-guid", ARM);
            targetSettings.SetValue(CGConstants.TRG_FPU, "false");
            frontEnd.Setup(targetSettings);
            var adapter = new BitAccessAdapter(frontEnd, application.CreateGlobalIScope(), access);
            ICompiledCode code = adapter.GenerateCode(new CompiledPOU("PLC_PRG", new SequenceStatement(adapter.BitStatement)));
            Assert.Empty(adapter.Errors);
            return Words(code);
        }

        [Fact]
        public void Generate_SetAndResetOfARegisterBit_OrTheBitInAndClearIt()
        {
            Assert.Contains(0xE3855008u, GenerateBitAccess(Access.Set));   // orr r5, r5, #8
            Assert.Contains(0xE3C55008u, GenerateBitAccess(Access.Reset)); // bic r5, r5, #8
        }
    }
}
