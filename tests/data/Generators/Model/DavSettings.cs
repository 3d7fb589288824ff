<#@ template language="C#" #>
<#@ SampleVars processor="DirectiveProcessor" #>
namespace GalsaZa.WebDav.Server.SampleModel
{
    // Template for the generated settings class; the builder renames the namespace and fills each
    // constant from Params.
    public static class DavSettings
    {
        public const string Project = "<#= Params.ProjectName #>";
        public const string Storage = "<#= Params.Storage #>";
        public const string Ui = "<#= Params.ClientUIDemoPageType #>";
        /// <summary>
        /// A verbatim string, so backslashes in the connection string are kept as written.
        /// </summary>
        public const string Db = @"<#= Params.SqlConnectionString #>";
        //!public const bool Uncommented = true;
        /*! public const bool Dropped = true; !*/
        public const bool ExampleOnly = true; //$
    }
}
