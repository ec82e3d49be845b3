/*
 * Thin ADO.NET wrapper over SQL Server. Each call builds its own SqlConnection from one fixed
 * connection string, runs a single command or a list of commands, and closes the connection in a
 * finally block or a using scope. The short overloads pass CommandType.Text and no parameters to
 * the full ones. Only SqlException is caught, and it is rethrown; ExecuteSqlTran_1 also rolls back
 * before rethrowing.
 */
using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Collections;

namespace UploadMaterialInformation
{
    public partial class DB
    {
        /// <summary>
        /// Every method reads this string, and DAL creates a new DB in each of its methods, so each
        /// statement gets its own connection.
        /// </summary>
        String connectionString = "server=127.0.0.1\\SQLEXPRESS;database=AWS_V5;user=sa;pwd=<password>";
        public DataTable ExecuteDataTable(String sql)
        {
            try
            {
                return ExecuteDataTable(sql, CommandType.Text, null);
            }
            catch
            {
                throw;
            }
        }

        public DataTable ExecuteDataTable(String sql, CommandType commandtype, SqlParameter[] parameters)
        {
            DataTable dataTable = new DataTable();
            using (SqlConnection sqlConnection = new SqlConnection(connectionString))
            {
                using (SqlCommand sqlCommand = new SqlCommand(sql, sqlConnection))
                {
                    try
                    {
                        sqlCommand.CommandType = commandtype;
                        if (parameters != null)
                        {
                            foreach (SqlParameter parameter in parameters)
                                sqlCommand.Parameters.Add(parameter);
                        }
                        // The adapter opens and closes the connection itself, so no Open call is
                        // needed here. On an empty result the table gets its columns but no rows.
                        SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand);
                        sqlDataAdapter.Fill(dataTable);
                    }
                    catch (SqlException ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        sqlConnection.Close();
                        sqlCommand.Connection.Close();
                    }

                    return dataTable;
                }
            }
        }

        public Object ExecuteScalar(String sql)
        {
            try
            {
                return ExecuteScalar(sql, CommandType.Text, null);
            }
            catch
            {
                throw;
            }
        }

        public Object ExecuteScalar(String sql, CommandType commandType, SqlParameter[] parameters)
        {
            Object returnObject = null;
            SqlConnection sqlConnection = new SqlConnection(connectionString);
            SqlCommand sqlCommand = new SqlCommand(sql, sqlConnection);
            sqlCommand.CommandType = commandType;
            // Null means no parameters; any that are given are added in array order.
            if (parameters != null)
            {
                foreach (SqlParameter parameter in parameters)
                    sqlCommand.Parameters.Add(parameter);
            }
            try
            {
                sqlConnection.Open();
                // Returns the first column of the first row, or null when the query yields no
                // rows.
                returnObject = sqlCommand.ExecuteScalar();
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            finally
            {
                sqlConnection.Close();
                sqlCommand.Connection.Close();
            }

            return returnObject;
        }

        public int ExecuteNonQuery(String sql)
        {
            try
            {
                return ExecuteNonQuery(sql, CommandType.Text, null);
            }
            catch
            {
                throw;
            }
        }

        public int ExecuteNonQuery(String sql, CommandType commandType, SqlParameter[] parameters)
        {
            int affectedRows = 0;
            SqlConnection sqlConnection = new SqlConnection(connectionString);
            SqlCommand sqlCommand = new SqlCommand(sql, sqlConnection);
            sqlCommand.CommandType = commandType;
            if (parameters != null)
            {
                foreach (SqlParameter parameter in parameters)
                    sqlCommand.Parameters.Add(parameter);
            }
            try
            {
                sqlConnection.Open();
                // For an INSERT ... SELECT this is the number of rows copied; DAL ignores it.
                affectedRows = sqlCommand.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            finally
            {
                sqlConnection.Close();
            }

            return affectedRows;
        }

        /// <summary>
        /// Runs each list entry as one command on a single connection and transaction and returns
        /// true after commit. A failure surfaces as an exception, not as a false result.
        /// </summary>
        public Boolean ExecuteSqlTran_1(ArrayList SqlList)
        {
            SqlConnection conn = new SqlConnection(connectionString);
            conn.Open();
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = conn;
            SqlTransaction tx = conn.BeginTransaction();
            cmd.Transaction = tx;
            try
            {
                for (int n = 0; n < SqlList.Count; n++)
                {
                    string strsql = SqlList[n].ToString();
                    // Entries whose trimmed text is empty or a single character are skipped, so
                    // blank items never become commands. One entry may hold several statements,
                    // which run as one batch.
                    if (strsql.Trim().Length > 1)
                    {
                        cmd.CommandText = strsql;
                        cmd.ExecuteNonQuery();
                    }
                }
                tx.Commit();
                return true;
            }
            catch (SqlException E)
            {
                // Undoes every command already run from the list, so a failed list leaves none of
                // its commands applied.
                tx.Rollback();
                throw E;
            }
            finally
            {
                conn.Close();
                cmd.Connection.Close();
            }
        }
    }
}
