/*
 * Register tracks one machine register's number, type, use count, whether it was ever used, and an
 * optional partner. RegisterManager keeps one list per type (GP, FPU, Address), hands out free
 * registers singly or as adjacent pairs, and takes them back. A clone of the manager lets
 * allocation run on copies, and RemoveClone copies only the EverUsed flags back by number and
 * type. Errors go through the back end's Assert.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
	public class Register : IRegister2
	{
		private uint m_uiRegNum = UInt32.MaxValue;

		private int m_nUsage;
		private RegisterType m_RegType;
		private IRegister m_RegPartner;
		private bool m_bEverUsed;
		
		public Register(uint nRegNum, RegisterType RegType)
		{
			m_uiRegNum = nRegNum;
			m_RegType = RegType;
			m_nUsage = 0;
			m_bEverUsed = false;
		}

		/// <summary>
		/// Keeps number and type, so the same object serves the next allocation run.
		/// </summary>
		public void Reset()
		{
			m_nUsage = 0;
			m_bEverUsed = false;
			m_RegPartner = null;
		}

		#region IRegister Members

		public PELTELOR.ElreVia.Core.LanguageModel.RegisterType Type
		{
			get
			{
				return m_RegType;
			}
		}

		public uint Num
		{
			get
			{
				return m_uiRegNum;
			}
			set
			{
				m_uiRegNum = value;
			}
		}

		/// <summary>
		/// Only decrements; FreeRegister asserts afterwards that the count reached zero.
		/// </summary>
		public void Free()
		{
			m_nUsage --;
		}

		/// <summary>
		/// EverUsed stays set after Free, until Reset.
		/// </summary>
		public void Use()
		{
			m_nUsage ++;
			m_bEverUsed = true;
		}

		public int Usage
		{
			get
			{
				return m_nUsage;
			}
			set
			{
				m_nUsage = value;
			}
		}

		public bool EverUsed
		{
			get
			{
				return m_bEverUsed;
			}
			set
			{
				m_bEverUsed = value;
			}
		}

		public bool UpToDate
		{
			get
			{
				return EverUsed;
			}
		}

		public IRegister PartnerReg
		{
			get
			{
				return m_RegPartner;
			}
			set
			{
				m_RegPartner = value;
			}
		}
		#endregion

		#region IRegister2 Members

		/// <summary>
		/// The partner link is not copied, so the clone's PartnerReg is null.
		/// </summary>
		public IRegister Clone()
		{
			Register regRet = new Register(m_uiRegNum, m_RegType);
			regRet.Usage = m_nUsage;
			regRet.EverUsed = m_bEverUsed;

			return regRet;
		}

		#endregion
	}

	public class RegisterManager : IRegisterManager3
	{
		/// <summary>
		/// List order is allocation preference, because AllocateRegister and AllocateRegisterPair
		/// scan from the front; MoveRegister changes it.
		/// </summary>
		ArrayList m_alGPRegs = new ArrayList();
		ArrayList m_alFPURegs = new ArrayList();
		ArrayList m_alADRRegs = new ArrayList();

		private IRiscBackEnd m_BackEnd;
		private IRegister m_regNext;

		public RegisterManager (IRiscBackEnd BackEnd)
		{
			m_BackEnd = BackEnd;
		}


		#region IGPRegisterManager Members

		public IRegister CreateRegister(uint uiRegNum, RegisterType RegType)
		{
			return new Register(uiRegNum, RegType);
		}

		public void Reset()
		{
			m_regNext = null;
			foreach(IRegister reg in m_alGPRegs)
			{
				reg.Reset();
			}
			foreach(IRegister reg in m_alFPURegs)
			{
				reg.Reset();
			}
			foreach(IRegister reg in m_alADRRegs)
			{
				reg.Reset();
			}

		}

		/// <summary>
		/// True only when every register in all three lists has a use count of zero; an empty
		/// manager also gives true.
		/// </summary>
		public bool CheckState()
		{
			foreach(IRegister2 reg in m_alGPRegs)
			{
				if(reg.Usage != 0)
					return false;
			}
			foreach(IRegister2 reg in m_alFPURegs)
			{
				if(reg.Usage != 0)
					return false;
			}
			foreach(IRegister2 reg in m_alADRRegs)
			{
				if(reg.Usage != 0)
					return false;
			}

			return true;
		}

		/// <summary>
		/// List order follows the order of adds. An unknown type reaches Assert and is stored in no
		/// list.
		/// </summary>
		public void AddRegister(IRegister Reg)
		{
			switch(Reg.Type)
			{
				case RegisterType.GP:

					m_alGPRegs.Add(Reg);
					return;
				case RegisterType.FPU:

					m_alFPURegs.Add(Reg);
					return;
				case RegisterType.Address:

					m_alADRRegs.Add(Reg);
					return;
				default:
					m_BackEnd.Assert(false, "Unknown register type");
					break;
			}
		}

		public IRegister NextRegister
		{
			get
			{
				return m_regNext;
			}
			set
			{
				m_regNext = value;
			}
		}
		
		/// <summary>
		/// Takes the first register in list order whose use count is zero. If there is none, it
		/// asserts and returns null.
		/// </summary>
		public IRegister AllocateRegister(RegisterType RegType)
		{			
			ArrayList alRegs = GetRegisterList(RegType);

			foreach(IRegister2 reg in alRegs)
			{
				if(reg.Usage == 0)
				{
					reg.Use();
					return reg;
				}
			}		

			m_BackEnd.Assert (false,"Expression too complex: Use temporary results!");
			return null;
		}

		public IRegister AllocateRegisterPair(bool bAligned)
		{
			return AllocateRegisterPair(RegisterType.GP, bAligned);
		}
		
		/// <summary>
		/// Looks for a free entry whose next list entry is also free and numbered one above or
		/// below it; with bAligned the first number must be even. Example: list R3, R4, R5 aligned:
		/// R3 is odd and skipped, R4 is even and R5 = 4+1, so R4 is returned with PartnerReg R5.
		/// The last entry has no follower and is never a start.
		/// </summary>
		public IRegister AllocateRegisterPair(RegisterType RegType, bool bAligned)
		{
			ArrayList alRegs = GetRegisterList(RegType);

			for(int i=0;i<alRegs.Count;i++)
			{
				IRegister2 regUpper = alRegs[i] as IRegister2;
				if(regUpper.Usage == 0 &&
				   i < alRegs.Count-1)
				{
					if(!bAligned || regUpper.Num % 2 == 0)
					{						
						IRegister2 regLower = alRegs[i+1] as IRegister2;
						if(regLower.Usage == 0 && 
						  (regUpper.Num +1 == regLower.Num
						  || regUpper.Num - 1 == regLower.Num))
						  {
							regUpper.Use();
							regLower.Use();

							regUpper.PartnerReg = regLower;

							return regUpper;
						  }
					}
				}
			}		
		
			m_BackEnd.Assert (false,"Expression too complex: Use temporary results!");
			return null;		
		}
		
		/// <summary>
		/// One call on the register that AllocateRegisterPair returned frees both halves and clears
		/// the link. Each count must have been exactly 1, or Assert fires.
		/// </summary>
		public void FreeRegister(IRegister Reg)
		{
			Reg.Free();
			m_BackEnd.Assert(Reg.Usage == 0,"Internal error: Register not freed");

			if(Reg.PartnerReg != null)
			{
				Reg.PartnerReg.Free();
				m_BackEnd.Assert(Reg.PartnerReg.Usage == 0,"Internal error: Register not freed");
				Reg.PartnerReg = null;
			}
		}

		/// <summary>
		/// Linear search by number; returns the first match, or null.
		/// </summary>
		public IRegister GetRegister(uint uiRegNum, RegisterType RegType)
		{
			ArrayList alRegs = GetRegisterList(RegType);

			foreach(IRegister reg in alRegs)
			{
				if(reg.Num == uiRegNum)
					return reg;
			}

			return null;
		}

		/// <summary>
		/// Returns the live list, not a copy, so changes to it alter allocation.
		/// </summary>
		public ArrayList GetRegisterList (RegisterType RegType)
		{
			switch(RegType)
			{
				case RegisterType.GP:
					return m_alGPRegs;
				case RegisterType.FPU:
					return m_alFPURegs;
				case RegisterType.Address:
					return m_alADRRegs;
				default:
					m_BackEnd.Assert(false, "Unknown register type");
					break;
			}

			return null;
		}

		#endregion

		#region IRegisterManager2 Members

		/// <summary>
		/// Every register is cloned in order and shares the back end; pair links are lost.
		/// </summary>
		public IRegisterManager CreateClone()
		{
			IRegisterManager2 regManClone = new RegisterManager(m_BackEnd);

			foreach(IRegister2 reg in m_alGPRegs)
			{
				regManClone.AddRegister(reg.Clone());
			}
			foreach(IRegister2 reg in m_alFPURegs)
			{
				regManClone.AddRegister(reg.Clone());
			}
			foreach(IRegister2 reg in m_alADRRegs)
			{
				regManClone.AddRegister(reg.Clone());
			}
			
			return	regManClone;
		}

		/// <summary>
		/// Use counts of this manager stay as they are. Clone registers with no match here are
		/// ignored.
		/// </summary>
		public void RemoveClone(IRegisterManager RegManClone)
		{
			ArrayList alGPRegsClone = RegManClone.GetRegisterList(RegisterType.GP);
			for(int i=0;i<alGPRegsClone.Count;i++)
			{
				IRegister reg = alGPRegsClone[i] as IRegister;

				if(reg.EverUsed)
				{
					IRegister2 reg2 = GetRegister(reg.Num, reg.Type) as IRegister2;
					if(reg2 != null)
						reg2.EverUsed = true;
				}
			}

			ArrayList alFPURegsClone = RegManClone.GetRegisterList(RegisterType.FPU);
			for(int i=0;i<alFPURegsClone.Count;i++)
			{
				IRegister reg = alFPURegsClone[i] as IRegister;

				if(reg.EverUsed)
				{
					IRegister2 reg2 = GetRegister(reg.Num, reg.Type) as IRegister2;
					if(reg2 != null)
						reg2.EverUsed = true;
				}
			}

			ArrayList alADRRegsClone = RegManClone.GetRegisterList(RegisterType.Address);
			for(int i=0;i<alADRRegsClone.Count;i++)
			{
				IRegister reg = alADRRegsClone[i] as IRegister;

				if(reg.EverUsed)
				{
					IRegister2 reg2 = GetRegister(reg.Num, reg.Type) as IRegister2;
					if(reg2 != null)
						reg2.EverUsed = true;
				}
			}
		}

		#endregion

		#region IRegisterManager3 Members

		/// <summary>
		/// The index is clamped to 0..Count-1 before removal. Example: 4 entries and index 9 give
		/// 3; after removal 3 remain, so the insert puts the register last. An unknown number
		/// changes nothing.
		/// </summary>
		public void MoveRegister(uint uiRegNum, RegisterType RegType, int nNewIndex)
		{
			ArrayList alRegs = GetRegisterList(RegType);
			IRegister regMove = GetRegister(uiRegNum, RegType);
			
			if(regMove != null)
			{
				if(nNewIndex < 0)
					nNewIndex = 0;
				else if(nNewIndex >= alRegs.Count) 
					nNewIndex = alRegs.Count-1;
				
				alRegs.Remove(regMove);
				alRegs.Insert(nNewIndex,regMove);
			}
		}

		#endregion
	}
}
