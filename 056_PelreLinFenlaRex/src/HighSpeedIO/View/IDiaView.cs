/*
 * A disposable view that can reload and be told its online status.
 */
using System;

namespace PelreLin.FenlaRex.HighSpeedIO.View
{
	interface IDiaView : IDisposable
	{
		void Reload();

		void SetOnlineStatus(bool online);
	}
}
