/*
 * Runs the license-setting program's private Main in-process through reflection and checks what it
 * returns. With "license", it opens the registration dialog, which
 * RegistrationTests.DriveToRefusal answers with the refused licence file. The test expects the
 * dialog to show the validator's own message and nothing to be written to the registry. With no
 * arguments, Main must return 1.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using GalsaZa.Mono.Tests.Wizard;
using GalsaZa.WebDAV.Server.License;
using GalsaZa.WebDAV.Server.Wizard.RegistrationWizard;
using Microsoft.Win32;
using Xunit;

namespace GalsaZa.Mono.Tests.Installer
{
    public class SetLicenseTests
    {
        /// <summary>
        /// Loads the program's assembly by name and finds Program.Main as a non-public static
        /// method; args goes in as the single element of the argument array, so it binds to Main's
        /// string[] parameter.
        /// </summary>
        static int Main(params string[] args)
        {
            MethodInfo main = Assembly.Load("SetGalsaZaWebDAVServerLicense").GetType("SetGalsaZaWebDAVServerLicense.Program")
                .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            return (int)main.Invoke(null, new object[] { args });
        }

        [Fact]
        public void LicenseOpensTheRegistrationDialogWhichRefusesAMadeUpLicenceFile()
        {
            string licenceFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "Wizard", "made-up.lic");
            // The expected text is the validator's own exception message, so the dialog must show
            // it unchanged.
            string expected = Assert.ThrowsAny<Exception>(() => LicenseValidator.CheckLicenseIsValidAsync(File.ReadAllText(licenceFile)).GetAwaiter().GetResult()).Message;
            string shown = null;

            Ui.Run(() =>
            {
                // The driver timer starts before Main, because Main blocks in the modal dialog on
                // this same thread.
                Timer driver = RegistrationTests.DriveToRefusal(licenceFile, message => shown = message);
                Assert.Equal(0, Main("license"));
                driver.Stop();
            });

            Assert.Equal(expected, shown);
            // The key name carries LicenseManager.ServerVersion; the ?. lets an absent key count
            // as nothing stored.
            using (RegistryKey stored = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\GalsaZa\WebDAV Server Engine .NET (" + LicenseManager.ServerVersion + ")"))
                Assert.Null(stored?.GetValue("License"));
        }

        [Fact]
        public void NoArgumentExitsWithOne()
        {
            Assert.Equal(1, Main());
        }
    }
}
