/*
 * Finds which LocalDB instance on this machine accepts a connection, probing once when the class
 * is first used and caching the name. The static constructor tries the newer default instance name
 * first, then the 2012 one, and leaves an empty string when neither opens.
 */
using GalsaZa.WebDav.VSCode.SampleGenerator;
using Microsoft.Win32;
using System;
using System.Data.SqlClient;

namespace GalsaZa.WebDav.VSCode.SampleBuild
{
    internal static class ChecksHelper
    {
        const string DefaultInstanceName2012 = "v11.0";
        const string DefaultInstanceName2014AndLater = "MSSQLLocalDB";
        /// <summary>
        /// The instance name fills {0}; for example, "MSSQLLocalDB" gives Data
        /// Source=(LocalDb)\MSSQLLocalDB with Windows integrated security.
        /// </summary>
        const string DefaultConnection = @"Data Source=(LocalDb)\{0};Integrated Security=True;";
        static readonly string _defaultInstanceName;
        static ChecksHelper()
        {
            // This runs once before the first member access, so every later read returns this
            // cached value without reconnecting.
            _defaultInstanceName = GetDefaultLocalDbInstanceName();
        }

        /// <summary>
        /// Gets a default instance of Local DB MSSQLLocalDB or v11.0 that is available on the current PC.
        /// </summary>
        public static string DefaultLocalDbInstanceName
        {
            get
            {
                return _defaultInstanceName;
            }
        }

        internal static bool checkSqlExpressInstalled(ProcessingParams pParams)
        {
            // The parameter is not read; the result depends only on whether the probe found an
            // instance name.
            return !String.IsNullOrEmpty(DefaultLocalDbInstanceName);
        }
        private static string GetDefaultLocalDbInstanceName()
        {
            // The newer name is tried first, so when both instances exist the caller gets
            // MSSQLLocalDB.
            if (checkConnStr(String.Format(DefaultConnection, DefaultInstanceName2014AndLater)))
            {
                return DefaultInstanceName2014AndLater;
            }

            if (checkConnStr(String.Format(DefaultConnection, DefaultInstanceName2012)))
            {
                return DefaultInstanceName2012;
            }

            return string.Empty;
        }

        internal static bool checkConnStr(string connectionStr)
        {
            try
            {
                using (var connection = new SqlConnection(connectionStr))
                {
                    // Opening the connection is the whole test, and disposal closes it again.
                    // Exceptions of any other type propagate to the caller.
                    connection.Open();
                    return true;
                }
            }
            catch (Exception ex) when (ex is SqlException || ex is PlatformNotSupportedException)
            {
                // No LocalDB outside Windows: the driver refuses it with PlatformNotSupportedException.
                return false;
            }
        }
    }
}
