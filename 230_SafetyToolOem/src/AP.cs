namespace SafetyToolOem
{
    using System;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Provides basic functionalities. 
    /// </summary>
    public static class AP
    {
        /// <summary>
        /// Gets the object manager of ELREVIA Professional Developer Edition.
        /// This object manager element is used to manage the objects of the project.
        /// </summary>
        public static IObjectManager8 ObjectMgr
        {
            get
            {
                // The 'as' cast gives null if the engine's object manager does not implement
                // IObjectManager8, and callers in this plug-in use the result without a null
                // check.
                return SystemInstances.ObjectMgr as IObjectManager8;
            }
        }

        /// <summary>
        /// Gets the message service to log messages to the ELREVIA Messages window.
        /// </summary>
        public static IMessageService MessageService
        {
            get
            {
                // No cast is needed here, so this returns the engine's message service exactly as
                // the engine exposes it.
                return SystemInstances.Engine.MessageService;
            }
        }

        /// <summary>
        /// Gets projects interface.
        /// </summary>
        public static IProjects5 Projects
        {
            get
            {
                // The 'as' cast gives null when the engine's project collection does not implement
                // IProjects5.
                return SystemInstances.Engine.Projects as IProjects5;
            }
        }
        
        /// <summary>
        /// Gets the manager of all language model elements of ELREVIA Professional Developer Edition.
        /// </summary>
        public static ILanguageModelManager LanguageModelMgr
        {
            get
            {
                return SystemInstances.LanguageModelMgr;
            }
        }

        /// <summary>
        /// Gets access to the option storage manager.
        /// </summary>
        public static IOptionStorage2 OptionStorage
        {
            get
            {
                // The 'as' cast gives null when the option storage does not implement
                // IOptionStorage2.
                return SystemInstances.OptionStorage as IOptionStorage2;
            }
        }

        /// <summary>
        /// Gets the device repository.
        /// </summary>
        public static IDeviceRepository3 DeviceRepository
        {
            get
            {
                // The instance is looked up under the IDeviceRepository name and then cast to
                // IDeviceRepository3, so this throws InvalidCastException if the registered
                // repository lacks the newer interface.
                return GetSystemInstance<IDeviceRepository, IDeviceRepository3>();
            }
        }

        /// <summary>
        /// Gets a system instance of the specific type.
        /// </summary>
        /// <typeparam name="T">The type of the system instance.</typeparam>
        /// <returns>The system instance of the specific type.</returns>
        private static T GetSystemInstance<T>()
        {
            // The lookup key is the full type name of T, so T must be the exact interface the
            // component was registered under; the hard cast throws if the returned instance is not
            // a T.
            return (T)ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(T).FullName);
        }

        /// <summary>
        /// Gets a system instance of the specific type.
        /// </summary>
        /// <typeparam name="T">The type of the system instance.</typeparam>
        /// <typeparam name="R">The new type of the system instance.</typeparam>
        /// <returns>The system instance of the specific type.</returns>
        private static R GetSystemInstance<T, R>() where T : class where R : T
        {
            // The constraint R : T is what lets this downcast compile; it still throws at run time
            // when the instance does not implement R.
            return (R)GetSystemInstance<T>();
        }

        /// <summary>
        /// The unique identifier of device-specific object factory.
        /// </summary>
        private static readonly Guid _deviceObjectFactoryGuid = new Guid("{84d12aa5-3225-473b-9df6-18af40889bdf}");

        /// <summary>
        /// Class for creation of various objects.
        /// </summary>
        internal static class Types
        {
            /// <summary>
            /// Creates the device object factory.
            /// </summary>
            /// <returns>The device-specific implementation of object factory.</returns>
            public static IObjectFactory CreateDeviceFactory()
            {
                // The device factory is created fresh on every call from the fixed component GUID,
                // so callers must not expect a shared factory instance.
                return CreateInstance<IObjectFactory>(_deviceObjectFactoryGuid);
            }

            /// <summary>
            /// Creates an object instance implementing the interface T with the component manager.
            /// </summary>
            /// <typeparam name="T">The interface to be implemented by the object instance.</typeparam>
            /// <param name="typeGuid">The identifier of the instance type.</param>
            /// <returns>An instance of the type identified by the given identifier.</returns>
            [System.Diagnostics.CodeAnalysis.SuppressMessage(
                "Microsoft.Naming", 
                "CA1720:IdentifiersShouldNotContainTypeNames", 
                Justification = "The parameter name is correct.")]
            public static T CreateInstance<T>(Guid typeGuid)
            {
                // A hard cast, so a component that does not implement T throws
                // InvalidCastException instead of returning null.
                return (T)ComponentManager.Singleton.CreateInstance(typeGuid);
            }
        }

        /// <summary>
        /// Provides compilation messages functionalities. 
        /// </summary>
        internal static class CompilationMessages
        {
            /// <summary>
            /// Adds a message to the compilation message category manages by the <see cref="IMessageService"/> of the system instance.
            /// </summary>
            /// <param name="projectHandle">The handle of the project owning the compilation message.</param>
            /// <param name="objectGuid">The GUID of the object belonging to the project owning the compilation message.</param>
            /// <param name="text">The text of the message.</param>
            /// <param name="severity">The severity of the message.</param>
            /// <param name="position">The position of the message if available; -1 otherwise.</param>
            /// <param name="positionOffset">The position offset of the message if available.</param>
            /// <param name="length">The length of the message if available.</param>
            public static void AddMessage(int projectHandle, Guid objectGuid, string text, Severity severity = Severity.Error, int position = -1, short positionOffset = 0, short length = 0)
            {
                // Position is passed as an int and widened to the long property; -1 is kept to
                // mean that no position is available.
                Message message = new Message
                {
                    ProjectHandle = projectHandle,
                    ObjectGuid = objectGuid,
                    Text = text,
                    Severity = severity,
                    Position = position,
                    PositionOffset = positionOffset,
                    Length = length
                };

                // The category is created once by the static initializers, which run in textual
                // order, so the GUID field must stay declared above the category field. If the
                // created instance is not an IMessageCategory, the category stays null and is
                // still passed here.
                SystemInstances.MessageStorage.AddMessage(_compilationMessageCategory, message);
            }

            /// <summary>
            /// The unique identifiers of the message category used for compilation messages.
            /// </summary>
            private static readonly Guid _compileMessageCategoryGuid = new Guid("{97f48d64-a2a3-4856-b640-75c046e37ea9}");

            /// <summary>
            /// The message category used for compilation messages.
            /// </summary>
            private static readonly IMessageCategory _compilationMessageCategory = ComponentManager.Singleton.CreateInstance(_compileMessageCategoryGuid) as IMessageCategory;
        }

        /// <summary>
        /// Describes the message model. The Body of message is represented as a simple string.
        /// </summary>
        public class Message : IMessage
        {
            /// <summary>
            /// Gets or sets the handle of the project owning this message.
            /// </summary>
            public int ProjectHandle { get; set; }

            /// <summary>
            /// Gets or sets the GUID of the object belonging to the project owning this message.
            /// </summary>
            public Guid ObjectGuid { get; set; }

            /// <summary>
            /// Gets the body of this message (the text).
            /// </summary>
            public string Text { get; set; }

            /// <summary>
            /// Gets the severity of this message.
            /// </summary>
            public Severity Severity { get; set; }

            /// <summary>
            /// Gets the position of this message.
            /// Returns -1 if position is not available.
            /// </summary>
            public long Position { get; set; }

            /// <summary>
            /// Gets the position offset of this message.
            /// </summary>
            public short PositionOffset { get; set; }

            /// <summary>
            /// Gets the length of this message.
            /// </summary>
            public short Length { get; set; }
        }
    }
}
