/*
 * Empty class in the model's Settings folder, listed as Settings\SampleInfo.cs in generated
 * projects.
 */
namespace GalsaZa.WebDav.Server.SampleModel.Settings
{
    public static class SampleInfo { }
}
