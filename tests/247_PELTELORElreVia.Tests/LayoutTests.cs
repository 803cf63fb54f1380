using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Editor;
using Xunit;
using static TestDriverDevices.Tests.Host;

namespace TestDriverDevices.Tests
{
    /// <summary>The configuration pages of the steps lay their controls out from their resources.</summary>
    public class LayoutTests
    {
        [Theory]
        [InlineData("AddDevice")]
        [InlineData("UpdateDevice")]
        [InlineData("AcknowledgeDiagMessages")]
        [InlineData("CheckDeviceMessage")]
        [InlineData("CheckDeviceState")]
        [InlineData("ConfigureGateway")]
        [InlineData("DeleteGateway")]
        [InlineData("ExecuteShellCommand")]
        [InlineData("ReadOnlineDeviceParameter")]
        [InlineData("ResetOrigin")]
        [InlineData("LogoutFromDevice")]
        [InlineData("SetCommunicationPath")]
        [InlineData("UpdateOnlineDeviceParameter")]
        [InlineData("ProvideLoginPassword")]
        [InlineData("ClearLoginPassword")]
        [InlineData("SetLoginFallbackOptions")]
        public void ThePagesOfAStepShowEveryControlWithItsTextInsideThePageAndOverNoOther(string stVerb)
        {
            _ = Project;
            ITestCaseConfigurator configurator = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestCaseConfigurator).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestCaseConfigurator>(g))
                .Single(c => c.Name == DRIVER);

            var problems = new List<string>();
            foreach (ITestCaseConfiguratorPage page in configurator.CreateConfigPages(Step(stVerb)))
            {
                page.Reload();
                using (var form = new Form { ClientSize = page.Control.Size })
                {
                    form.Controls.Add(page.Control);
                    form.PerformLayout();
                    // Laid out in the form, checked without it (the form is never shown): Visible then tells the
                    // controls that the page hides (e.g. the device of the credentials page), which cover nothing.
                    form.Controls.Remove(page.Control);
                    Check(page.Control, problems);
                }
            }
            Assert.Empty(problems);
        }

        static void Check(Control parent, List<string> problems)
        {
            // The error provider's icon windows are no controls of the page.
            var controls = parent.Controls.Cast<Control>().Where(c => c.GetType().IsPublic && c.Visible).ToList();
            foreach (Control c in controls)
            {
                if (c.Width <= 0 || c.Height <= 0 || !parent.ClientRectangle.Contains(c.Bounds))
                    problems.Add(c.Name + " " + c.Bounds + " is not inside " + parent.Name + " " + parent.ClientRectangle);
                if ((c is ButtonBase || c is GroupBox) && string.IsNullOrEmpty(c.Text))
                    problems.Add(c.Name + " has no text");
                problems.AddRange(controls.Where(o => o != c && o.Bounds.IntersectsWith(c.Bounds)).Select(o => c.Name + " lies over " + o.Name));
                if (c is GroupBox || c is Panel || c is UserControl)
                    Check(c, problems);
            }
        }
    }
}
