/*
 * Declares single-choice settings for generated output: build kind, storage backend, account
 * source, source language and hosting model. Each enum's zero member is its default value.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator5_5_3486
{
    public enum BuildType
    {
        Server = 0,
        Wizard = 1
    }

    public enum StorageType
    {
        Db = 0,
        Ntfs = 1,
        Blank = 2
    }

    public enum AuthenticationStorage
    {
        Windows = 0,
        Custom = 1,
    }

    public enum LanguageType
    {
        CSharp = 0,
        VisualBasic = 1
    }

    public enum HostingEnvironment
    {
        IIS = 0,
        Listener = 1,
        NetCore = 2,
    }
}
