/*
 * Records, for one message index, the default-language column position and the smallest position
 * of its other language columns; IsValid holds when the default comes first.
 */
using System;

using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands
{
	internal sealed class MessageColumnOrderCheck
	{
		private int _iWhichMessage;

		private int _iDefaultLanguagePosition;
		private int _iMinimumLanguagePosition;

		internal MessageColumnOrderCheck(int iWhichMessage)
		{
			_iWhichMessage = iWhichMessage;
			// Starts at Int32.MaxValue so that with no other language recorded any smaller default
			// position is valid; e.g. default 3, languages 5 and 4 give minimum 4, valid.
			_iMinimumLanguagePosition = Int32.MaxValue;
		}

		internal void SetDefaultLanguagePosition(int iPosition)
		{
			_iDefaultLanguagePosition = iPosition;
		}

		internal void SetLanguagePosition(int iPosition)
		{
			_iMinimumLanguagePosition = Math.Min(_iMinimumLanguagePosition, iPosition);
		}

		internal bool IsValid
		{
			get { return _iDefaultLanguagePosition < _iMinimumLanguagePosition; }
		}

		internal int WhichMessage
		{
			get { return _iWhichMessage; }
		}

		internal int DefaultLanguagePosition
		{
			get { return _iDefaultLanguagePosition; }
		}
	}
}
