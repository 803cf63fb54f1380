/*
 * Reads one directory on a device and hands the listing check the expected entries, mode and test
 * title loaded from the test action. The device is connected around the read, and a disconnect is
 * attempted afterwards in every case. Any error other than a test failure is turned into one.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceFileTransfer.OnlineApp;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
    ////  ElreVia.TestDrvFileTransfer runner class
    internal class TestRunnerReadDirectory : TestRunnerBase
    {
        internal void ExecuteReadDirectory(ITestAction testAction, ITestCaseInputArguments inputArgs)
        {
            ReadDirectoryModel model = new ReadDirectoryModel(inputArgs);
            var testCaseData = new TestCaseData(testAction);
            model.Load(testCaseData);

            var onlineDevice = Helper.GetOnlineDevice(model.DeviceName, testAction);
            try
            {
                // This instance is the connection owner, the same object passed to the disconnect
                // below.
                onlineDevice.SharedConnect(this);

                var readDirectoryHandler = new ReadDirectoryHandler();
                readDirectoryHandler.ReadDirectory(onlineDevice, model.Path);

                readDirectoryHandler.Check(model.Entries, model.Mode, testAction.Title);
            }
            catch (TestFailedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new TestFailedException(ex.Message, ex);
            }
            finally
            {
                try
                {
                    // Disconnect errors are swallowed so they cannot replace the result or the
                    // exception of the check.
                    onlineDevice.SharedDisconnect(this);
                }
                catch
                {
                }
            }
        }
    }
}
