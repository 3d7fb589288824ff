/*
 * Creates a SQL Server database on a new .mdf file under the project's App_Data folder and runs
 * the generated db.sql script in it, trying up to five times. GenerateDatabase is the retry loop
 * around GenerateDatabaseAttempt. Each attempt creates a database with a new unique name and runs
 * the script batch by batch. It then detaches the database so only the file stays with the
 * project. If the script fails, the attempt drops its database before rethrowing.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.Text.RegularExpressions;
using System.IO;
using System.Threading;

namespace GalsaZa.WebDav.Server.SampleGenerator8_1_5257
{
    /// <summary>
    /// Executes database script.
    /// </summary>
    public static class DatabaseGenerator
    {
        /// <summary>
        /// Generates database.
        /// </summary>
        /// <param name="paramsObject">Parameters to be used in text templates.</param>
        /// <param name="logMessage">Logging method.</param>
        public static void GenerateDatabase(ProcessingParams paramsObject, Action<string> logMessage)
        {
            // Five attempts at most (i = 0..4); only SqlException is caught here, any other
            // exception leaves the loop at once.
            for(int i = 0; i < 5; i++)
            {
                try
                {
                    GenerateDatabaseAttempt(paramsObject, logMessage);
                }
                catch (SqlException ex)
                {
                    logMessage($"Got exception {ex.Message}");
                    if(ex.InnerException != null)
                        logMessage($"Inner exception: {ex.InnerException.Message}");
                    // The one-second pause happens only before attempts 2 to 5, so the last
                    // failure is not followed by a wait.
                    if(i < 4)
                    {
                        logMessage("Will retry.");
                        Thread.Sleep(1000);
                    }
                    continue;
                }
                // Reached only when the attempt returned without throwing.
                break;
            }
        }

        /// <summary>
        /// Generates database.
        /// </summary>
        /// <param name="paramsObject">Parameters to be used in text templates.</param>
        /// <param name="logMessage">Logging method.</param>
        public static void GenerateDatabaseAttempt(ProcessingParams paramsObject, Action<string> logMessage)
        {
            // The fixed relative location is resolved against the project root, and against the
            // current directory if that root is itself relative, so the CREATE DATABASE statement
            // carries a full path.
            var mdfFullPath = Path.Combine(paramsObject.ProjectRootFolder, @"App_Data\WebDav\DB\WebDav.mdf");
            if (!Path.IsPathRooted(mdfFullPath))
                mdfFullPath = Path.Combine(Environment.CurrentDirectory, mdfFullPath);
            
            // SQL Server does not create missing folders for a database file, so the folder is
            // made first.
            Directory.CreateDirectory(Path.GetDirectoryName(mdfFullPath));
            
            // Format "N" gives 32 hex digits with no hyphens, so the name is a plain identifier
            // and each attempt gets its own name.
            string uniqueDbName = "WebDav_" + Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);

            // AttachDBFilename is cleared so the connection opens against the server itself rather
            // than attaching a file.
            using (SqlConnection connection = new SqlConnection(new SqlConnectionStringBuilder(paramsObject.SqlConnectionString) {AttachDBFilename = string.Empty}.ConnectionString))
            {
                connection.Open();

                SqlCommand cmd = connection.CreateCommand();

                logMessage("Creating database");

                // Quotes in the path are doubled for the SQL literal, so C:\O'Brien becomes
                // C:\O''Brien; the sizes use SQL Server's default unit, megabytes.
                cmd.CommandText = string.Format(@"CREATE DATABASE {0}
                                ON 
                                ( NAME = {0},
                                  FILENAME = '{1}',
                                  SIZE = 10,
                                  MAXSIZE = 5000,
                                  FILEGROWTH = 5 )", uniqueDbName, mdfFullPath.Replace("'", "''"));

                cmd.ExecuteNonQuery();

                try
                {
                    // Later batches then run inside the new database.
                    connection.ChangeDatabase(uniqueDbName);

                    string dbSql = File.ReadAllText(Path.Combine(paramsObject.OutputDir, "db.sql"));

                    // Splits only on lines that hold "GO" alone (case sensitive), so "GO" inside
                    // words or strings does not cut a statement.
                    foreach (string s in Regex.Split(dbSql, @"^\s*GO\s*$", RegexOptions.Multiline))
                    {
                        // Batches that would switch to or create another database are skipped,
                        // because the script runs in the database made above.
                        if (s.Trim().StartsWith("USE") || s.Trim().StartsWith("CREATE DATABASE"))
                            continue;

                        // The log shows at most the first 100 characters of each batch.
                        logMessage("Executing " + (s.Length > 100 ? s.Substring(0, 100) + "..." : s));

                        cmd.CommandText = s;
                        cmd.ExecuteNonQuery();
                    }
                }
                catch
                {
                    // The database cannot be dropped while the connection is using it.
                    connection.ChangeDatabase("master");
                    // A failed script leaves no database behind to hold the file for the next attempt.
                    cmd.CommandText = "DECLARE @drop nvarchar(300) = N'DROP DATABASE ' + QUOTENAME(@dbname); EXEC(@drop);";
                    cmd.Parameters.AddWithValue("@dbname", uniqueDbName);
                    cmd.ExecuteNonQuery();
                    // Rethrowing lets a SqlException reach the retry loop.
                    throw;
                }

                logMessage("Detaching db ...");

                connection.ChangeDatabase("master"); //cannot detach current db

                // With @skipchecks true, statistics are not updated before the detach; afterwards
                // the .mdf file remains on disk.
                var sqlCommand = new SqlCommand("sp_detach_db", connection);
                sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                sqlCommand.Parameters.AddWithValue("@dbname", uniqueDbName);
                sqlCommand.Parameters.AddWithValue("@skipchecks", @"true");
                sqlCommand.ExecuteNonQuery();
            }
        }
    }
}
