/*
 * Holds three string settings named after host-builder and Startup methods.
 */
namespace GalsaZa.CodeUpdate
{
    public class SettingsModel
    {

        public string CreateDefaultBuilder { get; set; }

        public string Startup_Configure { get; set; }

        public string Startup_ConfigureServices { get; set; }
    }
}
