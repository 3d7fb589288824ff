<#@ template language="C#" #>
<#@ SampleVars processor="DirectiveProcessor" #>
namespace GalsaZa.WebDav.Server.SampleModel
{
    // Settings template whose Repository constant is emitted only for Ntfs storage.
    public static class DavSettings
    {
        public const string License = @"<#= Params.License #>";
        /// <summary>
        /// The value is lowered so that it becomes a C# literal such as true.
        /// </summary>
        public const bool WebSockets = <#= Params.WebSockets.ToString().ToLower() #>;
        public const bool ExampleOnly = true; //$
<# if (Params.Storage == StorageType.Ntfs) { #>
        public const string Repository = @"<#= Params.RelativeRepositoryPath #>";
<# } #>
    }
}
