/*
 * Command IDs of the two menu commands within the package's command set.
 */
namespace GalsaZa.WebDav.Server.Vsix7_1_4792
{
    static class PkgCmdIDList
    {
        public const uint AddGalsaZaWebDAVServerImpl = 0x100;
        public const uint AddGalsaZaCalDAVCardDAVServerImpl = 0x101;
    };
};
