/*
 * Declares a disposable lock handle that reports whether it is shared.
 */
using System;
using System.Runtime.CompilerServices;

[assembly:InternalsVisibleTo("TestRepositoryFileSystem.test")]
namespace PELTELOR.ElreVia.TestRepositoryFileSystem
{
	public interface IRepositoryLock : IDisposable
	{
		Boolean  IsShared
		{
			get;
		}
	}
}
