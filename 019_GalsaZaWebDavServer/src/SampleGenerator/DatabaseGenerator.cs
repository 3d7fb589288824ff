/*
 * Builds a SQL Server database file under the project's App_Data folder by running the generated
 * db.sql script. GenerateDatabase calls GenerateDatabaseAttempt up to five times and retries only
 * on SqlException. Each attempt creates a newly named database at the .mdf path, runs the script
 * one batch at a time, and then detaches the database so that only the file is left. If the script
 * fails, the attempt drops the database before rethrowing.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.IO;
using System.Data;
using System.Text.RegularExpressions;
using System.Threading;

namespace GalsaZa.WebDav.Server.SampleGenerator
{
    /// <summary>
    /// Utility class that generates database from SQL file.
    /// </summary>
    public static class DatabaseGenerator
    {
        /// <summary>
        /// Creates a database from the 'db.sql'
        /// </summary>
        /// <param name="paramsObject">Params</param>
        /// <param name="logMessage">Logger</param>
        public static void GenerateDatabase(ProcessingParams paramsObject, Action<string> logMessage)
        {
            // The loop counter runs 0 to 4. If all five attempts fail, the last SqlException is
            // only logged and the method returns normally. Any other exception type ends the loop
            // at once and propagates.
            const int maxRetries = 5;
            for (int retries = 0; retries < maxRetries; retries++)
            {
                try
                {
                    GenerateDatabaseAttempt(paramsObject, logMessage);
                    //No errors? Exit retry loop
                    break;
                }
                catch (SqlException ex)
                {
                    logMessage("Got exception " + ex.Message);
                    if (ex.InnerException != null)
                        logMessage("Inner exception: " + ex.InnerException.Message);

                    // The one-second pause happens only between attempts. When retries is 4, the
                    // test 4 < 4 is false, so there is no wait after the final failure.
                    if (retries < maxRetries - 1)
                    {
                        logMessage("Will retry.");
                        Thread.Sleep(1000);
                    }
                }
            }
        }

        /// <summary>
        /// Attemps to generate the database once
        /// </summary>
        /// <param name="paramsObject">Params</param>
        /// <param name="logMessage">Logger</param>
        public static void GenerateDatabaseAttempt(ProcessingParams paramsObject, Action<string> logMessage)
        {
            // If ProjectRootFolder is relative, the combined path is also relative, so it is
            // anchored to the process's current directory before it goes into the CREATE DATABASE
            // statement.
            var dataDir = Path.Combine(paramsObject.ProjectRootFolder, @"App_Data\WebDav\DB\WebDav.mdf");
            if (!Path.IsPathRooted(dataDir))
            {
                dataDir = Path.Combine(Environment.CurrentDirectory, dataDir);
            }

            // Creates the folder first so that the FILENAME given to the server points into a
            // directory that exists.
            if (!Directory.Exists(Path.GetDirectoryName(dataDir)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(dataDir));
            }

            // The "N" format gives 32 hex digits with no hyphens, so the name can be used unquoted
            // in CREATE DATABASE. A fresh name on each attempt also means a retry never reuses an
            // earlier name.
            string dbName = "WebDav_" + Guid.NewGuid().ToString("N", System.Globalization.CultureInfo.InvariantCulture);


            SqlConnectionStringBuilder connBuilder = new SqlConnectionStringBuilder(paramsObject.SqlConnectionString);
            // Clears any attached file in the caller's connection string, so the connection opens
            // the server's default database and not the .mdf that is about to be created.
            connBuilder.AttachDBFilename = string.Empty;
            using (SqlConnection conn = new SqlConnection(connBuilder.ConnectionString))
            {

                conn.Open();
                SqlCommand cmd = conn.CreateCommand();

                logMessage("Creating database");
                // Single quotes in the path are doubled to keep the T-SQL string literal intact.
                // SIZE, MAXSIZE and FILEGROWTH have no unit, so the server reads them as
                // megabytes.
                cmd.CommandText = string.Format(@"CREATE DATABASE {0}
                                ON 
                                ( NAME = {0},
                                  FILENAME = '{1}',
                                  SIZE = 10,
                                  MAXSIZE = 5000,
                                  FILEGROWTH = 5 )", dbName, dataDir.Replace("'", "''"));
                cmd.ExecuteNonQuery();

                try
                {
                    // Switches to the new database so that every object in the script is created
                    // inside it.
                    conn.ChangeDatabase(dbName);

                    string sql = File.ReadAllText(Path.Combine(paramsObject.OutputDir, "db.sql"));
                    // Splits only on lines that hold "GO" alone (case-sensitive), so the text "GO"
                    // inside an identifier or string does not cut a statement.
                    foreach (string statement in Regex.Split(sql, @"^\s*GO\s*$", RegexOptions.Multiline))
                    {
                        // USE and CREATE DATABASE batches are skipped because the connection is
                        // already on the generated database.
                        if (statement.Trim().StartsWith("USE") ||
                            statement.Trim().StartsWith("CREATE DATABASE"))
                        {
                            continue;
                        }

                        logMessage("Executing " + (statement.Length > 100 ? statement.Substring(0, 100) + "..." : statement));
                        cmd.CommandText = statement;
                        cmd.ExecuteNonQuery();
                    }
                }
                catch
                {
                    // A failed script leaves no database behind to hold the file for the next attempt.
                    conn.ChangeDatabase("master");
                    // ChangeDatabase("master") comes first so the connection is not using the
                    // database it drops. The name is passed as a parameter and quoted with
                    // QUOTENAME inside dynamic SQL, because DROP DATABASE cannot take a parameter
                    // as its name.
                    cmd.CommandText = "DECLARE @drop nvarchar(300) = N'DROP DATABASE ' + QUOTENAME(@dbname); EXEC(@drop);";
                    cmd.Parameters.AddWithValue("@dbname", dbName);
                    cmd.ExecuteNonQuery();
                    // Rethrowing keeps a SqlException as it is, so the retry loop in
                    // GenerateDatabase sees it.
                    throw;
                }

                logMessage("Detaching db ...");
                // Moves off the generated database before detaching it. The @skipchecks value of
                // true tells sp_detach_db to skip updating statistics.
                conn.ChangeDatabase("master");
                SqlCommand detachDbCommand = new SqlCommand("sp_detach_db", conn);
                detachDbCommand.CommandType = CommandType.StoredProcedure;
                detachDbCommand.Parameters.AddWithValue("@dbname", dbName);
                detachDbCommand.Parameters.AddWithValue("@skipchecks", "true");
                detachDbCommand.ExecuteNonQuery();
            }
        }
    }
}
