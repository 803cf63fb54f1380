// Missing vendor code (ALDARIO.Combivis.Base.Communication), written for part 086: the retry settings.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace ALDARIO.Combivis.Base.Communication
{
    /// <summary>Creates retry settings and handlers (part 086's CommErrorAutoRetrySettings and CommErrorAutoRetryHandler).</summary>
    public static class CommErrorAutoRetryUtilities
    {
        static readonly Guid GUID_AutoRetrySettings = new Guid("{8A26C77E-31E0-4eb2-8A93-75840AAA4BBA}");
        static readonly Guid GUID_AutoRetryHandler = new Guid("{51655393-A19F-4ece-A6F6-7E51D7CB47C4}");

        /// <summary>Tries of a DIN 66019 II request: three for any result code.</summary>
        public const int DIN66019II_DEFAULT_RETRY_COUNT = 3;

        /// <summary>Tries of an SACB acknowledge: ten for any code.</summary>
        public const int SACB_DEFAULT_RETRY_COUNT = 10;

        public static ICommErrorAutoRetrySettings CreateAutoRetrySettings(int defaultRetryCount)
        {
            var settings = ComponentManager.Singleton.CreateInstance<ICommErrorAutoRetrySettings>(GUID_AutoRetrySettings);
            settings.DefaultRetryCount = defaultRetryCount;
            return settings;
        }

        public static ICommErrorAutoRetryHandler CreateAutoRetryHandler(ICommErrorAutoRetrySettings settings)
        {
            var handler = ComponentManager.Singleton.CreateInstance<ICommErrorAutoRetryHandler>(GUID_AutoRetryHandler);
            handler.Settings = settings;
            return handler;
        }

        public static ICommErrorAutoRetrySettings CreateDefaultSettingsForDIN660199II()
        {
            return CreateAutoRetrySettings(DIN66019II_DEFAULT_RETRY_COUNT);
        }

        public static ICommErrorAutoRetrySettings CreateDefaultSettingsForSACB()
        {
            return CreateAutoRetrySettings(SACB_DEFAULT_RETRY_COUNT);
        }
    }
}
