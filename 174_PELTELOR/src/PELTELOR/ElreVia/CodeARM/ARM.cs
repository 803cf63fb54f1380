using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.PreferenceManager;
using PELTELOR.ElreVia.Core.UITypeEditors;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeARM
{
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{CC6D601F-AB32-4991-AC54-1EE1B3E1C871}")]
    public partial class ARM :
        IRiscBackEnd9,
        IRiscBackEnd8,
        IRiscBackEnd7,
        IRiscBackEnd6,
        IRiscBackEnd5,
        IRiscBackEnd4,
        IRiscBackEnd3,
        IRiscBackEnd2,
        IRiscBackEnd, 
        IRiscBackEndDirectCall,
        IRiscBackEndDisassembler,
        IRiscBackEndExceptionInfo,
        ICPPCompatibleBackEnd,
        IRiscBackEndMisalignedAccess,
        ITryCatchBackEnd,
        IAtomicLoadStore64BackEnd
    {

        #region member variables

        // registers
        private IRegister R_GP;
        private IRegister R_IP;
        private IRegister R_FP;
        private IRegister R_SP;
        private IRegister R_LRSave;
        private IRegister R_SysFP;
        private IRegister R_LR;
        private IRegister R_PC;
        private IRegister R_TEMP;

        private IRegister R_PRM0
        {
            get
            {
                // _regParam0 is set only for compiler versions below 3.5.1.0. Otherwise this takes
                // r0 from the active register manager.
                if (_regParam0 != null)
                    return _regParam0;
                else
                    return RegMan.GetRegister(0, RegisterType.General);
            }
        }
        private IRegister _regParam0;
        
        private IRiscFrontEnd2 m_frontend = null;
        private IRiscFrontEnd2 FrontEnd
        {
            get { return m_frontend; }
        }

        private ICodeAdapter m_adapter;
        private ICodeAdapter Adapter
        {
            get { return m_adapter; }
        }

        private IScope m_scope;

        public IRegisterManager2 RegMan
        {
            get
            {
                // The last manager in the list is the active one. Initialize always leaves exactly
                // one here, so this only throws if it is read before Initialize.
                return m_regmanList[m_regmanList.Count - 1];
            }
        }   
        private IRiscCompiledCode m_code;
        private List<IRegisterManager2> m_regmanListUnused;
        private IRegisterManager2 m_regManTemp;

        private IRegister m_regReturn;                                  // temporary results
        private IRegister m_regReturnL;                                 // temporary results

        /// <summary>Mamages all const-values("magic numbers") local to the current application.</summary>
        private ConstantTable m_ConstantTable;

        #endregion

        #region additional methods

        /// <summary>
        /// Codegenerator: Should alway be 'false' when starting a function, and 'true' as soon an instance pointer is used.
        /// </summary>
        private bool m_bInstancePointerUsed;

        // stack trace 
        private int m_nStack;               // Amount of stack mem used for program (controlled index)
        private int m_nCodegenStack;        // Amount of stack mem used accumulated, does not rely on controleld offsets, therfore can be higher than m_nStack
        private int m_nMaxCodegenStack;     // maximum amount of stack memory required by generated code


        /// <summary>
        /// CPPCompatible Delegate support: Counts stack usage of external calls performed by codegen.
        /// </summary>
        private int m_nCPPCompatibleStack;
        /// <summary>
        /// CPPCompatible Delegate support: Used to generate assembly code that is callable from C++ code.
        /// </summary>
        private bool m_bCPPCompatible;

        private ISignature m_Signature;

        private bool m_bCDECL;

        private MultipleInstructionEntry m_PrologPushInstructions;
        private InstructionEntry m_iePrologCreateStack;

        /// <summary>
        /// Maintains stack of multiple instruction entries while inside TryCatch blocks. 
        /// This is necessary so exception handler code can restore registers to correct state before entering CATCH block.
        /// </summary>
        private Stack<MultipleInstructionEntry> m_mieTryCatchStack = new Stack<MultipleInstructionEntry>();

        private FPUType _FPUType = FPUType.Software;

        private bool _bAtomicReadWrite64;

        private bool _bCEStack;

        /// <summary>
        /// Input assignments sorted by pos.
        /// </summary>
        private SortedList<int, IAssignmentExpression> m_alSortedInputAssigns;

        /// <summary>
        /// Types of inputs.
        /// </summary>
        private List<TypeClass> m_tcInputs;


        /// <summary>
        /// Each of these flags asks the compiler version manager on every read, so the result
        /// follows the active compiler version.
        /// </summary>
        public bool bVersionGreaterEqualV3204
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 4);
            }
        }

        public bool bVersionGreaterEqualV3211
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 1);
            }
        }

        public bool bVersionGreaterEqualV3300
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0);
            }
        }

        public bool bVersionGreaterEqualV33220
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 20);
            }
        }

        public bool bVersionGreaterEqualV34000
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0);
            }
        }

        public bool bVersionGreaterEqualV34120
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 20);
            }
        }

        public bool bVersionGreaterEqualV34570
        {
           get
           {
               return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 70);
           }
        }

        public bool bVersionGreaterEqualV35000
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0);
            }
        }

        public bool bVersionGreaterEqualV35100
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0);
            }
        }

        public bool bVersionGreaterEqualV35120
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 20);
            }
        }

        public bool bVersionGreaterEqualV35200
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0);
            }
        }

        public bool bVersionGreaterEqualV35400
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0);
            }
        }

        public bool bVersionGreaterEqualV35500
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0);
            }
        }

        public bool bVersionGreaterEqualV35540
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 40);
            }
        }

        public bool bVersionGreaterEqualV35600
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0);
            }
        }

        public bool bVersionGreaterEqualV35700
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0);
            }
        }

        #endregion //additional methods



        #region IInvokesTargetSpecifix Members

        public void Setup(ITargetSettings targetSettings)
        {
            // With no settings, every option keeps its default, for example software floating
            // point.
            if (targetSettings != null)
            {
                if(bVersionGreaterEqualV35000)
                    m_Options.MotorolaByteOrder = LocalTargetSettings.MotorolaByteOrder.GetBoolValue(targetSettings);

                this._bCEStack = LocalTargetSettings.CEStackframe.GetBoolValue(targetSettings);

                // Only switches from software to hardware floating point. A false value leaves
                // _FPUType as it was.
                if (LocalTargetSettings.FloatingPointUnit.GetBoolValue(targetSettings))
                    this._FPUType = FPUType.Double;

                this._bAtomicReadWrite64 = LocalTargetSettings.AtomicReadWrite64.GetBoolValue(targetSettings);

                if (bVersionGreaterEqualV33220)
                    this.m_nStackAlignment = LocalTargetSettings.StackAlignment.GetIntValue(targetSettings);

                // Setting all-integer version of CDECL calling convention for codegen only, independend of selected code optimization 
                if (bVersionGreaterEqualV35100)
                {
                    // _FPUType and the byte order are read above from the same settings, so this
                    // check must stay after those reads. CDECL is chosen only with software
                    // floating point and without Motorola byte order.
                    if (this._FPUType == FPUType.Software)  // Don't change FPU mode, if already set by picture on target dialog to FPU
                    {
                        if (!this.MotorolaByteOrder)        // Don't change byteorder, if already set by picture on target dialog to MotorolaByteOrder
                        {
                            string sCallingConvention = LocalTargetSettings.CCallingConvention.GetStringValue(targetSettings);
                            // The comparison ignores case, so "cdecl" also selects CDECL.
                            if (sCallingConvention.ToUpperInvariant() == "CDECL")
                            {
                                this.m_bCDECL = true;
                            }
                        }
                    }
                }

                if (bVersionGreaterEqualV35200)
                {
                    string resRegs = LocalTargetSettings.ReservedRegisters.GetStringValue(targetSettings);
                    // An empty setting leaves the existing reserved register list unchanged.
                    if (resRegs != string.Empty)
                    {
                        // A comma-separated list such as "4,5" becomes {4, 5}. uint.Parse accepts
                        // surrounding whitespace, so "4, 5" gives the same result.
                        string[] sa = resRegs.Split(new char[] { ',' });
                        uint[] u = new uint[sa.Length];
                        for (int i = 0; i < sa.Length; i++)
                        {
                            try { u[i] = uint.Parse(sa[i]); }
                            catch { }
                        }
                        this.m_Options.ReservedRegisters = u;
                    }
                }
            }
        }

        #endregion

        #region IRiscBackEnd Members

        public void Initialize(IRiscFrontEnd frontend, ICodeAdapter adapter, IScope scope)
        {
            // Save optional arguments, if implemented
            m_frontend = frontend as IRiscFrontEnd2;
            m_adapter = adapter;
            m_scope = scope;

            // Create default register manager
            m_regmanList.Clear();
            // CreateRegisterManager reads FrontEnd and the FPU and CE stack settings, so
            // m_frontend must be assigned above and Setup must run before Initialize.
            m_regmanList.Add(CreateRegisterManager());

            // This is a second manager kept apart from m_regmanList, so it never becomes the
            // active RegMan.
            m_regManTemp = CreateRegisterManager();

            // Create return registers
            m_regReturn = RegMan.CreateRegister(0, RegisterType.General);	
            // The long return value uses r0 with r1 as its partner register.
            m_regReturnL = RegMan.CreateRegister(0, RegisterType.General);
            m_regReturnL.PartnerReg = RegMan.CreateRegister(1, RegisterType.General);

            // Create and reserve registers whoes usage is fixed
            if(_bCEStack)
            {
                // With CE stack frames, r7 holds the saved LR and r11 the system frame pointer, so
                // GP moves to r8. CreateRegisterManager leaves r7 and r8 out of the pool in this
                // mode, so these fixed registers are never allocated.
                R_LRSave = RegMan.CreateRegister(7, RegisterType.General);
                Assert(IsCalleeSavedRegister(R_LRSave), "Invalid register usage");
                R_SysFP = RegMan.CreateRegister(11, RegisterType.General);
                Assert(IsCalleeSavedRegister(R_SysFP), "Invalid register usage");
                R_GP = RegMan.CreateRegister(8, RegisterType.General);
            }
            else
                R_GP = RegMan.CreateRegister(11, RegisterType.General);

            // r9, r10, r13, r14 and r15 are never added to the pool, so their fixed roles cannot
            // clash with allocation.
            R_IP = RegMan.CreateRegister(9, RegisterType.General);	
            R_FP = RegMan.CreateRegister(10, RegisterType.General);	
            R_SP = RegMan.CreateRegister(13, RegisterType.General);	
            R_LR = RegMan.CreateRegister(14, RegisterType.General);	
            R_PC = RegMan.CreateRegister(15, RegisterType.General);	

            // Create registers that are used as ScratchRegister and in Prolog an Epilog 
            // For AAPCS we use r0 as Temp register and skip params in r0
            if (!bVersionGreaterEqualV35100)
                _regParam0 = RegMan.CreateRegister(0, RegisterType.General);

            R_TEMP = RegMan.GetRegister(12, RegisterType.General);

            // 1. register should always be "R_IP", 3. paramater register should always be "R_GP".
            // Parameteraccesses are must be in sync with standard-generator code, so we can mix a-code and generated code.

            Assert(IsCalleeSavedRegister(R_IP), "Invalid register usage");
            Assert(IsCalleeSavedRegister(R_FP), "Invalid register usage");
            Assert(IsCalleeSavedRegister(R_GP), "Invalid register usage");
        }

        /// <summary>
        /// Returns an instance of a register manager.
        /// </summary>
        /// <returns>A virtual registermanager.</returns>
        private IRegisterManager2 CreateRegisterManager()
        {
            // Create default register manager
            IRegisterManager2 regmanager = FrontEnd.CreateDefaultRegisterManager() as IRegisterManager2;

            // Fill with de program-registers
            regmanager.AddRegister(regmanager.CreateRegister(4, RegisterType.General));
            regmanager.AddRegister(regmanager.CreateRegister(5, RegisterType.General));
            regmanager.AddRegister(regmanager.CreateRegister(6, RegisterType.General));
            if(!_bCEStack)
            {
                regmanager.AddRegister(regmanager.CreateRegister(7, RegisterType.General));
                regmanager.AddRegister(regmanager.CreateRegister(8, RegisterType.General));
            }
            if (bVersionGreaterEqualV35100)
            {
                regmanager.AddRegister(regmanager.CreateRegister(0, RegisterType.General));
            }
            regmanager.AddRegister(regmanager.CreateRegister(1, RegisterType.General));
            regmanager.AddRegister(regmanager.CreateRegister(2, RegisterType.General));
            regmanager.AddRegister(regmanager.CreateRegister(3, RegisterType.General));
            regmanager.AddRegister(regmanager.CreateRegister(12, RegisterType.General));

            ArrayList list = regmanager.GetRegisterList(RegisterType.General);
            // Walks backward so that removing an entry does not shift the entries still to be
            // visited.
            for(int i=list.Count-1; i>=0; i--)
            {
                IRegister register = list[i] as IRegister;
                // The reserved numbers come from Setup, so a register listed there is never handed
                // out from the pool.
                if(m_Options.IsReservedRegister(register.Num))
                    list.Remove(register);
            }

            // create floating point registers for hardware floting point unit
            if (_FPUType != FPUType.Software)
            {
                // Only when Setup turned on the hardware FPU. Registers 16 to 31 are added first,
                // then 0 to 15, giving 32 floating-point registers.
                for (uint i = 16; i < 32; i++)
                {
                    IRegister register = regmanager.CreateRegister(i, RegisterType.FloatingPoint);
                    regmanager.AddRegister(register);
                }
                for (uint i = 0; i < 16; i++)
                {
                    IRegister register = regmanager.CreateRegister(i, RegisterType.FloatingPoint);
                    regmanager.AddRegister(register);
                }
            }
            return regmanager;
        }
        #endregion //IRiscBackEnd Members


        #region ICPPCompatibleBackEnd Members

        /// <summary>
        /// Gets an Options instance with active settings for code generation.
        /// </summary>
        public IRiscOptions Options
        {
            get { return m_Options; }
        }

        #endregion
    }
}
