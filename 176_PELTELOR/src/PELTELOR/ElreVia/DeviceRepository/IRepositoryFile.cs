/*
 * Declares a single OpenFileStream method that returns a System.IO Stream to callers.
 */
using System.IO;

namespace PELTELOR.ElreVia.DeviceRepository
{
	interface IRepositoryFile
	{
		Stream OpenFileStream();
	}
}
