/*
 * Checks that asking for a licence through LicenseManager.GetLicense(true) opens the registration
 * dialog. The dialog is answered through DriveToRefusal, and a licence file the validator refuses
 * ends with a null licence, the validator's message shown, and no License value stored.
 * DriveToRefusal queues four Ui.Drive steps: click Next, fill the file path on the visible
 * Step3Control and click Next, capture and close the UrlMessageBox, then close the dialog.
 * SetLicenseTests reuses it.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using GalsaZa.WebDAV.Server.License;
using GalsaZa.WebDAV.Server.Wizard.RegistrationWizard;
using Microsoft.Win32;
using Xunit;

namespace GalsaZa.Mono.Tests.Wizard
{
    public class RegistrationTests
    {
        [Fact]
        public void MadeUpLicenceFileEndsInTheValidatorsRefusalAndStoresNothing()
        {
            string licenceFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "Wizard", "made-up.lic");
            // The expected message comes straight from the validator's exception for the same file
            // text.
            string expected = Assert.ThrowsAny<Exception>(() => LicenseValidator.CheckLicenseIsValidAsync(File.ReadAllText(licenceFile)).GetAwaiter().GetResult()).Message;
            string key = @"SOFTWARE\GalsaZa\WebDAV Server Engine .NET (" + LicenseManager.ServerVersion + ")";
            string shown = null;
            // Starts non-null so a null after Ui.Run can only come from GetLicense itself.
            string license = "not run";

            Ui.Run(() =>
            {
                Timer driver = DriveToRefusal(licenceFile, message => shown = message);
                // Blocks in the modal dialog while the driver timer, on this same thread, answers
                // it.
                license = LicenseManager.GetLicense(true);
                driver.Stop();
            });

            Assert.Null(license);
            Assert.Equal(expected, shown);
            using (RegistryKey stored = Registry.CurrentUser.OpenSubKey(key))
                Assert.Null(stored?.GetValue("License"));
        }

        /// <summary>
        /// Answers the registration dialog: "I have a license file", the given file, Next; hands on
        /// the message shown, then closes the dialog.
        /// </summary>
        internal static Timer DriveToRefusal(string licenceFile, Action<string> shown)
        {
            // Looks up btnNext on the visible RegistrationForm each time it is called, not once.
            Func<Button> next = () => Ui.Get<Button>(Ui.OpenForm<RegistrationForm>(), "btnNext");
            return Ui.Drive(
                () => Ui.OpenForm<RegistrationForm>() != null && Click(next()),
                () =>
                {
                    // Returns false until a visible Step3Control is shown, so Ui.Drive retries on
                    // a later tick.
                    Step3Control step = Ui.OpenForm<RegistrationForm>() == null ? null : FindStep3();
                    if (step == null)
                        return false;
                    Ui.Get<TextBox>(step, "tbPath").Text = licenceFile;
                    return Click(next());
                },
                () =>
                {
                    // Waits for the message box, then hands its Message on before closing it.
                    UrlMessageBox box = Ui.OpenForm<UrlMessageBox>();
                    if (box == null)
                        return false;
                    shown(box.Message);
                    box.Close();
                    return true;
                },
                () =>
                {
                    // Closes the dialog if it is still open; it returns true either way, so the
                    // queue empties.
                    Ui.OpenForm<RegistrationForm>()?.Close();
                    return true;
                });
        }

        static Step3Control FindStep3()
        {
            // Only the first child control's children are searched, and only a visible
            // Step3Control counts.
            foreach (Control control in Ui.OpenForm<RegistrationForm>().Controls[0].Controls)
                if (control is Step3Control && control.Visible)
                    return (Step3Control)control;
            return null;
        }

        /// <summary>
        /// Clicks after the timer tick returns, so a dialog the click opens runs its own loop.
        /// </summary>
        static bool Click(Button button)
        {
            // BeginInvoke posts the click to run after the tick handler returns; the step reports
            // done at once.
            button.BeginInvoke(new Action(button.PerformClick));
            return true;
        }
    }
}
