// Stand-in of the host (IDE core) type IRiscBackEnd: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>
    /// The target part of a RISC code generator (one processor): the RISC front end walks the nodes and asks its
    /// back end for registers and for the instructions of each operation. Created by its type guid, which the
    /// device's target settings name ("codegenerator\backend-guid").
    /// </summary>
    public interface IRiscBackEnd
    {
        /// <summary>Takes the options of the device's target settings (byte order, FPU, stack alignment, ...).</summary>
        void Setup(ITargetSettings targetSettings);

        void Initialize(IRiscFrontEnd frontend, ICodeAdapter adapter, IScope scope);

        IRiscOptions Options { get; }

        bool MotorolaByteOrder { get; }

        /// <summary>The library functions the generated code always needs.</summary>
        string[] FunctionsToLinkAlways { get; }

        /// <summary>The offset from the stack pointer to the first stack variable.</summary>
        int StackDisplacement { get; }

        /// <summary>The offset from the stack pointer to the first parameter of a call.</summary>
        int ParameterDisplacement { get; }

        IRegister InstancePointer { get; }

        IRegister StackPointer { get; }

        IRegister FramePointer { get; }

        void AppendComment(string stComment);

        /// <summary>Reports an internal error of the generation when the condition is false.</summary>
        void Assert(bool bAssert, string stError);

        /// <summary>A free register for a value of the type class.</summary>
        IRegister AllocateRegister(TypeClass tc);

        void FreeRegister(IRegister Reg);

        /// <summary>True when every register is free (reports an error otherwise).</summary>
        bool CheckRegisterManager();

        /// <summary>A register pointing near the address of the area; nOffset is the address relative to it.</summary>
        IRegister GetGlobalDataPointer(int nAddress, int iArea, out int nOffset);

        void GeneratePOUProlog(bool bSystemEntry, int nStackSize, int iArea, ICompiledPOU cpou);

        void GeneratePOUEpilog(bool bSystemExit, int nStackSize);

        /// <summary>Finishes the code of the POU (labels, constant tables) and hands it out.</summary>
        ICompiledCode GenerateCode(ICompiledPOU cpou);

        /// <summary>The next instruction starts the breakpoint position of the node.</summary>
        void DefineBreakpoint(IExprement expr);

        /// <summary>Defines the label at the current position; returns its name.</summary>
        string DefineLabel(string stLabel);

        /// <summary>Jumps to the label.</summary>
        void CodeJump(string stLabel);

        /// <summary>Jumps to the label when the register is not zero (zero with bJumpIfFalse).</summary>
        void CodeJump(IRegister RegCond, string stLabel, bool bJumpIfFalse);

        /// <summary>Jumps to the label when the comparison of the registers holds; false when the back end cannot code it.</summary>
        bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg1, IRegister Reg2, string stLabel);

        /// <summary>Jumps to the label when the comparison with the constant holds; false when the back end cannot code it.</summary>
        bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg, long l, string stLabel);

        /// <summary>Loads the value at RegBase + nOffset (+ RegIndex * nScale); nScale -1: no index.</summary>
        void CodeLoad(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale = -1);

        /// <summary>Stores the value at RegBase + nOffset (+ RegIndex * nScale); nScale -1: no index.</summary>
        void CodeStore(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrc, int nScale = -1);

        void CodeLoadAddress(IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale = -1);

        void CodeLoadConstant(long l, TypeClass tc, IRegister RegDest);

        void CodeLoadConstant(string st, TypeClass tc, IRegister RegDest);

        void CodeMove(IRegister RegSource, IRegister RegDest);

        /// <summary>RegDest := Reg1 op Reg2 (Reg2 null for a unary operator); the back end may replace RegDest.</summary>
        void CodeOperator(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest);

        /// <summary>RegDest := Reg1 op l (l op Reg1 with bOp1IsConst); false when the back end cannot code it so.</summary>
        bool CodeOperatorConst(Operator op, TypeClass tc, IRegister Reg1, long l, ref IRegister RegDest, bool bOp1IsConst);

        /// <summary>The value converted; the register may be the source itself.</summary>
        IRegister CodeConvert(IRegister RegSrc, TypeClass tcFrom, TypeClass tcTo, bool bImplicit);

        void CodeCall(IRegister RegAddress, bool bExternal);

        void CodeAllocateStack(int nSize);

        void CodeFreeStack(int nSize);

        void CodeIncrement(IRegister Reg, byte byCount);

        void CodeMemcopy(IRegister RegSrc, IRegister RegDest, uint count);

        void CodeStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc);

        /// <summary>True when the back end reads or writes a bit in memory directly.</summary>
        bool HasDirectAccess(TypeClass tc, Access access);

        void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr);

        void CodeRegisterBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr);

        IRiscJumpTable CreateJumpTable(TypeClass tc, long lStart, long lEnd);

        /// <summary>Jumps through the table by the value of the register.</summary>
        void CodeJumpTable(IRegister RegSwitch, IRiscJumpTable rjt);

        /// <summary>True when the operator is done by a library function, whose name it gives.</summary>
        bool NeedsExternalFunctionCall(IOperatorExpression op, TypeClass tcOperator, ref string stFunctionName, ref TypeClass tcWithType);

        /// <summary>True when the conversion is done by a library function, whose name it gives.</summary>
        bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType);
    }
}
