/*
 * Pairs a message index with a language name; ToString joins them with an underscore, so message 2
 * with language "de" gives "2_de".
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands
{
	internal sealed class MessageSpecification
	{
		private int _iWhichMessage;
		private string _stLanguage;

		internal MessageSpecification(int iWhichMessage, string stLanguage)
		{
			_iWhichMessage = iWhichMessage;
			_stLanguage = stLanguage;
		}

		internal int WhichMessage
		{
			get { return _iWhichMessage; }
		}

		internal string Language
		{
			get { return _stLanguage; }
		}

		public override string ToString()
		{
			return string.Format("{0}_{1}", _iWhichMessage, _stLanguage);
		}
	}
}
