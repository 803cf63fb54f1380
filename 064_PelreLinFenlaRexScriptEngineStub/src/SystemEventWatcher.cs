/*
 * Hooks into the engine once all system instances exist. When the UI is ready, it starts the
 * script stubs chosen on the command line: a RabbitMQ stub for enableScriptEngineStub and an
 * XML-RPC stub for enableScriptEngineRpc. On engine exit it detaches both handlers and disposes
 * whatever stubs were created, and disposal runs at most once.
 */
#region Using Directives
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
#endregion

namespace PelreLin.FenlaRex.ScriptEngineStub
{
	[SystemInterface("PelreLin.FenlaRex.ScriptHelper.SystemEventWatcher")]
	[TypeGuid("{7CE818CA-6DE7-4FE2-A5D7-137B9E8FD0D0}")]
	class SystemEventWatcher : ISystemInstanceRequiresInitialization, IDisposable
	{
		private RabbitMQStub _rabbitMQStub;
		private XmlRpcStub _xmlRpcStub;
		
		///<summary>
		///在所有指令列選項解析完畢後，將隨同系統開始初始化
		///當此系統開始初始化時，此片段程式碼將被執行
		///現在開始允許其他系統呼叫這個系統
		///</summary>
		public void OnAllSystemInstancesAvailable()
		{
			AttachToEngine();
		}

		private void AttachToEngine()
		{
			IEngine oEngine = SystemInstances.Engine;
			// Without an engine no handlers are attached, so no stub is ever started.
			if (oEngine != null)
			{
				oEngine.Exiting += new EngineStateHandler(OnExiting);
				oEngine.UIReady += new EngineStateHandler(OnUIReady);
			}
		}
		private void OnUIReady()
		{
			var oEngine = SystemInstances.Engine as IEngine11;
			if (oEngine == null)
			{
				return;
			}
			if (oEngine.CommandLineManager.HasSwitch("enableScriptEngineStub"))
			{
				_rabbitMQStub = new RabbitMQStub(true);
				// RabbitMQ 模式需要初始化連線設定
				_rabbitMQStub.Initialize();
			}
			// A bare enableScriptEngineRpc switch with no value uses the default port. A value is
			// handled below, so at most one XML-RPC stub is created.
			if (oEngine.CommandLineManager.HasSwitch("enableScriptEngineRpc") && string.IsNullOrEmpty(oEngine.CommandLineManager.GetOption("enableScriptEngineRpc")))
			{
				// XML-RPC Service Stub
				_xmlRpcStub = new XmlRpcStub();
			}
			string option = oEngine.CommandLineManager.GetOption("enableScriptEngineRpc");
			if (!string.IsNullOrEmpty(option))
			{
				int portId;
				// 若可以解析 portID 就 > 0 時，改用指定 Port 建立 XmlRpcStub
				if (Int32.TryParse(option, out portId) && portId > 0)
				{
					_xmlRpcStub = new XmlRpcStub(portId);
				}
				else	// 若無法解析 portID，就使用內定 Port
				{
					_xmlRpcStub = new XmlRpcStub();
				}
			}			
		}

		private void OnExiting()
		{
			IEngine oEngine = SystemInstances.Engine;
			if (oEngine != null)
			{
				// Removing with a new delegate works because delegates with the same target and
				// method compare equal.
				oEngine.Exiting -= new EngineStateHandler(OnExiting);
				oEngine.UIReady -= new EngineStateHandler(OnUIReady);
			}
			Dispose(true);
		}

		#region IDisposable Support
		private bool disposedValue = false;

		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					_rabbitMQStub?.Dispose();
					_xmlRpcStub?.Dispose();
				}

				disposedValue = true;
			}
		}

		// 加入這個程式碼的目的在正確實作可處置的模式。
		public void Dispose()
		{
			// 請勿變更這個程式碼。, 請把清除程式碼放入上方的 Dispose(bool disposing) 中。
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
		#endregion
	}
}
