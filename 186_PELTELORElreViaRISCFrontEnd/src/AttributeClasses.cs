/*
 * Two mutable property bags carry settings for code generation: RiscAttributes holds a register, a
 * label and two jump flags, and ExpressionAttribures, an ICodeGeneratorAttributes, holds
 * access-mode flags, a label and a switch register. Neither class checks or links its values.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
#region RiscAttributes
	class RiscAttributes
	{
		private IRegister m_Register;
		/// <summary>
		/// Each read builds a new instance, so a caller can change the result without touching
		/// anyone else's; every field starts at null or false.
		/// </summary>
		public static RiscAttributes Empty
		{
			get{ return new RiscAttributes(); }
		}

		public IRegister Register
		{
			get{ return m_Register; }
			set{ m_Register = value; }
		}

		private bool m_bOptimizeJump;
		public bool OptimizeJump
		{
			get{ return m_bOptimizeJump; }
			set{ m_bOptimizeJump = value; }
		}

		private string m_stLabel;
		public string Label
		{
			get{ return m_stLabel; }
			set{ m_stLabel = value; }
		}

		private bool m_bJumpIfFlase;
		public bool JumpIfFalse
		{
			get{ return m_bJumpIfFlase; }
			set{ m_bJumpIfFlase = value; }
		}

	}
#endregion

#region ExpressionAttribures

	class ExpressionAttribures : ICodeGeneratorAttributes
	{
		private AccessModeFlags m_amf;
		public AccessModeFlags OverwriteAM
		{
			get{ return m_amf; }
			set{ m_amf = value; }
		}

		private string m_stLabel;
		public string Label
		{
			get{ return m_stLabel; }
			set{ m_stLabel = value; }
		}

		private IRegister m_RegSwitch;
		public IRegister RegSwitch
		{
			get{ return m_RegSwitch; }
			set{ m_RegSwitch = value; }
		}
	}
#endregion
}
