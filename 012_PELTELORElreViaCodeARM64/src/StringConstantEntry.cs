/*
 * Puts an already encoded byte array into the code stream as is, keeping the source string only
 * for the listing. Its size is the byte count. It has no labels, relocations or breakpoints.
 */
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeARM64
{
	class StringConstantEntry : IRiscCompiledCodeEntry
	{
		byte[] _byConstant;
		string _st;

		public StringConstantEntry(string st, byte[] bytes)
		{
			_st = st;
			_byConstant = bytes;
		}

		#region IRiscCompiledCodeEntry Members

		public uint CodeSize
		{
			get { return (uint)_byConstant.Length; }
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			bw.Write(_byConstant);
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
			// Bytes are grouped four to a line, and the address steps by 4. Six bytes at 0x1000
			// give a line at 0x1000 with four bytes and a line at 0x1004 with the last two.
			uint uiAddress = uiStartAddress;
			string stHex = string.Empty;
			int i;

			sb.Append(";Begin constant:\r\n");
			sb.Append(";" + _st + "\r\n");

			int iCount = 0;
			for (i = 0; i < _byConstant.Length; i++)
			{
				stHex += string.Format("{0:X2}", _byConstant[i]);
				iCount++;

				if (iCount == 4)
				{
					string stLine = string.Format("{0:X8}\t{1}\r\n", uiAddress, stHex);
					sb.Append(stLine);
					stHex = string.Empty;
					uiAddress += 4;
					iCount = 0;
				}
			}

			// Prints a last group shorter than four bytes, which the loop leaves unprinted.
			if (stHex.Length > 0)
			{
				string stLine = string.Format("{0:X8}\t{1}\r\n", uiAddress, stHex);
				sb.Append(stLine);
			}

			sb.Append(";End constant");

			return true;
		}

		public string ErrorMessage
		{
			get { return null; }
		}

		#endregion
	}
}
