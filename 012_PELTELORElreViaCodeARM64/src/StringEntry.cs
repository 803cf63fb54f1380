/*
 * Adds text to the disassembly listing without taking any space in the code. It writes no bytes
 * and has size 0, so it never shifts the offsets of the entries after it. An entry of type Error
 * also reports its text as the error message.
 */
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeARM64
{
	class StringEntry : IRiscCompiledCodeEntry
	{
		StringEntryType _type;
		string _stText = string.Empty;

		public StringEntry(StringEntryType type, string st)
		{
			_type = type;
			_stText = st;
		}

		#region IRiscCompiledCodeEntry Members

		public uint CodeSize
		{
			get { return 0; }
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
		}

		public bool IsInstruction()
		{
			return false;
		}

		public IBreakpoint Breakpoint
		{
			get { return null; }
			set { }
		}

		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			return false;
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
		}

		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
		}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			// The text is added as is, with no line break, so the caller must include any it
			// needs.
			sb.Append(_stText);
			return true;
		}

		public string ErrorMessage
		{
			get 
			{
				// Only Error entries report text here; every other type returns null.
				if (_type == StringEntryType.Error)
				{
					return _stText;
				}

				return null; 
			}
		}

		#endregion
	}
}
