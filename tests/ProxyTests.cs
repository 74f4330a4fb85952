/*
 * Checks proxy settings in two ways. Settings are written to the registry, read back into a new
 * instance and then removed. The proxy dialog edits a settings object in place, but only when OK
 * is pressed.
 */
using System.Windows.Forms;
using Xunit;

namespace Installer.Tests
{
    public class ProxyTests
    {
        [Fact]
        public void SettingsRoundTripThroughTheRegistryAndAreRemoved()
        {
            ProxySettings saved = new ProxySettings();
            saved.SetProxyReferences("proxy.local", 3128, "user", "secret", "DOMAIN");
            // Writes to the registry, so the finally below removes the key even if reading fails.
            saved.SetParametersInRegistry();
            try
            {
                ProxySettings read = new ProxySettings();
                read.GetParametersFromRegistry();
                Assert.Equal(new object[] { "proxy.local", 3128, "user", "secret", "DOMAIN" },
                             new object[] { read.Host, read.Port, read.UserName, read.Password, read.Domain });
            }
            finally
            {
                saved.RemoveSubKeyFromRegistry();
            }

            ProxySettings afterRemove = new ProxySettings();
            afterRemove.GetParametersFromRegistry();
            // With the key gone, reading yields an empty host and port 0.
            Assert.Equal(string.Empty, afterRemove.Host);
            Assert.Equal(0, afterRemove.Port);
        }

        [Fact]
        public void DialogShowsTheSettingsAndOnlyOkWritesTheBoxesIntoThem()
        {
            ProxySettings ps = new ProxySettings();
            ps.SetProxyReferences("old.host", 8080, "user", "secret", "DOMAIN");

            using (Form_Proxy form = new Form_Proxy(ps))
            {
                form.Show();
                Assert.Equal("old.host", form.Controls["tbHost"].Text);
                Assert.Equal("8080", form.Controls["tbPort"].Text);
                // The password box masks its text.
                Assert.Equal('*', ((TextBox)form.Controls["tbPassword"]).PasswordChar);

                form.Controls["tbHost"].Text = "new.host";
                form.Controls["tbPort"].Text = "3128";
                ((Button)form.Controls["btnCancel"]).PerformClick();
                // Cancel leaves the settings untouched despite the edited boxes.
                Assert.Equal("old.host", ps.Host);

                ((Button)form.Controls["btnOK"]).PerformClick();
                // OK writes into the very object passed to the constructor; fields whose boxes
                // were not edited keep their values.
                Assert.Same(ps, form.PS);
                Assert.Equal("new.host", ps.Host);
                Assert.Equal(3128, ps.Port);
                Assert.Equal("user", ps.UserName);
            }
        }
    }
}
