/*
 * Generic settings loader; it returns default(T), which is null for class types.
 */
namespace GalsaZa.CodeUpdate
{
    public static class SettingsHelper
    {
         public static T LoadSettings<T>(string fileName = "analyzerSettings.xml")
        {
            return default(T);
        }

    }
}
