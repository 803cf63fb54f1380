/*
 * Generates AArch64 SIMD code for REAL and LREAL vectors. Each vector is held as a chain of
 * 128-bit FPU registers linked through PartnerReg and is passed around as the first register of
 * the chain. Allocation marks adjacent unused registers as used in the register manager. Loads and
 * stores move whole registers with LD1/ST1 and any leftover tail with scalar accesses. Arithmetic
 * walks the source and destination chains together, and a remaining-element count picks the
 * instruction form for each register. Make methods return an encoded word for the caller to
 * append, while Code methods append to the instruction stream themselves.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections;
using System.Linq;

namespace PELTELOR.ElreVia.CodeARM64
{
    #region VectorUnit

    public partial class CodeARM64 : IRiscBackEndVectorUnit
    {
        #region VectorRegisters

        /// <summary>
        /// Scans the regType list for count adjacent unused entries, marks each one used, links
        /// each to the next through PartnerReg and returns the first; it returns null when no such
        /// run exists or count is 0 or less. Example with count 3 and six entries where entry 2 is
        /// used: the run starting at 0 fails at j=2, the search resumes at 2, skips it as used, and
        /// entries 3, 4 and 5 come back as a chain.
        /// </summary>
        public IRegister2 AllocateRegisterTuple(RegisterType regType, int count)
        {
            // return an assigned register which is the first in the tuple
            ArrayList registerList = RegMan.GetRegisterList(regType);
            for (int i = 0; i < registerList.Count; i++)
            {
                IRegister reg = registerList[i] as IRegister2;
                if (reg.Usage != UsageType.unused)
                    continue;
                if (!(i + count - 1 < registerList.Count))
                    continue; // not enough space

                // is there storage left enough?
                bool foundChunk = true;
                int j;
                // The inner loop stops at the first used register, so j ends at that register and
                // the skip below resumes the search there.
                for (j = i + 1; j < i + count; j++)
                {
                    IRegister next = registerList[j] as IRegister2;
                    if (next.Usage != UsageType.unused)
                    {
                        foundChunk = false; // register in use
                        break;
                    }
                }
                if (!foundChunk)
                {
                    // The outer loop increments i, so the search continues at the used register
                    // just found.
                    i = j - 1; // set loop to search behind used chunk
                    continue;
                }

                // got enough consecutive registers
                IRegister2 firstReg = null;
                IRegister2 nextReg = null;
                // Registers are marked used only after the whole run has been found free, so a
                // failed search takes none.
                for (j = i; j < i + count; j++)
                {
                    IRegister2 next = registerList[j] as IRegister2;
                    next.Use();
                    if (firstReg == null)
                        firstReg = next;
                    if (nextReg != null)
                        nextReg.PartnerReg = next;
                    nextReg = next;
                }

                return firstReg;
            }

            return null;
        }

        public IRegister AllocateRegister(TypeClass basetc, int dimension)
        {
            // Rounds up to whole registers. With four elements per register, dimension 5 gives
            // (5+3)/4 = 2 and dimension 4 gives 1. A dimension of 0 or less gives 0 registers and
            // null.
            int regCount = (dimension + VectorRegisterElements(basetc) - 1) / VectorRegisterElements(basetc);
            if (regCount <= 0)
                return null;
            return AllocateRegisterTuple(RegisterType.FPU, regCount);
        }

        #endregion

        #region VectorLoadStore

        /// <summary>
        /// Encodes LD1 (multiple structures), loading whole 128-bit registers from the address in
        /// regBase. GetRegCount(regDest) selects the opcode field, with 0111, 1010, 0110 and 0010
        /// for one to four registers. Only the first register goes into Rt, since the instruction
        /// fills Vt and the following register numbers.
        /// </summary>
        uint MakeLoadVecReg(TypeClass basetc, IRegister regBase, IRegister regDest)
        {
            // LD1 {<Vt>.<T>, ..., <Vt4>.<T>}, [<Xn|SP>]
            uint instr = 0x0C400000;

            uint regCount = (uint)GetRegCount(regDest);
            uint op2 = 0;
            if (regCount == 1) op2 = 7;
            else if (regCount == 2) op2 = 10;
            else if (regCount == 3) op2 = 6;
            else if (regCount == 4) op2 = 2;

            // The size field is 2 for 32-bit (REAL) and 3 for 64-bit (LREAL) elements.
            uint size = 0;
            if (basetc == TypeClass.REAL)
                size = 2;
            else if (basetc == TypeClass.LREAL)
                size = 3;

            uint Q = 1; // VectorUnit always executes as 128 Bit

            SetBits(ref instr, 30, 1, Q);
            SetBits(ref instr, 12, 4, op2);
            SetBits(ref instr, 10, 2, size);
            SetRn(ref instr, regBase);
            SetRt(ref instr, regDest);
            return instr;
        }

        /// <summary>
        /// ST1 counterpart of MakeLoadVecReg, with the same opcode, size and Q fields and bit 22
        /// (load) clear in the base word.
        /// </summary>
        uint MakeStoreVecReg(TypeClass basetc, IRegister regBase, IRegister regSrc)
        {
            // ST1 {<Vt>.<T>, ..., <Vt4>.<T>}, [<Xn|SP>]
            uint instr = 0x0C000000;

            uint regCount = (uint)GetRegCount(regSrc);
            uint op2 = 0;
            if (regCount == 1) op2 = 7;
            else if (regCount == 2) op2 = 10;
            else if (regCount == 3) op2 = 6;
            else if (regCount == 4) op2 = 2;

            uint size = 0;
            if (basetc == TypeClass.REAL)
                size = 2;
            else if (basetc == TypeClass.LREAL)
                size = 3;

            uint Q = 1; // VectorUnit always executes as 128 Bit

            SetBits(ref instr, 30, 1, Q);
            SetBits(ref instr, 12, 4, op2);
            SetBits(ref instr, 10, 2, size);
            SetRn(ref instr, regBase);
            SetRt(ref instr, regSrc);
            return instr;
        }

        /// <summary>
        /// Returns a register holding regBase + nOffset, plus the scaled regIndex when one is
        /// given, and emits the address arithmetic needed for it. free tells the caller that the
        /// returned register was allocated here and must be released with FreeRegister.
        /// </summary>
        IRegister CalculateNewBase(IRegister regBase, IRegister regIndex, int nOffset, int nScale, bool forceNew, out bool free)
        {
            // free may be NEVER set to TRUE if regBase is passed to out
            free = false;
            if (regIndex != null)
            {
                // scale with left shift
                CodeScaleIndexRegister(TypeClass.BYTE, regIndex, nScale);

                IRegister regRight = AllocateGPRegister();
                free = true;
                // With an offset the sum takes two adds, constant + base and then + index. For
                // example, base 0x1000, offset 16 and scaled index 8 give 0x1018.
                if (nOffset != 0)
                {
                    CodeLoadConstant(nOffset, TypeClass.DINT, regRight);
                    // Add regBase to regResolved.
                    AppendInstruction(MakeADDExtendedRegister32Bit(regRight, regBase, regRight));
                    // Add regIndex to regResolved.
                    AppendInstruction(MakeADDExtendedRegister32Bit(regRight, regRight, regIndex));
                }
                else
                AppendInstruction(MakeADDExtendedRegister32Bit(regRight, regBase, regIndex));
                return regRight;
            }
            else
            {
                IRegister regRight;
                if (nOffset != 0)
                {
                    free = true;
                    regRight = AllocateGPRegister();
                    // A negative offset uses its magnitude with a subtract: nOffset -24 gives
                    // uValue 24 and SUB regRight, regBase, #24. A magnitude that does not fit in
                    // 12 bits is loaded as a constant and added instead.
                    bool bIsNegative = nOffset < 0;
                    uint uValue = (uint)(bIsNegative ? -nOffset : nOffset);

                    if (FitsInUnsigned12(uValue))
                    {
                        AppendInstruction(MakeAddSubImmediate(!bIsNegative, true, regBase, uValue, false, regRight));
                    }
                    else
                    {
                        CodeLoadConstant(nOffset, TypeClass.DINT, regRight);
                        AppendInstruction(MakeADDExtendedRegister32Bit(regRight, regBase, regRight));
                    }
                    return regRight;
                }
                else if (forceNew)
                {
                    free = true;
                    regRight = AllocateGPRegister();
                    CodeMove(regBase, regRight);
                    return regRight;
                }
                else
                    return regBase;
            }
        }

        /// <summary>
        /// Loads dimension elements from regBase + nOffset (+ scaled regIndex) into the chain
        /// regDest, allocating the chain when regDest is null. Whole registers go through one LD1.
        /// A leftover smaller than a register is loaded by scalar accesses into one extra FPU
        /// register appended to the chain.
        /// </summary>
        public void CodeLoadVec(TypeClass basetc, int dimension, bool fullRegister, IRegister regBase, IRegister regIndex, int nOffset, int nScale, ref IRegister regDest)
        {
            // count necessary vector registers needed
            int regCount = (dimension + VectorRegisterElements(basetc) - 1) / VectorRegisterElements(basetc);
            // fullRegister rounds dimension up to whole registers so that no tail remains.
            // Otherwise, with four REAL per register, dimension 7 gives regCount 2, and the
            // remainder of 3 lowers it to 1. That is one LD1 register plus a 12-byte tail;
            // dimension 8 keeps 2 and has no tail.
            if (fullRegister) dimension = regCount * VectorRegisterElements(basetc);

            // if we cannot fit it in a vector register, take one off the regCount and access the last element alone with a scalar load
            if (dimension % VectorRegisterElements(basetc) != 0)
                regCount--;

            // A caller-supplied chain must already hold exactly the reduced regCount registers.
            // With regCount 0, no LD1 is emitted and regDest stays null until the tail code sets
            // it.
            if (regDest == null)
                regDest = regCount > 0 ? AllocateRegisterTuple(RegisterType.FPU, regCount) : null;
            else Assert(GetRegCount(regDest) == regCount, "Too small vector register passed.");

            if (regDest != null)
            {
                bool freeBase;
                IRegister regFinalBase = CalculateNewBase(regBase, regIndex, nOffset, nScale, false, out freeBase);
                AppendInstruction(MakeLoadVecReg(basetc, regFinalBase, regDest));

                if (freeBase)
                    FreeRegister(regFinalBase);
            }

            int loadElements = dimension - regCount * VectorRegisterElements(basetc);
            if (loadElements != 0)
            {
                // find tail of regDest register list
                IRegister tail = regDest;
                // Finds the last register of the chain so the tail register can be linked after
                // it. tail stays null when there is no LD1 register.
                while (tail != null)
                {
                    if (tail.PartnerReg == null)
                        break;
                    tail = tail.PartnerReg;
                }

                IRegister tmp = AllocateFPURegister();
                if (tail == null)
                    // we have to use the temporary register as our new vector base register.
                    regDest = tmp;
                else
                    // connect our tuple of registers with our temporary register
                    tail.PartnerReg = tmp;

                // The tail size is 4 or 8 bytes per element. With four REAL or two LREAL per
                // register, REAL leaves 4, 8 or 12 bytes and LREAL only 8. The tail starts
                // regCount * 16 bytes past nOffset, directly after the LD1 data.
                int sizeOfBaseType = loadElements * ((basetc == TypeClass.REAL) ? 4 : 8);
                switch (sizeOfBaseType)
                {
                    case 4: CodeLoad(TypeClass.REAL, regBase, regIndex, nOffset + regCount * 16, tmp, nScale); break;
                    case 8: CodeLoad(TypeClass.LREAL, regBase, regIndex, nOffset + regCount * 16, tmp, nScale); break;
                    case 12:
                        // need to cascade one LReal and one Real access. Need extra temporary register to use as a new base register.
                        bool freeBase;
                        // For 12 bytes, the first 8 are loaded as an LREAL, the base copy is
                        // advanced by 8, and the load-real word loads the last 4 bytes into a
                        // further element of tmp. forceNew ensures the add never changes regBase.
                        IRegister regFinalBase = CalculateNewBase(regBase, regIndex, nOffset + regCount * 16, nScale, true, out freeBase);
                        CodeLoad(TypeClass.LREAL, regFinalBase, null, 0, tmp, -1);
                        AppendInstruction(MakeAddSubImmediate(true, true, regFinalBase, 8, false, regFinalBase));
                        uint instruction = 0x4D408000; // load real
                        SetRn(ref instruction, regFinalBase);
                        SetRt(ref instruction, tmp);
                        AppendInstruction(instruction);
                        if (freeBase)
                            FreeRegister(regFinalBase);
                        break;
                }
            }
        }

        /// <summary>
        /// Inverse of CodeLoadVec. Whole registers of regSrc are stored with one ST1 to regBase +
        /// nOffset (+ scaled regIndex), and a leftover tail is stored from the chain's last
        /// register by scalar stores at regCount * 16 bytes further on.
        /// </summary>
        public void CodeStoreVec(TypeClass basetc, int dimension, bool fullRegister, IRegister regBase, IRegister regIndex, int nOffset, int nScale, IRegister regSrc)
        {
            // count necessary vector registers needed
            int elementsPerVector = VectorRegisterElements(basetc);
            int regCount = (dimension + elementsPerVector - 1) / elementsPerVector;
            if (fullRegister) dimension = regCount * elementsPerVector;

            // if we cannot fit it in a vector register, take one off the regCount and access the last element alone with a scalar load
            IRegister regSrcHead = null;
            IRegister regSrcTail = null;
            // The last register is detached because MakeStoreVecReg takes its count from
            // GetRegCount(regSrc). Example for REAL dimension 6 with chain A→B: regCount drops to
            // 1, regSrcHead ends at B and regSrcTail at A, and A is unlinked. ST1 then stores A,
            // and B's two elements go out as one LREAL at +16.
            if (dimension % VectorRegisterElements(basetc) != 0)
            {
                regCount--;
                regSrcHead = regSrc;
                while (regSrcHead != null)
                {
                    if (regSrcHead.PartnerReg == null)
                        break;
                    regSrcTail = regSrcHead;
                    regSrcHead = regSrcHead.PartnerReg;
                }
                // With a one-register chain, regSrcTail stays null and regCount is 0. So no ST1 is
                // emitted and only the tail store runs.
                if (regSrcTail != null)
                    regSrcTail.PartnerReg = null;
            }

            if (regCount >= 1)
            {
                bool freeBase;
                IRegister regFinalBase = CalculateNewBase(regBase, regIndex, nOffset, nScale, false, out freeBase);
                AppendInstruction(MakeStoreVecReg(basetc, regFinalBase, regSrc));

                if (freeBase)
                    FreeRegister(regFinalBase);
            }

            int storeElements = dimension - regCount * VectorRegisterElements(basetc);
            // Relinks the register detached above before the tail store, so the caller's chain is
            // as it was passed in. The byte cases match CodeLoadVec, reading from regSrcHead.
            if (storeElements != 0)
            {
                // reset rest of src registers to store their values also
                if (regSrcTail != null)
                    regSrcTail.PartnerReg = regSrcHead;

                int sizeOfBaseType = storeElements * ((basetc == TypeClass.REAL) ? 4 : 8);
                switch (sizeOfBaseType)
                {
                    case 4: CodeStore(TypeClass.REAL, regBase, regIndex, nOffset + regCount * 16, regSrcHead, nScale); break;
                    case 8: CodeStore(TypeClass.LREAL, regBase, regIndex, nOffset + regCount * 16, regSrcHead, nScale); break;
                    case 12:
                        // need to cascade one LReal and one Real access. Need extra temporary register to use as a new base register.
                        bool freeBase;
                        // For 12 bytes, an LREAL store writes the first 8 bytes, the base copy is
                        // advanced by 8, and the store-real word writes the last 4 from
                        // regSrcHead.
                        IRegister regFinalBase = CalculateNewBase(regBase, regIndex, nOffset + regCount * 16, nScale, true, out freeBase);
                        CodeStore(TypeClass.LREAL, regFinalBase, null, 0, regSrcHead, -1);
                        AppendInstruction(MakeAddSubImmediate(true, true, regFinalBase, 8, false, regFinalBase));
                        uint instruction = 0x4D008000; // store real
                        SetRn(ref instruction, regFinalBase);
                        SetRt(ref instruction, regSrcHead);
                        AppendInstruction(instruction);
                        if (freeBase)
                            FreeRegister(regFinalBase);
                        break;
                }
            }
        }

        #endregion

        #region VectorArithmetic

        /// <summary>
        /// Encodes a division for fewer elements than a full register. One element uses scalar
        /// FDIV, two use the 64-bit vector form, and other counts (three REAL when called from
        /// MakeOperatorVec) use the 128-bit form with a prepared divisor. The MOV and lane copy for
        /// that divisor are appended here, so they come before the returned FDIV word.
        /// </summary>
        uint MakePartialVecDiv(TypeClass basetc, IRegister reg1, IRegister reg2, IRegister regDest, int dimension)
        {
            if (dimension == 1)
                return MakeFloatingPointDataProcessing2Source(Operator.Div, reg1, reg2, regDest, basetc == TypeClass.LREAL);

            // regDest can hold the prepared divisor only when it is not also the dividend.
            // Otherwise a temporary FPU register is taken and released before returning.
            IRegister tmpreg = (reg1 != regDest) ? regDest : AllocateFPURegister();

            bool convertTo2D = false;
            int tmpreg2Idx = 0;
            if (dimension == 2)
            {
                tmpreg2Idx = 0;
                convertTo2D = true;
            }
            else
            {
                tmpreg2Idx = 3;
                convertTo2D = false;
            }

            uint instr;
            if (tmpreg2Idx != 0)
            {
                // Copies reg2 into the working register with ORR Vd, Vn, Vn (the MOV alias), then
                // copies lane 0 into lane 3. The fourth lane therefore divides by the same value
                // as lane 0 rather than by whatever reg2 held there.
                if (tmpreg != reg2)
                {
                    // move reg2 as working register
                    instr = 0x4EA01C00; // MOV Vd.16B, Vn.16B
                    SetRm(ref instr, reg2);
                    SetRn(ref instr, reg2);
                    SetRd(ref instr, tmpreg);
                    AppendInstruction(instr);
                }

                reg2 = tmpreg;
                CodeSetComponent(basetc, reg2, tmpreg2Idx, reg2, 0);
            }
            instr = 0x2E20FC00; // FDIV V1.4S,V2.4S,V3.4S
            uint tbit = (basetc == TypeClass.LREAL) ? 1u : 0u;
            uint Qbits = (uint)((convertTo2D == true) ? 0 : 1);
            SetBits(ref instr, 30, 1, Qbits); // Q = 0 -> 64bit, Q = 1 -> 128 bit
            SetBits(ref instr, 22, 1, tbit); // T = 0 -> single, T = 1 -> double
            SetRn(ref instr, reg1);
            SetRm(ref instr, reg2);
            SetRd(ref instr, regDest);

            if (tmpreg != regDest)
                FreeRegister(tmpreg);

            return instr;
        }

        /// <summary>
        /// Maps a vector operator to the scalar FPU operator used for a single remaining element;
        /// other operators give the Operator value 0.
        /// </summary>
        static Operator GetScalarOpFromVecOp(Operator vecOp)
        {
            switch (vecOp)
            {
                case Operator.VectorAdd: return Operator.Add;
                case Operator.VectorSub: return Operator.Sub;
                case Operator.VectorMul: return Operator.Mul;
                case Operator.VectorDiv: return Operator.Div;
                case Operator.VectorMax: return Operator.Max;
                case Operator.VectorMin: return Operator.Min;
                case Operator.VectorSqrt: return Operator.Sqrt;
                default: break;
            }
            return 0;
        }

        /// <summary>
        /// Encodes one instruction for the next register of a vector operation and lowers dimension
        /// by the elements it covers, so callers loop while dimension is above 0. baseTypeSize is 4
        /// for REAL and 2 otherwise. Example for REAL add with dimension 10: two 128-bit adds leave
        /// 6 and then 2, and a 64-bit add (Q 0) leaves 0. For LREAL dimension 3, one 128-bit op
        /// leaves 1 and the scalar fallback sets 0.
        /// </summary>
        uint MakeOperatorVec(Operator op, TypeClass basetc, IRegister reg1, IRegister reg2, IRegister regDest, ref int dimension)
        {
            int baseTypeSize = (basetc == TypeClass.REAL) ? 4 : 2;
            // Division with fewer elements than a register goes to MakePartialVecDiv. For other
            // operators, REAL dimension 3 runs the 128-bit form and leaves dimension at -1.
            if (op == Operator.VectorDiv && dimension < baseTypeSize)
            {
                uint ret = MakePartialVecDiv(basetc, reg1, reg2, regDest, dimension);
                dimension = 0;
                return ret;
            }
            else if (dimension == 1)
            {
                // use scalar fallback
                dimension = 0;
                Operator scalarOp = GetScalarOpFromVecOp(op);
                if (scalarOp == Operator.Sqrt)
                    return MakeFloatingPointDataProcessing1Source(scalarOp, reg1, regDest, basetc == TypeClass.LREAL);

                return MakeFloatingPointDataProcessing2Source(scalarOp, reg1, reg2, regDest, basetc == TypeClass.LREAL);
            }

            uint instr = 0u;
            if (op == Operator.VectorAdd) instr = 0x0E20D400;
            else if (op == Operator.VectorSub) instr = 0x0EA0D400;
            else if (op == Operator.VectorMul) instr = 0x2E20DC00;
            else if (op == Operator.VectorDiv) instr = 0x2E20FC00;
            else if (op == Operator.VectorMax) instr = 0x0E20F400;
            else if (op == Operator.VectorMin) instr = 0x0EA0F400;
            else if (op == Operator.VectorSqrt) instr = 0x2EA1F800;
            else Assert(false, "Unknown Vector Operator");
            uint tbit = 0u;
            if (basetc == TypeClass.REAL) tbit = 0u;
            else if (basetc == TypeClass.LREAL) tbit = 1u;
            uint Qbits = 1u;
            if (basetc == TypeClass.REAL && dimension == 2)
            {
                Qbits = 0u;
                dimension -= 2;
            }
            else
                dimension -= baseTypeSize;

            SetBits(ref instr, 30, 1, Qbits); // Q = 0 -> 64bit, Q = 1 -> 128 bit
            SetBits(ref instr, 22, 1, tbit); // T = 0 -> single, T = 1 -> double
            if (reg1 != null)
                SetRn(ref instr, reg1);
            if (reg2 != null)
                SetRm(ref instr, reg2);
            SetRd(ref instr, regDest);

            return instr;
        }

        /// <summary>
        /// Computes the dot product of the chains reg1 and reg2 into lane 0 of regDest. It
        /// multiplies the first register pair, accumulates each further pair with FMLA while
        /// elements remain, then reduces the lanes with pairwise adds.
        /// </summary>
        void CodeOperatorDotVecVec(Operator op, TypeClass basetc, int dimension, IRegister reg1, IRegister reg2, ref IRegister regDest)
        {
            // if the dest register is not set, allocate one
            if (regDest == null)
                regDest = AllocateFPURegister();

            // multiply the vectors into a single chunk of vector registers
            AppendInstruction(MakeOperatorVec(Operator.VectorMul, basetc, reg1, reg2, regDest, ref dimension));

            // multiply and accumulate all further register pairs of the vectors
            uint instruction;
            // reg and reg3 walk the two chains one register ahead of the pair already multiplied,
            // and each pass consumes four REAL or two LREAL elements.
            IRegister reg = reg1.PartnerReg;
            IRegister reg3 = reg2.PartnerReg;
            while (dimension > 0)
            {
                instruction = 0x0E20CC00; // FMLA
                SetBit(ref instruction, 30, true); // set bit 128'
                SetBit(ref instruction, 22, basetc == TypeClass.LREAL); // set type info
                SetRm(ref instruction, reg);
                SetRn(ref instruction, reg3);
                SetRd(ref instruction, regDest);
                AppendInstruction(instruction);

                dimension -= basetc == TypeClass.REAL ? 4 : 2;
                reg = reg.PartnerReg;
                reg3 = reg3.PartnerReg;
            }

            // pairwise add the elements of the dest register to get a scalar answer
            instruction = 0x2E20D400; // FADDP
            SetBit(ref instruction, 30, true);
            SetBit(ref instruction, 22, basetc == TypeClass.LREAL); // set type info
            SetRm(ref instruction, regDest);
            SetRn(ref instruction, regDest);
            SetRd(ref instruction, regDest);
            AppendInstruction(instruction);

            if (basetc == TypeClass.REAL)
                AppendInstruction(instruction);

            // free unwanted register
            if (regDest.PartnerReg != null)
            {
                FreeRegister(regDest.PartnerReg);
                regDest.PartnerReg = null;
            }
        }

        /// <summary>
        /// Element-wise operators walk reg1, reg2 and regDest together, one MakeOperatorVec word
        /// per register, until the count is used up. When regDest is null, a chain as long as
        /// reg1's is allocated. VectorDot goes to CodeOperatorDotVecVec, VectorSqrt walks only reg1
        /// and regDest, and other operators emit nothing.
        /// </summary>
        public void CodeOperatorVecVec(Operator op, TypeClass basetc, int dimension, IRegister reg1, IRegister reg2, ref IRegister regDest)
        {
            switch (op)
            {
                case Operator.VectorAdd:
                case Operator.VectorSub:
                case Operator.VectorMul:
                case Operator.VectorDiv:
                case Operator.VectorMin:
                case Operator.VectorMax:
                    {
                        // if the dest register is not set, allocate one
                        if (regDest == null)
                            regDest = AllocateRegisterTuple(RegisterType.FPU, GetRegCount(reg1));

                        IRegister reg3 = reg1;
                        IRegister reg4 = reg2;
                        IRegister reg5 = regDest;
                        while (dimension > 0)
                        {
                            uint instruction = MakeOperatorVec(op, basetc, reg3, reg4, reg5, ref dimension);
                            AppendInstruction(instruction);
                            reg3 = reg3.PartnerReg;
                            reg4 = reg4.PartnerReg;
                            reg5 = reg5.PartnerReg;
                        }
                        break;
                    }
                case Operator.VectorDot:
                    {
                        CodeOperatorDotVecVec(op, basetc, dimension, reg1, reg2, ref regDest);
                        break;
                    }
                case Operator.VectorSqrt:
                    {
                        if (regDest == null)
                            regDest = AllocateRegisterTuple(RegisterType.FPU, GetRegCount(reg1));

                        IRegister reg3 = reg1;
                        IRegister reg5 = regDest;
                        while (dimension > 0)
                        {
                            uint instruction = MakeOperatorVec(op, basetc, reg3, null, reg5, ref dimension);
                            AppendInstruction(instruction);
                            reg3 = reg3.PartnerReg;
                            reg5 = reg5.PartnerReg;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Adds scalarReg times each element of vecReg into accumReg. Each register uses FMLA by
        /// element, taking the scalar from element 0 of scalarReg. When exactly one element
        /// remains, a scalar FMADD with accumReg as both addend and destination is emitted and the
        /// method returns. Otherwise the loop ends with vecReg's chain. For LREAL dimension 3, FMLA
        /// covers 2 elements and FMADD covers the last.
        /// </summary>
        public void CodeOperatorScalarVecMultiplyAdd(TypeClass basetc, int dimension, IRegister accumReg, IRegister scalarReg, IRegister vecReg)
        {
            IRegister ra = vecReg;
            IRegister rt = accumReg;
            // do the multiply accumulate multiplyAdd chunks of vector registers
            int delta = basetc == TypeClass.REAL ? 4 : 2;
            while (ra != null)
            {
                uint instruction;
                if (dimension == 1)
                {
                    instruction = 0x1F000000; // FMADD
                    SetBit(ref instruction, 22, basetc == TypeClass.LREAL); // type single | double
                    SetRm(ref instruction, scalarReg);
                    SetRn(ref instruction, ra);
                    SetRa(ref instruction, rt.Num);
                    SetRd(ref instruction, rt);
                    AppendInstruction(instruction);
                    return;
                }
                else
                {
                    instruction = 0x0f801000; // FMLA by element
                    SetBit(ref instruction, 22, basetc == TypeClass.LREAL); // type single | double
                    SetBit(ref instruction, 30, true); // use all of 128bit
                    SetBit(ref instruction, 21, false); // single, double operator
                    SetBit(ref instruction, 11, false); // 1011 specifies long operation, 1001 specifies multiple and float
                    SetRm(ref instruction, scalarReg);
                    SetRn(ref instruction, ra);
                    SetRd(ref instruction, rt);
                    AppendInstruction(instruction);
                }

                ra = ra.PartnerReg;
                rt = rt.PartnerReg;
                dimension -= delta;
            }
        }

        /// <summary>
        /// Adds vecReg1 times vecReg2 element-wise into accumReg with one 128-bit FMLA per
        /// register. The loop runs to the end of vecReg1's chain.
        /// </summary>
        public void CodeOperatorVecVecMultiplyAdd(TypeClass basetc, int dimension, IRegister accumReg, IRegister vecReg1, IRegister vecReg2)
        {
            IRegister ra = vecReg1;
            IRegister rb = vecReg2;
            IRegister rt = accumReg;
            // do the multiply accumulate multiplyAdd chunks of vector registers
            int delta = basetc == TypeClass.REAL ? 4 : 2;
            while (ra != null)
            {
                uint instruction;
                instruction = 0x0E20CC00; // FMLA
                SetBit(ref instruction, 22, basetc == TypeClass.LREAL); // type single | double
                SetBit(ref instruction, 30, true); // use all of 128bit
                SetRm(ref instruction, ra);
                SetRn(ref instruction, rb);
                SetRd(ref instruction, rt);
                AppendInstruction(instruction);

                ra = ra.PartnerReg;
                rb = rb.PartnerReg;
                rt = rt.PartnerReg;
                dimension -= delta;
            }
        }

        /// <summary>
        /// Applies op between scalarReg and each element of vecReg, allocating a chain like
        /// vecReg's when regDest is null. Multiplication uses FMUL by element per register, with
        /// CodeFPUOperator for a single remaining element. Other operators first broadcast the
        /// scalar and then reuse MakeOperatorVec. flipOrder puts the vector first (vector op
        /// scalar).
        /// </summary>
        public void CodeOperatorScalarVec(Operator op, TypeClass basetc, int dimension, IRegister scalarReg, IRegister vecReg, bool flipOrder, ref IRegister regDest)
        {
            // if the dest register is not set, allocate one
            if (regDest == null)
                regDest = AllocateRegisterTuple(RegisterType.FPU, GetRegCount(vecReg));

            if (op == Operator.VectorMul)
            {
                // do the multiplacation chunkwise of vector registers
                IRegister rm = vecReg;
                IRegister rd = regDest;
                int delta = basetc == TypeClass.REAL ? 4 : 2;
                while (rm != null)
                {
                    if (dimension == 1)
                    {
                        CodeFPUOperator(Operator.Mul, basetc, scalarReg, rm, rd);
                        return;
                    }
                    uint instruction = 0x0F809000; // FMUL by element
                    SetBit(ref instruction, 22, basetc == TypeClass.LREAL); // type single | double
                    SetBit(ref instruction, 30, true); // use all of 128bit
                    SetBit(ref instruction, 21, false); // single, double operator
                    SetBit(ref instruction, 11, false); // 1011 specifies long operation, 1001 specifies multiple and float
                    SetRm(ref instruction, scalarReg);
                    SetRn(ref instruction, rm);
                    SetRd(ref instruction, rd);
                    AppendInstruction(instruction);

                    rm = rm.PartnerReg;
                    rd = rd.PartnerReg;
                    dimension -= delta;
                }
            }
            else
            {
                // all other operations need the scalar value in a vector-register
                IRegister tmpreg = AllocateFPURegister();
                // DUP copies lane 0 of scalarReg into every lane of tmpreg. Its imm5 is 1 << 2 =
                // 0b00100 for 32-bit and 1 << 3 = 0b01000 for 64-bit elements.
                uint instruction = 0x4E000400; // DUP, vector
                int sizeBits = (basetc == TypeClass.REAL ? 2 : 3);
                SetBits(ref instruction, 16, 5, 1u << sizeBits); // sizeBits 1xxx - LReal, 01xx - real
                SetRn(ref instruction, scalarReg);
                SetRd(ref instruction, tmpreg);
                AppendInstruction(instruction);

                // do the setting chunkwise of vector registers
                int delta = basetc == TypeClass.REAL ? 4 : 2; // delta depending on Q bit (instruction bit 30)
                // For a positive dimension, rounding up to whole registers makes MakeOperatorVec
                // pick the 128-bit form every time. For example, REAL dimension 5 becomes 8, which
                // gives two full operations.
                dimension = ((dimension + delta - 1) / delta) * delta;
                // store full registers at a time
                IRegister rm = vecReg;
                IRegister rd = regDest;
                while (rm != null)
                {
                    if (flipOrder)
                        instruction = MakeOperatorVec(op, basetc, rm, tmpreg, rd, ref dimension);
                    else
                        instruction = MakeOperatorVec(op, basetc, tmpreg, rm, rd, ref dimension);
                    AppendInstruction(instruction);
                    rm = rm.PartnerReg;
                    rd = rd.PartnerReg;
                }

                FreeRegister(tmpreg);
            }
        }

        #endregion

        #region VectorCopy

        /// <summary>
        /// Copies element idSrc of the chain regSrc into element idDest of the chain regDest with
        /// INS (element). Both indices count across the whole chain, so each is first reduced to a
        /// register and a lane. REAL idDest 6 moves one register on and leaves lane 2, giving imm5
        /// = 0b00100 | 2 &lt;&lt; 3 = 0b10100.
        /// </summary>
        public void CodeSetComponent(TypeClass basetc, IRegister regDest, int idDest, IRegister regSrc, int idSrc)
        {
            // get destination HW register
            int delta = VectorRegisterElements(basetc);
            while (idDest >= delta)
            {
                regDest = regDest.PartnerReg;
                idDest -= delta;
            }
            while (idSrc >= delta)
            {
                regSrc = regSrc.PartnerReg;
                idSrc -= delta;
            }

            uint instruction = 0x6E000400;
            uint tempVal;
            // imm5 carries the element size in its lowest set bit with the destination lane above
            // it. imm4 carries the source lane shifted by the same size, so LREAL idSrc 1 gives 1
            // << 3 = 0b1000.
            if (basetc == TypeClass.REAL)
            {
                tempVal = (uint)(0x4 | (idDest << 3));
                SetBits(ref instruction, 16, 5, tempVal);
                tempVal = (uint)(idSrc << 2);
                SetBits(ref instruction, 11, 4, tempVal);
            }
            else
            {
                tempVal = (uint)(0x8 | (idDest << 4));
                SetBits(ref instruction, 16, 5, tempVal);
                tempVal = (uint)(idSrc << 3);
                SetBits(ref instruction, 11, 4, tempVal);
            }
            SetRn(ref instruction, regSrc);
            SetRd(ref instruction, regDest);

            AppendInstruction(instruction);
        }

        /// <summary>
        /// Zeroes every register of the chain starting at regDest with a 128-bit MOVI, whatever the
        /// element type.
        /// </summary>
        public void CodeSetZeroVec(TypeClass basetc, IRegister regDest)
        {
            for (IRegister vecReg = regDest; vecReg != null; vecReg = vecReg.PartnerReg)
            {
                // erase the register
                uint instruction = 0x4F00E400; // MOVI VD.16B,#0 128bit
                SetRd(ref instruction, vecReg);
                AppendInstruction(instruction);
            }
        }

        #endregion

        #region MiscOperations

        /// <summary>
        /// Encodes a store-exclusive of regSrc to the address in regBase, with the byte, halfword,
        /// word or doubleword form chosen by type size. regStatus goes into Rs, where the
        /// instruction reports whether the store took place. Sizes 0 and 1 both use the byte form,
        /// and other sizes fail the assertion.
        /// </summary>
        uint MakeStoreExclusiveRegister(TypeClass tc, IRegister regStatus, IRegister regBase, IRegister regSrc)
        {
            Assert(regBase.Type == RegisterType.GP && regSrc.Type == RegisterType.GP, "Invalid register type!");

            uint instr = 0u;
            switch (GetTypeSize(tc))
            {
                case 1:
                case 0:
                    instr = 0x08007C00;
                    break;
                case 2:
                    instr = 0x48007C00;
                    break;
                case 4:
                    instr = 0x88007C00;
                    break;
                case 8:
                    instr = 0xC8007C00;
                    break;
                default:
                    Assert(false, "Invalid type size!");
                    break;
            }
            SetRn(ref instr, regBase);
            SetRt(ref instr, regSrc);
            SetRs(ref instr, regStatus);

            return instr;
        }
        #endregion
    }
    #endregion
}
