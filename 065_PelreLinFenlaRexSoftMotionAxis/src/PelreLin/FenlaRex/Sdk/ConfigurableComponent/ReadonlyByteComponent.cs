/*
 * Shows a byte parameter for display only: it passes false to the byte component's constructor and
 * overrides committing to do nothing.
 */
using PelreLin.FenlaRex.Sdk.Parameters;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// 只用于显示值（<see cref="System.Windows.Controls.TextBox"/>）。该组件不会进行任何校准。<br/> 
    /// 适用于字节（<see cref="ByteParameterViewModel"/>）类型的参数。
    /// </summary>
    public class ReadonlyByteComponent : ByteComponent
    {
        /// <inheritdoc/>
        public ReadonlyByteComponent(IParameterProvider parameterProvider) : base(parameterProvider, false)
        {
        }

        /// <inheritdoc/>
        public override bool CommitChange()
        {
            // Reports success without writing any value back, so committing this component never
            // fails.
            return true;
        }
    }
}
