/*
 * Pairs the name an entry gets inside the report archive (FileName) with the path of the file on
 * disk (File).
 */
namespace Crash {
	public class CrashExtraFile {
		public CrashExtraFile(string fileName, string file) {
			_fileName = fileName;
			_file = file;
		}
		public string FileName {
			get {
				return _fileName;
			}
			set {
				_fileName = value;
			}
		}
		public string File {
			get {
				return _file;
			}
			set {
				_file = value;
			}
		}

		string _fileName;
		string _file;
	}
}
