using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.StandIn;
using Xunit;

namespace PELTELOR.ElreVia.Codex86_64.Tests
{
    public class Codex86_64Tests
    {
        /// <summary>
        /// Parses and typifies the expression with the host's language model, creates the code generator
        /// by its type guid and generates the expression's code through the host's code adapter.
        /// </summary>
        static byte[] Generate(string stExpression, Func<IExpression, IExpression> wrap = null)
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            var manager = (PELTELOR.ElreVia.StandIn.LanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
            CompiledApplication application = manager.AddCompiledApplication(Guid.NewGuid(), "Application");
            IExpression expr = ((IParser2)manager.CreateParser(manager.CreateScanner(stExpression, false, false, false, false))).ParseExpression();
            ((IExpressionTypifier2)manager.CreateTypifier(application.ApplicationGuid, 0, false, false)).TypifyExpression(expr);

            var generator = (ICodegenerator)ComponentManager.Singleton.CreateInstance(new Guid("{8CF55C3A-1400-439F-AF9C-2D2B20F195B5}"));
            return new CodeAdapter(generator, application.CreateGlobalIScope()).GenerateCode(wrap == null ? expr : wrap(expr));
        }

        /// <summary>An ADD_ASSIGN (address += value) of the typified operands of a sum (the parser has no syntax for it).</summary>
        class AddAssign : IOperatorExpression
        {
            public AddAssign(IExpression sum) { Operands = ((IOperatorExpression)sum).Operands; }
            public Operator Code => Operator.ADD_ASSIGN;
            public IExpression[] Operands { get; }
            public ICompiledType Type => Operands[0].Type;
            public ILiteralValue Literal(IScope scope) => null;
            public bool IsLiteral => false;
            public IDataLocation DataLocation(IScope scope) => null;
            public ICodeGeneratorAttributes CGAttributes { get; set; }
            public void AcceptVisitor(IExprVisitor visitor) => visitor.visit(this);
            public ISourcePosition Position => null;
        }

        [Fact]
        public void Generate_IntegerExpression_EmitsTheX86_64Instructions()
        {
            byte[] code = Generate("(100000 + 200000) * 300000");

            Assert.Equal(new byte[]
            {
                0xBB, 0x40, 0x0D, 0x03, 0x00,       // mov ebx, 200000
                0x81, 0xC3, 0xA0, 0x86, 0x01, 0x00, // add ebx, 100000
                0xBE, 0xE0, 0x93, 0x04, 0x00,       // mov esi, 300000
                0x89, 0xD8,                         // mov eax, ebx (a factor in RAX)
                0x0F, 0xAF, 0xC6,                   // imul eax, esi
                0x89, 0xC3,                         // mov ebx, eax
            }, code);
        }

        [Fact]
        public void Generate_RealLess_ComparesSwappedAndSetsAbove()
        {
            byte[] code = Generate("(1.5 * 2.5) < 4.0");

            Assert.Equal(new byte[]
            {
                0x48, 0xBB, 0, 0, 0, 0, 0, 0, 0x04, 0x40, // mov rbx, 2.5
                0x66, 0x48, 0x0F, 0x6E, 0xC3,             // movq xmm0, rbx
                0x48, 0xBB, 0, 0, 0, 0, 0, 0, 0xF8, 0x3F, // mov rbx, 1.5
                0x66, 0x48, 0x0F, 0x6E, 0xCB,             // movq xmm1, rbx
                0xF2, 0x0F, 0x59, 0xC8,                   // mulsd xmm1, xmm0
                0x48, 0xBB, 0, 0, 0, 0, 0, 0, 0x10, 0x40, // mov rbx, 4.0
                0x66, 0x48, 0x0F, 0x6E, 0xC3,             // movq xmm0, rbx
                0x66, 0x0F, 0x2E, 0xC1,                   // ucomisd xmm0, xmm1 (4.0 > product: false for NaN)
                0x0F, 0x97, 0xC3,                         // seta bl
                0x0F, 0xB6, 0xDB,                         // movzx ebx, bl
            }, code);
        }

        [Fact]
        public void Generate_Mod_DividesInRaxAndTakesTheRemainderFromRdx()
        {
            byte[] code = Generate("100000 MOD 70000");

            Assert.Equal(new byte[]
            {
                0xBB, 0xA0, 0x86, 0x01, 0x00, // mov ebx, 100000
                0x89, 0xD8,                   // mov eax, ebx (the dividend in RAX)
                0xBE, 0x70, 0x11, 0x01, 0x00, // mov esi, 70000
                0x99,                         // cdq
                0xF7, 0xFE,                   // idiv esi
                0x89, 0xD0,                   // mov eax, edx
                0x89, 0xC3,                   // mov ebx, eax
            }, code);
        }

        [Fact]
        public void Generate_AddAssign_AddsToTheValueAtTheAddressItself()
        {
            byte[] code = Generate("100000 + 200000", sum => new AddAssign(sum));

            Assert.Equal(new byte[]
            {
                0xBB, 0xA0, 0x86, 0x01, 0x00, // mov ebx, 100000 (the address)
                0xBE, 0x40, 0x0D, 0x03, 0x00, // mov esi, 200000
                0x48, 0x8B, 0x3B,             // mov rdi, [rbx]
                0x48, 0x01, 0xF7,             // add rdi, rsi
                0x48, 0x89, 0x3B,             // mov [rbx], rdi
            }, code);
        }
    }
}
