/*
 * Creates a SQL Server database whose data file sits in the project's App_Data folder, runs the
 * generated db.sql script in it, then detaches it so the .mdf can ship with the project.
 * GenerateDatabase wraps GenerateDatabaseAttempt in a retry loop. Each attempt opens its own
 * connection and uses a fresh database name.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;

namespace GalsaZa.WebDav.VSCode.SampleGenerator
{
    /// <summary>
    /// Attaches SQL database to SQL Express server and detaches it setting new location of SQL files.
    /// </summary>
    public static class DatabaseGenerator
    {
        public static void GenerateDatabase(ProcessingParams paramsObject, Action<string> logMessage)
        {
            // Allows up to five attempts. Only a SqlException starts another try; any other
            // exception leaves the loop at once.
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    DatabaseGenerator.GenerateDatabaseAttempt(paramsObject, logMessage);
                }
                catch (SqlException ex)
                {

                    logMessage("Got exception " + ex.Message);

                    if (ex.InnerException != null)
                        logMessage("Inner exception: " + ex.InnerException.Message);


                    // The one-second pause is skipped after the fifth failure (i == 4), since no
                    // attempt follows it.
                    if (i < 4)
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

        public static void GenerateDatabaseAttempt(ProcessingParams paramsObject, Action<string> logMessage)
        {
            string dbPath = Path.Combine(paramsObject.ProjectRootFolder, @"App_Data\WebDav\DB\WebDav.mdf");
            if (!Path.IsPathRooted(dbPath))
            {
                // A relative project root is anchored to the process's current directory, so
                // FILENAME gets a rooted path.
                dbPath = Path.Combine(Environment.CurrentDirectory, dbPath);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(dbPath));

            // The "N" format gives 32 hex digits with no hyphens, so the name is a plain
            // identifier. Each attempt gets a new name.
            string dbName = "WebDav_" + Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);

            SqlConnectionStringBuilder cnt = new SqlConnectionStringBuilder(paramsObject.SqlConnectionString);
            // Clears any attached file from the caller's connection string, so the connection
            // opens on the server instead of attaching an .mdf.
            cnt.AttachDBFilename = string.Empty;

            using (var conn = new SqlConnection(cnt.ConnectionString))
            {
                conn.Open();
                SqlCommand comm = conn.CreateCommand();

                logMessage("Creating database");
                // Single quotes in the path are doubled to fit inside the T-SQL string literal.
                // The unitless sizes are read as megabytes.
                comm.CommandText = string.Format(
                                @"CREATE DATABASE {0}
                                ON 
                                ( NAME = {0},
                                  FILENAME = '{1}',
                                  SIZE = 10,
                                  MAXSIZE = 5000,
                                  FILEGROWTH = 5 )", dbName, dbPath.Replace("'", "''"));
                comm.ExecuteNonQuery();

                try
                {
                    // Switches the connection to the new database, so the script's batches create
                    // their objects there.
                    conn.ChangeDatabase(dbName);

                    // Splitting batches by GO
                    string seps = @"^\s*GO\s*$";
                    // Splits only on lines that hold "GO" alone (case-sensitive), so the text "GO"
                    // inside an identifier or string does not cut a statement.
                    foreach (string seg in Regex.Split(File.ReadAllText(Path.Combine(paramsObject.OutputDir, "db.sql")), seps, RegexOptions.Multiline))
                    {
                        // We build tables in existing database, so we don't need to create the new one.
                        if (!seg.Trim().StartsWith("USE") && !seg.Trim().StartsWith("CREATE DATABASE"))
                        {
                            // Only the first 100 characters of a long batch are logged.
                            logMessage("Executing " + (seg.Length > 100 ? seg.Substring(0, 100) + "..." : seg));
                            comm.CommandText = seg;
                            comm.ExecuteNonQuery();
                        }
                    }
                }
                catch
                {
                    // A failed script leaves no database behind to hold the file for the next attempt.
                    conn.ChangeDatabase("master");
                    // DROP DATABASE cannot take a variable, so the QUOTENAME-escaped name is built
                    // into dynamic SQL and run with EXEC.
                    comm.CommandText = "DECLARE @drop nvarchar(300) = N'DROP DATABASE ' + QUOTENAME(@dbname); EXEC(@drop);";
                    comm.Parameters.AddWithValue("@dbname", dbName);
                    comm.ExecuteNonQuery();
                    // Rethrows so GenerateDatabase sees the SqlException and can retry.
                    throw;
                }

                logMessage("Detaching db ...");
                // Detach DB for pcking with the project.
                conn.ChangeDatabase("master");

                // sp_detach_db frees the .mdf from the server. Setting @skipchecks to true skips
                // the statistics update before detaching.
                SqlCommand sqlCommand = new SqlCommand("sp_detach_db", conn);
                sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;

                sqlCommand.Parameters.AddWithValue("@dbname", dbName);
                sqlCommand.Parameters.AddWithValue("@skipchecks", "true");

                sqlCommand.ExecuteNonQuery();
            }
        }
    }
}
