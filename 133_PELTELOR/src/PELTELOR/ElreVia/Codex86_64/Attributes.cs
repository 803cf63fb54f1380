/*
 * Mutable holder of six independent settings (a register, a label string and four flags), each
 * read and written through a plain property with no checks or links between fields.
 */
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Codex86_64
{
	public class Attributes
	{
		Register m_Register;
		bool m_bOptimizeJump;
		bool m_bJumpIfFlase;
		string m_stLabel;
		bool m_bIsStatement;
		bool m_bRValueOnly;

		/// <summary>
		/// Creates a new instance on every read, so a caller can change the result without
		/// affecting anyone else; each field starts at its type's default.
		/// </summary>
		public static Attributes Empty
		{
			get { return new Attributes(); }
		}


		public Register Register
		{
			get { return m_Register; }
			set { m_Register = value; }
		}

		public bool OptimizeJump
		{
			get { return m_bOptimizeJump; }
			set { m_bOptimizeJump= value; }
		}

		public string Label
		{
			get{return m_stLabel;}
			set{m_stLabel=value;}
		}

		public bool JumpIfFalse
		{
			get{return m_bJumpIfFlase;}
			set{m_bJumpIfFlase=value;}
		}

		public bool IsStatement
		{
			get{return m_bIsStatement;}
			set{m_bIsStatement=value;}
		}

		public bool RValueOnly
		{
			get { return m_bRValueOnly; }
			set { m_bRValueOnly = value; }
		}
	}
}
