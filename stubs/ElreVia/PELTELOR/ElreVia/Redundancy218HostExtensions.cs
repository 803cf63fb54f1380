// Stand-in of the host (IDE core): members 218 calls on host interfaces that have implementers in the repository without them
// (other parts, tests' doubles), so they are extension members (root namespace, so every caller below it sees them). An
// instance that has the member itself is asked (by reflection); otherwise the plain answer below.
using System;
using System.Reflection;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia
{
    public static class Redundancy218HostExtensions
    {
        static T Own<T>(object instance, string stName, T fallback, params object[] args)
        {
            if (instance == null)
                return fallback;
            Type type = instance.GetType();
            if (args.Length == 0)
            {
                PropertyInfo property = type.GetProperty(stName, BindingFlags.Public | BindingFlags.Instance);
                if (property != null && typeof(T).IsAssignableFrom(property.PropertyType))
                    return (T)property.GetValue(instance);
            }
            MethodInfo method = type.GetMethod(stName, BindingFlags.Public | BindingFlags.Instance, null, Array.ConvertAll(args, a => a.GetType()), null);
            if (method != null && typeof(T).IsAssignableFrom(method.ReturnType))
                return (T)method.Invoke(instance, args);
            return fallback;
        }

        extension(IOnlineDevice device)
        {
            /// <summary>The id of the device's session with the controller (0: none).</summary>
            public uint SessionId => Own<uint>(device, "SessionId", 0u);
        }

        extension(IEditorPageAppearance2 page)
        {
            /// <summary>Whether the page handles the online mode itself (false: the editor locks it when online).</summary>
            public bool HasOnlineMode => Own(page, "HasOnlineMode", false);
        }

        extension(IEditorPage3 page)
        {
            /// <summary>Whether the page can run the standard command (copy, paste, ...) now.</summary>
            public bool CanExecuteStandardCommand(Guid commandGuid) => Own(page, nameof(CanExecuteStandardCommand), false, commandGuid);
        }

        extension(IEditorPage3 page)
        {
            /// <summary>Runs the standard command (copy, paste, ...) on the page (a page that can't is left as it is).</summary>
            public void ExecuteStandardCommand(Guid commandGuid)
            {
                page?.GetType().GetMethod("ExecuteStandardCommand", new[] { typeof(Guid) })?.Invoke(page, new object[] { commandGuid });
            }
        }

        extension(PELTELOR.ElreVia.Core.LanguageModel.ILMPreCompileService service)
        {
            /// <summary>The pre-compile set of an application (null: the stand-in keeps none per application).</summary>
            public PELTELOR.ElreVia.Core.LanguageModel.ILMPreCompileSet GetPreCompileSet(Guid applicationGuid) =>
                Own<PELTELOR.ElreVia.Core.LanguageModel.ILMPreCompileSet>(service, "GetPreCompileSet", null, applicationGuid);
        }

        extension(IAdapterInfo adapter)
        {
            /// <summary>The IP address of the adapter (four bytes; null when it has none).</summary>
            public byte[] GetAdapterIPAddress() => Own<byte[]>(adapter, nameof(GetAdapterIPAddress), null);
        }

        extension(IGatewayDriver driver)
        {
            /// <summary>Seconds to wait between two connect attempts (0: no limit).</summary>
            public int MinPingInterval => Own(driver, "MinPingInterval", 0);
        }

        extension(IGateway gateway)
        {
            /// <summary>Connects to the gateway (done at once; the result carries a failure to <see cref="EndConnect"/>).</summary>
            public IAsyncResult BeginConnect(AsyncCallback callback, object state)
            {
                var result = new CompletedConnect(state);
                try
                {
                    gateway.Connect();
                }
                catch (Exception ex)
                {
                    result.Exception = ex;
                }
                callback?.Invoke(result);
                return result;
            }

            public void EndConnect(IAsyncResult asyncResult)
            {
                if (asyncResult is CompletedConnect connect && connect.Exception != null)
                    throw connect.Exception;
            }
        }

        sealed class CompletedConnect : IAsyncResult
        {
            internal CompletedConnect(object state) { AsyncState = state; }
            internal Exception Exception;
            public object AsyncState { get; }
            public System.Threading.WaitHandle AsyncWaitHandle { get; } = new System.Threading.ManualResetEvent(true);
            public bool CompletedSynchronously => true;
            public bool IsCompleted => true;
        }
    }
}
