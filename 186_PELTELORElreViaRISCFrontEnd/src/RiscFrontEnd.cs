/*
 * Translates the parse tree of one compiled POU into machine code for a RISC target. The actual
 * instructions come from a back end chosen by GUID in Setup and bound to the code adapter and
 * scope in Initialize. Generate(ICompiledPOU) emits the prolog, passes the tree to
 * Adapter.Generate, which calls back into the many Generate overloads here, then emits the epilog
 * and asks the back end for the finished code. The overloads pass results through a stack of
 * RiscAttributes frames: a caller pushes a frame, the generated node leaves its result register
 * there or clears a pending jump label, and the caller reads the frame and pops it. Loop exit and
 * continue labels are shared fields that are saved and restored around each loop body. Many paths
 * depend on the compiler version and on which extended back end interfaces are present; relocation
 * and disassembly are handed to the back end when it supports them.
 */
namespace PELTELOR.ElreVia.RISCFrontEnd
{

	using System;
	using System.IO;
	using System.Reflection;
	using System.Diagnostics;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.TargetSettings;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.CompilerSettings;
	using PELTELOR.ElreVia.Utilities;

	#region RiscFrontEnd

	/// <summary>
	/// Setup and then Initialize must run before any other member, because nearly every path
	/// dereferences the back end, the adapter or the scope that those two calls set.
	/// </summary>
	[TypeGuid("{901DECDD-9EB4-4a5b-951F-42FB21B27718}")]
	public class RiscFrontEnd : ICodegenerator7, IRiscFrontEnd3, ICodeRelocater2, IDisassembler2, ICPPCompatibleCodegenerator
	{
	
		/// <summary>
		/// Holds one RiscAttributes frame per nested generation. The node being generated leaves
		/// its result register in the top frame, or clears the jump label there once it has emitted
		/// its own branch. Generate(ICompiledPOU) clears the stack at the start and asserts at the
		/// end that it is empty again.
		/// </summary>
		private System.Collections.Stack m_stackAttributes = new System.Collections.Stack();
		
		private ICodeAdapter Adapter { get { return m_codeadapter; } }
		private IScope		Scope   { get { return m_scope; } }
		private IRiscBackEnd BackEnd { get { return m_backend; } }
		/// <summary>
		/// Null when the back end does not implement IRiscBackEnd8, so callers test it before
		/// emitting the nops that follow external calls.
		/// </summary>
		private IRiscBackEnd8 BackEnd8 { get { return m_backend as IRiscBackEnd8; } }
		/// <summary>
		/// Null when the back end does not implement IRiscBackEnd9. It is used for PrepareCall and
		/// FinishCall around calls, but only once the compiler version is at least 3.5.7.30.
		/// </summary>
		private IRiscBackEnd9 BackEnd9 { get { return m_backend as IRiscBackEnd9; } }

		private ICodeAdapter m_codeadapter;
		private IScope		m_scope;
		private IRiscBackEnd m_backend;
		/// <summary>
		/// Targets of EXIT and CONTINUE in the innermost loop. Each loop generator saves the old
		/// values, sets its own labels for the body and restores the old values afterwards, so
		/// nested loops and code after a loop see the right labels.
		/// </summary>
		private string		m_stExitLabel;
		private string		m_stContinueLabel;
		/// <summary>
		/// Set from the signature's callee size in Generate. Struct results of calls are copied to
		/// FramePointer-(ScratchOffset+call.ScratchOffset); for example, 16 plus 8 gives an address
		/// of FP-24.
		/// </summary>
		private int			m_nScratchOffset;
		private bool			m_bDisassemble;
		/// <summary>
		/// Read from the target settings in Setup. When it is true and the back end implements
		/// IRiscBackEnd8, nops are emitted after calls whose callee removes the parameters, and
		/// after the memcopy and string compare routine calls.
		/// </summary>
		private bool			m_bGenerateBreakpointMarkAfterExternalCall;

		/// <summary>
		/// Pushes a frame whose register is already set. Generating an lvalue under this frame
		/// makes its write path store that register; assignment and bit write-back use this.
		/// </summary>
		private void PushAttributes(IRegister Register)
		{
			RiscAttributes  attrs = new RiscAttributes();
			attrs.Register        = Register;
			m_stackAttributes.Push(attrs);
		}

		/// <summary>
		/// Pushes a frame that asks a condition to branch to stLabel by itself. A comparison or
		/// short-circuit operator that manages this sets Register and Label to null, which tells
		/// GenerateConditionalJump that no further jump is needed.
		/// </summary>
		private void PushAttributes(bool bOptimizeJump, string stLabel, bool bJumpIfFalse)
		{
			RiscAttributes  attrs = new RiscAttributes();
			attrs.OptimizeJump    = bOptimizeJump;
			attrs.Label           = stLabel;
			attrs.JumpIfFalse     = bJumpIfFalse;
			m_stackAttributes.Push(attrs);
		}

		/// <summary>
		/// Pushes an empty frame with no register and no jump request; most nested generations use
		/// this, so a subexpression starts with no register and branches only on its own
		/// initiative.
		/// </summary>
		private void PushAttributes()
		{
			RiscAttributes  attrs = new RiscAttributes();
			m_stackAttributes.Push(attrs);
		}

		/// <summary>
		/// Each pop must match a push in the same method, or the stack check at the end of
		/// Generate(ICompiledPOU) fails.
		/// </summary>
		private void PopAttributes()
		{
			m_stackAttributes.Pop();
		}
		
		/// <summary>
		/// Returns null on an empty stack. All generator callbacks assume their caller pushed a
		/// frame, so calling them outside Generate(ICompiledPOU) would dereference null.
		/// </summary>
		private RiscAttributes TopOfStack
		{
			get
			{
				if (m_stackAttributes.Count == 0)
					return null;
				return m_stackAttributes.Peek() as RiscAttributes;
			}
		}


		//if registers are not free, then store results on the stack
        	private int ScratchOffset { get {return m_nScratchOffset;} set { m_nScratchOffset=value;} }
        		


        /// <summary>
        /// Frame offset of the instance pointer. Generate sets it only for functions and resets it
        /// to null for each POU; GenerateTrySubroutine reloads the instance pointer from it when it
        /// has a value.
        /// </summary>
        private System.Nullable<int>	m_nInstancePointerOffset=null;


        	#region IRiscFrontEnd Members

        	public bool GenerateDisassembleCode { get {return m_bDisassemble;} set { m_bDisassemble=value;} }
        		
        	public IRegisterManager CreateDefaultRegisterManager()
        	{ return new RegisterManager(BackEnd); }

        	/// <summary>
        	/// The adapter is passed as ICodeAdapter2 through an as-cast, which yields null when
        	/// the adapter lacks that interface.
        	/// </summary>
        	public IRiscCompiledCode CreateDefaultCompiledCode()
        	{ return new CompiledCode(BackEnd, Adapter as ICodeAdapter2); }
        	
		public ICompiledPOU CurrentPOU{ get { return Adapter.CurrentPOU; } }
		public IExprement CurrentExpression{ get { return Adapter.CurrentExpression; } }

        	/// <summary>
        	/// Yields true only when the back end implements IRiscBackEnd4 and reports the
        	/// property. For any other back end, every property reads as false.
        	/// </summary>
        	public bool GetProperty(CodegeneratorProperties cgpProperty)
        	{
        		return  (m_backend != null 
        			&& (m_backend is IRiscBackEnd4) 
        			 && (m_backend as IRiscBackEnd4).GetProperty(cgpProperty));
        	}

		/// <summary>
		/// Returns -1 when the back end does not implement IRiscBackEnd7, meaning it provides no
		/// size.
		/// </summary>
		public int GetExternalInputSize(int iIndexInput, IVariable varInput)
		{
			// BackEnd specific, see IRiscBackEnd7.GetExternalInputSize
			if (BackEnd is IRiscBackEnd7)
			{
				return ((IRiscBackEnd7)BackEnd).GetExternalInputSize(
					iIndexInput,
					varInput);
			}
			return -1;
		}

		/// <summary>
		/// Returns -1 unless the back end is C++ compatible and the compiler version is at least
		/// 3.5.3.40.
		/// </summary>
		public int GetExternalInputGranularity(IType type)
		{
			// BackEnd specific, see ICPPCompatibleBackEnd.GetExternalInputGranularity
			if (BackEnd is ICPPCompatibleBackEnd
					&& APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3,(ushort)5,(ushort)3,(ushort)40))
			{
				return ((ICPPCompatibleBackEnd)BackEnd).GetExternalInputGranularity(
					type);
			}
			return -1;
		}

        	/// <summary>
        	/// Reads the back end GUID string from the target settings and creates that back end
        	/// through APEnvironment. new Guid throws if the setting is not a valid GUID string.
        	/// The back end is then set up with the same settings.
        	/// </summary>
        	public void Setup(ITargetSettings targetSettings)
        	{
        		// Cached here because every call site that may add trailing nops reads it later.
        		m_bGenerateBreakpointMarkAfterExternalCall = LocalTargetSettings.BreakpointMarkAfterExternalCall.GetBoolValue(targetSettings);
        		string BackendGuid = LocalTargetSettings.BackendGuid.GetStringValue(targetSettings);
        		Guid backendGuid = new Guid(BackendGuid);
        		m_backend = APEnvironment.CreateRiscBackEnd(backendGuid);
        		m_backend.Setup(targetSettings);
        	}

        	/// <summary>
        	/// Must follow Setup, because it calls into m_backend. The back end receives this front
        	/// end together with the same adapter and scope.
        	/// </summary>
        	public void Initialize(ICodeAdapter codeadapter, IScope scope)
        	{
        		m_codeadapter = codeadapter;
        		m_scope = scope;
        		m_backend.Initialize(this, codeadapter, scope);
        	}

        	public void StartGeneration() 
        	{
        	}

        	public void EndGeneration() 
        	{ 
        	}

		public bool MotorolaByteOrder { get { return BackEnd.MotorolaByteOrder; } }

        	/// <summary>
        	/// Per-POU sequence: reset the shared state, compute the frame, emit the prolog, load
        	/// the instance pointer for functions, generate the body under one frame, check
        	/// registers, emit the epilog, then build the code and store it on cpou. The frame size
        	/// is the callee size plus the scratch size; for example, 16 and 8 give a 24-byte frame
        	/// with ScratchOffset 16.
        	/// </summary>
        	public void Generate(ICompiledPOU cpou, bool bKeepCodeList)
        	{
        		// Clearing here keeps frames or an instance pointer offset left from a previous
        		// POU out of this one.
        		m_stackAttributes.Clear();
        		m_nInstancePointerOffset=null;
        		
        
 			ISignature signature=Adapter.FindSignature(cpou.SignatureId);
			bool bListLocalData=cpou.GetFlag(CompiledPOUFlags.ListLocalData);
			
			//scratchOffset is the place after the call
			ScratchOffset=0;
			// Without a signature, the frame size and ScratchOffset both stay 0.
			int iLocalFrameSize=0;
			if (signature!=null)
			{
				iLocalFrameSize=signature.CalleeSize+cpou.ScratchSize;
				ScratchOffset=signature.CalleeSize;

				// C++ compatible or C++ external POUs always list their local data, whatever the
				// POU flag says.
				if (CPPCompatible(signature) || CPPExternal(signature))
				{
					bListLocalData = true;
				}
			}

			// With no loop around it, EXIT at the top level hits the assertion in
			// Generate(IExitStatement).
			m_stExitLabel=null;
			
			int firstArea=Adapter.DataManager.FirstArea;
			
			BackEnd.GeneratePOUProlog(bListLocalData,iLocalFrameSize,firstArea,cpou);
			// Only functions load the instance pointer, right after the prolog, from its frame
			// slot into the back end's InstancePointer register. GenerateInstanceAccess reads
			// members through that register.
			if (signature!=null && signature.POUType==Operator.Function)
			{
				m_nInstancePointerOffset=Adapter.GetInstancePtrOffset(signature);
				BackEnd.CodeLoad(TypeClass.DWord,
		           		BackEnd.FramePointer,null,m_nInstancePointerOffset.Value,
		           		BackEnd.InstancePointer);
	           			
		           	// A C++ compatible function also needs the back end to set up its instance
		           	// pointer. A back end without ICPPCompatibleBackEnd triggers the "not
		           	// supported" assertion.
		           	if (CPPCompatible(signature))
               		{
               			if (BackEnd is ICPPCompatibleBackEnd)
               			{
			        		ICPPCompatibleBackEnd cppback = BackEnd as ICPPCompatibleBackEnd;
			        		cppback.InitCPPInstancePointer(m_nInstancePointerOffset.Value);
			        	}
			        	else
			        	{
			        		BackEnd.Assert (false, CompileAttributes.ATTRIBUTE_CPPCOMPATIBLE + " not supported");
			        	}
		        	}
			}
			// The register manager is checked before and after the body, so a register still held
			// when the body ends shows up here.
			BackEnd.CheckRegisterManager();
			
			// The whole parse tree runs under this single frame. Adapter.Generate dispatches back
			// into the overloads below.
			PushAttributes();
				Adapter.Generate(cpou.ParseTree);
			PopAttributes();
			
			BackEnd.Assert(m_stackAttributes.Count==0, "Attributstack not clear!");

			BackEnd.CheckRegisterManager();
			
			// The epilog gets the same list flag and frame size as the prolog, so both ends of the
			// frame match.
			BackEnd.GeneratePOUEpilog(bListLocalData,iLocalFrameSize);

			ICompiledCode compcode = BackEnd.GenerateCode(cpou);
			cpou.CompiledCode=compcode;
		
			// delete non-essential informations to save memory space
            if (!bKeepCodeList &&
                    compcode is ICompiledCode3 &&
                    APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0))
            {
                ((ICompiledCode3)compcode).ClearListEntries();
            }
        	}

		/// <summary>
		/// Loads a literal into a newly allocated register, which stays in the top frame for the
		/// caller. The frame must not already hold a register. Strings go through the back end's
		/// string loaders; every other kind is packed into m_Int64Union by GetLiteral and loaded as
		/// a 64-bit constant of class tc.
		/// </summary>
		public void GenerateLiteral(ILiteralExpression literalexp)
		{
			BackEnd.Assert (TopOfStack.Register==null, "Register already allocated");

			// CodeLoadConstant needs the class.
			TypeClass tc = literalexp.Type.Class;
			// From compiler 3.4.2 on, the class of the dereferenced type is used, so a literal
			// seen through a reference loads with the class of the referenced value.
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0)) {
				// Class of DeRefType needed
				tc = literalexp.Type.DeRefType.Class;
			}
			TopOfStack.Register=BackEnd.AllocateRegister(tc);

			ILiteralValue literal=literalexp.LiteralValue;
			if (literal.KindOf==KindOfLiteral.String) {
				
				// The byte-array path lets the adapter encode the string with the back end's byte
				// order and string constant alignment before loading it.
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 0) && m_codeadapter is ICodeAdapter5 && BackEnd is IRiscBackEnd5) {
					IRiscBackEnd5 ibe_5 = (IRiscBackEnd5)BackEnd;
					ICodeAdapter5 ica_5 = (ICodeAdapter5)m_codeadapter;
					byte[] bytes = ica_5.GetStringBytes(literal.String, tc, MotorolaByteOrder, ibe_5.StringConstantAlignment);
					ibe_5.CodeLoadStringByteArray(literal.String, bytes, tc, TopOfStack.Register);
				} else {
					BackEnd.CodeLoadConstant(literal.String, tc, TopOfStack.Register);
				}
			}
			else
			{
				// GetLiteral first zeroes all eight bytes of the shared union, so a value from an
				// earlier use cannot remain in the upper bytes. For example, a Bool true yields 1
				// in byte 0 and zeros elsewhere.
				GetLiteral(literal, tc, ref m_Int64Union);
				BackEnd.CodeLoadConstant(m_Int64Union.m_long, tc, TopOfStack.Register);
			}
		}

		/// <summary>
		/// Same loading as GenerateLiteral, but for a variable with a known constant value. A
		/// register the caller already placed in the frame is reused instead of being rejected; a
		/// new one is allocated only when none is there.
		/// </summary>
		public void GenerateVarConstant(IVariableExpression varexp, ILiteralValue literal)
		{
			// CodeLoadConstant needs the class.
			TypeClass tc = varexp.Type.Class;
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0)) {
				// Class of DeRefType needed
				tc = varexp.Type.DeRefType.Class;
			}
			if (TopOfStack.Register==null) {
				TopOfStack.Register=BackEnd.AllocateRegister(tc);
			}
			if (literal.KindOf==KindOfLiteral.String) {
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 0) && m_codeadapter is ICodeAdapter5 && BackEnd is IRiscBackEnd5) {
					IRiscBackEnd5 ibe_5 = (IRiscBackEnd5)BackEnd;
					ICodeAdapter5 ica_5 = (ICodeAdapter5)m_codeadapter;
					byte[] bytes = ica_5.GetStringBytes(literal.String, tc, MotorolaByteOrder, ibe_5.StringConstantAlignment);
					ibe_5.CodeLoadStringByteArray(literal.String, bytes, tc, TopOfStack.Register);
				} else {
					BackEnd.CodeLoadConstant(literal.String, tc, TopOfStack.Register);
				}
			} else {
				GetLiteral(literal, tc, ref m_Int64Union);
				BackEnd.CodeLoadConstant(m_Int64Union.m_long, tc, TopOfStack.Register);
			}
		}

		/// <summary>
		/// Direct addresses have no variable expression and no index, so GenerateVarAbsolut skips
		/// both its index handling and its atomic-access checks.
		/// </summary>
		public void GenerateDirectAddress(IAddressExpression addr, int iArea, int nAddress, ICompiledType ctype, int nTypeSize, IAccessMode am)
		{
			GenerateVarAbsolut(null, iArea, nAddress, null, ctype, nTypeSize, am);
		}

		/// <summary>
		/// Accesses a global variable at area iArea, offset nAddress. The steps are: evaluate the
		/// index into a register, get a base pointer and residual offset from the most capable back
		/// end interface, act on the access mode, then free the index register. Read results are
		/// left in the top frame; writes store the register already there.
		/// </summary>
		public void GenerateVarAbsolut(IVariableExpression varexp, int iArea, int nAddress, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am)
		{
			IRegister RegIndex;
			int nScale;
			HandleIndexPreLoad(indexinfo, am, out RegIndex, out nScale);
			
			int nOffset=0;
			IRegister RegPtr;
			
			bool bBitfieldMisaligned = false;
			IRiscBackEndMisalignedAccess iMisalignedBackend = null;
			// From compiler 3.4 on, a REF access to a pointer-class variable requests the base
			// pointer with the pointee's class.
			TypeClass tcAccess = ctype.Class;
			// use the base type's class for pointer types accessed by AccessMode mode_REF
			if(am.GetAccessMode(AccessModeFlags.mode_REF) && 
				APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,0,0) && 
											tcAccess == TypeClass.Pointer)
				tcAccess = ctype.BaseType.Class;
			// The misaligned-access back end also reports whether this location is misaligned.
			// Only then are the misaligned load and store variants used below.
			if(BackEnd is IRiscBackEndMisalignedAccess)//Real MisalignedAccess Backend
			{
				iMisalignedBackend = BackEnd as IRiscBackEndMisalignedAccess;
				RegPtr=iMisalignedBackend.GetGlobalDataPointer(tcAccess,
					nAddress,iArea,out nOffset,out bBitfieldMisaligned);
			}
			else if (BackEnd is IRiscBackEnd3)
			{
				/// BackEnd specific, see IRiscBackEnd3.GetGlobalDataPointer
				RegPtr=(BackEnd as IRiscBackEnd3).GetGlobalDataPointer(tcAccess,
							nAddress,iArea,out nOffset);
			}
			else
			{
				RegPtr=BackEnd.GetGlobalDataPointer(nAddress,iArea,out nOffset);
			}
			
			
			// The modes are tested in the order READ, WRITE, then SET/RESET, and the first one
			// present decides the access.
			if (am.GetAccessMode(AccessModeFlags.mode_READ))
			{
				// A REF read produces the address of the variable, not its value.
				if (am.GetAccessMode(AccessModeFlags.mode_REF))
				{
					TopOfStack.Register=BackEnd.AllocateRegister(TypeClass.Pointer);
					BackEnd.CodeLoadAddress(RegPtr,RegIndex,nOffset,TopOfStack.Register,nScale);
				} 
				else 
				{
					
					bool bCodeLoadDone = false;
					
					if(varexp != null && 
						APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,7,0) && 
							 BackEnd is IAtomicLoadStore64BackEnd)
					{ // check if atomic-read-write shortcut with LINT-type variable
						// The atomic path is tried only for a named variable, with compiler 3.5.7
						// or later and an atomic-capable back end.
						IVariable var = varexp.GetVariable(Scope);
						
						// It needs a 64-bit class (IsLType) and the "atomic-read-write" attribute.
						// The back end may still decline through bCodeLoadDone, and then the
						// ordinary load below runs instead.
						if(Adapter.IsLType(ctype.Class) && 
							var.HasAttribute("atomic-read-write") == true)
						{// atomic - load LINT method
							IAtomicLoadStore64BackEnd backend_atomic64 =
								BackEnd as IAtomicLoadStore64BackEnd;
							
							IRegister r_atomic_load =
								backend_atomic64.CodeLoadAbsoluteAtomic64(
										ctype.Class,
										RegPtr,RegIndex,nOffset,nScale,
										out bCodeLoadDone);
										
							if(bCodeLoadDone == true)
							{
								TopOfStack.Register = r_atomic_load;
							}
						}
					}
					
					// This fallback covers both the non-atomic case and an atomic load the back
					// end declined.
					if(bCodeLoadDone != true)
					{
						TopOfStack.Register=BackEnd.AllocateRegister(ctype.Class);
					
						if (bBitfieldMisaligned)
						{
							iMisalignedBackend.CodeLoadMisaligned(ctype.Class,
								RegPtr,RegIndex,nOffset,TopOfStack.Register,nScale);
						}
						else
						{
							BackEnd.CodeLoad(ctype.Class,
								RegPtr,RegIndex,nOffset,TopOfStack.Register,nScale);
						}
					}
				}
			} 
			else if (am.GetAccessMode(AccessModeFlags.mode_WRITE)) 
			{
				// A write stores the register the caller put in the frame, for example the
				// right-hand side of an assignment. An atomic store is used only if the back end
				// accepts it.
				bool bDone = false;
				
				if(varexp != null && 
					APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,7,0) && 
						 BackEnd is IAtomicLoadStore64BackEnd)
				{ // check if atomic-read-write shortcut with LINT-type variable
					IVariable var = varexp.GetVariable(Scope);
					
					if(Adapter.IsLType(ctype.Class) && 
						var.HasAttribute("atomic-read-write") == true)
					{// atomic - store LINT method
						IAtomicLoadStore64BackEnd backend_atomic64 =
							BackEnd as IAtomicLoadStore64BackEnd;
						
						bDone =
							backend_atomic64.CodeStoreAbsoluteAtomic64(
									ctype.Class,
									RegPtr,RegIndex,nOffset,nScale,TopOfStack.Register);
					}
				}
				
				if(bDone == false)
				{
					if (bBitfieldMisaligned)
					{
						iMisalignedBackend.CodeStoreMisaligned(ctype.Class,
							RegPtr,RegIndex,nOffset,
							TopOfStack.Register,nScale);
					}
					else
					{
						BackEnd.CodeStore(ctype.Class,RegPtr,RegIndex,nOffset,TopOfStack.Register,nScale);
					}
				} // evtl. atomic 64-bit with LINT shortcut
				
			} 
			else if (am.GetAccessMode(AccessModeFlags.mode_SET) || 
					am.GetAccessMode(AccessModeFlags.mode_RESET))
			{
				// SET and RESET both skip the store when the frame's value register is 0. SET then
				// stores that value, while RESET stores a zero. For example, a condition of 1 with
				// RESET writes 0; a condition of 0 writes nothing.
				string stEndLabel=Adapter.MakeUniqueLabel("SETRESET_END");
				GenerateJump(Operator.Equal,ctype.Class,TopOfStack.Register,0L,stEndLabel) ;
				if (am.GetAccessMode(AccessModeFlags.mode_SET))
				{
					if (bBitfieldMisaligned)
					{
						iMisalignedBackend.CodeStoreMisaligned(ctype.Class,
							RegPtr,RegIndex,nOffset,
							TopOfStack.Register,nScale);
					}
					else
					{
						BackEnd.CodeStore(ctype.Class,RegPtr,RegIndex,nOffset,
							TopOfStack.Register,nScale);
					}
				}else
				{
					// Stores take their value from a register, so RESET loads 0 into a helper
					// register and frees it right after the store.
					IRegister reg=BackEnd.AllocateRegister(TypeClass.DWord);
					BackEnd.CodeLoadConstant(0,TypeClass.DWord,reg);
					if (bBitfieldMisaligned)
					{
						iMisalignedBackend.CodeStoreMisaligned(ctype.Class,RegPtr,RegIndex,nOffset,
							reg,nScale) ;
					}
					else
					{
						BackEnd.CodeStore(ctype.Class,RegPtr,RegIndex,nOffset,reg,nScale);
					}
					BackEnd.FreeRegister(reg);//free Helper register
				}
				BackEnd.DefineLabel(stEndLabel);
			} 
			else
			{
				BackEnd.Assert(false, "AccessMode not defined!");
			}
			// Releases the index register taken by HandleIndexPreLoad, if an index expression was
			// evaluated.
			HandleIndexPostLoad(indexinfo, RegIndex);
		}

		/// <summary>
		/// Same access-mode handling as GenerateVarAbsolut for variables at a fixed offset from a
		/// base register. The base is the frame pointer, or the stack pointer when mode_HANDLE is
		/// set. This path has no misaligned or atomic variants.
		/// </summary>
		public void GenerateVarRelative(IVariableExpression varexp, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am)
    		{
			IRegister RegIndex;
			int nScale;
			HandleIndexPreLoad(indexinfo, am, out RegIndex, out nScale);
			
			IRegister RegPtr=BackEnd.FramePointer;
			if (am.GetAccessMode(AccessModeFlags.mode_HANDLE))
			{
			   RegPtr=BackEnd.StackPointer;
			}
			
			if (am.GetAccessMode(AccessModeFlags.mode_READ))
			{
				if (am.GetAccessMode(AccessModeFlags.mode_REF)) 
				{
					TopOfStack.Register=BackEnd.AllocateRegister(TypeClass.Pointer);
					BackEnd.CodeLoadAddress(RegPtr,RegIndex,nOffset,TopOfStack.Register, nScale);
				} 
				else
				{
					TopOfStack.Register=BackEnd.AllocateRegister(ctype.Class);
					BackEnd.CodeLoad(ctype.Class, RegPtr, RegIndex,nOffset,
							TopOfStack.Register,nScale);
				}
			} 
			else if (am.GetAccessMode(AccessModeFlags.mode_WRITE)) 
			{
				BackEnd.CodeStore(ctype.Class, RegPtr, RegIndex,nOffset,
						TopOfStack.Register,nScale);
			} 
			else if (am.GetAccessMode(AccessModeFlags.mode_SET) || 
					am.GetAccessMode(AccessModeFlags.mode_RESET)) 
			{
				string stEndLabel=Adapter.MakeUniqueLabel("SETRESET_END");
				// As in the absolute case, a zero condition skips the store; SET writes the value
				// and RESET writes a zero.
				GenerateJump(Operator.Equal,ctype.Class,TopOfStack.Register,0L,stEndLabel);
				if (am.GetAccessMode(AccessModeFlags.mode_SET))
				{
					BackEnd.CodeStore(ctype.Class, RegPtr, RegIndex,nOffset,
						TopOfStack.Register,nScale);
				}else
				{
					IRegister reg=BackEnd.AllocateRegister(TypeClass.DWord);
					BackEnd.CodeLoadConstant(0,TypeClass.DWord,reg);
					BackEnd.CodeStore(ctype.Class, RegPtr, RegIndex,nOffset,reg,nScale) ;
					BackEnd.FreeRegister(reg);//free Helper register
				}
				BackEnd.DefineLabel(stEndLabel);
			} 
			else
			{
				BackEnd.Assert(false, "AccessMode not defined!");
			}
			HandleIndexPostLoad(indexinfo, RegIndex);
		}

		/// <summary>
        	/// GenerateBitAccess
        	/// </summary>
		public void GenerateBitAccess(IExpression varexp, ICompiledType ctype, IAccessMode am, int nBitNr)
        	{
        		Access access=Access.None;
			if (am.GetAccessMode(AccessModeFlags.mode_SET))
			{
				access=Access.Set;
			} 
			else if (am.GetAccessMode(AccessModeFlags.mode_RESET))
			{
				access=Access.Reset;
			} 
			else if (am.GetAccessMode(AccessModeFlags.mode_WRITE))
			{
				access=Access.Write;
			} 
			else if (am.GetAccessMode(AccessModeFlags.mode_READ))
			{
				access=Access.Read;
			} else
			{
				BackEnd.Assert(false, "Bit access mode?");
			}


			if (BackEnd.HasDirectAccess(TypeClass.Bit, access))
			{
				// Forcing READ|REF on the container makes the next generation of varexp produce
				// its address, not its value.
				OverwriteAccessMode(varexp,AccessModeFlags.mode_READ|AccessModeFlags.mode_REF);
			}// evaluate memory address container

			IRegister RegDest=null;

			// For writing modes, the bit value to apply is the register the caller left in the top
			// frame.
			if (access==Access.Set||access==Access.Reset||access==Access.Write) 
			{
				RegDest=TopOfStack.Register;
			}
		
			PushAttributes();
				Adapter.Generate(varexp);
				// This is the memory address for direct access, or the loaded container value
				// otherwise.
				IRegister RegMemoryContainer=TopOfStack.Register;
			PopAttributes();
			
			bool bAllocated=false;
			// For a read, the container register becomes RegDest. From compiler 3.5.5, when that
			// register's type is not None, a new DWord register is passed as the container
			// instead; at the end RegDest is freed and the new register becomes the result.
			if (access==Access.Read)
			{
				RegDest=RegMemoryContainer;
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,5,0)
						 && RegMemoryContainer.Type!=RegisterType.None)
				{
				    	RegMemoryContainer=BackEnd.AllocateRegister(TypeClass.DWord);
				    	bAllocated=true;
				}
			}

			// Generate bit access
			if (BackEnd.HasDirectAccess(TypeClass.Bit, access))
			{
				if (BackEnd is IRiscBackEnd2)
				{
					IRiscBackEnd2 backend=BackEnd as IRiscBackEnd2;
					backend.CodeMemoryBitAccess(RegDest, RegMemoryContainer, access, nBitNr,
							ctype.Class);
				}
				else
				{
					BackEnd.CodeMemoryBitAccess(RegDest, RegMemoryContainer, access, nBitNr);
				}
			}
			else
			{

				// The register path changes the bit inside the loaded container value; the
				// container is written back below only for writing modes.
				BackEnd.CodeRegisterBitAccess(RegDest, RegMemoryContainer, access, nBitNr);

            	// generate bit operation and test if it's a write access        		
            	// implicit access to memory variable behind bit access
				if (access==Access.Set||access==Access.Reset||access==Access.Write)
				{
					// Write-back: the container is regenerated in WRITE mode with the modified
					// register preset in the frame, so the variable's store path writes it to
					// memory.
					OverwriteAccessMode(varexp,AccessModeFlags.mode_WRITE);
					PushAttributes(RegMemoryContainer);
						Adapter.Generate(varexp);
					PopAttributes();
				}
			}
			
			if (bAllocated)
			{
				BackEnd.FreeRegister(RegDest);
				TopOfStack.Register=RegMemoryContainer;
			}
			else
			{
				// After a write, the container register is released, and the caller's value
				// register stays as the result so the expression still yields the written bit.
				if (access==Access.Set||access==Access.Reset||access==Access.Write)
				{
					BackEnd.FreeRegister(RegMemoryContainer);
				}
				TopOfStack.Register=RegDest;
			}
		}

		public int StackDisplacement { get { return BackEnd.StackDisplacement; } }

		public int ParameterDisplacement { get { return BackEnd.ParameterDisplacement; } }

		/// <summary>
		/// False unless the adapter implements ICodeAdapter4, the compiler is at least 3.4.1, and
		/// the class is not already scalar. In that case the adapter decides. Call result handling
		/// then treats such outputs as DWord values.
		/// </summary>
		private bool IsLikeScalar(ICompiledType type)
		{
			if (!(Adapter is ICodeAdapter4))
				return false;
			if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
				return false;

			if (Adapter.IsScalar(type.Class))
				return false;

			ICodeAdapter4 cad = Adapter as ICodeAdapter4;
			return cad.IsLikeScalar(type);
		}


		public void GenerateCallInstanceAccess(ICallInstanceExpression callinstexp)
		{
			
			IRegister RegPtr;
			if (callinstexp.WriteAccess)
			{
				BackEnd.Assert(TopOfStack.Register!=null, "No register allocated");
				if (TopOfStack.Register.Type==RegisterType.Memory
					&& APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 30))
				{
					RegPtr=BackEnd.AllocateRegister(TypeClass.DWord);
					BackEnd.CodeMove(TopOfStack.Register, RegPtr);
					callinstexp.IntermediateValueLocation.ValueLocation=RegPtr;
					BackEnd.FreeRegister(TopOfStack.Register);
				}
				else
				{
					callinstexp.IntermediateValueLocation.ValueLocation=TopOfStack.Register;
				}
			}
			else
			{
				RegPtr=BackEnd.AllocateRegister(TypeClass.Pointer);
				BackEnd.CodeMove((IRegister)callinstexp.IntermediateValueLocation.ValueLocation,RegPtr);
				BackEnd.Assert (TopOfStack.Register==null, "Register already allocated");
				TopOfStack.Register=RegPtr;
			}
		}

		/// <summary>
		/// Without an instance assignment, or for external calls, this defers to GenerateCall.
		/// Otherwise it first generates the instance assignment, whose left side records the
		/// instance pointer register, then emits the call the same way GenerateCall does for
		/// internal calls, and finally frees that instance register.
		/// </summary>
		public void GenerateCall2(ICallExpression call,
			ISignature signToCall,
			KindOfCall calltype,
			IExpression expCallTarget,
			IAssignmentExpression expInstanceAssignment)
		{
			if (expInstanceAssignment == null || calltype == KindOfCall.ExternalCall)
			{
				
				this.GenerateCall(call, signToCall, calltype, expCallTarget);
			}
			else
			{
				string stInfoText;
				if (m_bDisassemble)
				{
					stInfoText=call.ToString();
					AppendComment(stInfoText);
				}

				string stLabel=null;
				// For a conditional call, code jumps past the whole call when the condition is
				// false; the label is defined at the end of the method.
				if (call.Condition!=null)
				{
					stLabel=Adapter.MakeUniqueLabel(Adapter.GetOperatorText(Operator.CallConditionSimple)) ;
					GenerateConditionalJump(call.Condition,stLabel,true);
				}

				bool bCalleeRemovesParameters = signToCall.GetFlag(SignatureFlag.CalleeRemovesParameters);

				// instance pointer (right side of assignment)
				PushAttributes();
				// The assignment's lvalue is assumed to be an ICallInstanceExpression whose value
				// location holds a Register; the casts below throw otherwise.
				Adapter.Generate(expInstanceAssignment);
				ICallInstanceExpression callinstexp = expInstanceAssignment.LValue as ICallInstanceExpression;
				Register reg_instance_ptr = (Register)callinstexp.IntermediateValueLocation.ValueLocation;
				
				PopAttributes();
				// External calls never reach this switch because of the early delegation, so only
				// internal, indirect and virtual calls are handled here.
				switch (calltype)
				{
					case KindOfCall.InternalCall:
					case KindOfCall.IndirectCall:
					case KindOfCall.VirtualCall:
						// try to generate code for direct conversion to
						// register result without performing the
						// "conventional" internal call.
						
						bool bIsCCallingConvention =
							bCalleeRemovesParameters
								&& (
										GetProperty(CodegeneratorProperties.GenerateCallingConventionForExternals)
										||
										(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,6,0)
												&& signToCall.HasAttribute(
													CompileAttributes
														.ATTRIBUTE_C_CALLING_CONVENTION)
									   )
								   );
						
						bool bIsCPPCompatible = CPPCompatible(signToCall) || CPPExternal(signToCall);
						
						if ( bIsCPPCompatible )
						{
							BackEnd.Assert (BackEnd is ICPPCompatibleBackEnd, CompileAttributes.ATTRIBUTE_CPPEXTERNAL + " not supported");
						}
						
						// C++ or C convention calls are emitted entirely by the back end as
						// IRiscBackEnd6, which returns the register holding the result.
						if (bIsCPPCompatible || bIsCCallingConvention)
						{
							IRiscBackEnd6 backend = m_backend as IRiscBackEnd6;
							
							IRegister _f_reg = 
								backend.GenerateExternalFunctionCall
								(call,signToCall,expCallTarget);
							
							TopOfStack.Register = _f_reg;
						}
						else
						{
					        // remove vars on stack from external calls
					        // foreign C-Code needs an empty stack

							// function need to set drv timebase
							object oCallInfo=null;
							if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,7,30) ) {
								oCallInfo = BackEnd9.PrepareCall(bCalleeRemovesParameters);
							}
						
							// The parameter block is reserved before the inputs are evaluated, so
							// each input assignment can store into it. It is released only after
							// the result has been read out of it.
							BackEnd.CodeAllocateStack(signToCall.Size);
							
							// Inputs
							for (int i=0; i<call.InputAssigns.Length; i++)
							{	
								PushAttributes();
									Adapter.Generate(call.InputAssigns[i]);
									FreeLeftOverRegister();
								PopAttributes();
							}

							// First the outputs can be handled then the input assignments
							PushAttributes();
							// Target of call
							IRegister RegAdd=null;
							// A direct call loads the target through an absolute call relocation
							// on the signature id instead of evaluating expCallTarget. This needs
							// an internal call, a caller that removes parameters, the direct-call
							// attribute and the back end property; the back end is then cast to
							// IRiscBackEndDirectCall.
							bool bDirectCall = calltype==KindOfCall.InternalCall 
								&& !bCalleeRemovesParameters
								&& signToCall.HasAttribute(CompileAttributes.ATTRIBUTE_DIRECTCALL)
								&& GetProperty(CodegeneratorProperties.GenerateDirectCallInformation);
							
							if (bDirectCall)
							{
								RegAdd=BackEnd.AllocateRegister(TypeClass.DWord);
								(BackEnd as IRiscBackEndDirectCall).CodeGenerateAbsoluteCallRelocation(RegAdd,signToCall.Id);
							}
							else
							{
								Adapter.Generate(expCallTarget);
								RegAdd=TopOfStack.Register;
							}
							
							// call to assembler-level subroutine
							PopAttributes();
							// bCalleeRemovesParameters is passed as the external flag of CodeCall.
							// The breakpoint is placed right after the call, before the outputs
							// are read.
							CodeCall(RegAdd, bCalleeRemovesParameters, signToCall);
							BackEnd.DefineBreakpoint(call);
							BackEnd.FreeRegister(RegAdd);
							
							// Outputs
							
							for (int i=0; i<call.OutputAssigns.Length; i++)
							{	
								PushAttributes();
									Adapter.Generate(call.OutputAssigns[i]);
									FreeLeftOverRegister();
								PopAttributes();
							}
							// Memory pointer to function result!
							if (signToCall.Outputs.Length>=1)
							{
								// Only the first output provides the result value. Other outputs
								// are handled through the output assignments above.
								IVariable varOutput0=signToCall.Outputs[0];
								
								TypeClass regTypeClass = varOutput0.CompiledType.DeRefType.Class;
								if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0)) {
									regTypeClass = varOutput0.CompiledType.Class;
								}
								if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 40)
										 && regTypeClass != TypeClass.Reference) {
									regTypeClass = varOutput0.CompiledType.DeRefType.Class;
								}
							
								TypeClass loadType=varOutput0.CompiledType.DeRefType.Class;
							
								// Like-scalar outputs are read as a single DWord.
								if (IsLikeScalar(varOutput0.CompiledType)) {
									regTypeClass=TypeClass.DWord;
									loadType=TypeClass.DWord;
								}
							
								IRegister RegOutdatapointer = null;
								// A non-scalar result is copied from the parameter block into the
								// caller's scratch area, because the parameter block is freed
								// right after. The result register then points at that copy.
								if (!Adapter.IsScalar(regTypeClass))
								{ // copy structures on ropestack after calls
									
									
									RegOutdatapointer = BackEnd.AllocateRegister(TypeClass.Pointer);
									IRegister RegParam = BackEnd.AllocateRegister(TypeClass.Pointer);
									
									// The source is the output slot, at output offset plus
									// ParameterDisplacement above the stack pointer.
									BackEnd.CodeLoadAddress(BackEnd.StackPointer,null,varOutput0.DataLocation.Offset+BackEnd.ParameterDisplacement,RegParam);
									
									BackEnd.CodeLoadAddress(BackEnd.FramePointer,null,-(ScratchOffset+call.ScratchOffset),RegOutdatapointer);
									
									// The copy size is taken two dereference levels down from the
									// output type, and strings are copied with their own routine.
									uint uiSizeOfStruct=(uint)varOutput0.CompiledType.DeRefType.DeRefType.Size(Scope);
										
									if (Adapter.IsString(regTypeClass))
									{
										BackEnd.CodeStringCopy(RegParam,RegOutdatapointer,uiSizeOfStruct,regTypeClass);
									}
									else
									{
										BackEnd.CodeMemcopy(RegParam,RegOutdatapointer,uiSizeOfStruct);
									}
									BackEnd.FreeRegister(RegParam);
									
								}
								else
								{
									// A scalar result is loaded straight from its stack slot.
									// Reference results are loaded as a DWord address.
									RegOutdatapointer = BackEnd.AllocateRegister(regTypeClass); // result auf stack holen
									int iOutOffset=varOutput0.DataLocation.Offset+BackEnd.ParameterDisplacement;
									if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0)) {
										if (regTypeClass==TypeClass.Reference) {
											BackEnd.CodeLoad(TypeClass.DWord,BackEnd.StackPointer,null,iOutOffset,RegOutdatapointer);
										}
										else
										{
											BackEnd.CodeLoad(loadType,BackEnd.StackPointer,null,iOutOffset,RegOutdatapointer);
										}
									} else {
										// <= 3.4.4.
										if (varOutput0.CompiledType.Class==TypeClass.Reference)
										{
											BackEnd.CodeLoad(TypeClass.DWord,BackEnd.StackPointer,null,iOutOffset,RegOutdatapointer);
										}
										else
										{
											BackEnd.CodeLoad(regTypeClass,BackEnd.StackPointer,null,iOutOffset,RegOutdatapointer);                                                
										}
									}
								}
								// The result register stays in the frame, so the caller can use
								// the call as an expression.
								TopOfStack.Register=RegOutdatapointer;
							}
							BackEnd.CodeFreeStack(signToCall.Size);
							
							if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,7,30) ) {
								BackEnd9.FinishCall(bCalleeRemovesParameters, oCallInfo);
							}					
						}
						
						break;
				}

				// free reg_instance_ptr allocated by callee in callinstexp.IntermediateValueLocation.ValueLocation
				BackEnd.FreeRegister(reg_instance_ptr);

				// Trailing nops follow only calls where the callee removes parameters, and only
				// when the target setting asks for them.
				if (bCalleeRemovesParameters
						 && BackEnd8!=null
						 && m_bGenerateBreakpointMarkAfterExternalCall)
				{
					BackEnd8.CodeNops();
				}

				// close conditional call
				if (stLabel!=null)
				{
					BackEnd.DefineLabel(stLabel);
				}
			}
		}

		/// <summary>
		/// Evaluates an expression under its own frame and returns the register left in it. The
		/// caller becomes responsible for freeing it, and the result can be null when the node
		/// leaves no register.
		/// </summary>
		public IRegister Generate(IExpression expr)
		{
			PushAttributes();
				Adapter.Generate(expr);
				IRegister reg=TopOfStack.Register;
			PopAttributes();
			return reg;
		}

 		/// <summary>
 		/// Emits a call, optionally guarded by a condition. External calls store their inputs,
 		/// call, and read their outputs without allocating stack here and without reading a result
 		/// register. Internal, indirect and virtual calls either go to the back end's C/C++ call
 		/// generator or use the allocated parameter block, then read the first output as the
 		/// result.
 		/// </summary>
 		public void GenerateCall(ICallExpression call, ISignature signToCall, KindOfCall calltype, IExpression expCallTarget)
		{
			string stInfoText;
			if (m_bDisassemble)
			{
				stInfoText=call.ToString();
				AppendComment(stInfoText);
			}

			string stLabel=null;
			if (call.Condition!=null)
			{
				stLabel=Adapter.MakeUniqueLabel(Adapter.GetOperatorText(Operator.CallConditionSimple)) ;
				GenerateConditionalJump(call.Condition,stLabel,true);
			}

			bool bCalleeRemovesParameters = signToCall.GetFlag(SignatureFlag.CalleeRemovesParameters);

			switch (calltype)
			{
				case KindOfCall.ExternalCall:
				{
					// function need to set drv timebase
					object oCallInfo=null;
					if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,7,30) ) {
						oCallInfo = BackEnd9.PrepareCall(bCalleeRemovesParameters);
					}

					// no stack allocation in the callee just space for input and output

					// input
					for (int i=0; i<call.InputAssigns.Length; i++)
					{	
						PushAttributes();
							Adapter.Generate(call.InputAssigns[i]);
							FreeLeftOverRegister();
						PopAttributes();
					}

					// First the outputs can be handled then the input assignments
					PushAttributes();
					// Target of call
					IRegister RegAdd=null;
					// Unlike the internal case, an external direct call does not test the call
					// kind, because this branch already handles only external calls.
					bool bDirectCall = !bCalleeRemovesParameters
											&& signToCall.HasAttribute(CompileAttributes.ATTRIBUTE_DIRECTCALL)
											&& GetProperty(CodegeneratorProperties.GenerateDirectCallInformation);
					if (bDirectCall)
					{
						RegAdd=BackEnd.AllocateRegister(TypeClass.DWord);
						(BackEnd as IRiscBackEndDirectCall).CodeGenerateAbsoluteCallRelocation(RegAdd,signToCall.Id);
					}
					else
					{
						Adapter.Generate(expCallTarget);
						RegAdd=TopOfStack.Register;
					}

					// call to assembler-level subroutine
					PopAttributes();
					// bCalleeRemovesParameters is passed as the external flag, which also controls
					// whether CodeCall may request exception info.
					CodeCall(RegAdd, bCalleeRemovesParameters, signToCall);

					BackEnd.DefineBreakpoint(call);
					BackEnd.FreeRegister(RegAdd);
					
					// Outputs
					for (int i=0; i<call.OutputAssigns.Length; i++)
					{	
						PushAttributes();
							Adapter.Generate(call.OutputAssigns[i]);
							FreeLeftOverRegister();
						PopAttributes();
					}

					// function need to set drv timebase
					if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,7,30) ) {
						BackEnd9.FinishCall(bCalleeRemovesParameters, oCallInfo);
					}

					break;
				}
				case KindOfCall.InternalCall:
				case KindOfCall.IndirectCall:
				case KindOfCall.VirtualCall:
					// try to generate code for direct conversion to
					// register result without performing the
					// "conventional" internal call.
					
					bool bIsCCallingConvention =
						bCalleeRemovesParameters
							&& (
									GetProperty(CodegeneratorProperties.GenerateCallingConventionForExternals)
									||
									(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,6,0)
											&& signToCall.HasAttribute(
												CompileAttributes
													.ATTRIBUTE_C_CALLING_CONVENTION)
								   )
							   );
					
					bool bIsCPPCompatible = CPPCompatible(signToCall) || CPPExternal(signToCall);
					
					if ( bIsCPPCompatible )
					{
						BackEnd.Assert (BackEnd is ICPPCompatibleBackEnd, CompileAttributes.ATTRIBUTE_CPPEXTERNAL + " not supported");
					}
					
					if (bIsCPPCompatible || bIsCCallingConvention)
					{
						IRiscBackEnd6 backend = m_backend as IRiscBackEnd6;
						
						IRegister _f_reg = 
							backend.GenerateExternalFunctionCall
							(call,signToCall,expCallTarget);
						
						TopOfStack.Register = _f_reg;
					}
					else
					{
						// function need to set drv timebase
						object oCallInfo=null;
						if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,7,30) ) {
							oCallInfo = BackEnd9.PrepareCall(bCalleeRemovesParameters);
						}
	
				        // remove vars on stack from external calls
        				// foreign C-Code needs an empty stack
						BackEnd.CodeAllocateStack(signToCall.Size);
						
						// Inputs
						for (int i=0; i<call.InputAssigns.Length; i++)
						{	
							PushAttributes();
								Adapter.Generate(call.InputAssigns[i]);
								FreeLeftOverRegister();
							PopAttributes();
						}

						// First the outputs can be handled then the input assignments
						PushAttributes();
						// Target of call
						IRegister RegAdd=null;
					bool bDirectCall = calltype==KindOfCall.InternalCall 
											&& !bCalleeRemovesParameters
											&& signToCall.HasAttribute(CompileAttributes.ATTRIBUTE_DIRECTCALL)
											&& GetProperty(CodegeneratorProperties.GenerateDirectCallInformation);
						
						if (bDirectCall)
						{
							RegAdd=BackEnd.AllocateRegister(TypeClass.DWord);
							(BackEnd as IRiscBackEndDirectCall).CodeGenerateAbsoluteCallRelocation(RegAdd,signToCall.Id);
						}
						else
						{
							Adapter.Generate(expCallTarget);
							RegAdd=TopOfStack.Register;
						}
						
						// call to assembler-level subroutine
						PopAttributes();
						CodeCall(RegAdd, bCalleeRemovesParameters, signToCall);
						BackEnd.DefineBreakpoint(call);
						BackEnd.FreeRegister(RegAdd);
						
						// Outputs
						
						for (int i=0; i<call.OutputAssigns.Length; i++)
						{	
							PushAttributes();
								Adapter.Generate(call.OutputAssigns[i]);
								FreeLeftOverRegister();
							PopAttributes();
						}
						// Memory pointer to function result!
						if (signToCall.Outputs.Length>=1)
						{	
							IVariable varOutput0=signToCall.Outputs[0];
							
							TypeClass regTypeClass = varOutput0.CompiledType.DeRefType.Class;
							if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0)) {
								regTypeClass = varOutput0.CompiledType.Class;
							}
							// Here the narrowing to the dereferenced class for non-reference
							// outputs starts at compiler 3.5.1.
							if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0)
									 && regTypeClass != TypeClass.Reference) {
								regTypeClass = varOutput0.CompiledType.DeRefType.Class;
							}
						
							TypeClass loadType=varOutput0.CompiledType.DeRefType.Class;
						
							if (IsLikeScalar(varOutput0.CompiledType)) {
								regTypeClass=TypeClass.DWord;
								loadType=TypeClass.DWord;
							}
						
							IRegister RegOutdatapointer = null;
							if (!Adapter.IsScalar(regTypeClass))
							{ // copy structures on ropestack after calls
								
								
								RegOutdatapointer = BackEnd.AllocateRegister(TypeClass.Pointer);
								IRegister RegParam = BackEnd.AllocateRegister(TypeClass.Pointer);
								
								BackEnd.CodeLoadAddress(BackEnd.StackPointer,null,varOutput0.DataLocation.Offset+BackEnd.ParameterDisplacement,RegParam);
								
								// This is the same scratch-area target as in GenerateCall2; each
								// call expression has its own ScratchOffset inside the area that
								// starts at ScratchOffset.
								BackEnd.CodeLoadAddress(BackEnd.FramePointer,null,-(ScratchOffset+call.ScratchOffset),RegOutdatapointer);
								
								uint uiSizeOfStruct=(uint)varOutput0.CompiledType.DeRefType.DeRefType.Size(Scope);
										
								if (Adapter.IsString(regTypeClass))
								{
									BackEnd.CodeStringCopy(RegParam,RegOutdatapointer,uiSizeOfStruct,regTypeClass);
								}
								else
								{
									BackEnd.CodeMemcopy(RegParam,RegOutdatapointer,uiSizeOfStruct);
								}
								BackEnd.FreeRegister(RegParam);
								
							}
							else
							{
								RegOutdatapointer = BackEnd.AllocateRegister(regTypeClass); // result auf stack holen
								int iOutOffset=varOutput0.DataLocation.Offset+BackEnd.ParameterDisplacement;
								if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0)) {
									if (regTypeClass==TypeClass.Reference) {
										BackEnd.CodeLoad(TypeClass.DWord,BackEnd.StackPointer,null,iOutOffset,RegOutdatapointer);
									}
									else
									{
										BackEnd.CodeLoad(loadType,BackEnd.StackPointer,null,iOutOffset,RegOutdatapointer);
									}
								} else {
									// <= 3.4.4.
									if (varOutput0.CompiledType.Class==TypeClass.Reference)
									{
										BackEnd.CodeLoad(TypeClass.DWord,BackEnd.StackPointer,null,iOutOffset,RegOutdatapointer);
									}
									else
									{
										BackEnd.CodeLoad(regTypeClass,BackEnd.StackPointer,null,iOutOffset,RegOutdatapointer);                                                
									}
								}
							}
							TopOfStack.Register=RegOutdatapointer;
						}
						BackEnd.CodeFreeStack(signToCall.Size);
						
						if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,7,30) ) {
							BackEnd9.FinishCall(bCalleeRemovesParameters, oCallInfo);
						}					
					}
					
					break;
			}

			if (bCalleeRemovesParameters
					 && BackEnd8!=null
					 && m_bGenerateBreakpointMarkAfterExternalCall)
			{
				BackEnd8.CodeNops();
			}

			// close conditional call
			if (stLabel!=null)
			{
				BackEnd.DefineLabel(stLabel);
			}
		}
		


		/// <summary>
		/// Returns false and emits no code for an empty statement.
		/// </summary>
		public bool Generate(IEmptyStatement empty)
		{
			return false;
		}

		/// <summary>
		/// Uses StatementList when the sequence implements ISequenceStatement3, and Statements
		/// otherwise. Each statement gets its own frame and a breakpoint before its code, and any
		/// leftover result register is freed. The register manager check around each statement
		/// finds a register that leaks inside that statement.
		/// </summary>
		public void Generate(ISequenceStatement seq)
		{
			System.Collections.Generic.IEnumerable<IStatement> statements=null;
			if (seq is ISequenceStatement3)
			{
				statements=((ISequenceStatement3)seq).StatementList;
			} else
			{
				statements=seq.Statements;
			}

			foreach(IStatement stat in statements)
			{
				BackEnd.CheckRegisterManager();
				PushAttributes();
					BackEnd.DefineBreakpoint(stat);
					Adapter.Generate(stat);
					FreeLeftOverRegister();
				PopAttributes();
				BackEnd.CheckRegisterManager();
			}
		}

		/// <summary>
		/// Layout: WHILE label, jump to the end label if the condition is false, body, jump back to
		/// WHILE, end label. CONTINUE goes to the head so the condition is evaluated again; EXIT
		/// goes past the loop.
		/// </summary>
		public bool Generate(IWhileStatement whilst)
		{
			string stWhile=Adapter.GetOperatorText(Operator.While);
			string stEndWhile=Adapter.GetOperatorText(Operator.EndWhile);

			string stInfoText;		
			if (m_bDisassemble)
			{
				stInfoText=string.Format("{0} ({1}) DO", stWhile, whilst.Condition.ToString());
				AppendComment(stInfoText);
			}

			// DefineLabel returns the label name, which the back jump after the body uses.
			string stLabelWhile=BackEnd.DefineLabel(Adapter.MakeUniqueLabel(stWhile));
			string stLabelWhileCond=Adapter.MakeUniqueLabel(stEndWhile);

			GenerateConditionalJump(whilst.Condition,stLabelWhileCond,true);

			string stOldExitLabel=m_stExitLabel;
			m_stExitLabel=stLabelWhileCond;

			string stOldContinueLabel=m_stContinueLabel;
			m_stContinueLabel=stLabelWhile;

			PushAttributes();
				Adapter.Generate(whilst.Controlled);
			PopAttributes();

			m_stExitLabel=stOldExitLabel;
			m_stContinueLabel=stOldContinueLabel;
			
			BackEnd.CodeJump(stLabelWhile);
			
			BackEnd.DefineLabel(stLabelWhileCond);
			
			if (m_bDisassemble)
			{
				AppendComment(stEndWhile);
			}
			return true;
		}

		/// <summary>
		/// Layout: REPEAT label, body, condition label, jump back to REPEAT while the condition is
		/// false, UNTIL label. CONTINUE goes to the condition label, so the test still runs; EXIT
		/// goes to UNTIL.
		/// </summary>
		public bool Generate(IRepeatStatement repeat)
		{
			string stRepeat=Adapter.GetOperatorText(Operator.Repeat);
			string stInfoText;
			if (m_bDisassemble)
			{
				stInfoText=stRepeat;
				AppendComment(stInfoText);
			}

			string stLabelRepeat=BackEnd.DefineLabel(Adapter.MakeUniqueLabel(stRepeat));


			string stRepeatCond=Adapter.MakeUniqueLabel(stRepeat+"__COND");
			string stUntil=Adapter.GetOperatorText(Operator.Until);

			string stLabelUntil=Adapter.MakeUniqueLabel(stUntil);

			string stOldExitLabel=m_stExitLabel;
			m_stExitLabel=stLabelUntil;
			string stOldContinueLabel=m_stContinueLabel;
			m_stContinueLabel=stRepeatCond;

			PushAttributes();
				Adapter.Generate(repeat.Controlled);
			PopAttributes();

			m_stExitLabel=stOldExitLabel;
			m_stContinueLabel=stOldContinueLabel;

			if (m_bDisassemble)
			{
				string stEndRepeat=string.Format("{0} ({1})", Adapter.GetOperatorText(Operator.EndRepeat), repeat.Condition.ToString());
				AppendComment(stEndRepeat);
			}
			
			// The breakpoint on the condition comes before its label, so it marks where the loop
			// test starts.
			BackEnd.DefineBreakpoint(repeat.Condition);
			BackEnd.DefineLabel(stRepeatCond);
			GenerateConditionalJump(repeat.Condition, stLabelRepeat, true); 
			// loop while condition is false

			AppendComment(stUntil);

			BackEnd.DefineLabel(stLabelUntil);
			return true;
		}

		/// <summary>
		/// Layout: initial assignment, FOR label, exit to END_FOR when the condition is false,
		/// body, COUNT label, counter step, jump back to FOR, END_FOR label. CONTINUE goes to COUNT
		/// so the step still runs; EXIT goes to END_FOR.
		/// </summary>
		public bool Generate(IForStatement forloop)
		{
			string stFor=Adapter.GetOperatorText(Operator.For);
			string stEndFor=Adapter.GetOperatorText(Operator.EndFor);

			string stInfoText;		
			if (m_bDisassemble)
			{
				stInfoText=string.Format("{0} {1} TO {2} BY {3} DO", stFor, forloop.CounterStart.ToString(), forloop.UpperBound.ToString(),forloop.By.ToString());
				AppendComment(stInfoText);
			}
			
			// The start assignment is emitted before the FOR label, so it runs once and is not
			// repeated on each pass.
			PushAttributes();
				Adapter.Generate(forloop.CounterStart);
				FreeLeftOverRegister();
			PopAttributes();

			string stLabelEND_FOR=Adapter.MakeUniqueLabel(stEndFor);
			string stLabelCOUNT_FOR=Adapter.MakeUniqueLabel(stFor+"__COUNT");
			string stLabelFOR=BackEnd.DefineLabel(Adapter.MakeUniqueLabel(stFor));

			BackEnd.DefineBreakpoint(forloop.Condition);
			GenerateConditionalJump(forloop.Condition,stLabelEND_FOR,true);

			string stOldExitLabel=m_stExitLabel;
			m_stExitLabel=stLabelEND_FOR;
			string stOldContinueLabel=m_stContinueLabel;
			m_stContinueLabel=stLabelCOUNT_FOR;

			PushAttributes();
				Adapter.Generate(forloop.Controlled);
			PopAttributes();
			m_stExitLabel=stOldExitLabel;
			m_stContinueLabel=stOldContinueLabel;

			
			BackEnd.DefineLabel(stLabelCOUNT_FOR);
			// A step breakpoint is placed only when an explicit BY expression exists.
			if (forloop.By != null)
			{
				BackEnd.DefineBreakpoint(forloop.By);
			}
			PushAttributes();
				Adapter.Generate(forloop.Counter);
				FreeLeftOverRegister();
			PopAttributes();
			BackEnd.CodeJump(stLabelFOR);

			BackEnd.DefineLabel(stLabelEND_FOR);
 			AppendComment(stEndFor);
			return true;
		}

		public bool Generate(IExitStatement exit)
		{
			// Jumps to the innermost enclosing loop's end label; with no loop around it, the label
			// is null and the assertion fires.
			BackEnd.Assert(m_stExitLabel!=null, "Exit label not defined!");
			BackEnd.CodeJump(m_stExitLabel);
			return true;
		}

		public bool Generate(IContinueStatement cont)
		{
			BackEnd.Assert(m_stContinueLabel!=null, "Continue label not defined!");
			BackEnd.CodeJump(m_stContinueLabel);
			return true;
		}

		/// <summary>
		/// Non-scalar values: the right side and then the left side are evaluated to addresses, and
		/// min(source size, destination size) bytes are copied. For example, 10 into 8 copies 8.
		/// Scalar values: the right-hand register is preset for the lvalue, so its write path
		/// stores it. In both cases the right-hand register is left as the result, so the
		/// assignment can be used as a value; the caller frees it.
		/// </summary>
		public bool Generate(IAssignmentExpression assign)
		{
			string stInfoText;
			if (m_bDisassemble)
			{
				stInfoText=assign.ToString();
				AppendComment(stInfoText);
			}

			TypeClass ltc=assign.LValue.Type.Class;
			IRegister RegCopySource=null;
			IRegister RegCopyDest=null;
			if (!Adapter.IsScalar(ltc))
			{
				PushAttributes();
					Adapter.Generate(assign.RValue);
					RegCopySource=TopOfStack.Register;
				PopAttributes();
				PushAttributes();
					Adapter.Generate(assign.LValue);
					RegCopyDest=TopOfStack.Register;
				PopAttributes();
				
				uint uiSizeOfSource=(uint)assign.RValue.Type.DeRefType.Size(Scope);
				uint uiSizeOfDest=(uint)assign.LValue.Type.DeRefType.Size(Scope);
				if (uiSizeOfSource<=uiSizeOfDest)
					uiSizeOfDest = uiSizeOfSource;

				if (Adapter.IsString(ltc))
				{
					BackEnd.CodeStringCopy(RegCopySource,RegCopyDest,uiSizeOfDest,ltc);
				}
				else
				{
					BackEnd.CodeMemcopy(RegCopySource,RegCopyDest,uiSizeOfDest);
				}

				// Only the destination address is released; the source register stays alive as the
				// result set below.
				BackEnd.FreeRegister(RegCopyDest);
			}
			else
			{
				PushAttributes();
					Adapter.Generate(assign.RValue);
					RegCopySource=TopOfStack.Register;
				PopAttributes();

				PushAttributes(RegCopySource);
					Adapter.Generate(assign.LValue);
				PopAttributes();
			}			

			TopOfStack.Register=RegCopySource;
			return true;
		}

		public bool Generate(IJumpStatement gotost)
		{
			if (m_bDisassemble)
			{
				AppendComment(gotost.ToString());
			}
			
			// Jumps unconditionally, or to the label only when the condition is true (bJumpIfFalse
			// is false).
			if (gotost.Condition==null)
			{
				BackEnd.CodeJump(gotost.Label);
			} else 
			{
				GenerateConditionalJump(gotost.Condition,gotost.Label,false);
			}
			return true;
		}

		public bool Generate(ILabelStatement label)
		{
			BackEnd.DefineLabel(label.Text);
			return true;
		}

		/// <summary>
		/// Source comments appear only in disassembly output, wrapped in the language's comment
		/// brackets.
		/// </summary>
		public bool Generate(ICommentStatement comment)
		{
		        if (m_bDisassemble)
				{
				AppendComment("(*"+comment.Text+"*)");
				}
			return true;
		}
		
		public bool Generate(IPragmaStatement pragma)
		{
			return true;
		}

		public bool Generate(IExpressionStatement expstat)
		{
			BackEnd.CheckRegisterManager();
			PushAttributes();
				Adapter.Generate(expstat.Expr);
				FreeLeftOverRegister();
			PopAttributes();
			BackEnd.CheckRegisterManager();
			return true;
		}

		/// <summary>
		/// CurrentTime is always mapped to the get_time function, whatever the back end says. For
		/// every other operator the back end decides and may fill in the function name and type
		/// class.
		/// </summary>
		public bool NeedsExternalFunctionCall(IOperatorExpression op, ICompiledType type, ref string stFunctionName, ref TypeClass tcWithType)
		{
			tcWithType=TypeClass.None;
			
			// time() need CurrentTime() operator which means no change of soure
			if (op.Code==Operator.CurrentTime)
			{
				stFunctionName=CGConstants.get_time;
				return true;
			}
			return BackEnd.NeedsExternalFunctionCall(op, type.Class, ref stFunctionName, ref tcWithType);
		}
		
		public string[] FunctionsToLinkAlways
		{
			get { return BackEnd.FunctionsToLinkAlways; }
		}
		
		/// <summary>
		/// Generates an operator after asserting that it needs no external function. The order is:
		/// GizmoCall special case, then the register-memory form when possible, then per-operator
		/// code. tc is the class of the first operand; from compiler 3.5 it is the dereferenced
		/// class. Most cases leave their result in the top frame.
		/// </summary>
		public bool Generate
			(IOperatorExpression op, 
				int [] anNestingDepths, 
				ICompiledType type)
		{
			string stFunctionName="";
			TypeClass tcWithType=TypeClass.None;
			BackEnd.Assert (!NeedsExternalFunctionCall(op, ((IExpression)op).Type, ref stFunctionName, ref tcWithType), 
				"Operator needs external function call");

			if (op.Code==Operator.GizmoCall)
			{
				// GizmoCall takes no operands and produces a ULInt in a new register.
				IRegister reg=BackEnd.AllocateRegister(TypeClass.ULInt);
				BackEnd.CodeOperator(op.Code,TypeClass.ULInt,null,null,ref reg);
				TopOfStack.Register=reg;
				return true;
			}
			
			if (GenerateRegMemOp(op, type))
				return true;

			TypeClass tc=op.Operands[0].Type.Class;
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))
			{
				tc=op.Operands[0].Type.DeRefType.Class;
			}
			int iop=op.Operands.Length;
			switch(op.Code)
			{
				// INDEX and plain expression nodes pass their operand's register through
				// unchanged.
				case Operator.INDEX:
				case Operator.expression:
				{	
					PushAttributes();
						Adapter.Generate(op.Operands[0]);
						IRegister Reg=TopOfStack.Register;
					PopAttributes();
					TopOfStack.Register=Reg;
					break;
				}
				case Operator.Min:
				case Operator.Max:
				case Operator.Expt:
				case Operator.Add:
				case Operator.Subtract:
				case Operator.Mul:
				case Operator.Divide:
				case Operator.Modulo:
				case Operator.And:
				case Operator.Xor:
				case Operator.Or:
				case Operator.Power:
				case Operator.IntegerDivide:
				case Operator.Remainder:
				case Operator.PlusAssign:
				case Operator.MinusAssign:
				case Operator.TimesAssign:
				case Operator.DivideAssign:
				{
                    // Binary arithmetic first tries the literal form. Otherwise the operand with
                    // the greater nesting depth is evaluated first, while brev keeps RegOp1 as the
                    // left operand and RegOp2 as the right. For example, depths [1,3] evaluate
                    // operand 1 first into RegOp2. An operand GenerateOpConst already generated is
                    // reused through regCalced and not generated again.
                    BackEnd.Assert (op.Operands.Length==2, "Only 2 operands exptected!");
					TypeClass typeclass=type.Class;
                    IExpression expr1=op.Operands[0];
                    IExpression expr2=op.Operands[1];

					IExpression genexp=null;
					IRegister regCalced;
					if (GenerateOpConst(op.Code, typeclass, expr1, expr2, out genexp, out regCalced))
						break;
					
					bool brev=false;
                    if (anNestingDepths[0]<anNestingDepths[1])
                    {
                        expr1=op.Operands[1];
                        expr2=op.Operands[0];
                        brev=true;
                    }

					IRegister RegOp1=null;
					IRegister RegOp2=null;

					if (expr1!=genexp)
					{
						PushAttributes();
                        	Adapter.Generate(expr1);
							if (brev) RegOp2=TopOfStack.Register;
							else RegOp1=TopOfStack.Register;
						PopAttributes();
					}
					else
					{
						if (brev) RegOp2=regCalced;
						else RegOp1=regCalced;
					}

					if (expr2!=genexp)
					{
						PushAttributes();
                        	Adapter.Generate(expr2);
							if (brev) RegOp1=TopOfStack.Register;
							else RegOp2=TopOfStack.Register;
						PopAttributes();
					}
					else
					{
						if (brev) RegOp1=regCalced;
						else RegOp2=regCalced;
					}

					// When the back end writes results into its second operand and the operator is
					// commutative, the result lands in RegOp2; otherwise it lands in RegOp1. The
					// unused register is freed.
					if (DestIsSecondOp && Adapter.IsCommutative(op.Code))
					{
						BackEnd.CodeOperator(op.Code, typeclass, RegOp1, RegOp2, ref RegOp2);
						BackEnd.FreeRegister(RegOp1);
						TopOfStack.Register=RegOp2;
					}
					else
					{
						BackEnd.CodeOperator(op.Code,typeclass,RegOp1,RegOp2,ref RegOp1);
						BackEnd.FreeRegister(RegOp2);
						TopOfStack.Register=RegOp1;
					}
					break;
				}
				// Trunc writes into a new register of the result class and frees the source
				// register.
				case Operator.Trunc:
				{
					PushAttributes();
						Adapter.Generate(op.Operands[0]);
						IRegister reg2=TopOfStack.Register;
					PopAttributes();
					IRegister reg3=BackEnd.AllocateRegister(type.Class);
					BackEnd.CodeOperator(op.Code,type.Class,reg2,null,ref reg3);
					BackEnd.FreeRegister(reg2);
					TopOfStack.Register=reg3;
					break;
				}
				// These unary operators compute in place in the operand's register.
				case Operator.Sqrt:
				case Operator.Ln:
				case Operator.Log:
				case Operator.Exp:
				case Operator.Sin:
				case Operator.Cos:
				case Operator.Tan:
				case Operator.Asin:
				case Operator.Acos:
				case Operator.Atan:
				case Operator.Not:
				case Operator.Negate:
				{
					PushAttributes();
						Adapter.Generate(op.Operands[0]);
						IRegister reg1=TopOfStack.Register;
					PopAttributes();
					BackEnd.CodeOperator(op.Code,type.Class,reg1,null,ref reg1);
					TopOfStack.Register=reg1;
					break;
				}
				// Abs emits code only for signed classes; an unsigned value passes through
				// unchanged.
				case Operator.Abs:
				{
					PushAttributes();
						Adapter.Generate(op.Operands[0]);
						IRegister regAbs=TopOfStack.Register;
					PopAttributes();
					TopOfStack.Register=regAbs;
					if (Adapter.IsSigned(tc))
					{
						BackEnd.CodeOperator(op.Code,type.Class,regAbs,null,ref regAbs);
					}
					break;
				}
				case Operator.INI:
				    BackEnd.Assert (false, "Operator INI not defined!");
					break;
				case Operator.CurrentTime:
					BackEnd.Assert (false, "Operator time needs external function call");
					break;
					
				// Shifts and rotates keep their operand order, since it matters. An intermediate
				// result that will be shifted right is first extended by the back end.
				case Operator.RotateLeft:
				case Operator.RotateRight:
				case Operator.ShiftLeft:
				case Operator.ShiftRight:
				{
					TypeClass typeclass=type.Class;
                    IExpression expr1=op.Operands[0];
                    IExpression expr2=op.Operands[1];

					IExpression genexp=null;
					IRegister regCalced;
					if (GenerateOpConst(op.Code, typeclass, expr1, expr2, out genexp, out regCalced))
						break;					

					IRegister RegOp1=null;
					IRegister RegOp2=null;

					if (expr1!=genexp)
					{
						PushAttributes();
							Adapter.Generate(expr1);
							RegOp1=TopOfStack.Register;
						PopAttributes();
						if ((op.Code==Operator.ShiftRight)
                            && (IsIntermediateResult(expr1)))
						{
							CodeExtendRegister(typeclass,RegOp1);
						}
					}
					else
					{
						RegOp1=regCalced;
					}

					if (expr2!=genexp)
					{
						PushAttributes();
							Adapter.Generate(expr2);
							RegOp2=TopOfStack.Register;
						PopAttributes();
					}
					else
					{
						RegOp2=regCalced;
					}

					BackEnd.CodeOperator(op.Code,typeclass,RegOp1,RegOp2,ref RegOp1);
					BackEnd.FreeRegister(RegOp2);
					TopOfStack.Register=RegOp1;
					break;
				}
				// LIMIT(low, in, high) is computed as Min(Max(low, in), high). For example,
				// LIMIT(0, 15, 10) gives Max 15, then Min 10. The destination side follows the
				// back end's second-operand property at each step.
				case Operator.Limit:
				{
					PushAttributes();
						Adapter.Generate(op.Operands[0]);
						IRegister RegLow=TopOfStack.Register;
					PopAttributes();
					PushAttributes();
						Adapter.Generate(op.Operands[1]);
						IRegister RegIn=TopOfStack.Register;
					PopAttributes();
					if (DestIsSecondOp)
					{
						BackEnd.CodeOperator(Operator.Max,type.Class,RegLow,RegIn,ref RegIn);
						BackEnd.FreeRegister(RegLow);
					}
					else
					{
						BackEnd.CodeOperator(Operator.Max,type.Class,RegLow,RegIn,ref RegLow);
						BackEnd.FreeRegister(RegIn);
					}
					PushAttributes();
						Adapter.Generate(op.Operands[2]);
						IRegister RegHigh=TopOfStack.Register;
					PopAttributes();
					if (DestIsSecondOp)
					{
						BackEnd.CodeOperator(Operator.Min,type.Class,RegIn,RegHigh,ref RegHigh);
						BackEnd.FreeRegister(RegIn);
						TopOfStack.Register=RegHigh;
					}
					else
					{
						BackEnd.CodeOperator(Operator.Min,type.Class,RegLow,RegHigh,ref RegLow);
						BackEnd.FreeRegister(RegHigh);
						TopOfStack.Register=RegLow;
					}
					break;
				}
				// MUX(k, in0..inN) tests k against 0, 1, ... for each input except the last. On a
				// mismatch it moves on to the next test; on a match it moves the input into
				// RegResult and jumps to the end. The last input is taken without a test, so any
				// selector that matches no earlier index, for example 7 with three inputs, yields
				// the last input.
				case Operator.Mux:
				{
					PushAttributes();
						Adapter.Generate(op.Operands[0]);
						IRegister RegSelector=TopOfStack.Register;
					PopAttributes();
					string stLabelMuxEnd=Operator.Mux.ToString()+"_END";
					stLabelMuxEnd=Adapter.MakeUniqueLabel(stLabelMuxEnd);
					string stLabelMuxNextBase=Operator.Mux.ToString()+"_NEXT";
					string stLabelMuxNext="";
					IRegister RegResult=BackEnd.AllocateRegister(type.Class);
					for (int i=1; i<iop; i++)
					{
						if (i>1)
						{
							BackEnd.DefineLabel(stLabelMuxNext);
						}
						if (i<iop-1)
						{
							stLabelMuxNext=Adapter.MakeUniqueLabel(stLabelMuxNextBase+i.ToString());
							IRegister RegCmp=BackEnd.AllocateRegister(TypeClass.DInt);
							m_Int64Union.m_long=i-1;
							// The comparison is k != i-1 on the selector's class. If the back end
							// cannot compare with an immediate, the constant is loaded into RegCmp
							// and compared register to register.
							if (!BackEnd.CodeOperatorConst(Operator.NotEqual,tc,RegSelector,m_Int64Union.m_long,ref RegCmp,false))
							{
								BackEnd.CodeLoadConstant(m_Int64Union.m_long,tc,RegCmp);
								BackEnd.CodeOperator(Operator.NotEqual,tc,RegSelector,RegCmp,ref RegCmp);
							}
							BackEnd.CodeJump(RegCmp,stLabelMuxNext,false);
							BackEnd.FreeRegister(RegCmp);
						}
						PushAttributes();
							Adapter.Generate(op.Operands[i]);
							IRegister RegInput=TopOfStack.Register;
						PopAttributes();
						BackEnd.CodeMove(RegInput,RegResult);
						BackEnd.FreeRegister(RegInput);
						if (i<iop-1)
						{
							BackEnd.CodeJump(stLabelMuxEnd);
						}
					}
					BackEnd.DefineLabel(stLabelMuxEnd);
					BackEnd.FreeRegister(RegSelector);
					TopOfStack.Register=RegResult;
					break;
				}
				// SEL(g, in0, in1): a nonzero g jumps to NEXT, where in1 is moved into in0's
				// register; otherwise in0 is kept. Either way the result is RegIn0.
				case Operator.Sel:
				{
					PushAttributes();
						Adapter.Generate(op.Operands[0]);
						IRegister RegG=TopOfStack.Register;
					PopAttributes();
					string stLabelSelEnd=Adapter.MakeUniqueLabel(Operator.Sel.ToString()+"_END");
					string stLabelSelNext=Adapter.MakeUniqueLabel(Operator.Sel.ToString()+"_NEXT");
					// First a compare-and-branch against 0 is tried, then a boolean computed with
					// an immediate, and last a comparison with a zero register, before the plain
					// jump on the boolean.
					if (!BackEnd.CodeJump(Operator.NotEqual,TypeClass.Bool,RegG,0L,stLabelSelNext))
					{
						if (!BackEnd.CodeOperatorConst(Operator.NotEqual,TypeClass.Bool,RegG,0L,ref RegG,false))
						{
							IRegister RegZero=BackEnd.AllocateRegister(TypeClass.Bool);
							BackEnd.CodeLoadConstant(0L,TypeClass.Bool,RegZero);
							BackEnd.CodeOperator(Operator.NotEqual,TypeClass.Bool,RegG,RegZero,ref RegG);
							BackEnd.FreeRegister(RegZero);
						}
						BackEnd.CodeJump(RegG,stLabelSelNext,false);
					}
					BackEnd.FreeRegister(RegG);
					PushAttributes();
						Adapter.Generate(op.Operands[1]);
						IRegister RegIn0=TopOfStack.Register;
					PopAttributes();
					BackEnd.CodeJump(stLabelSelEnd);
					BackEnd.DefineLabel(stLabelSelNext);
					PushAttributes();
						Adapter.Generate(op.Operands[2]);
						IRegister RegIn1=TopOfStack.Register;
					PopAttributes();
					BackEnd.CodeMove(RegIn1,RegIn0);
					BackEnd.DefineLabel(stLabelSelEnd);
					BackEnd.FreeRegister(RegIn1);
					TopOfStack.Register=RegIn0;
					break;
				}
				// The Assign operator is passed to the back end with DInt class and no
				// destination; the first operand's register is the result.
				case Operator.Assign:
				{
					PushAttributes();
						Adapter.Generate(op.Operands[0]);
						IRegister RegFirst=TopOfStack.Register;
					PopAttributes();
					PushAttributes();
						Adapter.Generate(op.Operands[1]);
						IRegister RegSecond=TopOfStack.Register;
					PopAttributes();
					IRegister RegNone=null;
					BackEnd.CodeOperator(op.Code,TypeClass.DInt,RegFirst,RegSecond,ref RegNone);
					BackEnd.FreeRegister(RegSecond);
					TopOfStack.Register=RegFirst;
					break;
				}
				case Operator.Equal:
				case Operator.NotEqual:
				case Operator.GreaterEqual:
				case Operator.Greater:
				case Operator.LessEqual:
				case Operator.Less:
				case Operator.L:
				case Operator.G:
				case Operator.LE:
				case Operator.GE:
				case Operator.E:
				case Operator.NE:
				{
					// The jump request is read from the caller's frame before the operands push
					// their own frames. In jump mode, a successful compare-and-branch (negated
					// when the frame jumps on false) sets Register and Label to null, which tells
					// GenerateConditionalJump the branch is already emitted. Otherwise a boolean
					// value is computed.
					bool bjump=TopOfStack.OptimizeJump;
                    IExpression expr1=op.Operands[0];
                    IExpression expr2=op.Operands[1];

					IExpression genexp=null;
					IRegister regCalced=null;
					if (GenerateOpConst(op.Code, tc, expr1,expr2, out genexp, out regCalced))
						break;

					expr1=op.Operands[0];
					expr2=op.Operands[1];
					bool brev=false;

                    if (anNestingDepths[0]<anNestingDepths[1])
                    {
                        expr1=op.Operands[1];
                        expr2=op.Operands[0];
                        brev=true;
                    }

					IRegister RegOp1=null;
					IRegister RegOp2=null;

					if (expr1!=genexp)
					{
						PushAttributes();
							Adapter.Generate(expr1);
							if (brev) RegOp2=TopOfStack.Register;
							else RegOp1=TopOfStack.Register;
						PopAttributes();
					}
					else
					{
						if (brev) RegOp2=regCalced;
						else RegOp1=regCalced;
					}

					if (expr2!=genexp)
					{
						PushAttributes();
							Adapter.Generate(expr2);
							if (brev) RegOp1=TopOfStack.Register;
							else RegOp2=TopOfStack.Register;
						PopAttributes();
					}
					else
					{
						if (brev) RegOp1=regCalced;
						else RegOp2=regCalced;
					}

					if (bjump)
					{
						BackEnd.Assert (TopOfStack.Label != null, "Label not known");
						bool bfalse = TopOfStack.JumpIfFalse;
						Operator opcond = op.Code;
						if (bfalse)
							opcond = Adapter.NegateCondition(opcond);
						if (BackEnd.CodeJump(opcond, tc, RegOp1, RegOp2, TopOfStack.Label))
						{
							TopOfStack.Register=null;
							TopOfStack.Label=null;
							BackEnd.FreeRegister(RegOp1);
							BackEnd.FreeRegister(RegOp2);
							break;
						}
					}

					// An immediate first operand, or from compiler 3.5.5 a memory one, cannot hold
					// the result, so a new Bool register is allocated for it.
					IRegister RegCalced=RegOp1;
					if (RegOp1.Type==RegisterType.Immediate)
						RegCalced=BackEnd.AllocateRegister(TypeClass.Bool);
					if (RegOp1.Type==RegisterType.Memory
							&& APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,5,0))
						RegCalced=BackEnd.AllocateRegister(TypeClass.Bool);
					BackEnd.CodeOperator(op.Code,tc,RegOp1,RegOp2,ref RegCalced);

					// A freed immediate needs nothing more. Otherwise a partner register carried
					// over from a paired first operand is not needed by a boolean and is released.
					if (RegOp1.Type==RegisterType.Immediate)
						BackEnd.FreeRegister(RegOp1);
					else if (RegCalced.PartnerReg!=null)
					{
						BackEnd.FreeRegister(RegCalced.PartnerReg);
						RegCalced.PartnerReg=null;
					}
					
					if (RegOp1.Type==RegisterType.Memory
							&& APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,5,0))
					{
						BackEnd.FreeRegister(RegOp1);
					}
					
					BackEnd.FreeRegister(RegOp2);

					TopOfStack.Register=RegCalced;
					break;
				}
				case Operator.AndThen:
				case Operator.OrElse:
					GenerateShortCircuit(op,type);
					break;
				default:
					BackEnd.Assert(false,"RiscFrontEnd: Unknown operator");
					return false;					
			} //end switch
			return true;
		}

		/// <summary>
		/// Works only with a back end that supports memory operands, for two non-literal operands.
		/// If operand 1 qualifies as a memory operand, operand 0 is generated into a register and
		/// operand 1 is given to the back end; a commutative operator may use the swapped order.
		/// Returns false, having generated nothing, whenever the form does not apply.
		/// </summary>
		private bool GenerateRegMemOp(IOperatorExpression op, ICompiledType type)
		{
			switch (op.Code)
			{
				// Reg-Mem-capable operators only
				// if you extend this list, make sure to do the following:
				// - check Codegen backend and make sure it implements
				//	IRiscBackEndWithMemoryOperands2 and CodeRegisterMemoryOperatorEx() properly
				// - check selection of matching operands
				case Operator.RotateLeft:
				case Operator.RotateRight:
				case Operator.ShiftLeft:
				case Operator.ShiftRight:
				case Operator.Add:
				case Operator.Subtract:
				case Operator.Mul:
				case Operator.Divide:
				case Operator.Modulo:
				case Operator.And:
				case Operator.Xor:
				case Operator.Or:
				case Operator.Power:
				case Operator.IntegerDivide:
				case Operator.Remainder:
				case Operator.Equal:
				case Operator.NotEqual:
				case Operator.GreaterEqual:
				case Operator.Greater:
				case Operator.LessEqual:
				case Operator.Less:
				case Operator.PlusAssign:
				case Operator.MinusAssign:
				case Operator.TimesAssign:
				case Operator.DivideAssign:
				case Operator.L:
				case Operator.G:
				case Operator.LE:
				case Operator.GE:
				case Operator.E:
				case Operator.NE:
					// Check if backend supports Mem-Op
					IRiscBackEndWithMemoryOperands2 backend=BackEnd as IRiscBackEndWithMemoryOperands2;
					if (backend == null)
						return false;
					
					if (op.Operands.Length != 2)
						return false;
					
					// One literal only should be converted to "normal" form				
					if (op.Operands[0].IsLiteral || op.Operands[1].IsLiteral) 
						return false;

					IExpression memExpr = null;
					IExpression otherExpr = null;
					
					if (backend.IsMemoryOperand(op.Operands[1], op.Operands[1].Type.DeRefType.Class, op.Code))
					{
						memExpr = op.Operands[0];
						otherExpr = op.Operands[1];
					}
					
					if (memExpr == null
						&& Adapter.IsCommutative(op.Code)
						&& backend.IsMemoryOperand(op.Operands[0], op.Operands[0].Type.DeRefType.Class, op.Code))
					{
						memExpr = op.Operands[1];
						otherExpr = op.Operands[0];
					}
					
					
					if (memExpr == null)
						return false;
					
					// The operand generated into the register must be of scalar class and have a
					// data location.
					TypeClass tcMemExprOp = memExpr.Type.DeRefType.Class;
					if (!Adapter.IsScalar(tcMemExprOp))
						return false;
					
					// Get bitwise memory access
					IDataLocation location = memExpr.DataLocation(Scope);
					if (location == null)
						return false;
					
					// Generate left side operator
					PushAttributes();
						Adapter.Generate(memExpr);
						IRegister reg=TopOfStack.Register;
					PopAttributes();
					
					backend.CodeRegisterMemoryOperatorEx(op.Code, tcMemExprOp, ref reg, otherExpr);
					
					TopOfStack.Register=reg;
					return true;
				default:
					return false;
			}
		}

		public bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType)
		{
			return BackEnd.NeedsExternalFunctionCall(conv, ref stFunctionName, ref tcWithType);
		}

		/// <summary>
		/// Attributes hold per-expression codegen data: jump labels, the case switch register and
		/// access-mode overrides. An adapter that implements ICodeAdapter2 keeps them; otherwise
		/// they are stored on the expression itself.
		/// </summary>
		private ExpressionAttribures GetCGAttributes(IExprement expr)
		{
			if (m_codeadapter is ICodeAdapter2)
				return (m_codeadapter as ICodeAdapter2).GetCGAttributes(expr) as ExpressionAttribures;

			return expr.CGAttributes as ExpressionAttribures;
		}

		private void SetCGAttributes(IExprement expr, ExpressionAttribures attr)
		{
			if (m_codeadapter is ICodeAdapter2)
			{
				(m_codeadapter as ICodeAdapter2).SetCGAttributes(expr, attr);
				return;
			}

			expr.CGAttributes = attr;
		}



		/// <summary>
		/// Generates the operand in the caller's frame without pushing a new one. The conversion's
		/// attributes are copied onto the operand first, so overrides or labels set on the
		/// conversion apply to it. The back end's conversion register becomes the result, and the
		/// operand's attributes are then copied back.
		/// </summary>
		public bool Generate(IConversionExpression conv)
		{
			string stFunctionName="";
			TypeClass tcWithType=TypeClass.None;
			BackEnd.Assert (!NeedsExternalFunctionCall(conv, ref stFunctionName, ref tcWithType), 
				"Conversion needs external function call");

			SetCGAttributes(conv.Exp, GetCGAttributes(conv));
			Adapter.Generate(conv.Exp);
			IRegister reg=TopOfStack.Register;
			IRegister regDest=BackEnd.CodeConvert(reg,conv.From,conv.To,conv.Implicit);
			TopOfStack.Register=regDest;
			SetCGAttributes(conv, GetCGAttributes(conv.Exp));
			return true;
		}

		/// <summary>
		/// Generates the substitute expression and returns its register in the caller's frame.
		/// </summary>
		public bool Generate(IThisExpression thisexp, IExpression expInstead)
		{
		 	PushAttributes();
		 			Adapter.Generate(expInstead);
		 			IRegister reg=TopOfStack.Register;
		 	PopAttributes();
		 	TopOfStack.Register=reg;
		 	return true;
		}
		
		public bool GenerateInstanceAccess(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am)
		{
			return GenerateInstanceAccess(deref,nOffset,indexinfo,ctype,am,false);
		}
		
		/// <summary>
		/// Members are reached through the shared InstancePointer register, which is never freed
		/// here. When the mode reports READ|REF, the member's address is returned. From compiler
		/// 3.5.7, the misaligned flag comes from bMisalignedParam and is dropped if the back end
		/// lacks the interface. From 3.4.3 it comes from the type's pack mode: 1, or from 3.5.6 any
		/// value 0 to 3, for members larger than one byte.
		/// </summary>
		public bool GenerateInstanceAccess(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am, bool bMisalignedParam)
		{
			
			IRegister RegIndex;
			int nScale;
			HandleIndexPreLoad(indexinfo, am, out RegIndex, out nScale);
			
			// RegPtr is always the instance-Pointer, because for
			// Dereferenced variables VariableReferences are not directly called
			// in an ExpressionDeref
			IRegister RegPtr=BackEnd.InstancePointer;

			if (am.GetAccessMode(AccessModeFlags.mode_READ | AccessModeFlags.mode_REF))
			{
				
				IRegister PtrIntReg=BackEnd.AllocateRegister(TypeClass.Pointer);
				BackEnd.CodeLoadAddress(RegPtr,RegIndex,nOffset,PtrIntReg,nScale);
				TopOfStack.Register=PtrIntReg;
			}
			else
			{
				bool bBitfieldMisaligned = false;
				IRiscBackEndMisalignedAccess iMisalignedBackend = null;

				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,7,0))
				{
					bBitfieldMisaligned = bMisalignedParam;//member variable has pack mode of struct
					iMisalignedBackend = BackEnd as IRiscBackEndMisalignedAccess;//Backend capabilities
					
					if (bBitfieldMisaligned && iMisalignedBackend == null)
					{
						bBitfieldMisaligned = false;
					}
				}
				else
				{
					if(BackEnd is IRiscBackEndMisalignedAccess && 
						APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,3,0))
					{
						IUserdefType UserDefType = ((IExpression)deref).Type as IUserdefType;
						if (UserDefType != null)
						{
							ISignature4 symType = Adapter.FindSignature(UserDefType.SignatureId) as ISignature4;
							if (symType != null && Adapter.GetTypeSize(ctype.Class) > 1)
							{
								//PackMode==1 means becomes packed (Bits of singular Element are interleaved), other values aligned
								if (symType.PackMode == 1 
									|| (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,6,0)
										&& symType.PackMode >= 0 && symType.PackMode < 4)  
									)//Bit's of singular Element shouldn't be interleaved (and thus misaligned)
								{
									iMisalignedBackend = BackEnd as IRiscBackEndMisalignedAccess;//Backend capabilities
									bBitfieldMisaligned = true;
								}
							}
						}
					}
				}			
					
				if (am.GetAccessMode(AccessModeFlags.mode_READ))
				{
					// A read loads into a new register of the member's class.
					IRegister reg=BackEnd.AllocateRegister(ctype.Class);
					if (bBitfieldMisaligned)
					{
						iMisalignedBackend.CodeLoadMisaligned(ctype.Class,
							RegPtr,RegIndex,nOffset,reg,nScale);
					}
					else
					{
						BackEnd.CodeLoad(ctype.Class,RegPtr,RegIndex,nOffset,reg,nScale);
					}
					TopOfStack.Register=reg;
				}
				else if (am.GetAccessMode(AccessModeFlags.mode_WRITE))
				{
					IRegister reg=TopOfStack.Register;
					if (bBitfieldMisaligned)
					{
						iMisalignedBackend.CodeStoreMisaligned(ctype.Class,RegPtr,
							RegIndex,nOffset,reg,nScale);
					}
					else
					{
						BackEnd.CodeStore(ctype.Class,RegPtr,RegIndex,nOffset,reg,nScale);
					}
				}
				else if (am.GetAccessMode(AccessModeFlags.mode_SET) || 
						am.GetAccessMode(AccessModeFlags.mode_RESET))
				{
					// Same skip-on-zero SET and RESET scheme as for global variables, using the
					// misaligned store when needed.
					string stEndLabel=Adapter.MakeUniqueLabel("SETRESET_END");
					IRegister reg=TopOfStack.Register;

					GenerateJump(Operator.Equal,ctype.Class,reg,0L,stEndLabel);
					if (am.GetAccessMode(AccessModeFlags.mode_SET))
					{
						if (bBitfieldMisaligned)
						{
							iMisalignedBackend.CodeStoreMisaligned(ctype.Class,
								RegPtr,RegIndex,nOffset,reg,nScale);
						}
						else
						{
							BackEnd.CodeStore(ctype.Class,RegPtr,RegIndex,nOffset,reg,nScale);
						}
					}else
					{
						IRegister regHelper=BackEnd.AllocateRegister(TypeClass.DWord);
						BackEnd.CodeLoadConstant(0,TypeClass.DWord,regHelper);
						if (bBitfieldMisaligned)
						{
							iMisalignedBackend.CodeStoreMisaligned(ctype.Class,
								RegPtr,RegIndex,nOffset,regHelper,nScale);
						}
						else
						{
							BackEnd.CodeStore(ctype.Class,RegPtr,RegIndex,nOffset,regHelper,nScale);
						}
						BackEnd.FreeRegister(regHelper);
					}
					BackEnd.DefineLabel(stEndLabel);
				}
				else
				{
					BackEnd.Assert(false, "AccessMode not defined!");
				}
			}
			HandleIndexPostLoad(indexinfo, RegIndex);

			return true;
		}

		public bool Generate(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am)
		{
			return Generate(deref,nOffset,indexinfo,ctype,am,false);
		}
		
		/// <summary>
		/// Accesses memory through a pointer. The base is evaluated into RegPtr and freed at the
		/// end. An address result frees the base and the index early and returns. The misaligned
		/// flag is chosen as in GenerateInstanceAccess, except that the pack-mode check also
		/// requires a user-defined type.
		/// </summary>
		public bool Generate(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am, bool bMisalignedParam)
		{
			IRegister RegIndex;
			int nScale;
			HandleIndexPreLoad(indexinfo, am, out RegIndex, out nScale);
			
			PushAttributes();
				Adapter.Generate(deref.Base);
				IRegister RegPtr=TopOfStack.Register;
			PopAttributes();

			if (am.GetAccessMode(AccessModeFlags.mode_READ | AccessModeFlags.mode_REF))
			{
								
				IRegister PtrIntReg=BackEnd.AllocateRegister(TypeClass.Pointer);
				BackEnd.CodeLoadAddress(RegPtr,RegIndex,nOffset,PtrIntReg, nScale);
				BackEnd.FreeRegister(RegPtr);
				HandleIndexPostLoad(indexinfo, RegIndex);
				TopOfStack.Register=PtrIntReg;
				return true;
			}
			
			bool bBitfieldMisaligned = false;
			IRiscBackEndMisalignedAccess iMisalignedBackend = null;

			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,7,0))
			{
				bBitfieldMisaligned = bMisalignedParam;//member variable has pack mode of struct
				iMisalignedBackend = BackEnd as IRiscBackEndMisalignedAccess;//Backend capabilities
				
				if (bBitfieldMisaligned && iMisalignedBackend == null)
				{
					bBitfieldMisaligned = false;
				}
			}
			else if(BackEnd is IRiscBackEndMisalignedAccess && 
					((IExpression)deref).Type.Class == TypeClass.Userdef && 
						APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,3,0))
			{
				IUserdefType UserDefType = ((IExpression)deref).Type as IUserdefType;
				if (UserDefType != null)
				{
					ISignature4 symType = Adapter.FindSignature(UserDefType.SignatureId) as ISignature4;
					if (symType != null && Adapter.GetTypeSize(ctype.Class) > 1)
					{
						//PackMode==1 means becomes packed (Bits of singular Element are interleaved), other values aligned
						if (symType.PackMode == 1 
							||(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,6,0) 
								&& symType.PackMode >= 0 && symType.PackMode < 4))//Bit's of singular Element shouldn't be interleaved (and thus misaligned)
						{
							iMisalignedBackend = BackEnd as IRiscBackEndMisalignedAccess;//Backend capabilities
							bBitfieldMisaligned = true;
						}
					}
				}
			}
				
			// Stays true unless the loaded value reuses RegPtr as its destination, in which case
			// the base must not be freed.
			bool bOtherRegPtr = true;
			
			if (am.GetAccessMode(AccessModeFlags.mode_READ))
			{
				IRegister reg=null;
				// A pointer-class read with the ReuseInstancePointer property loads the new
				// pointer over the base register itself.
				if (ctype.Class == TypeClass.Pointer && BackEnd is IRiscBackEnd4 
					&& (BackEnd as IRiscBackEnd4).GetProperty(CodegeneratorProperties.ReuseInstancePointer)){
					reg = RegPtr;
					bOtherRegPtr = false;//reuse instance pointer: set BackEnd.FreeRegister(flag) false
				}else{
					reg = BackEnd.AllocateRegister(ctype.Class);
				}
				if (bBitfieldMisaligned)
				{
					iMisalignedBackend.CodeLoadMisaligned(ctype.Class,
						RegPtr,RegIndex,nOffset,reg,nScale);
				}
				else
				{
					BackEnd.CodeLoad(ctype.Class,RegPtr,RegIndex,nOffset,reg,nScale);
				}

				TopOfStack.Register=reg;
			}
			else if (am.GetAccessMode(AccessModeFlags.mode_WRITE))
			{
				IRegister reg=TopOfStack.Register;
				if (bBitfieldMisaligned)
				{
					iMisalignedBackend.CodeStoreMisaligned(ctype.Class,
						RegPtr,RegIndex,nOffset,reg,nScale);
				}
				else
				{
					BackEnd.CodeStore(ctype.Class,RegPtr,RegIndex,nOffset,reg,nScale);
				}
			}
			else if (am.GetAccessMode(AccessModeFlags.mode_SET) || 
					am.GetAccessMode(AccessModeFlags.mode_RESET))
			{
				string stEndLabel=Adapter.MakeUniqueLabel("SETRESET_END");
				IRegister reg=TopOfStack.Register;

				GenerateJump(Operator.Equal,ctype.Class,reg,0L,stEndLabel);
				if (am.GetAccessMode(AccessModeFlags.mode_SET))
				{
					if (bBitfieldMisaligned)
					{
						iMisalignedBackend.CodeStoreMisaligned(ctype.Class,
							RegPtr,RegIndex,nOffset,reg,nScale);
					}
					else
					{
						BackEnd.CodeStore(ctype.Class,RegPtr,RegIndex,nOffset,reg,nScale);
					}
				}else
				{
					IRegister regHelper=BackEnd.AllocateRegister(TypeClass.DWord);
					BackEnd.CodeLoadConstant(0,TypeClass.DWord,regHelper);
					if (bBitfieldMisaligned)
					{
						iMisalignedBackend.CodeStoreMisaligned(ctype.Class,
							RegPtr,RegIndex,nOffset,regHelper,nScale);
					}
					else
					{
						BackEnd.CodeStore(ctype.Class,RegPtr,RegIndex,nOffset,regHelper,nScale);
					}
					BackEnd.FreeRegister(regHelper);
				}
				BackEnd.DefineLabel(stEndLabel);
			}
			else
			{
				BackEnd.Assert(false, "AccessMode not defined!");
			}
			HandleIndexPostLoad(indexinfo, RegIndex);
			
			if (bOtherRegPtr){
				BackEnd.FreeRegister(RegPtr);
			}
			return true;
		}

        /// <summary>
        /// Skips to a local end label when the switch value is below the low bound or above the
        /// high bound; otherwise it jumps to the case label. For example, 3..7 with a switch value
        /// of 5 makes neither test jump. The switch register and the case label come from the
        /// attributes that the case label generator set. Literal bounds use immediate comparisons,
        /// with fallbacks.
        /// </summary>
        public bool Generate(ICaseRangeExpression caserange)
        {
            string stCaseRangeEnd=Adapter.MakeUniqueLabel("__CaseRangeEnd__");
            TypeClass tc=caserange.Low.Type.Class;
            IRegister RegSwitch=GetRegSwitch(caserange);
            string stCaseLabel=GetLabel(caserange);
            BackEnd.Assert (RegSwitch!=null, "Case range switch register == null");
            BackEnd.Assert (stCaseLabel!=null, "Case range switch label == null");

            bool bhandled=false;
            if (caserange.Low.IsLiteral)
            {
                Int64Union int64union=Int64Union.Empty();
                bool bgetlit=GetLiteral(caserange.Low.Literal(m_scope),tc, ref int64union);
                if (bgetlit)
                {
                    if (BackEnd.CodeJump(Operator.Less,tc,RegSwitch,(long)int64union.m_long,stCaseRangeEnd))
                    {
                        bhandled=true;
                    }
                    else
                    {
                        IRegister regCmp=BackEnd.AllocateRegister(tc);
                        if (BackEnd.CodeOperatorConst(Operator.Less,tc,RegSwitch,(long)int64union.m_long,ref regCmp,false))
                        {
                            BackEnd.CodeJump(regCmp,stCaseRangeEnd,false);
                            BackEnd.FreeRegister(regCmp);
                            bhandled=true;
                        }
                        else
                        {
                            BackEnd.FreeRegister(regCmp);
                        }
                    }
                }
            }
            // A non-literal bound, or a literal the back end could not compare, is generated into
            // a register and compared there.
            if (!bhandled)
            {
                PushAttributes();
                    Adapter.Generate(caserange.Low);
                    IRegister regComp=TopOfStack.Register;
                PopAttributes();
                BackEnd.CodeOperator(Operator.Less,tc,RegSwitch,regComp,ref regComp);
                BackEnd.CodeJump(regComp,stCaseRangeEnd,false);
                BackEnd.FreeRegister(regComp);
            }

            bhandled=false;
            tc=caserange.High.Type.Class;
            if (caserange.High.IsLiteral)
            {
                Int64Union int64union=Int64Union.Empty();
                bool bgetlit=GetLiteral(caserange.High.Literal(m_scope),tc,ref int64union);
                if (bgetlit)
                {
                    if (BackEnd.CodeJump(Operator.Greater,tc,RegSwitch,(long)int64union.m_long,stCaseRangeEnd))
                    {
                        bhandled=true;
                    }
                    else
                    {
                        IRegister regCmp=BackEnd.AllocateRegister(tc);
                        if (BackEnd.CodeOperatorConst(Operator.Greater,tc,RegSwitch,(long)int64union.m_long,ref regCmp,false))
                        {
                            BackEnd.CodeJump(regCmp,stCaseRangeEnd,false);
                            BackEnd.FreeRegister(regCmp);
                            bhandled=true;
                        }
                        else
                        {
                            BackEnd.FreeRegister(regCmp);
                        }
                    }
                }
            }
            if (!bhandled)
            {
                PushAttributes();
                    Adapter.Generate(caserange.High);
                    IRegister regComp=TopOfStack.Register;
                PopAttributes();
                BackEnd.CodeOperator(Operator.Greater,tc,RegSwitch,regComp,ref regComp);
                BackEnd.CodeJump(regComp,stCaseRangeEnd,false);
                BackEnd.FreeRegister(regComp);
            }

            BackEnd.CodeJump(stCaseLabel);
            BackEnd.DefineLabel(stCaseRangeEnd);
            return true;
        }
        		
		/// <summary>
		/// For each element that the jump table has not already labelled, emits a jump to this
		/// label's "CASE" label when the switch equals the element. Literals use immediate forms.
		/// Any other element gets the switch register and label as attributes and is then
		/// generated: ranges branch by themselves and leave no register, while plain expressions
		/// return a value that is compared here.
		/// </summary>
		public bool Generate(ICaseLabelStatement caselabel)
        	{
	            IRegister RegSwitch=GetRegSwitch(caselabel);
	            
	            BackEnd.Assert (RegSwitch!=null, "Case label switch register == null");

				bool bhandled=false;
				
				string stEndCaseLabel=Adapter.MakeUniqueLabel("CASE");

				for (int i=0;i<caselabel.cases.Length;i++)
				{
					TypeClass tc=caselabel.cases[i].Type.Class;
					if ( GetLabel(caselabel.cases[i]) == null )
					{
						if (m_bDisassemble)
						{
							string stInfoText=caselabel.cases[i].ToString();
							AppendComment(stInfoText);
						}

	               		if (caselabel.cases[i].IsLiteral)
	               		{
	                        Int64Union int64union=Int64Union.Empty();
	                        bool bgetlit=GetLiteral(caselabel.cases[i].Literal(m_scope),tc,ref int64union);
	                        if (bgetlit)
	                        {
								bhandled=true;
	                            // A successful branch goes straight to the next element; the
	                            // fallbacks run only if the immediate compare-and-branch is not
	                            // available.
	                            if (BackEnd.CodeJump(Operator.Equal,tc,RegSwitch,(long)int64union.m_long,stEndCaseLabel))
	                            {
	                            	continue;
	                            }
	                            else
	                            {
	                                IRegister regCmp=BackEnd.AllocateRegister(tc);
	                                if (BackEnd.CodeOperatorConst(Operator.Equal,tc,RegSwitch,(long)int64union.m_long,ref regCmp,false))
	                                {
	                                    BackEnd.CodeJump(regCmp,stEndCaseLabel,false);
	                                    BackEnd.FreeRegister(regCmp);
	                                    continue;
	                                }
	                                else
	                                {
	                                    BackEnd.FreeRegister(regCmp);
	                                }
	                            }
	                        }
	               		}
	               		
	               		SetRegSwitch(caselabel.cases[i], RegSwitch);
	               		SetLabel(caselabel.cases[i], stEndCaseLabel);

						PushAttributes();
							Adapter.Generate(caselabel.cases[i]);
							IRegister reg=TopOfStack.Register;
						PopAttributes();
						bhandled=true;
						if (reg!=null)
						{
							if (BackEnd.CodeJump(Operator.Equal,tc,reg,RegSwitch,stEndCaseLabel))
							{
								BackEnd.FreeRegister(reg);
							}
							else 
							{
								BackEnd.CodeOperator(Operator.Equal,tc,reg,RegSwitch,ref reg);
								BackEnd.CodeJump(reg,stEndCaseLabel,false);
								BackEnd.FreeRegister(reg);
							}
						}
					} 
				}
                // The label is attached to the case label only when some comparison was emitted;
                // the case statement defines it before the body.
                if (bhandled) SetLabel(caselabel,stEndCaseLabel);
				return true;
	        }

        	///<summary> Generates a jumptable for an IExprement of kind ICaseStatement</summary>
	        private void GenerateJumpTable(ICaseStatement casest, IRegister RegSwitch)
	        {
	            TypeClass tc=casest.Switch.Type.Class;
	
	            IJumpTable[] jumptables=Adapter.MakeJumpTables(casest, 5);
	
	            for (int i=0; i<jumptables.Length; i++)
	            {
	                IRiscJumpTable rjt = BackEnd.CreateJumpTable (tc, jumptables[i].Start, jumptables[i].End);
	                if (rjt == null)
	                    return;
	                
		            for (int j=0; j<jumptables[i].Count; j++)
		            {
		                string stCaseLabel=Adapter.MakeUniqueLabel("JT")+"_"+i;
		                Int64Union int64union=Int64Union.Empty();
		                if (!GetLiteral(jumptables[i][j].Literal(m_scope),tc,ref int64union))
	                	{
			                BackEnd.Assert(false, "Literal value expected");
	                	}
	                	// Each entry's literal must fall inside the table's Start..End range, or
	                	// the assertion fires.
	                	BackEnd.Assert(int64union.m_long >= jumptables[i].Start
	                			&& int64union.m_long <= jumptables[i].End,
                    			"Unknown jumptable entry");
		                SetLabel(jumptables[i][j],stCaseLabel);
		              	
		                rjt.AddLabel (stCaseLabel, int64union.m_long);
		            }
	                BackEnd.CodeJumpTable (RegSwitch, rjt);
	            }
	        }
	        
	    	/// <summary>
	    	/// Evaluates the switch once, then jump tables, then comparisons for every case label.
	    	/// Falling through all of them runs ELSE, if present, and jumps to the end. After that
	    	/// come the bodies, each preceded by its labels; each body except the last jumps to the
	    	/// end. The switch register is freed before the bodies because they never read it.
	    	/// </summary>
	    	public bool Generate(ICaseStatement casest)
	        {
	            string stCase=Adapter.GetOperatorText(Operator.Case);
	            string stOf=Adapter.GetOperatorText(Operator.Of);

				string stInfoText;		
				if (m_bDisassemble)
				{
					stInfoText=string.Format("{0} ({1}) {2}", stCase, casest.Switch.ToString(),stOf);
					AppendComment(stInfoText);
				}

	            string stEndcase=Adapter.GetOperatorText(Operator.EndCase);
	            string stEndCaseLabel=Adapter.MakeUniqueLabel(stEndcase);
	
	            PushAttributes();
	            	Adapter.Generate(casest.Switch);
	            	IRegister RegSwitch=TopOfStack.Register;
	            PopAttributes();
	            
	            //use JumpTable For IExprement CaseStatement
	            GenerateJumpTable(casest,RegSwitch);
	
				ICase[] cases=casest.Cases;
				foreach (ICase onecase in cases)
				{
					//Generate Labels
		            SetRegSwitch(onecase.Label, RegSwitch);
					PushAttributes();
						Adapter.Generate(onecase.Label);
					PopAttributes();
				}
	
				BackEnd.FreeRegister(RegSwitch);
	
				if (casest.Else != null)
				{

					if (m_bDisassemble)
					{
						AppendComment(Adapter.GetOperatorText(Operator.Else));
					}

					BackEnd.DefineBreakpoint( casest.Else );				
	            	PushAttributes();
	            		Adapter.Generate(casest.Else);
	           	 	PopAttributes();
					BackEnd.CodeJump(stEndCaseLabel);	        				
	            }
				else
				{
						BackEnd.CodeJump(stEndCaseLabel);
				}

		        {
		        	int i;
			        for (i = 0; i < cases.Length; i++)
			        {
					ICase onecase=cases[i];
					{
					string stCaseLabel=GetLabel(onecase.Label);
					// The label exists only if a comparison or a jump table entry targets this
					// case.
					if (stCaseLabel != null)
					{
						BackEnd.DefineLabel(stCaseLabel);
					}
					for (int j=0; j<onecase.Label.cases.Length; j++)
					{
					    string stCaseRangeEnd=GetLabel(onecase.Label.cases[j]);
                        			if (stCaseRangeEnd != null)
                        			{
                        			    BackEnd.DefineLabel(stCaseRangeEnd);
                        			}										
					}

					BackEnd.DefineBreakpoint( onecase.Controlled );				
					PushAttributes();
						Adapter.Generate(onecase.Controlled);
					PopAttributes();

					// The last body needs no jump because the end label follows it directly.
					if (i != cases.Length-1) BackEnd.CodeJump(stEndCaseLabel);
			        }
			}
		        }
				
				if (m_bDisassemble)
				{
					AppendComment(stEndcase);
				}

	            BackEnd.DefineLabel(stEndCaseLabel);
	            return true;
        	}

		public bool Generate(IBreakPointStatement bpstate)
		{
			BackEnd.DefineBreakpoint(bpstate);
			return true;
		}

        	/// <summary>
		///	CodeBlock for string copy, either by calling the corresponding 
		///	external function, or in-line machine code sequence.
		/// </summary>
		public void CodeStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc)
		{
			//immediately return when TargetSettings property for CallMemoryRoutines = true
			if (CodeCallStringCopy(RegSrc,RegDest,uiSize, tc)){
				return;
			} else {
				CodeInlineStringCopy(RegSrc,RegDest,uiSize, tc);
			}
		}
		
		/// <summary>
		/// From compiler 3.5.4, the whole buffer is copied with the memcopy routine when it is
		/// available, and then a terminator is written at the last element: offset size-1 as a byte
		/// for STRING, size-2 as a word for WSTRING. For example, an 81-byte STRING gets a zero
		/// byte at offset 80.
		/// </summary>
		private bool CodeCallStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc)
		{
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,4,0)){
				if (CodeCallMemcopy(RegSrc, RegDest, uiSize))
				{
					TypeClass ioseg=TypeClass.Byte;
					switch(tc)
					{
						case TypeClass.String:
							uiSize--;
							break;
						case TypeClass.WString:
							ioseg=TypeClass.Word;
							uiSize-=2;
							break;
						default:
							BackEnd.Assert (false, "Type STRING expected");
							break;
					}
				
					IRegister RegConst=BackEnd.AllocateRegister(TypeClass.DWord);
					BackEnd.CodeLoadConstant(0,TypeClass.DWord,RegConst);
					BackEnd.CodeStore(ioseg,RegDest,null,(int)uiSize,RegConst,-1);
					BackEnd.FreeRegister(RegConst);
					return true;
				}
			}
		
			return false;	
		}
		
		/// <summary>
		/// Copies one element at a time, from index 0 until the index reaches size-1 (STRING) or
		/// size-2 (WSTRING), stepping 1 or 2, then stores a zero terminator at the final index. For
		/// example, an 81-byte STRING copies indexes 0 to 79 and writes 0 at 80.
		/// </summary>
		public void CodeInlineStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc)
		{
			if (m_bDisassemble)
			{
				BackEnd.AppendComment ("stringcopy");
			}

			byte bincr=1;
			TypeClass ioseg=TypeClass.Byte;
			switch(tc)
			{
				case TypeClass.String:
					uiSize--; // string terminator not copied
					break;
				case TypeClass.WString:
					bincr=2;
					ioseg=TypeClass.Word;
					uiSize-=2; // string terminator not copied
					break;
				default:
					BackEnd.Assert (false, "Type STRING expected");
					break;
			}
			IRegister RegChar=BackEnd.AllocateRegister(TypeClass.DWord);
			IRegister RegIndex=BackEnd.AllocateRegister(TypeClass.Byte);
			BackEnd.CodeLoadConstant(0,TypeClass.DInt,RegIndex);
			//Generate Labels
			string stLabelLoop=Adapter.MakeUniqueLabel("__StringCopyStart__" );
			string stLabelEnd=Adapter.MakeUniqueLabel("__StringCopyEnd__");
			// Loop head: the exit test against uiSize falls back from compare-and-branch, to an
			// immediate compare, to a register compare in RegChar.
			BackEnd.DefineLabel (stLabelLoop);
			// CODE: if (uiindex>=uiSize) goto stLabelEnd 
			if ( !BackEnd.CodeJump(Operator.GreaterEqual,TypeClass.DInt,RegIndex,(long)uiSize,stLabelEnd ) )
			{
				if (!BackEnd.CodeOperatorConst(Operator.GreaterEqual,TypeClass.DInt,RegIndex,(long)uiSize,ref RegChar, false))
				{
					BackEnd.CodeLoadConstant((long)uiSize, TypeClass.DInt, RegChar);
					BackEnd.CodeOperator(Operator.GreaterEqual, TypeClass.DInt,RegIndex,RegChar,ref RegChar);
				}
				BackEnd.CodeJump(RegChar,stLabelEnd,false);
			}
			// CODE: RegTyp[uiindex] := Reg[uiindex]
			BackEnd.CodeLoad (ioseg, RegSrc, RegIndex, 0, RegChar, -1);
			BackEnd.CodeStore (ioseg, RegDest, RegIndex, 0, RegChar, -1);
			BackEnd.CodeIncrement ( RegIndex, bincr );
			BackEnd.CodeJump ( stLabelLoop );
			// Define label for end of loop
			BackEnd.DefineLabel (stLabelEnd);
			BackEnd.CodeLoadConstant ( 0, TypeClass.DWord, RegChar );
			BackEnd.CodeStore (ioseg, RegDest, RegIndex, 0, RegChar, -1);
			BackEnd.FreeRegister(RegIndex);
			BackEnd.FreeRegister(RegChar);
		}
		
		/// <summary>
		/// CopyBlock of memory, either by calling a C-function, 
		/// or generating inline code.
		/// </summary>
		public void CodeMemcopy(IRegister RegSrc, IRegister RegDest, uint count)
		{
			// Uses the external memcopy routine when it can be located, and the inline byte loop
			// otherwise.
			if (CodeCallMemcopy(RegSrc, RegDest, count)){
				return;
			} else {
				CodeInlineMemcopy(RegSrc, RegDest, count);
			}
		}
		
		/// <summary>
		/// Call a memcopy function
		/// 
		/// First look for a signature named __MEMCOPY; 
		/// If the signature exists search the implicit function pointers
		/// for the variable SIGNATURE__[id]__FP__ADDRESS.
		/// </summary>
		/// <param name="RegSrc">Source register</param>
		/// <param name="RegDest">Destination register</param>
		/// <param name="uiCount">Count</param>
		/// <returns>false if code for memcopy routine not generated</returns>
		private bool CodeCallMemcopy(IRegister RegSrc, IRegister RegDest, uint uiCount)
		{
			// Needs compiler 3.5.4 or later, exactly one __MEMCOPY signature, exactly one
			// IMPLICIT_FUNCTION_POINTERS signature, and a variable SIGNATURE__<id>__FP__ADDRESS in
			// it. If any of these is missing, it returns false and emits nothing.
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,4,0)){
				ISignature sigCandidate_memcopy = null;
				string stCandidate_signame_memcopy = "__MEMCOPY";
				
				const string stCandidate_signame_implicitfp = "IMPLICIT_FUNCTION_POINTERS";
				ISignature sigCandidate_implicitfp = null;
				
				// try to find signature __MEMCOPY
				ISignature[] sigCands = Scope.FindSignature(stCandidate_signame_memcopy);
				if ((sigCands != null) && (sigCands.Length == 1))
				{
					// Signature found
					sigCandidate_memcopy = sigCands[0];
				}
				
				if (sigCandidate_memcopy != null)
				{
					// try to find signature for implicit function pointers
					sigCands = Scope.FindSignature(stCandidate_signame_implicitfp);
					
					if ((sigCands != null) && (sigCands.Length == 1))
					{
						// signature for impl.fp.found
						sigCandidate_implicitfp = sigCands[0];
					}
					
					if (sigCandidate_implicitfp != null)
					{
						// search for the variable SIGNATURE__[id]__FP__ADDRESS
						string stCandidate_varname_address = 
							"SIGNATURE__"+sigCandidate_memcopy.Id+"__FP__ADDRESS";
						IVariable varCandidate_address =
							sigCandidate_implicitfp[stCandidate_varname_address];
						
						if (varCandidate_address != null)
						{
							if (m_bDisassemble)
							{
								BackEnd.AppendComment ("call __memcopy");
							}

							// Mark that external call is to follow
							// check target setting and push informations
							// on stack to call calcIntegrationTime()
							object oCallInfo = null;
							if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,7,30)) {
								oCallInfo = BackEnd9.PrepareCall(true);
							}
							
							// Can be directly used, no need to check for
							// other types (e.g. __wmemcopy) as the 
							// types of pointers in signatures are ANY_SIZED
							// and in so the pointers are directly adressing
							// the pointed value
							BackEnd.CodeAllocateStack(sigCandidate_memcopy.Size);
							// Parameter slots are spaced by the size of the address variable's
							// type: destination at 0, source at one size, count at two sizes above
							// ParameterDisplacement. With 4-byte pointers that gives 0, 4 and 8.
							int iSizeEl=varCandidate_address.CompiledType.Size(Scope);
							BackEnd.CodeStore(TypeClass.Pointer, BackEnd.StackPointer, null, 
								ParameterDisplacement+0, RegDest, -1);
							BackEnd.CodeStore(TypeClass.Pointer, BackEnd.StackPointer, null, 
								ParameterDisplacement+iSizeEl, RegSrc, -1);
							IRegister RegCount = BackEnd.AllocateRegister(TypeClass.Pointer);
							BackEnd.CodeLoadConstant(uiCount , TypeClass.DWord, RegCount);
							BackEnd.CodeStore(TypeClass.DWord, BackEnd.StackPointer,
									null, ParameterDisplacement+2*iSizeEl, RegCount, -1);
							
							int nPointerOffset=varCandidate_address.DataLocation.Offset;
							int nPointerArea=varCandidate_address.DataLocation.Area;
							int nOffset= 0;
							
							// Get memory location of variable containing
							// the first instruction of the signature
							IRegister RegPtr=null;
							if (BackEnd is IRiscBackEnd3)
							{
								/// BackEnd-specific, see IRiscBackEnd3.GetGlobalDataPointer
								RegPtr=(BackEnd as IRiscBackEnd3).GetGlobalDataPointer(TypeClass.Pointer,
											nPointerOffset,nPointerArea,out nOffset);
							}
							else
							{
								RegPtr=BackEnd.GetGlobalDataPointer(
									nPointerOffset,
									nPointerArea,
									out nOffset);
							}							
							
							// Call function
							BackEnd.CodeLoad(TypeClass.Pointer, RegPtr, null,
								nOffset, RegCount, -1);
							CodeCall(RegCount,true,sigCandidate_memcopy);
							BackEnd.CodeFreeStack(sigCandidate_memcopy.Size);
							BackEnd.FreeRegister(RegCount);

							// function need to set drv timebase
							if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,7,30) ) {
								BackEnd9.FinishCall(true, oCallInfo);
							}
							
							if (BackEnd8!=null
									 && m_bGenerateBreakpointMarkAfterExternalCall)
							{
								BackEnd8.CodeNops();
							}							
							
							return true;
						}
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Memcopy-routine implemented with plain assembler code
		/// </summary>
		public void CodeInlineMemcopy(IRegister RegSrc, IRegister RegDest, uint count)
		{
			if (m_bDisassemble)
			{
				BackEnd.AppendComment ("memcopy");
			}
			IRegister RegChar=BackEnd.AllocateRegister(TypeClass.Byte);
			IRegister RegIndex=BackEnd.AllocateRegister(TypeClass.Byte);
			BackEnd.CodeLoadConstant(0,TypeClass.DInt,RegIndex);
			//Generate Labels
			string stLabelLoop=Adapter.MakeUniqueLabel("__MemcopyStart__" );
			string stLabelEnd=Adapter.MakeUniqueLabel("__MemcopyEnd__");
			BackEnd.DefineLabel (stLabelLoop);
			// CODE: if (uiindex>=uiSize) goto stLabelEnd 
			if ( !BackEnd.CodeJump(Operator.GreaterEqual,TypeClass.DInt,RegIndex,(long)count,stLabelEnd ) )
			{
				if (!BackEnd.CodeOperatorConst(Operator.GreaterEqual,TypeClass.DInt,RegIndex,(long)count,ref RegChar,false)){
					BackEnd.CodeLoadConstant ((long)count, TypeClass.DInt, RegChar);
					BackEnd.CodeOperator (Operator.GreaterEqual, TypeClass.DInt, RegIndex, RegChar, ref RegChar);
				}
				BackEnd.CodeJump (RegChar,stLabelEnd,false);
			}
			// CODE: RegDest[uiindex] := RegSrc[uiindex]
			BackEnd.CodeLoad (TypeClass.Byte, RegSrc, RegIndex, 0, RegChar, -1);
			BackEnd.CodeStore (TypeClass.Byte, RegDest, RegIndex, 0, RegChar, -1);
			BackEnd.CodeIncrement ( RegIndex, 1 );
			BackEnd.CodeJump ( stLabelLoop );
			// Define label for end of loop
			BackEnd.DefineLabel (stLabelEnd);
			BackEnd.FreeRegister(RegIndex);
			BackEnd.FreeRegister(RegChar);
		}


		/// <summary>
		///	CodeBlock for string compare, either by calling the corresponding 
		///	external function, or in-line machine code sequence.
		/// </summary>
		public void CodeStringCompare(Operator oc, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
		{
			//immediately return when TargetSettings property for CallMemoryRoutines = true
			if (CodeCallStringCompare(oc,tc,Reg1,Reg2,ref RegDest)){
				return;
			} else {
				CodeInlineStringCompare(oc,tc,Reg1,Reg2,ref RegDest);
			}
		}
		
		/// <summary>
		/// Looks up __STRINGCOMPARE or __WSTRINGCOMPARE plus its function pointer variable, the
		/// same way as the memcopy call. It passes both string addresses, calls the routine, reads
		/// the integer at the third slot, and applies oc to that value and 0, writing into RegDest.
		/// Returns false, with nothing emitted, when any lookup fails.
		/// </summary>
		private bool CodeCallStringCompare(Operator oc, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
		{
			BackEnd.Assert (tc == TypeClass.String || tc == TypeClass.WString, "String type expected for string compare");
			
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,4,0)){
				// string compare via __STRINGCOMPARE or __WSTRINGCOMPARE
				
				ISignature sigCandidate_memcompare = null;
				string stCandidate_signame_memcompare = null;
				if (tc == TypeClass.String) {
					stCandidate_signame_memcompare = "__STRINGCOMPARE";
				}
				else {
					stCandidate_signame_memcompare = "__WSTRINGCOMPARE";
				}
				
				const string stCandidate_signame_implicitfp = 
					"IMPLICIT_FUNCTION_POINTERS";
				ISignature sigCandidate_implicitfp = null;
				
				// try to find signature __STRINGCOMPARE
				ISignature[] sigCands = Scope.FindSignature(stCandidate_signame_memcompare);
				if ((sigCands != null) && (sigCands.Length == 1))
				{
					// Signature found
					sigCandidate_memcompare = sigCands[0];
				}
				
				if (sigCandidate_memcompare != null)
				{
					// try to find signature for implicit function pointers
					sigCands = Scope.FindSignature(stCandidate_signame_implicitfp);
					
					if ((sigCands != null) && (sigCands.Length == 1))
					{
						// signature for impl.fp.found
						sigCandidate_implicitfp = sigCands[0];
					}
					
					if (sigCandidate_implicitfp != null)
					{
						// Name of variable for FP is SIGNATURE__[id]__FP__ADDRESS
						string stCandidate_varname_address = 
							"SIGNATURE__"+sigCandidate_memcompare.Id+"__FP__ADDRESS";
						IVariable varCandidate_address =
							sigCandidate_implicitfp[stCandidate_varname_address];
						
						if (varCandidate_address != null)
						{
							if (m_bDisassemble)
							{
								if (tc == TypeClass.String) {
									BackEnd.AppendComment ("call __stringcompare");
								}
								else {
									BackEnd.AppendComment ("call __wstringcompare");
								}
							}

							// Mark that external call is to follow
							// check target setting and push informations
							// on stack to call calcIntegrationTime()
							object oCallInfo = null;
							if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,7,30)) {
								oCallInfo = BackEnd9.PrepareCall(true);
							}
							
							BackEnd.CodeAllocateStack(sigCandidate_memcompare.Size);
							int iSizeEl=varCandidate_address.CompiledType.Size(Scope);
							// fill stack with inputs
							BackEnd.CodeStore(TypeClass.Pointer, BackEnd.StackPointer, null,
								ParameterDisplacement+0, Reg1, -1);
							BackEnd.CodeStore(TypeClass.Pointer, BackEnd.StackPointer, null,
								ParameterDisplacement+iSizeEl, Reg2, -1);
							
							int nPointerOffset=varCandidate_address.DataLocation.Offset;
							int nPointerArea=varCandidate_address.DataLocation.Area;
							int nOffset= 0;
							
							// Get memory location of variable containing
							// the first instruction of the signature
							IRegister RegPtr=null;
							if (BackEnd is IRiscBackEnd3)
							{
								/// BackEnd-specific, see IRiscBackEnd3.GetGlobalDataPointer
								RegPtr=(BackEnd as IRiscBackEnd3).GetGlobalDataPointer(TypeClass.Pointer,
											nPointerOffset,nPointerArea,out nOffset);
							}
							else
							{
								RegPtr=BackEnd.GetGlobalDataPointer(
									nPointerOffset,
									nPointerArea,
									out nOffset);
							}							
							
							// Call function
							IRegister RegHelper = BackEnd.AllocateRegister(TypeClass.Pointer);
							BackEnd.CodeLoad(TypeClass.Pointer, RegPtr, null,
								nOffset, RegHelper, -1);
							CodeCall(RegHelper,true,sigCandidate_memcompare);
							
							// Get String-compare-results from stack and
							// generate Code for the comparison 
							// signature: func(in1:*const Any, in2:*const Any, out:Int):Int;
							// we do not care about the types of input parameters
							// because they are ANY_STRING - direct address
							BackEnd.CodeLoad(TypeClass.DWord, BackEnd.StackPointer, null, 
								ParameterDisplacement + 2 * iSizeEl, RegHelper, -1);
							BackEnd.CodeFreeStack (sigCandidate_memcompare.Size);
							if (!BackEnd.CodeOperatorConst (oc, TypeClass.DInt, 
									RegHelper, 0L, ref RegDest, false))
							{
								IRegister RegConst=BackEnd.AllocateRegister(TypeClass.DWord);
								BackEnd.CodeLoadConstant(0,TypeClass.DWord,RegConst);
								BackEnd.CodeOperator(oc,TypeClass.DInt,RegHelper,RegConst,ref RegDest);
								BackEnd.FreeRegister(RegConst);
							}
							BackEnd.FreeRegister(RegHelper);

							// function need to set drv timebase
							if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,7,30) ) {
								BackEnd9.FinishCall(true, oCallInfo);
							}

							if (BackEnd8!=null
									 && m_bGenerateBreakpointMarkAfterExternalCall)
							{
								BackEnd8.CodeNops();
							}	
							return true;
						}
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Loads one element from each string at the current index, stops as soon as either is
		/// zero, and otherwise advances and repeats while the two are equal. oc is then applied to
		/// the last loaded pair. For example, "AB" against "AC" stops at index 1 and compares 'B'
		/// with 'C'.
		/// </summary>
		public void CodeInlineStringCompare(Operator oc, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
		{
			IRegister RegInput1=BackEnd.AllocateRegister(TypeClass.Word);
			IRegister RegInput2=BackEnd.AllocateRegister(TypeClass.Word);
			IRegister RegBoolOut=BackEnd.AllocateRegister(TypeClass.Bool);
			IRegister RegIntCount=BackEnd.AllocateRegister(TypeClass.DWord);
			TypeClass io=TypeClass.Byte;
			byte bincr=1;
			if (tc == TypeClass.WString) {
				io=TypeClass.Word;
				bincr=2;
			}

			m_Int64Union.m_ulong = 0;
			BackEnd.CodeLoadConstant(m_Int64Union.m_long , TypeClass.DWord, RegIntCount);
			//Generate Labels
			string stLabelBeginCmp=Adapter.MakeUniqueLabel("__STRCMPSTART__" );
			string stLabelEndCmp=Adapter.MakeUniqueLabel("__STRCMPEND__");
			BackEnd.DefineLabel (stLabelBeginCmp);
			// CODE: _io1=_reg1[_index]
			BackEnd.CodeLoad (io, Reg1, RegIntCount, 0, RegInput1, -1);
			// CODE: _io2=_reg2[_index]
			BackEnd.CodeLoad (io, Reg2, RegIntCount, 0, RegInput2, -1);
		        // CODE: if (_io1 == 0) goto stLabelEndCmp 
		        BackEnd.CodeJump ( RegInput1, stLabelEndCmp, true );
			// CODE: if (_io2 == 0) goto stLabelEndCmp 
		        BackEnd.CodeJump ( RegInput2, stLabelEndCmp, true );
			// CODE: Index=Index+increment(1/2)
			BackEnd.CodeIncrement(RegIntCount, bincr);
			// CODE: RegBoolOut = Reg1[_index]=Reg2[_index]
			BackEnd.CodeOperator(Operator.E, io, RegInput1, RegInput2, ref RegBoolOut);
			// CODE: if (RegBoolOut) goto stLabelBeginCmp 
		        BackEnd.CodeJump(RegBoolOut, stLabelBeginCmp, false);
			// Define label for end of loop
			BackEnd.DefineLabel (stLabelEndCmp);
			BackEnd.CodeOperator (oc, io, RegInput1, RegInput2, ref RegDest);
			BackEnd.FreeRegister(RegIntCount);
			BackEnd.FreeRegister(RegBoolOut);
			BackEnd.FreeRegister(RegInput2);
			BackEnd.FreeRegister(RegInput1);
		}

        	/// <summary>
        	/// CodeMinMax
        	/// </summary>
		public void CodeMinMax(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2)
		{
			string stLabelJump=Adapter.MakeUniqueLabel("__MINMAXLABEL");
			IRegister RegComp=BackEnd.AllocateRegister(TypeClass.Bool);
			BackEnd.CodeOperator(Operator.Greater,tc,Reg1,Reg2,ref RegComp);
			BackEnd.CodeJump(RegComp,stLabelJump,op==Operator.Min);
        		
			BackEnd.CodeMove(Reg2,Reg1);
			BackEnd.DefineLabel(stLabelJump);
			BackEnd.FreeRegister(RegComp);
		}

        	/// <summary>
        	/// CodeSel
        	/// </summary>
		public void CodeSel(TypeClass tc, IRegister Reg1, IRegister Reg2, IRegister RegDest)
		{
			string stLabelJump=Adapter.MakeUniqueLabel(Operator.Sel.ToString()+"_END");
			
			m_Int64Union.m_ulong=1;
			if (!BackEnd.CodeOperatorConst(Operator.Equal,TypeClass.Bool,Reg1,m_Int64Union.m_long,ref Reg1,false))
			{
				IRegister reg=BackEnd.AllocateRegister(TypeClass.Bool);
				BackEnd.CodeLoadConstant(m_Int64Union.m_long,TypeClass.Bool,reg);
				BackEnd.CodeOperator(Operator.Equal,TypeClass.Bool,Reg1,reg,ref Reg1);
				BackEnd.FreeRegister(reg);
			}
			BackEnd.CodeJump(Reg1,stLabelJump,false);
			BackEnd.CodeMove(Reg2,RegDest);
			BackEnd.DefineLabel(stLabelJump);
		}
		
		/// <summary>
		/// 64-bit operands are register pairs, each half addressed through PartnerReg. For
		/// equality, both halves are compared and the results combined with AND (OR for not-equal).
		/// For ordering, the partner halves decide with the type's signedness unless they are
		/// equal; then the other halves decide, compared as unsigned DWord. For example, partners 0
		/// and 0 with halves 5 and 3 give 5 &gt; 3.
		/// </summary>
		public void CodeLIntegerCompare(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
		{
			BackEnd.Assert(Adapter.IsLType(tc) && !Adapter.IsReal(tc),
					"Invalid type for LCompare");
			switch (op)
			{
				case Operator.Equal:
				case Operator.NotEqual:
				case Operator.E:
				case Operator.NE:
				{
					IRegister tmp = BackEnd.AllocateRegister(TypeClass.DWord);
					BackEnd.CodeOperator(op, TypeClass.DWord, Reg1, Reg2, 
						ref tmp);
					BackEnd.CodeOperator(op, TypeClass.DWord, Reg1.PartnerReg, 
						Reg2.PartnerReg, ref RegDest);
					if (op == Operator.Equal || op == Operator.E)
					{
						BackEnd.CodeOperator(Operator.And, TypeClass.Bool, RegDest, tmp, ref RegDest);
					}
					else
					{
						BackEnd.CodeOperator(Operator.Or, TypeClass.Bool, RegDest, tmp, ref RegDest);
					}
					BackEnd.FreeRegister(tmp); 
					break;
				}

				case Operator.GreaterEqual:
				case Operator.Greater:
				case Operator.LessEqual:
				case Operator.Less:
				case Operator.L:
				case Operator.G:
				case Operator.LE:
				case Operator.GE:
					// Turns off the jump request in the current frame, so the comparison is
					// treated as producing a value.
					TopOfStack.OptimizeJump=false;
					TypeClass otc = TypeClass.DWord;
					if (Adapter.IsSigned(tc)) otc = TypeClass.DInt;
					bool bsameregs = false;
					IRegister r_out = RegDest;
					// If RegDest is also an input, the partner comparison would overwrite an
					// operand before the second comparison reads it, so a separate Bool register
					// takes the result and replaces RegDest at the end.
					if (Reg1 == RegDest || Reg2 == RegDest)
					{
						// if one or both of the input-registers is identical
						// to the destination-register, we have to discard
						// an intermediate result in order not to lose
						// a source-register contents
						bsameregs = true;
						r_out = BackEnd.AllocateRegister(TypeClass.Bool);
					}
					string stLabelLongEnd=Adapter.MakeUniqueLabel("__LCompareEnd__");
					string stLabelJump=Adapter.MakeUniqueLabel("__LCompareLow__");
					BackEnd.CodeOperator(Operator.Equal, otc,
						Reg1.PartnerReg, Reg2.PartnerReg, ref r_out);
					BackEnd.CodeJump(r_out, stLabelJump, false);
					BackEnd.CodeOperator(op, otc,
						Reg1.PartnerReg, Reg2.PartnerReg, ref r_out);
					BackEnd.CodeJump(stLabelLongEnd);
					BackEnd.DefineLabel(stLabelJump);
					BackEnd.CodeOperator(op, TypeClass.DWord, Reg1, Reg2, ref r_out);
					BackEnd.DefineLabel(stLabelLongEnd);
					if (bsameregs)
					{
						BackEnd.FreeRegister(RegDest);
						RegDest = r_out;
					}
					break;
			}
		}
        	#endregion

		#region ICodeRelocater Members
		/// <summary>
		/// Hands the relocation to the back end when it implements ICodeRelocater2. Otherwise, a
		/// direct-call relocation first zeroes the four bytes at its offset, so adding the base
		/// leaves just the base address, and then the generic data relocation is applied.
		/// </summary>
		public void DoRelocation(Stream bytestream, IRelocation reloc, int uiDataBaseAddress)
		{
			ICodeRelocater2 backend2 = BackEnd as ICodeRelocater2;
			if (backend2 != null)
			{
				backend2.DoRelocation(bytestream, reloc, uiDataBaseAddress);
				return;
			}
			
			if (reloc is IDirectCallRelocation)
			{
				// Clear dammy offset
				byte[] JmpByte = { 0, 0, 0, 0 };
				Stream strmbuf = bytestream ;
				long lSavePos = strmbuf.Position;
				strmbuf.Position = reloc.Offset;
				strmbuf.Write(JmpByte, 0, 4);
				strmbuf.Position = lSavePos;
			}
			
			DoRelocation(bytestream, reloc.Offset, uiDataBaseAddress);
		}
		/// <summary>
		/// Adds the data base address to a 32-bit value in the code stream. It reads four bytes at
		/// the offset, swaps them on Motorola (big-endian) targets, adds, swaps back, and writes.
		/// For example, 0x100 with base 0x2000 becomes 0x2100. The stream position is restored
		/// afterwards.
		/// </summary>
		public void DoRelocation(Stream bytestream, int uiCodeOffset, int uiDataBaseAddress)
		{
			ICodeRelocater backend = BackEnd as ICodeRelocater;
			if (backend != null)
			{
				backend.DoRelocation(bytestream, uiCodeOffset, uiDataBaseAddress);
				return;
			}
			
			long lSavePos = bytestream.Position;

			byte [] bytes = new byte [4];

			Int32Union intunion = Int32Union.Empty( );
			bytestream.Position = uiCodeOffset;
			bytestream.Read(bytes, 0, 4);
			intunion.SetBytes(bytes);
			if ( BackEnd.MotorolaByteOrder ) BitHelper.Swap(ref intunion.m_uint);
			
			intunion.m_uint= intunion.m_uint + (uint)uiDataBaseAddress;
			
			if ( BackEnd.MotorolaByteOrder ) BitHelper.Swap(ref intunion.m_uint);
			
			intunion.GetBytes(bytes);
			
			bytestream.Position = uiCodeOffset;
			bytestream.Write(bytes, 0, 4);

			bytestream.Position = lSavePos;
		}
		#endregion

		/// <summary>
		/// Shared 64-bit buffer for constants; every user writes it just before reading it.
		/// </summary>
		private Int64Union m_Int64Union= new Int64Union();

		private void AppendComment(string stComment)
		{
			BackEnd.AppendComment(stComment);
		}
		
		/// <summary>
		/// With index info, nScale is the element size and a disassembly comment records the
		/// expression and scale. When there is an index expression, it is evaluated into RegIndex,
		/// which the caller must release through HandleIndexPostLoad; otherwise RegIndex stays null
		/// and nScale stays 0.
		/// </summary>
		private void HandleIndexPreLoad(IIndexInfo indexinfo, IAccessMode am, out IRegister RegIndex, out int nScale)
		{
			RegIndex=null;
			nScale=0;
			
			IExpression exprIndex=null;
			if (indexinfo!=null)
			{
				exprIndex=indexinfo.IndexExpression;
				nScale=indexinfo.BaseSize;
				AppendComment(string.Format("IndexExpression: {0}, nScale: {1}", exprIndex, nScale));
			}

			if (exprIndex!=null)
			{
				PushAttributes();
					Adapter.Generate(exprIndex);
					RegIndex=TopOfStack.Register;
				PopAttributes();
			}
		}
		
		private void HandleIndexPostLoad(IIndexInfo indexinfo, IRegister RegIndex)
		{
			// The register is freed only when an index expression exists, mirroring what
			// HandleIndexPreLoad allocated.
			if (indexinfo!=null && indexinfo.IndexExpression!=null)
			{
				BackEnd.Assert(RegIndex!=null, "No index register!");
				BackEnd.FreeRegister(RegIndex);
			}
		}

		/// <summary>
		/// Stores an access-mode override in the expression's attributes, creating them if needed,
		/// so it is read the next time that expression is generated.
		/// </summary>
		private void OverwriteAccessMode(IExpression expr, AccessModeFlags am)
		{
			ExpressionAttribures ea = GetCGAttributes(expr);
			if (ea == null)
			{
				ea = new ExpressionAttribures();
				SetCGAttributes(expr, ea);
			}

			ea.OverwriteAM = am;
		}

		private void SetLabel(IExprement expr, string stLabel)
		{
			ExpressionAttribures ea = GetCGAttributes(expr);
			if (ea == null)
			{
				ea = new ExpressionAttribures();
				SetCGAttributes(expr, ea);
			}
			ea.Label = stLabel;
		}

		private string GetLabel(IExprement expr)
		{
			ExpressionAttribures ea = GetCGAttributes(expr);
			if (ea == null)
			{
				return null;
			}
			return ea.Label;
		}

	        	private void SetRegSwitch(IExprement expr, IRegister RegSwitch)
		{
			ExpressionAttribures ea = GetCGAttributes(expr);
			if (ea == null)
			{
				ea = new ExpressionAttribures();
				SetCGAttributes(expr, ea);
			}
			ea.RegSwitch = RegSwitch;
		}

		private IRegister GetRegSwitch(IExprement expr)
		{
			ExpressionAttribures ea = GetCGAttributes(expr);
			if (ea == null)
			{
				return null;
			}
			return ea.RegSwitch;
		}
		
		/// <summary>
		/// Evaluates the condition under a jump-request frame. If the condition emitted its own
		/// branch, it set the label to null and nothing more is done. Otherwise the label must be
		/// unchanged, and a jump on the returned boolean register is emitted, after which that
		/// register is freed.
		/// </summary>
		private void GenerateConditionalJump(IExpression exprCond, string stLabel, bool bJumpIfFalse)
		{
			// optimization: jump directly from within condition-generator
			PushAttributes(true, stLabel, bJumpIfFalse);
  				Adapter.Generate(exprCond);
  				IRegister RegCond=TopOfStack.Register;
  				string stLabelCond=TopOfStack.Label;
  			PopAttributes();

  			if (stLabelCond==null) return;
  			
			BackEnd.Assert (stLabelCond == stLabel, "Label redefined");
			BackEnd.Assert (RegCond!=null, "Condition register not defined!");
			BackEnd.CodeJump(RegCond, stLabel, bJumpIfFalse);
			
			BackEnd.FreeRegister(RegCond);
		}

		/// <summary>
		/// All three types must be Bool or Bit. In value mode, the first operand is tested and the
		/// second is evaluated only when needed and moved into the first operand's register. In
		/// jump mode, branches go straight to the caller's label, and Register and Label are set to
		/// null so GenerateConditionalJump emits nothing more.
		/// </summary>
		private void GenerateShortCircuit(IOperatorExpression op, ICompiledType type)
		{
			TypeClass tc=type.Class;
			TypeClass tc0=op.Operands[0].Type.DeRefType.Class;
			TypeClass tc1=op.Operands[1].Type.DeRefType.Class;
			if (tc != TypeClass.Bool && tc != TypeClass.Bit ||
				tc0 != TypeClass.Bool && tc0 != TypeClass.Bit ||
				tc1 != TypeClass.Bool && tc1 != TypeClass.Bit) {
				BackEnd.Assert (false, "Invalid type for short-circuit evaluation");
				return;
			}

			switch (op.Code)
			{
				// In jump-if-false mode, a false operand jumps out directly. In jump-if-true mode,
				// a false first operand skips to the local label and a true second operand takes
				// the jump.
				case Operator.AndThen:
				{
					PushAttributes();
						Adapter.Generate(op.Operands[0]);
						IRegister reg1 = TopOfStack.Register;
					PopAttributes();
					bool bjump = TopOfStack.OptimizeJump;
					string stlabel = Adapter.MakeUniqueLabel("ShortCircuit");
					if (bjump) // jump to outside if condition is false
					{
						BackEnd.Assert (TopOfStack.Label != null, "Label not known");
						if (TopOfStack.JumpIfFalse)
						{
							CodeJump(Operator.Equal, reg1, 0, TopOfStack.Label);
						}
						else
						{
							CodeJump(Operator.Equal, reg1, 0, stlabel);
						}
					}
					else
					{
						CodeJump(Operator.Equal, reg1, 0, stlabel);
					}
					PushAttributes();
						Adapter.Generate(op.Operands[1]);
						IRegister reg2 = TopOfStack.Register;
					PopAttributes();
					if (bjump) // jump to outside for brackets containing conditions
					{
						if (TopOfStack.JumpIfFalse)
						{
							CodeJump(Operator.Equal, reg2, 0, TopOfStack.Label);
						}
						else
						{
							CodeJump(Operator.NotEqual, reg2, 0, TopOfStack.Label);
							BackEnd.DefineLabel(stlabel);
						}
						TopOfStack.Register = null;
						TopOfStack.Label = null;
						BackEnd.FreeRegister(reg1);
						BackEnd.FreeRegister(reg2);
					}
					else
					{
						BackEnd.CodeMove(reg2, reg1);
						BackEnd.DefineLabel(stlabel);
						BackEnd.FreeRegister(reg2);
						TopOfStack.Register = reg1;
					}

					break;
				}
				// In jump-if-false mode, a true first operand skips to the local label and a false
				// second operand jumps out. In jump-if-true mode, either true operand jumps out.
				case Operator.OrElse:
				{
					PushAttributes();
						Adapter.Generate(op.Operands[0]);
						IRegister reg1 = TopOfStack.Register;
					PopAttributes();
					bool bjump = TopOfStack.OptimizeJump;
					string stlabel = Adapter.MakeUniqueLabel("ShortCircuit");
					if (bjump) // jump behind if condition is true
					{
						BackEnd.Assert (TopOfStack.Label != null, "Label not known");
						if (TopOfStack.JumpIfFalse)
						{
							CodeJump(Operator.NotEqual, reg1, 0, stlabel);
						}
						else
						{
							CodeJump(Operator.NotEqual, reg1, 0, TopOfStack.Label);
						}
					}
					else
					{
						CodeJump(Operator.NotEqual, reg1, 0, stlabel);
					}
					PushAttributes();
						Adapter.Generate(op.Operands[1]);
						IRegister reg2 = TopOfStack.Register;
					PopAttributes();
					if (bjump) // jump behind for conditions in brackets
					{
						if (TopOfStack.JumpIfFalse)
						{
							CodeJump(Operator.Equal, reg2, 0, TopOfStack.Label);
							BackEnd.DefineLabel(stlabel);
						}
						else
						{
							CodeJump(Operator.NotEqual, reg2, 0, TopOfStack.Label);
						}
						TopOfStack.Register = null;
						TopOfStack.Label = null;
						BackEnd.FreeRegister(reg1);
						BackEnd.FreeRegister(reg2);
					}
					else
					{
						BackEnd.CodeMove(reg2, reg1);
						BackEnd.DefineLabel(stlabel);
						BackEnd.FreeRegister(reg2);
						TopOfStack.Register = reg1;
					}

					break;
				}
				default:
					BackEnd.Assert(false, "Invalid operator for short-circuit evaluation");
					break;
			}
		}
		/// <summary>
		/// Compares a Bool register with a constant and branches. It tries compare-and-branch with
		/// an immediate, then with a loaded constant, and finally computes a boolean in the helper
		/// register and jumps on it.
		/// </summary>
		private void CodeJump(Operator opCondition, IRegister Reg, long lValue, string stEndLabel)
		{
			if (!BackEnd.CodeJump(opCondition,TypeClass.Bool,Reg,(long)lValue,stEndLabel))
			{
				IRegister reg=BackEnd.AllocateRegister(TypeClass.Bool);
				BackEnd.CodeLoadConstant(lValue,TypeClass.Bool,reg);
				if (!BackEnd.CodeJump(opCondition,TypeClass.Bool,Reg,reg,stEndLabel))
				{
					BackEnd.CodeOperator(opCondition,TypeClass.Bool,Reg,reg,ref reg);
					BackEnd.CodeJump(reg,stEndLabel,false);
				}
				BackEnd.FreeRegister(reg);
			}
		}
		
		/// <summary>
		/// Discards a result nobody consumes, for example the value of an expression statement or
		/// an input assignment, so that register is free again.
		/// </summary>
		private void FreeLeftOverRegister()
		{
			if (TopOfStack.Register!=null)
			{
				BackEnd.FreeRegister(TopOfStack.Register);
				TopOfStack.Register=null;
			}
		}

		/// <summary>
		/// Packs a literal into the union after zeroing it. Bool sets byte 0 to 1 for true. Signed
		/// and unsigned values fill all 64 bits. Floats are stored as single precision for class
		/// Real and as double otherwise. Returns false for strings, whose value cannot be packed,
		/// and for unknown kinds.
		/// </summary>
		private bool GetLiteral(ILiteralValue literal, TypeClass tc, ref Int64Union int64union)
		{
			int64union.m_ulong = 0;
			switch (literal.KindOf)
			{
				case KindOfLiteral.Bool:
					if (literal.Bool) int64union.m_byte0 = 1;
					return true;
				case KindOfLiteral.Signed:
					int64union.m_long = literal.SignedLong;
					return true;
				case KindOfLiteral.Unsigned:
					int64union.m_ulong = literal.UnsignedLong;
					return true;
				case KindOfLiteral.Float:
					if (tc == TypeClass.Real)
					{
						int64union.m_float = (float)(literal.Float);
					}
					else
					{
						int64union.m_double = (literal.Float);
					}
					return true;
				case KindOfLiteral.String:
					return false;
				default:
					BackEnd.Assert(false,"Unknown literal!");
					return false;
			}
		}

		/// <summary>
		/// Handles a binary operation where one operand is a literal, preferring the right one. The
		/// other operand is generated, and when the literal was on the left, comparisons are
		/// mirrored: 5 &lt; x becomes x &gt; 5. Other operators pass bswitched to the back end. On
		/// failure, the generated expression and its register remain in the out parameters so the
		/// caller reuses them instead of generating them again.
		/// </summary>
		private bool GenerateOpConst(Operator op, TypeClass tc, IExpression op0, IExpression op1, out IExpression opGenerated, out IRegister regGenerated)
		{
			// optimize operation with immediates
			opGenerated=null;
			regGenerated=null;
			Int64Union imm=Int64Union.Empty();
			bool bswitched=false;
			if (op1.IsLiteral && GetLiteral(op1.Literal(m_scope), tc, ref imm))
			{
				bswitched=false;
				opGenerated=op0;
			}
			else if (op0.IsLiteral && GetLiteral(op0.Literal(m_scope), tc, ref imm))
			{
				bswitched=true;
				opGenerated=op1;
			} else
			{
				opGenerated=null;
				regGenerated=null;
				return false;				
			}
			//generate code for nonliteral
			if (opGenerated!=null)
			{
				PushAttributes();
					Adapter.Generate(opGenerated);
					regGenerated=TopOfStack.Register;
				PopAttributes();
				// Only an intermediate result shifted right with the literal as the shift count is
				// extended; a literal on the left skips this.
				if ((op==Operator.ShiftRight)
                    && (IsIntermediateResult(opGenerated))
                    && (!bswitched))
				{
                    CodeExtendRegister(tc,regGenerated);
				}
				bool bIsComparison = Adapter.IsComparison(op);
				// switch argument order if literal is encountered first on logical
				// operation; switch operator code to rev_op
				if (bIsComparison)
				{
					if (bswitched)
					{
						switch (op)
						{
							case Operator.Less:
							case Operator.L:
								op = Operator.Greater;
								break;
							case Operator.LessEqual:
							case Operator.LE:
								op = Operator.GreaterEqual;
								break;
							case Operator.Greater:
							case Operator.G:
								op = Operator.Less;
								break;
							case Operator.GreaterEqual:
							case Operator.GE:
								op = Operator.LessEqual;
								break;
						}
						bswitched = false;
					}
					bool bjump = TopOfStack.OptimizeJump;
					if (bjump)
					{
						bool bfalse = TopOfStack.JumpIfFalse;
						Operator opcond = op;
						if (bfalse)
							opcond = Adapter.NegateCondition(opcond);
						if (BackEnd.CodeJump(opcond, tc, regGenerated,
								imm.m_long, TopOfStack.Label))
						{
							BackEnd.FreeRegister(regGenerated);
							TopOfStack.Label = null;
							TopOfStack.Register = null;
							opGenerated = null;
							regGenerated = null;
							return true;
						}
					}
				}

				// An immediate operand cannot receive a comparison result, so a new Bool register
				// is used for it.
				IRegister regCalced=regGenerated;
				if (bIsComparison && regGenerated.Type==RegisterType.Immediate)
					regCalced=BackEnd.AllocateRegister(TypeClass.Bool);
				if (BackEnd.CodeOperatorConst(op,tc,regGenerated,imm.m_long,ref regCalced,bswitched))
				{
					if (bIsComparison)
					{
						if (regGenerated.Type==RegisterType.Immediate)
						{
							BackEnd.FreeRegister(regGenerated);
						}
						else if (regCalced.PartnerReg!=null)
						{
							BackEnd.FreeRegister(regCalced.PartnerReg);
							regCalced.PartnerReg=null;
						}
					}

					TopOfStack.Register=regCalced;
					opGenerated=null;
					regGenerated=null;
					return true;
				} else
				{
					// When the back end declines, the Bool register allocated only for the failed
					// attempt is released; regGenerated stays for the caller.
					if (bIsComparison && regGenerated.Type==RegisterType.Immediate)
					{
						BackEnd.FreeRegister(regCalced);
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Branches when Reg compared with lImm by opCond holds. It tries, in order:
		/// compare-and-branch with an immediate, a boolean from an immediate compare,
		/// compare-and-branch against a loaded constant, and finally a boolean from a register
		/// compare. Each fallback frees its helper register.
		/// </summary>
		private void GenerateJump(Operator opCond, TypeClass tc, IRegister Reg, long lImm, string stLabel)
		{
			if (BackEnd.CodeJump(opCond,tc,Reg,lImm,stLabel))
				return;
			IRegister RegImm=BackEnd.AllocateRegister(tc);
			if (BackEnd.CodeOperatorConst(opCond,tc,Reg,lImm,ref RegImm,false))
			{
				BackEnd.CodeJump(RegImm,stLabel,false);
				BackEnd.FreeRegister(RegImm);
				return;
			}
			
			BackEnd.CodeLoadConstant(lImm,tc,RegImm);

			if (BackEnd.CodeJump(opCond,tc,Reg,RegImm,stLabel))
			{
				BackEnd.FreeRegister(RegImm);
				return;
			}
			
			BackEnd.CodeOperator(opCond,tc,Reg,RegImm,ref RegImm);
			BackEnd.CodeJump(RegImm,stLabel,false);
			BackEnd.FreeRegister(RegImm);
		}

                ///  Interface ICodegenerator 
                public int RegisterSize { get {return 4;} }

                public bool SupportSetNextStatement { get { return false; } }

                /// <summary>
                /// Uses the compiled code's own disassembly when it produces one. Otherwise the
                /// back end's disassembler reads the raw code buffer, if the back end has one.
                /// Returns true in every case.
                /// </summary>
                public bool DisassembleCode(ICompiledCode2 code, IBreakpointList2 bplist, ICompiledPOU5 cpou, System.IO.TextWriter textwriter)
                {
                        if (! ( (ICompiledCode)code).GenerateDisassembly(textwriter))
                        {
                                if (BackEnd is IRiscBackEndDisassembler)
                                {
                                        System.IO.Stream codebuffer=code.GetCode();
                                        (BackEnd as IRiscBackEndDisassembler).
                                                DisassembleCodeBuffer(codebuffer,bplist,cpou,textwriter);
                                }
                        }
                        return true;
                }

                /// <summary>
                /// From compiler 3.5.1, asks the adapter whether the expression is an intermediate
                /// result. A missing interface or a non-Boolean answer counts as false.
                /// </summary>
                public bool IsIntermediateResult(IExpression expr)
                {
            		if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,1,0))
            		{
	                    if (m_codeadapter is ICodeAdapter6)
	                    {
	                        object o=((ICodeAdapter6)m_codeadapter).GetExpressionProperty(ExpressionProperties.IsIntermediateResult, expr);
	                        if (o!=null && o is Boolean)
	                        {
	                            return (Boolean)o;
	                        }
	                    }
	                }
                    return false;
                }
                
                /// <summary>
                /// With compiler 3.5.1, an ICodeAdapter6 adapter and an exception-info back end,
                /// the call carries an exception-info flag; only external calls may set it, as the
                /// adapter decides per signature. Otherwise a plain call is emitted.
                /// </summary>
                private void CodeCall(IRegister RegAddress, bool bExternal, ISignature signToCall)
                {
                	if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,1,0) &&
                			m_codeadapter is ICodeAdapter6
                			&& BackEnd is IRiscBackEndExceptionInfo)
                	{
                		bool bGenerateInfo=false;
                		if (bExternal)
                		{
                			bGenerateInfo = ((ICodeAdapter6)m_codeadapter).GenerateExceptionInfo(signToCall);
                		}
                		((IRiscBackEndExceptionInfo)(BackEnd)).CodeCall(RegAddress,bExternal,bGenerateInfo);
                	}
                	else
                	{
                		BackEnd.CodeCall(RegAddress,bExternal);
                	}
				}
                
                /// <summary>
                /// Does nothing when the back end does not implement IRiscBackEnd6, so operands are
                /// then shifted without extension.
                /// </summary>
                public void CodeExtendRegister(TypeClass tc, IRegister Reg)
                {
                	if (BackEnd is IRiscBackEnd6)
                	{
                		(BackEnd as IRiscBackEnd6).CodeExtendRegister(tc,Reg);
                	}
                }		
                
		/// <summary>
		/// True only for functions or function blocks with the C++ compatible attribute, and only
		/// from compiler 3.5.3.40.
		/// </summary>
		private bool CPPCompatible(ISignature sign)
		{
			if (sign.POUType == Operator.Function ||
				sign.POUType == Operator.FunctionBlock)
			{
				if (sign.HasAttribute (CompileAttributes.ATTRIBUTE_CPPCOMPATIBLE) && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,3,40))
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Same rule as CPPCompatible, but for the C++ external attribute.
		/// </summary>
		private bool CPPExternal(ISignature sign)
		{
			if (sign.POUType == Operator.Function ||
				sign.POUType == Operator.FunctionBlock)
			{
				if (sign.HasAttribute (CompileAttributes.ATTRIBUTE_CPPEXTERNAL) && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,3,40))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Wraps the statements in the back end's try prolog and epilog. When Generate stored an
		/// instance pointer offset for this POU, the pointer is reloaded from the frame right after
		/// the prolog, before the block runs. Without try/catch support the method asserts and
		/// emits nothing.
		/// </summary>
		public void GenerateTrySubroutine(ICompiledPOU cpou, ISequenceStatement seq)
		{
			ITryCatchBackEnd tryback = BackEnd as ITryCatchBackEnd;
			if (tryback == null)
			{
				BackEnd.Assert(false, "Try/Catch not implemented");
				return;
			}
			
			// Try-Block statements
			BackEnd.DefineBreakpoint( seq );				
			AppendComment("Begin of TryBlock");
			tryback.GenerateTryProlog();
			
			
			if (m_nInstancePointerOffset.HasValue)
			{
				BackEnd.CodeLoad(TypeClass.DWord,
		           		BackEnd.FramePointer,null,m_nInstancePointerOffset.Value,
		           		BackEnd.InstancePointer);
			}
			
			PushAttributes();
			Generate(seq);	
			PopAttributes();
			
			tryback.GenerateTryEpilog();
			AppendComment("End of TryBlock");
		}
		
		/// <summary>
		/// True when the back end's runtime type implements ITryCatchBackEnd, the same test
		/// GenerateTrySubroutine relies on.
		/// </summary>
		public bool SupportsTryCatch { get { return typeof(ITryCatchBackEnd).IsAssignableFrom (BackEnd.GetType()); } }
        		
		/// <summary>
		/// Copies the frame pointer into a new pointer register and leaves it in the top frame as
		/// the result.
		/// </summary>
		public void GenerateFramePointer()
		{
			IRegister r_PointerFinal = BackEnd.AllocateRegister (TypeClass.Pointer);
			BackEnd.CodeMove (BackEnd.FramePointer,r_PointerFinal);
			TopOfStack.Register = r_PointerFinal;
		}
		
		public void GenerateProgramCounter()
		{
		}
		
		public bool FPUSupport
		{
			get { return (BackEnd is IRiscBackEnd8 && (BackEnd as IRiscBackEnd8).FPUSupport); }
		}
		
		/// <summary>
		/// Read by the operator generators to decide which operand register receives the result;
		/// false for back ends without IRiscBackEnd4.
		/// </summary>
		private bool DestIsSecondOp
		{
			get
			{
			return (m_backend != null && m_backend is IRiscBackEnd4 
				&& (m_backend as IRiscBackEnd4).GetProperty(CodegeneratorProperties.DestinationRegisterIsSecondOperand));
			}
		}
	}
    #endregion


}
