/*
 * Shared helpers for the verifiers: building error messages, and reading a device's name from the
 * device object loaded from its stub.
 */
namespace DeviceService
{
    using System;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using CodeBase;
    using CodeBase.Extensions;
    using CodeBase.Messages;

    internal static class VerifierHelper
    {
        public static IMessage CreateErrorMessage(int projectHandle, Guid objectGuid, string text)
        {
            // Every verifier error shares code -1 and zero prefix and postfix, so messages differ
            // only by project, object and text.
            const long errorCode = -1L;
            const short postFix = 0;
            short prefix = 0;

            var message = new Message(projectHandle, objectGuid, text, Severity.Error, false, errorCode, prefix, postFix) as IMessage;

            return message;
        }

        public static string GetDeviceName(IMetaObjectStub deviceStub)
        {
            var device = deviceStub.ToObject<IDeviceObject>(false);
            return device.DeviceInfo.Name;
        }
    }
}
