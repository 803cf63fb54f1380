// Stand-in of the host (IDE core) type CustomizedStandardCommand: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// A standard command as its customization (an <see cref="ICustomizedStandardCommand"/> of a
    /// plug-in) changes it: every member is asked of the customization, given the original command.
    /// </summary>
    internal class CustomizedStandardCommand : IStandardCommand
    {
        readonly ICustomizedStandardCommand _customization;
        readonly IStandardCommand _original;

        public CustomizedStandardCommand(ICustomizedStandardCommand customization, IStandardCommand original)
        {
            _customization = customization;
            _original = original;
        }

        /// <summary>The command that the customization changes (its type guid is this command's).</summary>
        public IStandardCommand Original => _original;

        public Guid Category => _customization.GetCategory(_original);
        public string Name => _customization.GetName(_original);
        public string Description => _customization.GetDescription(_original);
        public string ToolTipText => _customization.GetToolTipText(_original);
        public Icon SmallIcon => _customization.GetSmallIcon(_original);
        public Icon LargeIcon => _customization.GetLargeIcon(_original);
        public string[] BatchCommand => _customization.GetBatchCommand(_original);
        public string[] CreateBatchArguments() => _customization.CreateBatchArguments(false, _original);
        public void ExecuteBatch(string[] arguments) => _customization.ExecuteBatch(arguments, _original);
        public void AddedToUI() => _customization.AddedToUI(_original);
        public void RemovedFromUI() => _customization.RemovedFromUI(_original);
        public bool Enabled => _customization.GetEnabled(_original);
        public bool IsVisible(bool bContextMenu) => _customization.IsVisible(bContextMenu, _original);
    }
}
