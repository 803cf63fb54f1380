/*
 * Runs a surrogate host process that serves remote object calls until told to stop. On startup it
 * needs exactly two command-line arguments, a server id and a UI language. It sets thread pool
 * minimums, installs a Win32 synchronization context, applies the UI culture and starts a
 * background server thread. That thread builds the surrogate manager, service host and object
 * table and starts the server under the id. It then releases a named semaphore to tell the
 * launcher it is up, and blocks until the named shutdown semaphore or the client-disconnect signal
 * fires. After stopping the server it posts Shutdown back through the shared synchronization
 * context.
 */
using System;
using System.Globalization;
using System.Runtime;
using System.Threading;
using System.Windows;
using Fdt.ClrExtension.Common.ObjectManagement;
using Fdt.ClrExtension.Common.Surrogate;

namespace Fdt.ClrExtension.Common.HostProcess
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public sealed partial class App
    {
        /// <summary>
        /// Minimum pool sizes handed to ThreadPool.SetMinThreads before any server work starts.
        /// </summary>
        private const int MinWorkingThreads = 2;
        private const int MinCompletionPortThreads = 2;

        /// <summary>
        /// Set once in HandleStartup and applied again on the server thread, because UI culture is
        /// per thread.
        /// </summary>
        internal CultureInfo CurrentUiCulture;
        /// <summary>
        /// Set from the service host's ClientDisconnected handler, so a lost client ends the wait
        /// just like the named shutdown semaphore.
        /// </summary>
        private ManualResetEvent _internalShutdownSignal;
        internal static ISynchronizationContext SynchronizationContext;

        private void HandleStartup(object sender, StartupEventArgs args)
        {
            var serverStartupArgs = args.Args;
            // args[0] is the server id and args[1] the UI language; with any other count the app
            // shuts down without starting a server.
            if (serverStartupArgs.Length != 2)
            {
                Shutdown();
                return;
            }

            InitThreadPool();

            var syncCtx = (new Win32SynchronizationContext());
            syncCtx.Init();
            SynchronizationContext = syncCtx;

            _internalShutdownSignal = new ManualResetEvent(false);
            // A language equal to the invariant culture's two-letter name maps to the invariant
            // culture (empty name); any other value is parsed as a culture name, which throws if
            // it is unknown.
            CurrentUiCulture = serverStartupArgs[1].Equals(CultureInfo.InvariantCulture.TwoLetterISOLanguageName)
                                   ? new CultureInfo(string.Empty)
                                   : new CultureInfo(serverStartupArgs[1]);
            Thread.CurrentThread.CurrentUICulture = CurrentUiCulture;

            var onState = new StartServerThreadState
                              {
                                  ServerId = serverStartupArgs[0],
                                  MainGuiThread = Thread.CurrentThread,
                              };
            var threadStart = new ParameterizedThreadStart(StartServer);
            // As a background thread it does not keep the process alive; shutdown still comes from
            // the Post at the end of StartServer.
            var serverThread = new Thread(threadStart)
                                   {
                                       Name = "CLR Extension Server Thread",
                                       IsBackground = true
                                   };
            serverThread.Start(onState);
        }


        private static void InitThreadPool()
        {
            ThreadPool.SetMinThreads(MinWorkingThreads, MinCompletionPortThreads);
        }

        private void StartServer(object state)
        {
            var onState = (StartServerThreadState) state;
            Thread.CurrentThread.CurrentUICulture = CurrentUiCulture;

            // The using blocks dispose in reverse order: object table, then service host, then
            // surrogate manager.
            using (SurrogateManager surrogateManager = new SurrogateManager(onState.MainGuiThread))
            using (SurrogateManagerServiceHost serviceHost = new SurrogateManagerServiceHost(surrogateManager))
            using (ManagedObjectTable managedObjectTable = new ManagedObjectTable(serviceHost))
            {
                surrogateManager.Setup(serviceHost, managedObjectTable);
                try
                {
                    // Subscribed before the server starts, so a disconnect at any point afterwards
                    // sets the internal signal.
                    serviceHost.ClientDisconnected +=
                        () =>{ _internalShutdownSignal.Set();};
                    serviceHost.StartServer(onState.ServerId);

                    // The launching process must already have created this semaphore; OpenExisting
                    // throws otherwise, and the catch below then stops the server.
                    var processStartedSignal = Semaphore.OpenExisting("SurrogateProcessStarted_" + onState.ServerId);
                    using (processStartedSignal)
                    {
                      processStartedSignal.Release();
                    }

                    var shutdownSignal = Semaphore.OpenExisting("ShutdownSurrogateProcess_" + onState.ServerId);
                    using (shutdownSignal)
                    {
                        try
                        {
                            WaitHandle.WaitAny(new WaitHandle[] { shutdownSignal, _internalShutdownSignal });
                            ConsoleWindow.WriteLine(HostProcess.Resources.ReceiveShutdownSignal);
                        }
                        catch (AbandonedMutexException)
                        {
                            ConsoleWindow.WriteLine(HostProcess.Resources.ShutdownAbandoned);
                        }
                    }

                    serviceHost.StopServer();
                }
                catch (Exception)
                {
                    serviceHost.StopServer();
                }
            }

            // Runs after all three objects are disposed; Shutdown is handed to the synchronization
            // context instead of being called on this background thread.
            SynchronizationContext.Post(Shutdown);
        }

        private class StartServerThreadState
        {
            public string ServerId { get; set; }

            public Thread MainGuiThread { get; set; }
        }
    }
}
