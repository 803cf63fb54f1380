/*
 * Transfers whole directories between the host file system and a device. Download lists host
 * files, plus subdirectories when recursive, filters them by an optional regex, maps each to a
 * path under the target directory and sends it. Upload lists the target directory and copies each
 * entry to the matching path under the host directory. Each entry's outcome is collected rather
 * than thrown. The outcomes are written to the report as an HTML table, and only then does any
 * failed entry raise one TestFailedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceFileTransfer.OnlineApp;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;

namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
    class TestRunnerUpDownloadDirectory : TestRunnerBase
    {
        #region -- Static Methods --
        private static TransferDirectoryModel CreateModel(ITestAction testAction, ITestCaseInputArguments inputArgs)
        {
            var model = new TransferDirectoryModel(inputArgs);
            model.Load(new TestCaseData(testAction));

            // A missing device name is reported as a configuration error naming the setting,
            // before any device lookup.
            if (String.IsNullOrEmpty(model.DeviceName))
                throw new MissingTestActionConfigurationEntryException(
                    "No device name provided",
                    testAction.Title,
                    TransferDirectoryModel.SettingsKey.DeviceName,
                    "ElreVia.FileTransfer");

            return model;
        }

        private static string GetHostRoot(TransferDirectoryModel model)
        {
            // A relative host directory is resolved against the process's current directory.
            string root = Path.GetFullPath(model.DirectoryNameOnHost);
            
            if (String.IsNullOrEmpty(root))
                throw new TestFailedException("No host directory specified.");

            // Every later path mapping depends on this root, so a missing directory fails the test
            // before any transfer.
            if (!Directory.Exists(root))
                throw new TestFailedException("Directory does not exist: " + root);

            return root;
        }

        private static IList<string> GetHostPaths(TransferDirectoryModel model)
        {
            string sourceRoot = GetHostRoot(model);

            // Recursive mode lists entries at all depths; otherwise only the top level is read.
            SearchOption searchOption = model.Recursive
                    ? SearchOption.AllDirectories
                    : SearchOption.TopDirectoryOnly;

            var directoryIndex = Directory
                .GetFiles(sourceRoot, "*", searchOption)
                .ToList();

            // Directories are appended so that the download loop can create each folder on the
            // target.
            Directory.GetDirectories(sourceRoot, "*", searchOption)
                .ToList()
                .ForEach(dir => directoryIndex.Add(dir));

            // In non-recursive mode the subdirectories just added are filtered back out, leaving
            // only top-level files.
            if (!model.Recursive)
            {
                directoryIndex = directoryIndex
                    .Where(entry => !File.GetAttributes(entry).HasFlag(FileAttributes.Directory))
                    .ToList();
            }
            return directoryIndex;
        }

        private static IList<string> ApplyPathFilter(TransferDirectoryModel model, IList<string> filePaths)
        {
            // The pattern may match anywhere in the whole path string, not just the file name. For
            // downloads that string is the absolute host path; for uploads it is the path the
            // target listing returned.
            if (model.FilePathsMustMatchRegex)
            {
                var regex = new Regex(model.FilePathRegexPattern);
                return filePaths.Where(entry => regex.IsMatch(entry)).ToList();
            }

            return filePaths;
        }

        private static string TranslateHostPathToTargetPath(TransferDirectoryModel model, string absoluteHostPath)
        {
            string sourceRoot = GetHostRoot(model);
            // Example: root C:\host and entry C:\host\sub\a.txt leave \sub\a.txt. The leading
            // separator is removed because Path.Combine would treat it as rooted and drop the
            // target directory; the result for target directory data is data\sub\a.txt.
            string relativeFilePath = absoluteHostPath.Replace(sourceRoot, String.Empty);
            if (relativeFilePath[0] == Path.DirectorySeparatorChar)
                relativeFilePath = relativeFilePath.Remove(0, 1);
            relativeFilePath = Path.Combine(model.DirectoryNameOnTarget, relativeFilePath);
            return relativeFilePath;
        }

        private static bool IsInsideDirectory(string baseDirectory, string path)
        {
            // Combining with "." and resolving normalises the base. The trailing separator keeps
            // C:\data from matching C:\data2\x, and the comparison ignores case.
            string fullBase = Path.GetFullPath(Path.Combine(baseDirectory, "."));
            if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
                fullBase += Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        private static void CreateTargetRootDir(TransferDirectoryModel model, TargetFileServices target)
        {
            // With an empty target directory name nothing is created, and entries map to bare
            // relative paths.
            if (!String.IsNullOrEmpty(model.DirectoryNameOnTarget))
            {
                try
                {
                    target.CreateDirectory(model.DirectoryNameOnTarget);
                }
                catch (Exception)
                {
                    // no prob, directory usually exists - upload/download will fail if transfer cannot happen
                }
            }
        }

        private static string AddResultToReport(IEnumerable<TransferResult> transferResults, IExecutionContext context)
        {
            var resultMessage = new StringBuilder();
            // Each cell is escaped by TransferResult, so paths containing < or & cannot break the
            // table markup.
            resultMessage.AppendLine("<table class=\"listing\">");
            resultMessage.AppendLine(TransferResult.HtmlTableHeader);
            foreach (var result in transferResults)
                resultMessage.AppendLine(result.AsHtmlTableRow);
            resultMessage.AppendLine("</table>");

            // Without a context the HTML is only returned; if ReportHelper is null the call is
            // skipped.
            if (context != null)
            {
                context.ReportHelper?.AddResultInformation(resultMessage.ToString(), Scope.NoCopySkin);
            }

            return resultMessage.ToString();
        }

        /// <summary>
        /// Calls the runner interface to download a directory to target.
        /// </summary>
        internal static void ExecuteDownloadDirectory(ITestAction testAction, ITestCaseInputArguments inputArgs, IExecutionContext context)
        {
            // create the model
            TransferDirectoryModel model = CreateModel(testAction, inputArgs);

            // get the IOnlineDevice3
            using(TargetFileServices target = new TargetFileServices(Helper.GetOnlineDevice(model.DeviceName, testAction), null))
            {
                try
                {
                    IList<TransferResult> transferResults = new List<TransferResult>();

                    IList<string> filePaths = GetHostPaths(model);
                    filePaths = ApplyPathFilter(model, filePaths);
                    CreateTargetRootDir(model, target);

                    // Sorting puts a directory before every path that extends it, so in recursive
                    // mode each folder exists on the target before its files are sent.
                    foreach (var hostPath in filePaths.OrderBy(entry => entry))
                    {
                        string relativeFilePath = TranslateHostPathToTargetPath(model, hostPath);

                        try
                        {
                            // Directory entries occur only in recursive mode and are created on
                            // the target. Everything else is sent as a file, using the model's
                            // OverwriteExisting flag.
                            if (model.Recursive && File.GetAttributes(hostPath).HasFlag(FileAttributes.Directory))
                                target.CreateDirectory(relativeFilePath);
                            else
                                target.DownloadFile(hostPath, relativeFilePath, model.OverwriteExisting);
                            transferResults.Add(TransferResult.CreateUploadResult(hostPath, relativeFilePath));
                        }
                        catch (Exception ex)
                        {
                            // A failing entry is recorded with its message and the loop goes on,
                            // so one bad file does not stop the rest.
                            transferResults.Add(TransferResult.CreateUploadResult(hostPath, relativeFilePath, ex.Message));
                        }
                    }
                    // The report is written before the failure check, so failed entries still
                    // appear in the table.
                    AddResultToReport(transferResults, context);

                    if (transferResults.Any(result => result.HasError))
                        throw new TestFailedException("Some file paths failed to download.");
                }
                catch (TestFailedException)
                {
                    // Keeps the summary failure from being wrapped again as a download failure.
                    throw;
                }
                catch (Exception ex)
                {
                    throw new TestFailedException("Directory download failed: " + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Calls the runner interface to upload a directory from target.
        /// </summary>
        internal static void ExecuteUploadDirectory(ITestAction testAction, ITestCaseInputArguments inputArgs, IExecutionContext context)
        {
            // create the model
            TransferDirectoryModel model = CreateModel(testAction, inputArgs);

            using (TargetFileServices target = new TargetFileServices(Helper.GetOnlineDevice(model.DeviceName, testAction), null))
            {
                try
                {
                    IList<TransferResult> transferResults = new List<TransferResult>();

                    // Entries come from the target listing, recursive if requested, in the order
                    // returned; the regex filter applies to these target paths.
                    IList<string> targetFilePaths = target.ReadDirectory(model.DirectoryNameOnTarget, model.Recursive).ToList();
                    targetFilePaths = ApplyPathFilter(model, targetFilePaths);

                    foreach (var targetFilePath in targetFilePaths)
                    {
                        // If the target path is rooted, Path.Combine returns it alone, and ..
                        // segments can climb upward. The check below rejects any result outside
                        // the host directory.
                        string fullHostPath = Path.Combine(model.DirectoryNameOnHost, targetFilePath);
                        try
                        {
                            // The rejection is thrown as an IOException so the catch below records
                            // it as a failed entry like any other.
                            if (!IsInsideDirectory(model.DirectoryNameOnHost, fullHostPath))
                                throw new IOException("Host path is outside the host directory: " + fullHostPath);
                            target.UploadFile(fullHostPath, targetFilePath, model.OverwriteExisting);
                            transferResults.Add(TransferResult.CreateDownloadResult(fullHostPath, targetFilePath));
                        }
                        catch (Exception ex)
                        {
                            transferResults.Add(TransferResult.CreateDownloadResult(fullHostPath, targetFilePath, ex.Message));
                        }
                    }
                    AddResultToReport(transferResults, context);

                    // Same policy as the download: every entry is attempted and reported, then one
                    // summary failure is raised.
                    if (transferResults.Any(result => result.HasError))
                        throw new TestFailedException("Some file paths failed to upload.");
                }
                catch (TestFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new TestFailedException("Directory upload failed: " + ex.Message, ex);
                }
            }
        }
        #endregion
    }
}
