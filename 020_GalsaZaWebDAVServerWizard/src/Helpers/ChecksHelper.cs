/*
 * Detects an SQL Server LocalDB instance that accepts a Windows integrated-security connection,
 * probing once when the type is first used. The static constructor tries the newer instance name
 * and then the older one, and caches the first that opens, or an empty string.
 * checkSqlExpressInstalled reports only whether a name was cached; its parameter is not read.
 */
using GalsaZa.WebDav.Server.SampleGenerator;
using System;
using System.Data.SqlClient;

namespace GalsaZa.WebDAV.Server.Wizard.Helpers
{
    internal static class ChecksHelper
    {
        private static readonly string _defaultInstanceName;
        private const string DefaultInstanceName2012 = "v11.0";
        private const string DefaultInstanceName2014AndLater = "MSSQLLocalDB";
        private const string DefaultConnection =
            "Data Source=(LocalDb)\\{0};" +
            "Integrated Security=True;";

        static ChecksHelper()
        {
            // Runs once per process, so later reads keep this result even if LocalDB changes while
            // the wizard runs.
            _defaultInstanceName = GetDefaultLocalDbInstanceName();
        }

        public static string DefaultLocalDbInstanceName => _defaultInstanceName;

        internal static bool checkSqlExpressInstalled(ProcessingParams pParams)
        {
            return !String.IsNullOrEmpty(DefaultLocalDbInstanceName);
        }

        private static string GetDefaultLocalDbInstanceName()
        {
            // The newer name is tried first, so a machine with both instances reports the newer
            // one.
            if (checkConnStr(String.Format(DefaultConnection, DefaultInstanceName2014AndLater)))
                return DefaultInstanceName2014AndLater;
            else if (checkConnStr(String.Format(DefaultConnection, DefaultInstanceName2012)))
                return DefaultInstanceName2012;
            else
                return String.Empty;
        }

        /// <summary>
        /// Only SqlException counts as failure; any other exception propagates to the caller.
        /// </summary>
        internal static bool checkConnStr(string connectionStr)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(connectionStr))
                {
                    conn.Open();
                    return true;
                }
            }
            catch (SqlException)
            {
                return false;
            }
        }
    }
}
