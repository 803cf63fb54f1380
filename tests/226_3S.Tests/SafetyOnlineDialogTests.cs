using System;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.SafetyOnline;
using PELTELOR.ElreVia.SafetyOnline.SK1.Internal;
using Xunit;

namespace PELTELOR.ElreVia.SafetyOnline.Tests
{
    /// <summary>
    /// The dialogs are shown by the plug-in's login code (not in the part): the tests play that caller; its internal
    /// members are reached by reflection.
    /// </summary>
    public class SafetyOnlineDialogTests
    {
        static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void ConnectById_TakesTheIdentificationAndNewNodeName_OnlyOfValidCharacters()
        {
            using (var dialog = new DialogSafetyConnectByID())
            {
                Type connectionType = typeof(DialogSafetyConnectByID).Assembly.GetType("PELTELOR.ElreVia.SafetyOnline.SK1.SosConnectionType", true);
                typeof(DialogSafetyConnectByID).GetMethod("Initialize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog,
                    new[] { Guid.NewGuid(), Enum.Parse(connectionType, "CONFIRM_BY_ID"), "Safety_PLC", "SafetyApp", "node_1", "node_1", "Check the blinking LED", false });
                dialog.Show();
                Button ok = Find<Button>(dialog, "_okButton");

                Find<TextBox>(dialog, "_tbId").Text = "AB 12";
                Assert.False(ok.Enabled);
                Find<TextBox>(dialog, "_tbId").Text = "AB-12";
                Find<TextBox>(dialog, "_tbNewNodeName").Text = "node_2";
                Assert.True(ok.Enabled);
                ok.PerformClick();

                Assert.Equal("AB-12", dialog.CodeID);
                Assert.Equal("node_2", dialog.NewNodeName);
            }
        }

        [Fact]
        public void ConnectById_OffersTheSuppliedNewNodeName_NotTheCurrentOne()
        {
            using (var dialog = new DialogSafetyConnectByID())
            {
                Type connectionType = typeof(DialogSafetyConnectByID).Assembly.GetType("PELTELOR.ElreVia.SafetyOnline.SK1.SosConnectionType", true);
                typeof(DialogSafetyConnectByID).GetMethod("Initialize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog,
                    new[] { Guid.NewGuid(), Enum.Parse(connectionType, "CONFIRM_BY_ID"), "Safety_PLC", "SafetyApp", "node_1", "node_2", "Check the blinking LED", false });
                dialog.Show();

                Assert.Equal("node_2", Find<TextBox>(dialog, "_tbNewNodeName").Text);
                Find<TextBox>(dialog, "_tbId").Text = "AB-12";
                Find<Button>(dialog, "_okButton").PerformClick();

                Assert.Equal("node_2", dialog.NewNodeName);
            }
        }

        [Fact]
        public void CreatePassword_AcceptsOnlyAConfirmedPassword_AndGivesItsHash()
        {
            using (var dialog = new DialogCreatePassword("node_1"))
            {
                Button ok = Find<Button>(dialog, "_okButton");
                Find<TextBox>(dialog, "_tbNewPw").Text = "s3cret";
                Find<TextBox>(dialog, "_tbConfNewPw").Text = "s3cre";
                Assert.False(ok.Enabled);
                Find<TextBox>(dialog, "_tbConfNewPw").Text = "s3cret";
                Assert.True(ok.Enabled);

                var hash = (byte[])typeof(DialogCreatePassword).GetMethod("GetPwHash", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, null);
                Assert.Equal(MD5.Create().ComputeHash(Encoding.Default.GetBytes("s3cret")), hash);
            }
        }
    }
}
