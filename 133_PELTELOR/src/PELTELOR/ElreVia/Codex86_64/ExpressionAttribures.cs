/*
 * Implements ICodeGeneratorAttributes as a plain store of three values (an AccessModeFlags
 * override, a label and a register), each left at its default until set.
 */
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.Codex86_64
{
	class ExpressionAttribures : ICodeGeneratorAttributes
	{
		 AccessModeFlags m_amf;
		 string m_stLabel;
		 Register m_RegSwitch;

		public AccessModeFlags OverwriteAM
		{
			get { return m_amf; }
			set { m_amf = value; }
		}

		public string Label
		{
			get { return m_stLabel; }
			set { m_stLabel = value; }
		}

		public Register RegSwitch
		{
			get { return m_RegSwitch; }
			set { m_RegSwitch = value; }
		}
	}
}
