/*
 * Identifiers for the package and its command set. The command set string and the Guid used to
 * register both menu commands hold the same value.
 */
namespace GalsaZa.WebDav.Server.Vsix7_1_4792
{
    using System;

    static class GuidList
    {
        public const string guidVSPackage2012PkgString = "7cf2f69e-d6cd-4011-9f96-cdeee23a7994";
        public const string guidVSPackage2012CmdSetString = "63ac386e-7104-4366-88fe-f1c106442983";

        public static readonly Guid guidWizardPackage2010Project = new Guid("63ac386e-7104-4366-88fe-f1c106442983");
    };
};
