using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceFileTransfer.OnlineApp;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using System.IO;

namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
	// Testmanager: Filetransferdriver execution
	class TestRunnerUpDownloadFile : TestRunnerBase
	{
		// Create the model
		private static UpDownloadFileModel CreateModel(ITestAction testAction, ITestCaseInputArguments inputArgs)
		{
			// build the data sent to the test runner
			UpDownloadFileModel model = new UpDownloadFileModel(inputArgs);
            // load the data stored in the test environment
            model.Load(new TestCaseData(testAction));
			return model;
		}

		/// <summary>
		/// Calls the runner interface to upload a file from target.
		/// </summary>
		internal static void ExecuteUploadFile(ITestAction testAction, ITestCaseInputArguments inputArgs)
		{
			// create the model
			UpDownloadFileModel model = CreateModel(testAction, inputArgs);

			// get the IOnlineDevice3
			IOnlineDevice3 onlDev = Helper.GetOnlineDevice(model.Device, testAction);
			try
			{
				// upload the file using the model data
				using (TargetFileServices targetServices = new TargetFileServices(onlDev, null))
				{
					// TickCount is in milliseconds and is taken just before the transfer, so
					// connection setup is not counted in the measured time.
					int now = Environment.TickCount;
					targetServices.UploadFile(model.FileNameOnHost, model.FileNameOnTarget, true);
					Helper.CheckMaxTransferTime(model.MaxTransferTime, now);
				}
			}
			catch (Exception ex)
			{
				// On any failure, including an exceeded time limit, the host file is deleted so
				// that a partial or late file is not left behind.
				if (File.Exists(model.FileNameOnHost))
					File.Delete(model.FileNameOnHost);
				throw new TestFailedException("Fileupload failed: " + ex.Message, ex);
			}
		}

		/// <summary>
		/// Calls the runner interface to download a file to target.
		/// </summary>
		internal static void ExecuteDownloadFile(ITestAction testAction, ITestCaseInputArguments inputArgs)
		{
			// create the model
			UpDownloadFileModel model = CreateModel(testAction, inputArgs);

			// get the IOnlineDevice3
			IOnlineDevice3 onlDev = Helper.GetOnlineDevice(model.Device, testAction);
			try
			{
				// download the file using the model data
				using (TargetFileServices targetServices = new TargetFileServices(onlDev, null))
				{
					int now = Environment.TickCount;
					// Overwrite is always true for single-file transfers.
					targetServices.DownloadFile(model.FileNameOnHost, model.FileNameOnTarget, true);
					Helper.CheckMaxTransferTime(model.MaxTransferTime, now);
				}
			}
			catch (Exception ex)
			{
				throw new TestFailedException("Filedownload failed: " + ex.Message, ex);
			}
		}
	}
}
