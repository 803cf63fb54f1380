/*
 * Hooks into the language model's compile cycle to run configuration steps around each compile and
 * to gather and show validation messages. The handlers only run after
 * OnAllSystemInstancesAvailable has created the Messages buffer and subscribed them. Before a
 * compile, the buffer is cleared, then every before-compiler the factory yields is run on each
 * node under the application's root controller. After the compile, compile validators run on each
 * device that is included in the build. They report back through AddMessage, because this object
 * is passed to them as the IValidationResult. DisplayResult then forwards the buffered messages,
 * reducing the ones tied to an object to one message per object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Message;
using PelreLin.FenlaRex.Core.Services;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.Core.ConfigCompiler
{
    /// <summary>
    /// ConfigCompiler
    /// </summary>
    [SystemInterface("PelreLin.FenlaRex.Core.ConfigCompiler")]
    [TypeGuid("{88B1A906-9584-4275-AC21-8BDB94E990C4}")]
    public class ConfigCompiler : IValidationResult, ISystemInstanceRequiresInitialization
    {

        #region ISystemInstanceRequiresInitialization メンバ

        /// <summary>
        /// Creates the buffer before subscribing, so neither handler can see a null Messages.
        /// Calling this again would subscribe both handlers a second time, and each would then run
        /// twice per compile.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            Messages = new List<IMessage>();

            APEnvironment.LanguageModelMgr.BeforeCompile += new CompileEventHandler(this.OnBeforeCompile);
            APEnvironment.LanguageModelMgr.AfterCompile += new CompileEventHandler(this.OnAfterCompile);
        }

        #endregion

        /// <summary>
        /// Gets Messages
        /// </summary>
        public IList<IMessage> Messages { get; private set; }

        /// <summary>
        /// Proccesses the data before the compiler has executed.
        /// </summary>
        /// <param name="sender">eventhandler argument</param>
        /// <param name="e">eventhandler argument</param>
        private void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            // Clear buffer
            this.Messages.Clear();

            // Get all controllers
            var controllerGuid = ProjectStructureHelper.Instance.GetRootControllerGuid(e.ApplicationGuid, ProjectStructureHelper.Instance.GetCurrentProjectHandle());

            // Guid.Empty means no root controller was found for the compiled application, so no
            // before-compiler runs. The buffer has still been cleared at this point.
            if (controllerGuid == Guid.Empty)
            {
                return;
            }

            var beforeCompilerFactory = new BeforeCompilerFactory();
            // Get all before compiler, and execute the proccess.
            foreach (var node in ProjectStructureHelper.Instance.GetAllNodes(controllerGuid))
            {
                // Nodes are visited in GetAllNodes order, and each node is passed to every
                // before-compiler the factory yields for it, which may be none.
                foreach (var beforeCompiler in beforeCompilerFactory.GetCompiler(node))
                {
                    beforeCompiler.OnBeforeCompile(node);
                }
            }
        }

        /// <summary>
        /// Proccesses the data after the compiler has executed.
        /// </summary>
        /// <param name="sender">eventhandler aragument</param>
        /// <param name="e">eventhandler argument</param>
        private void OnAfterCompile(object sender, CompileEventArgs e)
        {
            var validatorFactory = APEnvironment.ValidatorFactory;

            // Get all controllers
            var controllerGuid = ProjectStructureHelper.Instance.GetRootControllerGuid(e.ApplicationGuid, ProjectStructureHelper.Instance.GetCurrentProjectHandle());

            // Returning here also skips DisplayResult, so nothing is shown for a compile whose
            // application has no root controller.
            if (controllerGuid == Guid.Empty)
            {
                return;
            }

            foreach (var node in ProjectStructureHelper.Instance.GetAllNodes(controllerGuid))
            {
                // Skips nodes whose object is not an IDeviceObject5 and devices whose meta object
                // is excluded from build.
                IDeviceObject5 device = node.GetObject(false) as IDeviceObject5;
                if (device == null || ObjectHelper.Instance.IsExcludedFromBuild(device.MetaObject))
                {
                    continue;
                }

                // Created per device, so a given identifier can run once for each device, not once
                // per compile.
                var alreadyValidated = new List<ValidatorMethodIdentifier>();

                foreach (var compileValidator in validatorFactory.GetDescendValidators<ICompileValidator>(device.DeviceIdentificationNoSimulation))
                {
                    // For example, if two validators' ValidateAfterCompile methods carry the same
                    // identifier, only the first one yielded runs for this device. A validator
                    // whose method has no attribute gets INVALID_VALUE and always runs.
                    var targetIdentifier = this.GetIdentifier(compileValidator.GetType(), nameof(
                        ICompileValidator.ValidateAfterCompile));
                    if (targetIdentifier != ValidatorMethodIdentifier.INVALID_VALUE)
                    {
                        if (alreadyValidated.Any(identifier => identifier == targetIdentifier))
                        {
                            continue;
                        }

                        alreadyValidated.Add(targetIdentifier);
                    }

                    compileValidator.ValidateAfterCompile(device, this);
                }
            }

            // Runs once, after every device has been validated, so messages from all devices are
            // forwarded together.
            this.DisplayResult();
        }

        /// <summary>
        /// Return The identifier of the validator method.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="methodName"></param>
        /// <returns></returns>
        private ValidatorMethodIdentifier GetIdentifier(Type type, string methodName)
        {
            // GetMember with no binding flags finds public members only. If several overloads
            // share the name, only the first member's attributes are consulted.
            var members = type.GetMember(methodName);
            if (members == null || !members.Any())
            {
                return ValidatorMethodIdentifier.INVALID_VALUE;
            }

            // Passing false reads only the attributes declared on the member found, not inherited
            // ones.
            var attributes = members[0].GetCustomAttributes(typeof(ValidatorMethodAttribute), false) as ValidatorMethodAttribute[];
            if (attributes == null || attributes.Length == 0)
            {
                return ValidatorMethodIdentifier.INVALID_VALUE;
            }

            // If several attributes are present, only the first one's Identifier counts.
            return attributes.First().Identifier;
        }

        #region IValidationResult メンバ

        /// <summary>
        /// Store message in the buffer.
        /// </summary>
        /// <param name="message">message</param>
        public void AddMessage(IMessage message)
        {
            // Only buffers the message; nothing reaches the message storage until DisplayResult
            // runs after the compile.
            this.Messages.Add(message);
        }

        /// <summary>
        /// Displayes a message.
        /// </summary>
        /// <param name="message">message</param>
        private void DisplayMessage(IMessage message)
        {
            APEnvironment.MsgStorage.AddMessage(APEnvironment.MsgCategory, message);
        }

        /// <summary>
        /// Displayes the result of the method OnBeforeCompile.
        /// </summary>
        private void DisplayResult()
        {
            // An empty buffer produces no output at all.
            if (this.Messages.Count == 0)
            {
                return;
            }

            // Keyed by ObjectGuid so that at most one message per object is finally shown.
            var exportedLibrariesMessages = new Dictionary<Guid, ICompileMessage>();

            foreach (var message in this.Messages)
            {
                var compileMessage = message as ICompileMessage;
                if (compileMessage != null)
                {
                    // Compile messages with no object are shown immediately, in buffer order.
                    if (compileMessage.ObjectGuid == Guid.Empty)
                    {
                        this.DisplayMessage(message);
                    }
                    else
                    {
                        if (exportedLibrariesMessages.TryGetValue(compileMessage.ObjectGuid,  out ICompileMessage item))
                        {
                            // Keeps the message with the higher DisplayLevel, and an equal level
                            // leaves the earlier one in place. For example, levels 1, 3 and 2 for
                            // one object leave the level 3 message.
                            if (item.DisplayLevel < compileMessage.DisplayLevel)
                            {
                                exportedLibrariesMessages[compileMessage.ObjectGuid] = compileMessage;
                            }
                        }
                        else
                        {
                            exportedLibrariesMessages.Add(compileMessage.ObjectGuid, compileMessage);
                        }
                    }
                }
                else
                {
                    // Messages that are not ICompileMessage bypass the reduction and are shown as
                    // they come.
                    this.DisplayMessage(message);
                }
            }

            // The surviving per-object messages are shown only after all directly shown messages.
            foreach (var message in exportedLibrariesMessages.Values)
            {
                // 2020/09/07:ConfigCompilerメッセージ法表示手法を変更 "[エラー表示対応]"
                this.DisplayMessage(message);
            }
        }

        #endregion
    }
}
