using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.StandIn;
using Xunit;

namespace PELTELOR.ElreVia.CodeARM64.Tests
{
    public class CodeARM64Tests
    {
        const string RiscFrontEnd = "{901DECDD-9EB4-4a5b-951F-42FB21B27718}";
        const string CodeARM64 = "{A371AE3C-17DA-4847-AE8B-E9EC561C936C}";

        /// <summary>
        /// Parses and typifies the expression with the host's language model, creates the RISC front end by its type
        /// guid, sets it up with target settings that name the ARM64 back end and generates a POU whose body is the
        /// expression as a statement.
        /// </summary>
        static ICompiledCode Generate(string stExpression, bool bMotorolaByteOrder = false)
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            var manager = (PELTELOR.ElreVia.StandIn.LanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
            CompiledApplication application = manager.AddCompiledApplication(Guid.NewGuid(), "Application");
            IExpression expr = ((IParser2)manager.CreateParser(manager.CreateScanner(stExpression, false, false, false, false))).ParseExpression();
            ((IExpressionTypifier2)manager.CreateTypifier(application.ApplicationGuid, 0, false, false)).TypifyExpression(expr);

            var frontEnd = (IRiscFrontEnd)ComponentManager.Singleton.CreateInstance(new Guid(RiscFrontEnd));
            var targetSettings = new PELTELOR.ElreVia.StandIn.TargetSettings();
            targetSettings.SetValue("codegenerator\\backend-guid", CodeARM64);
            targetSettings.SetValue(CGConstants.TRG_MOTOROLABYTEORDER, bMotorolaByteOrder ? "true" : "false");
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

        static uint[] Words(ICompiledCode code, int nCount)
        {
            byte[] bytes = Bytes(code);
            return Enumerable.Range(0, nCount).Select(i => BitConverter.ToUInt32(bytes, 4 * i)).ToArray();
        }

        static readonly uint[] s_prolog2 = { 0xA9BF7BFD, 0x910003FD, 0xA9BF53F3 };       // stp x29, x30, [sp, #-16]!; mov x29, sp; stp x19, x20, [sp, #-16]!
        static readonly uint[] s_epilog2 = { 0xA8C153F3, 0xA8C17BFD, 0xD65F03C0 };       // ldp x19, x20, [sp], #16; ldp x29, x30, [sp], #16; ret

        [Fact]
        public void Generate_IntegerExpression_EmitsTheA64Instructions()
        {
            ICompiledCode code = Generate("(100000 + 200000) * 300000");

            Assert.Equal(s_prolog2.Concat(new uint[]
            {
                0x5290D413, 0x72A00033, // movz w19, #0x86a0; movk w19, #0x1, lsl #16 (100000)
                0x5281A814, 0x72A00074, // movz w20, #0xd40; movk w20, #0x3, lsl #16 (200000)
                0x0B140273,             // add w19, w19, w20
                0x52927C14, 0x72A00094, // movz w20, #0x93e0; movk w20, #0x4, lsl #16 (300000)
                0x1B147E73,             // mul w19, w19, w20
            }).Concat(s_epilog2), Words(code, 14));
            Assert.Equal(56, code.CodeSize);
        }

        [Fact]
        public void Generate_BitwiseAndXor_EmitAndAndEor()
        {
            ICompiledCode code = Generate("(100000 AND 200000) XOR 300000");

            uint[] words = Words(code, 14);
            Assert.Equal(0x0A140273u, words[7]);  // and w19, w19, w20
            Assert.Equal(0x4A140273u, words[10]); // eor w19, w19, w20
        }

        [Fact]
        public void Generate_ComparisonWithSmallLiteral_ComparesWithTheImmediateAndSetsTheSignedCondition()
        {
            ICompiledCode code = Generate("(3 + 4) * 5 < 40");

            Assert.Equal(s_prolog2.Concat(new uint[]
            {
                0x52800073, // movz w19, #3
                0x11001273, // add w19, w19, #4
                0x528000B4, // movz w20, #5
                0x1B147E73, // mul w19, w19, w20
                0x7100A27F, // cmp w19, #40
                0x1A9FA7F3, // cset w19, lt
            }).Concat(s_epilog2), Words(code, 12));
        }

        [Fact]
        public void Generate_Mod_BranchesOverTheDivisionWhenTheDivisorIsZero()
        {
            uint[] words = Words(Generate("100 MOD 7"), 17);

            Assert.Equal(new uint[]
            {
                0xF81F0FF5, // str x21, [sp, #-16]! (the third register the division needs)
                0x52800C93, // movz w19, #100
                0x528000F4, // movz w20, #7
                0x7100029F, // cmp w20, #0
                0x54000061, // b.ne +12 (to the division)
                0x2A1F03F3, // mov w19, wzr (MOD 0 gives 0)
                0x14000004, // b +16 (to the end)
                0x1AD40E75, // sdiv w21, w19, w20
                0x1B147EB5, // mul w21, w21, w20
                0x4B150273, // sub w19, w19, w21
                0xF84107F5, // ldr x21, [sp], #16
            }, words.Skip(3).Take(11));
        }

        [Fact]
        public void Generate_RealExpression_LoadsTheConstantsPcRelativeFromTheTableAfterTheCode()
        {
            ICompiledCode code = Generate("1.5 * 2.5 + 4.0");

            Assert.Equal(new uint[]
            {
                0xA9BF7BFD, 0x910003FD,
                0xADBF27E8, // stp q8, q9, [sp, #-32]!
                0x5C000108, // ldr d8, 0x2C (1.5)
                0x5C000129, // ldr d9, 0x34 (2.5)
                0x1E690908, // fmul d8, d8, d9
                0x5C000129, // ldr d9, 0x3C (4.0)
                0x1E692908, // fadd d8, d8, d9
                0xACC127E8, // ldp q8, q9, [sp], #32
                0xA8C17BFD, 0xD65F03C0,
            }, Words(code, 11));
            byte[] bytes = Bytes(code);
            Assert.Equal(new[] { 1.5, 2.5, 4.0 }, new[] { 0x2C, 0x34, 0x3C }.Select(n => BitConverter.ToDouble(bytes, n)));
        }

        [Fact]
        public void Setup_MotorolaByteOrder_WritesTheConstantsBigEndianButTheInstructionsLittleEndian()
        {
            byte[] bytes = Bytes(Generate("1.5 * 2.5 + 4.0", true));

            Assert.Equal(new byte[] { 0xFD, 0x7B, 0xBF, 0xA9 }, bytes.Take(4));
            Assert.Equal(new byte[] { 0x3F, 0xF8, 0, 0, 0, 0, 0, 0 }, bytes.Skip(0x2C).Take(8));
        }

        [Fact]
        public void Disassemble_GeneratedCode_ListsTheA64Instructions()
        {
            ICompiledCode code = Generate("(3 + 4) * 5 < 40");
            var writer = new StringWriter();

            Assert.True(code.GenerateDisassembly(writer));

            string[] lines = writer.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(new[]
            {
                "stp\tx29, x30, [sp, #-16]!", "mov\tx29, sp", "stp\tx19, x20, [sp, #-16]!", "movz\tw19, #0x3", "add\tw19, w19, #4",
                "movz\tw20, #0x5", "mul\tw19, w19, w20", "cmp\tw19, #40", "cset\tw19, lt", "ldp\tx19, x20, [sp], #16",
                "ldp\tx29, x30, [sp], #16", "ret",
            }, lines.Select(l => l.Substring(l.IndexOf(":\t", StringComparison.Ordinal) + 2)));
            Assert.StartsWith("0000000C BP 52800073:", lines[3]);
        }
    }
}
