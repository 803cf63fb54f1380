using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.StandIn;
using Xunit;

namespace PELTELOR.ElreVia.RISCFrontEnd.Tests
{
    public class RiscFrontEndTests
    {
        const string RiscFrontEnd = "{901DECDD-9EB4-4a5b-951F-42FB21B27718}";
        const string CodeARM64 = "{A371AE3C-17DA-4847-AE8B-E9EC561C936C}";

        /// <summary>
        /// The RISC front end created by its type guid and set up with target settings that name the ARM64 back
        /// end, initialized with the host's code adapter for a new compiled application.
        /// </summary>
        static IRiscFrontEnd2 CreateFrontEnd(out CodeAdapter adapter, out PELTELOR.ElreVia.StandIn.LanguageModelManager manager,
            out CompiledApplication application, bool bMotorolaByteOrder = false)
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            manager = (PELTELOR.ElreVia.StandIn.LanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
            application = manager.AddCompiledApplication(Guid.NewGuid(), "Application");
            var frontEnd = (IRiscFrontEnd2)ComponentManager.Singleton.CreateInstance(new Guid(RiscFrontEnd));
            var targetSettings = new PELTELOR.ElreVia.StandIn.TargetSettings();
            targetSettings.SetValue("codegenerator\\backend-guid", CodeARM64);
            targetSettings.SetValue(CGConstants.TRG_MOTOROLABYTEORDER, bMotorolaByteOrder ? "true" : "false");
            frontEnd.Setup(targetSettings);
            adapter = new CodeAdapter(frontEnd, application.CreateGlobalIScope());
            return frontEnd;
        }

        [Fact]
        public void Generate_POU_GeneratesTheDeeperOperandFirstAndMirrorsAComparisonWithTheLiteralFirst()
        {
            CreateFrontEnd(out CodeAdapter adapter, out var manager, out CompiledApplication application);
            IExpression expr = ((IParser2)manager.CreateParser(manager.CreateScanner("40 > 5 * (3 + 4)", false, false, false, false))).ParseExpression();
            ((IExpressionTypifier2)manager.CreateTypifier(application.ApplicationGuid, 0, false, false)).TypifyExpression(expr);
            var pou = new CompiledPOU("PLC_PRG", new SequenceStatement(new ExpressionStatement(expr)));

            ICompiledCode code = adapter.GenerateCode(pou);

            Assert.Empty(adapter.Errors);
            Assert.Same(code, pou.CompiledCode);
            var stream = new MemoryStream();
            ((ICompiledCode2)code).GetCode().CopyTo(stream);
            byte[] bytes = stream.ToArray();
            Assert.Equal(new uint[]
            {
                0xA9BF7BFD, 0x910003FD, 0xA9BF53F3, // prolog: frame, save x19 and x20
                0x52800073, // movz w19, #3 (the deeper operand first)
                0x11001273, // add w19, w19, #4
                0x528000B4, // movz w20, #5
                0x1B137E94, // mul w20, w20, w19 (5 * (3 + 4): the operands in source order)
                0x7100A29F, // cmp w20, #40 (40 > x as x < 40)
                0x1A9FA7F4, // cset w20, lt
                0xA8C153F3, 0xA8C17BFD, 0xD65F03C0, // epilog
            }, Enumerable.Range(0, bytes.Length / 4).Select(i => BitConverter.ToUInt32(bytes, 4 * i)));
        }

        [Fact]
        public void AllocateRegisterPair_TakesAdjacentConsecutiveRegistersAndAnEvenFirstOneWhenAligned()
        {
            IRegisterManager manager = CreateFrontEnd(out _, out _, out _).CreateDefaultRegisterManager();
            foreach (uint uiNum in new uint[] { 5, 6, 7, 8 })
                manager.AddRegister(manager.CreateRegister(uiNum, RegisterType.GP));

            IRegister aligned = manager.AllocateRegisterPair(true);
            Assert.Equal(new uint[] { 6, 7 }, new[] { aligned.Num, aligned.PartnerReg.Num });

            manager.FreeRegister(aligned);
            Assert.True(manager.CheckState());
            IRegister pair = manager.AllocateRegisterPair(false);
            Assert.Equal(new uint[] { 5, 6 }, new[] { pair.Num, pair.PartnerReg.Num });
        }

        [Fact]
        public void AllocateRegister_NoFreeRegister_ReportsTheExpressionAsTooComplex()
        {
            IRegisterManager manager = CreateFrontEnd(out CodeAdapter adapter, out _, out _).CreateDefaultRegisterManager();
            manager.AddRegister(manager.CreateRegister(19, RegisterType.GP));

            Assert.Equal(19u, manager.AllocateRegister(RegisterType.GP).Num);
            Assert.Null(manager.AllocateRegister(RegisterType.GP));
            Assert.Contains("Expression too complex: Use temporary results!", adapter.Errors.Single());
        }

        [Theory]
        [InlineData(false, new byte[] { 0x00, 0x01, 0x00, 0x00 }, new byte[] { 0x00, 0x21, 0x00, 0x00 })]
        [InlineData(true, new byte[] { 0x00, 0x00, 0x01, 0x00 }, new byte[] { 0x00, 0x00, 0x21, 0x00 })]
        public void DoRelocation_AddsTheDataBaseAddressToTheWordInTheTargetsByteOrder(bool bMotorolaByteOrder, byte[] word, byte[] relocated)
        {
            var relocater = (ICodeRelocater)CreateFrontEnd(out _, out _, out _, bMotorolaByteOrder);
            var stream = new MemoryStream(new byte[] { 0xAA, 0xAA, 0xAA, 0xAA }.Concat(word).ToArray());
            stream.Position = 2;

            relocater.DoRelocation(stream, 4, 0x2000);

            Assert.Equal(new byte[] { 0xAA, 0xAA, 0xAA, 0xAA }.Concat(relocated), stream.ToArray());
            Assert.Equal(2, stream.Position);
        }
    }
}
