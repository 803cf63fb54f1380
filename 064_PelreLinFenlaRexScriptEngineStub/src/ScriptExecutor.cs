/*
 * Lazily creates one shared executor that runs a script file by sending the script command's GUID,
 * with the file path as the only argument, to the engine's command manager through
 * FrameForm.Invoke.
 */
#region Using Directives
using System;
using PELTELOR.ElreVia.Core;
#endregion

namespace PelreLin.FenlaRex.ScriptEngineStub
{
	/// <summary>
	/// 呼叫 Command ScriptCommand 執行 Script 程式碼的執行器
	/// </summary>
	public class ScriptExecutor
	{
		private static ScriptExecutor _instance;
		/// <summary>
		/// Script 執行器：ScriptExecutor 的 Singleton 引用
		/// </summary>
		public static ScriptExecutor Instance
		{
			get
			{
				// Created on the first read of Instance; every later read returns that same
				// object.
				if (_instance == null)
				{
					_instance = new ScriptExecutor();
				}
				return _instance;
			}
		}

		/// <summary>
		/// 執行 script 程式
		/// </summary>
		/// <param name="scriptFile">Script 程式檔路徑</param>
		public void Execute(string scriptFile)
		{
			// 用 ICommandManager 的 ExecuteCommand(Guid, string[]) 下指令方式執行
			string[] batchArgs = new string[] { scriptFile };
			// CmdMgr is looked up again on every call, so it always reflects the engine's current
			// command manager.
			var result = SystemInstances.FrameForm.Invoke(new Action(() =>
				CmdMgr.ExecuteCommand(ScriptCommandGuid, batchArgs)));
		}

		// <summary> 執行的 Command GUID，用於指令管理器下指令系統，加以變數化不易寫死 </summary>
		protected readonly Guid ScriptCommandGuid = new Guid("{974E36D0-D2ED-4dcc-9505-2E4F2FB9C70D}");
		/// <summary> 取得指令管理器的引用 </summary>
		protected ICommandManager12 CmdMgr { get { return SystemInstances.Engine.CommandManager as ICommandManager12; } }
	}
}
