/*
 * Generates ARM64 code for compiled units by implementing the back-end interfaces a RISC front end
 * drives. Setup reads target settings and Initialize builds the register manager and the
 * fixed-role register descriptors; both run before any code is generated. Each unit is then built
 * between GeneratePOUProlog, which creates a fresh code buffer and constant table, resets register
 * and global-pointer state and leaves a placeholder for callee-saved pushes, and
 * GeneratePOUEpilog, which fills that placeholder once the body has shown which registers were
 * used. GetGlobalDataPointer keeps the global data register loaded with an aligned base and reuses
 * it while later addresses stay within load/store reach.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.CodeARM64
{
    #region CodeARM64

    [PELTELOR.ElreVia.Core.Components.TypeGuid("{A371AE3C-17DA-4847-AE8B-E9EC561C936C}")]
    public partial class CodeARM64 : 
        PELTELOR.ElreVia.Core.LanguageModel.IRiscBackEnd12,
        PELTELOR.ElreVia.Core.LanguageModel.IRiscBackEnd11,
        PELTELOR.ElreVia.Core.LanguageModel.IRiscBackEnd10,
        PELTELOR.ElreVia.Core.LanguageModel.IRiscBackEnd9,
        PELTELOR.ElreVia.Core.LanguageModel.IRiscBackEnd8,
        PELTELOR.ElreVia.Core.LanguageModel.IRiscBackEnd7,
        PELTELOR.ElreVia.Core.LanguageModel.IRiscBackEnd6,
        PELTELOR.ElreVia.Core.LanguageModel.IRiscBackEnd5,
        PELTELOR.ElreVia.Core.LanguageModel.IRiscBackEnd4,
        PELTELOR.ElreVia.Core.LanguageModel.IRiscBackEnd3,
        PELTELOR.ElreVia.Core.LanguageModel.IRiscBackEnd2,
        PELTELOR.ElreVia.Core.LanguageModel.IRiscBackEnd,
        PELTELOR.ElreVia.Core.LanguageModel.IRiscBackEndMisalignedAccess,
        PELTELOR.ElreVia.Core.LanguageModel.ITryCatchBackEnd,
        PELTELOR.ElreVia.Core.LanguageModel.IRiscBackEndExceptionInfo,
        PELTELOR.ElreVia.Core.LanguageModel.IRiscBackEndVectorUnit
    {
        // Fields

        private PELTELOR.ElreVia.Core.LanguageModel.IRiscFrontEnd2                _frontend;
        private PELTELOR.ElreVia.Core.LanguageModel.ICodeAdapter4                 _adapter;
        private PELTELOR.ElreVia.Core.LanguageModel.IRegisterManager3             _regman;
        private PELTELOR.ElreVia.Core.LanguageModel.IScope                        _scope;
        private PELTELOR.ElreVia.Core.LanguageModel.IRiscCompiledCode5            _code;
        /// <summary>
        /// A list of constant tables; CurrentConstantTable always uses the last one.
        /// GeneratePOUProlog replaces the list with one that holds a single table.
        /// </summary>
        private PELTELOR.ElreVia.Utilities.LList<IConstantTable>                  _constantTables;

        /// <summary>
        /// Set by Setup when the external-linkage setting lists DIV or FDIV; they stay false
        /// otherwise.
        /// </summary>
        private bool                        m_bDIVExternal;
        private bool                        m_bFDIVExternal;

        /// <summary>
        /// Set as a side effect of reading InstancePointer. GeneratePOUEpilog then adds R_IP to the
        /// callee-saved registers, since it is never given out by the allocator and so is never
        /// marked EverUsed.
        /// </summary>
        private bool                        _bInstancePointerUsed;

        /// <summary>
        /// Current and peak depth of the code generator's own stack use within a unit. The epilog
        /// stores the peak on the compiled unit and expects the current depth to be back at zero.
        /// </summary>
        private int                         _nCodegenStack;
        private int                         _nMaxCodegenStack;

        /// <summary>
        /// Placeholder entry appended in the prolog and filled by the epilog with the pushes of
        /// callee-saved registers.
        /// </summary>
        private MultipleInstructionEntry    _mieProlog;
        private PELTELOR.ElreVia.Utilities.Int64Union _unionOpConst;

        private PELTELOR.ElreVia.Core.LanguageModel.IRiscFrontEnd2 FrontEnd { get { return _frontend; } }
        private PELTELOR.ElreVia.Core.LanguageModel.IRegisterManager3 RegMan { get { return _regman; } }
        public PELTELOR.ElreVia.Core.LanguageModel.ICodeAdapter4 Adapter { get { return _adapter; } }
        private PELTELOR.ElreVia.Core.LanguageModel.IScope Scope { get { return _scope; } }
        private PELTELOR.ElreVia.Core.LanguageModel.IRiscCompiledCode5 Code { get { return _code; } }
        private IConstantTable CurrentConstantTable { get { return _constantTables.Last(); } }
        private GlobalDataInfo GlobalDataInfo { get {return _globaldatainfo;} }

        /// <summary>
        /// Each flag asks the compiler version manager whether the active compiler version is at
        /// least the one in its name; GeneratePOUProlog uses the first to choose the constant table
        /// type.
        /// </summary>
        public bool bVersionGreaterEqualV351700 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( 3, 5, 17, 0 ); } }
        public bool bVersionGreaterEqualV351640 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( 3, 5, 16, 40 ); } }
        public bool bVersionGreaterEqualV351600 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( 3, 5, 16, 0 ); } }
        public bool bVersionGreaterEqualV351540 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( 3, 5, 15, 40 ); } }

        /// <summary>
        /// Applies byte order, stack alignment and external-linkage choices from the target
        /// settings; with null settings every field keeps its current value.
        /// </summary>
        public void Setup(PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings targetSettings)
        {
            if (targetSettings == null) return;

            MotorolaByteOrder = LocalTargetSettings.MotorolaByteOrder.GetBoolValue(targetSettings);
            _nStackAlignment = LocalTargetSettings.StackAlignment.GetIntValue(targetSettings);

            string strExternalLinkage = LocalTargetSettings.ExternalLinkage.GetStringValue(targetSettings);
            // The linkage setting is a comma-separated list matched without regard to case or
            // surrounding spaces, so " div , fdiv" sets both flags. Unknown entries are ignored.
            if (strExternalLinkage != string.Empty)
            {
                string[] externallInkage = strExternalLinkage.Split(',');

                foreach (string s in externallInkage)
                {
                    string strExLink = s.Trim().ToUpperInvariant();
                    if (strExLink == "DIV")
                        m_bDIVExternal = true;
                    if (strExLink == "FDIV")
                        m_bFDIVExternal = true;
                }
            }
        }

        
#region Interface

        /// <summary>
        /// Must run before any code generation, because every register descriptor and the register
        /// manager are created here.
        /// </summary>
        public void Initialize(
            PELTELOR.ElreVia.Core.LanguageModel.IRiscFrontEnd frontend,
            PELTELOR.ElreVia.Core.LanguageModel.ICodeAdapter adapter,
            PELTELOR.ElreVia.Core.LanguageModel.IScope scope)
        {
            // The as casts yield null when the arguments do not implement the newer interfaces.
            // _frontend must be set before CreateRegisterManager, which calls FrontEnd.
            _frontend = frontend as PELTELOR.ElreVia.Core.LanguageModel.IRiscFrontEnd2;
            _adapter = adapter as PELTELOR.ElreVia.Core.LanguageModel.ICodeAdapter4;
            _scope = scope;

            // The register manager is created first because it is also the factory for the
            // fixed-role descriptors below.
            _regman = CreateRegisterManager();
            
            // create all register descriptors

            R_PRM = RegMan.CreateRegister( 0, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ); Assert( R_PRM.Num == 0, "Invalid link register" );
            // The global data, instance and breakpoint registers are asserted to lie in the
            // callee-saved range (19..28), so their values persist across calls. Registers 26..28
            // are never added to the allocator, so none of them is ever given out as a scratch
            // register.
            R_GP  = RegMan.CreateRegister( 26, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ); Assert( IsCalleeSavedRegister(R_GP),  "Invalid global data pointer register" );
            R_IP  = RegMan.CreateRegister( 27, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ); Assert( IsCalleeSavedRegister(R_IP),  "Invalid instance pointer register" );
            R_BP  = RegMan.CreateRegister( 28, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ); Assert( IsCalleeSavedRegister(R_BP),  "Invalid breakpoint register" );
            R_FP  = RegMan.CreateRegister( 29, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ); Assert( R_FP.Num == 29, "Invalid frame pointer register" );
            R_LR  = RegMan.CreateRegister( 30, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ); Assert( R_LR.Num == 30, "Invalid link register" );
            R_SP  = RegMan.CreateRegister( 31, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ); Assert( R_SP.Num == 31, "Invalid stack pointer register" );
            R_ZERO = RegMan.CreateRegister( 31, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ); Assert( R_SP.Num == 31, "Invalid XZR" );
        }

        /// <summary>
        /// Registers are added in the order shown: callee-saved 19..25 first, then 18 down to 8.
        /// Registers 0..7 and 26..31 are left out, so they stay free for parameters and the fixed
        /// roles set up in Initialize.
        /// </summary>
        private PELTELOR.ElreVia.Core.LanguageModel.IRegisterManager3 CreateRegisterManager()
        {
            // allocatable GP registers
            var rman = FrontEnd.CreateDefaultRegisterManager() as PELTELOR.ElreVia.Core.LanguageModel.IRegisterManager3;            
            rman.AddRegister( rman.CreateRegister( 19, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ) );
            rman.AddRegister( rman.CreateRegister( 20, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ) );
            rman.AddRegister( rman.CreateRegister( 21, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ) );
            rman.AddRegister( rman.CreateRegister( 22, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ) );
            rman.AddRegister( rman.CreateRegister( 23, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ) );
            rman.AddRegister( rman.CreateRegister( 24, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ) );
            rman.AddRegister( rman.CreateRegister( 25, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ) );
            rman.AddRegister( rman.CreateRegister( 18, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ) );
            // Registers 17 and 16 are added like the others, so the allocator can hand them out;
            // the notes mark them for careful use.
            rman.AddRegister( rman.CreateRegister( 17, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ) ); // must be used carefully
            rman.AddRegister( rman.CreateRegister( 16, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ) ); // must be used carefully
            rman.AddRegister( rman.CreateRegister( 15, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ) );
            rman.AddRegister( rman.CreateRegister( 14, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ) );
            rman.AddRegister( rman.CreateRegister( 13, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ) );
            rman.AddRegister( rman.CreateRegister( 12, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ) );
            rman.AddRegister( rman.CreateRegister( 11, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ) );
            rman.AddRegister( rman.CreateRegister( 10, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ) );
            rman.AddRegister( rman.CreateRegister( 9, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ) );
            rman.AddRegister( rman.CreateRegister( 8, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ) ); // return address of a function that returns a large structure

            // allocatable FPU/SIMD registers
            rman.AddRegister( rman.CreateRegister( 8, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU ) );
            rman.AddRegister( rman.CreateRegister( 9, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU ) );
            rman.AddRegister( rman.CreateRegister( 10, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU ) );
            rman.AddRegister( rman.CreateRegister( 11, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU ) );
            rman.AddRegister( rman.CreateRegister( 12, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU ) );
            rman.AddRegister( rman.CreateRegister( 13, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU ) );
            rman.AddRegister( rman.CreateRegister( 14, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU ) );
            rman.AddRegister( rman.CreateRegister( 15, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU ) );
            rman.AddRegister( rman.CreateRegister( 16, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU ) );
            rman.AddRegister( rman.CreateRegister( 17, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU ) );
            rman.AddRegister( rman.CreateRegister( 18, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU ) );
            rman.AddRegister( rman.CreateRegister( 19, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU ) );
            rman.AddRegister( rman.CreateRegister( 20, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU ) );
            rman.AddRegister( rman.CreateRegister( 21, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU ) );
            rman.AddRegister( rman.CreateRegister( 22, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU ) );
            rman.AddRegister( rman.CreateRegister( 23, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU ) );
            rman.AddRegister( rman.CreateRegister( 24, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU ) );
            rman.AddRegister( rman.CreateRegister( 25, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU ) );
            rman.AddRegister( rman.CreateRegister( 26, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU ) );
            rman.AddRegister( rman.CreateRegister( 27, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU ) );
            rman.AddRegister( rman.CreateRegister( 28, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU ) );
            rman.AddRegister( rman.CreateRegister( 29, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU ) );
            rman.AddRegister( rman.CreateRegister( 30, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU ) );
            rman.AddRegister( rman.CreateRegister( 31, PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU ) );

            return rman;
        }

        /// <summary>
        /// Example: GP register 26 gives true and GP register 18 gives false; FPU register 15 gives
        /// true and FPU register 16 gives false. Any other register type raises an internal-error
        /// assertion and returns false.
        /// </summary>
        private bool IsCalleeSavedRegister(PELTELOR.ElreVia.Core.LanguageModel.IRegister reg)
        {
            if (reg.Type == PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP)
            {
                if (reg.Num >= 19 && reg.Num <= 28)
                    return true;
            }
            else if (reg.Type == PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU)
            {
                if (reg.Num >= 8 && reg.Num <= 15)
                    return true;
            }
            else
            {
                Assert(false, "Invalid register type");
            }
            return false;
        }
				
#endregion
#region IRiscBackEnd

        public PELTELOR.ElreVia.Core.LanguageModel.IRiscOptions Options { get { return _options; } }
        /// <summary>
        /// Hands back the debug handler name that the prologs look up with Scope.FindSignature.
        /// </summary>
        public string[] FunctionsToLinkAlways { get { return new string[] {"SysCpuDebugHandler"}; } }

        // offset (in bytes) from the stack pointer to the first stack variable
        public int StackDisplacement { get { return 16; } }
        /// <summary>
        /// Parameters start right at the frame base, with no displacement.
        /// </summary>
        public int ParameterDisplacement { get { return 0; } }

        public bool MotorolaByteOrder 
        {
            get { return _options.MotorolaByteOrder; }
            set { _options.MotorolaByteOrder = value; }
        }
                
        /// <summary>
        /// Records in the pending breakpoint which global-data area and aligned address R_GP holds
        /// at this point. When no area is loaded (area below zero) the offset stays 0.
        /// </summary>
        public void DefineBreakpoint(PELTELOR.ElreVia.Core.LanguageModel.IExprement expr)
        {
            _code.DefineBreakpoint(expr);

            var bp = _code.PendingBreakpoint as PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint2;
            bp.AreaGPRegister = _globaldatainfo.CurrentLoadedArea;
            bp.OffsetGPRegister = 0;
            if (_globaldatainfo.CurrentLoadedArea >= 0)
                bp.OffsetGPRegister = _globaldatainfo.CurrentLoadedAddress;
        }
        
        public void DefineBeforeCallBreakpoint(PELTELOR.ElreVia.Core.LanguageModel.ICallExpression call)
        {
            _code.DefineBeforeCallBreakpoint(call);
        }

        /// <summary>
        /// A semicolon is put in front of the text before it is stored as a comment entry.
        /// </summary>
        public void AppendComment(string stComment)
        {
            _code.AppendEntry(new StringEntry(StringEntryType.Comment, ";" + stComment));
        }
        public void AppendError(string stError)
        {
            _code.AppendEntry( new StringEntry( StringEntryType.Error, stError ) );
        }
        /// <summary>
        /// On a failed condition the message goes to the adapter first; it is only written into the
        /// code stream when the adapter reports it could not take the error.
        /// </summary>
        public void Assert(bool bAssert, string stError)
        {
            if (!bAssert)
            {
                if (!Adapter.AddError("Internal Error (ARM64): " + stError))
                    _code.AppendEntry( new StringEntry( StringEntryType.Error, "Internal Error (ARM64): " + stError ) );
            }            
        }
  
        /// <summary>
        /// Real types get an FPU/SIMD register and every other type class gets a general-purpose
        /// register.
        /// </summary>
        public PELTELOR.ElreVia.Core.LanguageModel.IRegister AllocateRegister(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc)
        {
            if (IsReal(tc))
                return RegMan.AllocateRegister( PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU );
            else
                return RegMan.AllocateRegister( PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP );
        }

        /// <summary>
        /// These shortcuts pass LReal and LWord only to pick the register kind through IsReal.
        /// </summary>
        public PELTELOR.ElreVia.Core.LanguageModel.IRegister AllocateFPURegister() { return AllocateRegister( PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LReal ); }
        public PELTELOR.ElreVia.Core.LanguageModel.IRegister AllocateGPRegister() { return AllocateRegister( PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LWord ); }

        public void FreeRegister(PELTELOR.ElreVia.Core.LanguageModel.IRegister reg)
        {
            RegMan.FreeRegister(reg);
        }

        /// <summary>
        /// Called after a unit's body; a false result means some allocated register was not
        /// returned through FreeRegister.
        /// </summary>
        public bool CheckRegisterManager()
        {
            if ( RegMan.CheckState() == false )
            {
                Assert( false, "Register not freed" );
                return false;
            }           
            return true;
        }

        /// <summary>
        /// Reading this property marks the instance pointer as used, so the epilog saves and
        /// restores R_IP; any getter call counts, even one that never emits code.
        /// </summary>
        public PELTELOR.ElreVia.Core.LanguageModel.IRegister InstancePointer { get { _bInstancePointerUsed = true; return R_IP; } }
        public PELTELOR.ElreVia.Core.LanguageModel.IRegister StackPointer { get { return R_SP; } }
        public PELTELOR.ElreVia.Core.LanguageModel.IRegister FramePointer { get { return R_FP; } }
 
        public PELTELOR.ElreVia.Core.LanguageModel.IRegister GetGlobalDataPointer(int nAddress, int iArea, out int nOffset)
        {
            nOffset = -1;
            return null;
        }

        /// <summary>
        /// Returns R_GP with an offset for nAddress in area iArea. Example: if area iArea is loaded
        /// with base 0x1000 and nAddress is 0x1010, nGPOffset is 16; if FitsInLoadStoreOffset(tc,
        /// 16) holds, R_GP is returned with offset 16 and no code is emitted. Otherwise an
        /// 8-byte-aligned base is loaded into R_GP.
        /// </summary>
        public PELTELOR.ElreVia.Core.LanguageModel.IRegister GetGlobalDataPointer(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc, int nAddress, int iArea, out int nOffset)
        {                        
            // check if global pointer already loaded
            if (_globaldatainfo.IsAreaValid(iArea))
            {
                int nGPOffset = nAddress - _globaldatainfo.CurrentLoadedAddress;
                // nothing to be done if address is already loaded
                if (FitsInLoadStoreOffset(tc, nGPOffset))
                {
                    nOffset = nGPOffset;
                    return R_GP;
                }
            }

            // the breakpoint is relative to the loaded address, so the information changes and the breakpoint is useless.
            var bp = _code.PendingBreakpoint as PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint2;
            // Reloading R_GP changes what a pending breakpoint's recorded base means, so its area
            // is reset to -1 and its offset to 0.
            if(bp != null)
            {
                bp.AreaGPRegister = -1;
                bp.OffsetGPRegister = 0;
            }

            // align the access to 8 bytes
            int nAlignedAddress = (int)Align((uint)nAddress, 8);
            // nOffset is nAddress measured from the aligned base. The state is updated before the
            // load is emitted, so later calls can reuse this base.
            nOffset = nAddress - nAlignedAddress;
            _globaldatainfo.SetCurrent(nAlignedAddress, iArea);

            CodeLoadAddressConstant(R_GP, (uint)nAlignedAddress, iArea);           
            return R_GP;
        }

        /// <summary>
        /// Also reports whether nAddress is not a multiple of the type's size. Example: a 4-byte
        /// access at address 6 gives 6 % 4 = 2, so it is misaligned. One-byte accesses, size 3 and
        /// sizes not listed stay false; the offset and register come from the four-parameter
        /// overload.
        /// </summary>
        public PELTELOR.ElreVia.Core.LanguageModel.IRegister GetGlobalDataPointer(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc, int nAddress, int iArea, out int nOffset, out bool bMisaligned)
        {
            bMisaligned = false;
            switch (GetTypeSize(tc))
            {
                case 1:
                    bMisaligned = false;
                    break;
                case 2:
                    bMisaligned = ((nAddress % 2) != 0);
                    break;
                case 4:
                    bMisaligned = ((nAddress % 4) != 0);
                    break;
                case 8:
                    bMisaligned = ((nAddress % 8) != 0);
                    break;
                case 3:
                    break;
            }
            return GetGlobalDataPointer(tc, nAddress, iArea, out nOffset);
        }

        /// <summary>
        /// Each unit gets a fresh code buffer and constant table, and the register, global-pointer
        /// and stack-depth state is reset. The frame is built as: push FP and LR, copy SP into FP,
        /// reserve nStackSize bytes. The callee-saved pushes go into a placeholder because they are
        /// only known once the epilog has seen the body.
        /// </summary>
        public void GeneratePOUProlog(bool bSystemEntry, int nStackSize, int iArea, PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU cpou)
        {                        
            _code = FrontEnd.CreateDefaultCompiledCode() as PELTELOR.ElreVia.Core.LanguageModel.IRiscCompiledCode5;
            _constantTables = new PELTELOR.ElreVia.Utilities.LList<IConstantTable>();
            if (bVersionGreaterEqualV351700)
                _constantTables.Add(new NewConstantTable(CalculateConstantTableStartOffset()));
            else
                _constantTables.Add(new ConstantTable());

            RegMan.Reset();
            _globaldatainfo.Invalidate();
            _bInstancePointerUsed = false;
            _nCodegenStack = 0;                                                                                   
            _nMaxCodegenStack = 0;                    
            
            CodePush( R_FP, R_LR );
            CodeMove( R_SP, R_FP );
            CodeAllocateStack( nStackSize );
            _mieProlog = new MultipleInstructionEntry();
            AppendInstruction( _mieProlog ); // pushing of callee-saved registers

            // For a system entry, other than the unit named "__RELOCATE__CODE", R_BP is loaded
            // with the address held in the debug handler's function-pointer slot. This happens
            // only when exactly one signature matches.
            if (bSystemEntry && cpou.Name != "__RELOCATE__CODE")
            {
                PELTELOR.ElreVia.Core.LanguageModel.ISignature[] ars = Scope.FindSignature("SysCpuDebugHandler");
                if (ars != null && ars.Length == 1)
                {
                    CodeLoadAddressConstant(R_BP, (ulong)ars[0].FPDataLocation.Offset, ars[0].FPDataLocation.Area);
                    CodeLoad(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LWord, R_BP, null, 0, R_BP, 0);
                }
            }
        }

        /// <summary>
        /// The register and global-pointer state is reset, while the stack depth continues from the
        /// enclosing unit's peak rather than zero. After FP and LR are pushed, FP is loaded from
        /// the 64-bit word at SP plus StackDisplacement.
        /// </summary>
        public void GenerateTryProlog()
        {
            RegMan.Reset();
            _nCodegenStack = _nMaxCodegenStack;
            _globaldatainfo.Invalidate();            
            CodePush( R_FP, R_LR );
            CodeLoad(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LWord, R_SP, null, StackDisplacement, R_FP, -1);
            _mieProlog = new MultipleInstructionEntry();
            AppendInstruction( _mieProlog ); // pushing of callee-saved registers

            // Unlike the unit prolog, the try prolog reloads R_BP from the debug handler slot
            // without any system-entry or name condition.
            PELTELOR.ElreVia.Core.LanguageModel.ISignature[] ars = Scope.FindSignature( "SysCpuDebugHandler" );
            if (ars != null && ars.Length == 1)
            {
                CodeLoadAddressConstant(R_BP, (ulong)ars[0].FPDataLocation.Offset, ars[0].FPDataLocation.Area);
                CodeLoad(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LWord, R_BP, null, 0, R_BP, 0);
            }
        }

        /// <summary>
        /// Must follow the body and the matching prolog, because it fills that prolog's _mieProlog
        /// placeholder.
        /// </summary>
        public void GeneratePOUEpilog(bool bSystemExit, int nStackSize)
        {
            _gpRegsToSave.Clear();
            _fpuRegsToSave.Clear();

            // Collects every allocatable GP register the body ever used; they are pushed into the
            // prolog placeholder and popped here.
            foreach( PELTELOR.ElreVia.Core.LanguageModel.IRegister reg in RegMan.GetRegisterList( PELTELOR.ElreVia.Core.LanguageModel.RegisterType.GP ) )
                if (reg.EverUsed)
                    _gpRegsToSave.Add( reg );
            if( _bInstancePointerUsed )
                _gpRegsToSave.Add( R_IP );

            // A system exit also saves R_GP, R_PRM and R_BP whether or not they were used, so the
            // caller gets them back unchanged.
            if (bSystemExit)
            {
                _gpRegsToSave.Add( R_GP );
                _gpRegsToSave.Add( R_PRM );
                _gpRegsToSave.Add( R_BP );
            }
            foreach( PELTELOR.ElreVia.Core.LanguageModel.IRegister reg in RegMan.GetRegisterList( PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU ) )
                if( reg.EverUsed )
                    _fpuRegsToSave.Add( reg );

            // CodePrologPush writes the pushes into the placeholder and returns the bytes pushed;
            // the sum for GP and FPU is recorded so the peak depth includes the saved registers.
            int nSpOffset = CodePrologPush( _mieProlog, _gpRegsToSave.ToArray() );
            nSpOffset += CodePrologPush( _mieProlog, _fpuRegsToSave.ToArray() );
                       
            RecordCodegenStack( nSpOffset );

            
            // popping of callee-saved registers
            CodePop( _fpuRegsToSave.ToArray() );
            CodePop( _gpRegsToSave.ToArray() );

            // The locals are released before FP and LR are popped, matching the prolog's order in
            // reverse.
            CodeFreeStack( nStackSize );

            // pop frame and link registers
            CodePop( R_FP, R_LR );
            
            CodeReturn( R_LR );
            ( CurrentPOU as PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU5 ).CodeGeneratorStackSize = _nMaxCodegenStack;
            // Each push in the body must have been matched by a pop, so the depth must be back at
            // zero.
            Assert( _nCodegenStack == 0, "Stack not clear" );
        }
             
#endregion

    }     
    #endregion
}
