/*
 * Covers session start and the tray icon. Clearing the credentials makes the next read of
 * info.MyInformation open the Login form. Each test drives that form, or the SigningIn helper,
 * then checks the saved session file, the cached information and the tray menu. Every test that
 * clears or refuses the session signs in again before it ends, so the following tests find a
 * session.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CofreIxvetec.Controls;
using CofreWinForm.Data;
using CofreWinForm.DownloadCenter;
using Xunit;
using static CofreWinForm.Tests.CofreEnvironment;

namespace CofreWinForm.Tests
{
    /// <summary>
    /// Session and tray icon: the Login form that the first read of the session opens, signing in
    /// through the credential service stand-in, the tray icon and its logout.
    /// </summary>
    public class StartUpTests
    {
        public StartUpTests()
        {
            Prepare();
        }

        [Fact]
        public void FirstStartWithoutSessionOpensLoginAndGoodSignInSavesSessionAndShowsTray()
        {
            // Removing the credentials means the sign-in below starts with no saved session.
            info.resetCredentials();

            SigningIn();

            Assert.True(File.Exists(info.pathConfigure));
            var information = info.MyInformation;
            Assert.Equal(Cnpj, information.cnpj);
            Assert.Equal("Empresa Teste", information.companyName);
            // Count reaches 3 only when all three AWS values are non-empty.
            Assert.Equal(3, new[] { information.awsAccessKeyId, information.awsSecretKey, information.awsToken }.Count(k => k.Length > 0));
            Assert.False(string.IsNullOrEmpty(information.sessionGuid));

            var icon = OnUiThread(() =>
            {
                var shown = new ProcessIcon();
                // Assigned to the static ProcessIconCofre.ProcessIcon before Display; the upload
                // tests read the tray text from that same static.
                ProcessIconCofre.ProcessIcon = shown;
                shown.Display();
                return shown;
            });

            Assert.True(icon.ni.Visible);
            Assert.Equal(MessageCenter.MessageCofreConected, icon.ni.Text);
            var items = icon.ni.ContextMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text).ToList();
            Assert.Contains("Empresa Teste", items);
            Assert.Contains(MessageCenter.MessageSettings, items);
            Assert.Contains(MessageCenter.MessageExit, items);
        }

        [Theory]
        [InlineData(User, "wrong", nameof(MessageCenter.MessageLoginInvalid))]
        [InlineData(InactiveUser, Password, nameof(MessageCenter.MessageUserInactive))]
        public void RefusedSignInShowsTheCodesMessageAndSavesNothing(string email, string password, string message)
        {
            info.resetCredentials();

            // Reading the session without credentials opens Login; the read is started on the UI
            // thread and the test then waits for the form.
            OnUiThread(() => { var information = info.MyInformation; });
            var login = WaitForForm<Login>();
            // BeginInvoke queues the input on the form's thread without holding the test, which
            // then waits for the message box the refused sign-in shows.
            login.BeginInvoke(new MethodInvoker(() =>
            {
                Field<TextBox>(login, "txtEmail").Text = email;
                Field<TextBox>(login, "txtPassword").Text = password;
                Field<Button>(login, "btnLogin").PerformClick();
            }));

            // The message argument is a MessageCenter property name, read by reflection as a
            // static value; for example, MessageLoginInvalid for the wrong password.
            Assert.Equal(typeof(MessageCenter).GetProperty(message).GetValue(null), WaitForMessageBox());
            // A refused sign-in writes no configuration file and keeps Login open for another try.
            Assert.False(File.Exists(info.pathConfigure));
            Assert.Contains(login, OpenForms());

            // Signing in on the same form ends the pending read and leaves a session for later
            // tests.
            SigningInOn(login);
        }

        [Fact]
        public void LoginClosedWithoutSigningInGivesNoSessionAndStaysClosed()
        {
            info.resetCredentials();
            var read = false;
            // The flag is set only after MyInformation returns; it returns null once Login closes
            // without a sign-in.
            OnUiThread(() => { Assert.Null(info.MyInformation); read = true; });
            var login = WaitForForm<Login>();
            // Invoke runs Close on the form's own thread.
            login.Invoke(new MethodInvoker(login.Close));

            WaitFor(() => read);
            Assert.DoesNotContain(OpenForms(), f => f is Login);
            SigningIn();
        }

        [Fact]
        public void LogoutFromTrayClearsTheSession()
        {
            SigningIn();
            var icon = OnUiThread(() => new ProcessIcon());

            OnUiThread(() =>
            {
                // Clicking the Desconectar menu item is the logout under test.
                icon.ni.ContextMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == "Desconectar").PerformClick();
                return true;
            });

            Assert.False(File.Exists(info.pathConfigure));
            // The cached information is a private static field, read by reflection to show it was
            // dropped along with the file.
            Assert.Null(StaticField<MyInfo>(typeof(info), "myInformation"));
            SigningIn();
        }
    }
}
