/*
 * Runs three device test actions: removing a file, removing a folder and creating a folder. Each
 * one loads the model, resolves the device and runs the operation inside a TargetFileServices that
 * is disposed afterwards. The outcome is judged by the model's expected result. With ExpectSuccess
 * any error fails the test, with ExpectFailure a clean run fails it, and with Ignore neither
 * branch throws, so any outcome passes.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceFileTransfer.OnlineApp;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using System.Text;

namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
	// Testmanager: Filetransferdriver execution
	class TestRunnerAddRemoveItem : TestRunnerBase
	{
		// Create the model
		private static AddRemoveItemModel CreateModel(ITestAction testAction, ITestCaseInputArguments inputArgs)
		{
			// build the data sent to the test runner
			AddRemoveItemModel model = new AddRemoveItemModel(inputArgs);

			// load the data stored in the test environment
			TestCaseData testCaseData = new TestCaseData(testAction);
			// Loads the settings stored with the test action into the model; the device and item
			// names are read only after this.
			model.Load(testCaseData);
			return model;
		}

		internal static void ExecuteRemoveFile(ITestAction testAction, ITestCaseInputArguments inputArgs)
		{
			// create the model
			AddRemoveItemModel model = CreateModel(testAction, inputArgs);
			// get the IOnlineDevice3
			IOnlineDevice3 onlDev = Helper.GetOnlineDevice(model.DeviceName, testAction);

			// The device lookup sits before this try, so its exceptions reach the caller without
			// being wrapped.
			try
			{
				// Remove the file
				using (TargetFileServices targetServices = new TargetFileServices(onlDev, null))
				{
					try
					{
						// The expect-failure throw sits inside the try; the inner catch passes
						// it on, so only errors of the operation itself are checked there.
						targetServices.DeleteFile(model.ItemName, true);
						if (model.ExpectedResult == ErrorCheck.ExpectFailure)
							throw new TestFailedException("The operation didn't report an error");
					}
					catch (TestFailedException)
					{
						throw;
					}
					catch (Exception ex)
					{
						// For ExpectFailure and Ignore the error is swallowed, which is how an
						// expected failure passes.
						if (model.ExpectedResult == ErrorCheck.ExpectSuccess)
							throw new TestFailedException(ex.Message, ex);
					}
				}
			}
			catch (TestFailedException)
			{
				// Rethrown unchanged so a test failure already raised above is not wrapped a
				// second time by the catch below.
				throw;
			}
			catch (Exception ex)
			{
				// Errors from constructing or disposing the service land here and fail the test
				// even under ExpectFailure.
				throw new TestFailedException(ex.Message, ex);
			}
		}

		internal static void ExecuteRemoveFolder(ITestAction testAction, ITestCaseInputArguments inputArgs)
		{
			// create the model
			AddRemoveItemModel model = CreateModel(testAction, inputArgs);
			// get the IOnlineDevice3
			IOnlineDevice3 onlDev = Helper.GetOnlineDevice(model.DeviceName, testAction);

			try
			{
				// Remove the folder
				StringBuilder errors = new StringBuilder();
				// The builder is handed to the service, and its contents are appended to the
				// failure message when DeleteDirectory returns false.
				using (TargetFileServices targetServices = new TargetFileServices(onlDev, errors))
				{
					try
					{
                        // This operation signals failure two ways, a false return and an
                        // exception, and both are judged against the expected result.
                        if (targetServices.DeleteDirectory(model.ItemName, model.DeleteRecursive))
                        {
                            if(model.ExpectedResult == ErrorCheck.ExpectFailure)
                                throw new TestFailedException("The operation didn't report an error");
                        }
                        else
                        {
                            // The <br/> is an HTML line break between the summary and the
                            // collected error text.
                            if (model.ExpectedResult == ErrorCheck.ExpectSuccess)
                                throw new TestFailedException("The operation did report one or more errors.<br/>" + errors.ToString());
                        }
					}
					catch (TestFailedException)
					{
						throw;
					}
					catch (Exception ex)
					{
                        // As in the file case, an exception is accepted under ExpectFailure and
                        // Ignore.
                        if (model.ExpectedResult == ErrorCheck.ExpectSuccess)
                            throw new TestFailedException(ex.Message, ex);
                    }
				}
			}
			catch (TestFailedException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new TestFailedException(ex.Message, ex);
			}
		}

		internal static void ExecuteCreateFolder(ITestAction testAction, ITestCaseInputArguments inputArgs)
		{
			// create the model
			AddRemoveItemModel model = CreateModel(testAction, inputArgs);
			// get the IOnlineDevice3
			IOnlineDevice3 onlDev = Helper.GetOnlineDevice(model.DeviceName, testAction);
			try
			{
				// create the folder using the model data
				using (TargetFileServices targetServices = new TargetFileServices(onlDev, null))
				{
					try
					{
						targetServices.CreateDirectory(model.ItemName);
						// Reached only when CreateDirectory returned without throwing, so
						// ExpectFailure fails the test here.
						if (model.ExpectedResult == ErrorCheck.ExpectFailure)
							throw new TestFailedException("The operation didn't report an error");
					}
					catch (TestFailedException)
					{
						throw;
					}
					catch (Exception ex)
					{
						if (model.ExpectedResult == ErrorCheck.ExpectSuccess)
							throw new TestFailedException(ex.Message, ex);
					}
				}
			}
			catch (TestFailedException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new TestFailedException(ex.Message, ex);
			}
		}
	}
}
