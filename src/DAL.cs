/*
 * Runs a MySQL stored procedure named by the caller and binds each Hashtable entry as a parameter
 * under its key. It returns the first column of the first row as an int, and execute_sprc takes
 * the same path and drops that number.
 */
using MySqlConnector;
using System;
using System.Collections;
using System.Configuration;
using System.Data;

namespace GetCoverCode
{
    public class DAL
    {
        public void execute_sprc(string sprc_name, Hashtable Params_Ht)
        {
            execute_sprc_with_return(sprc_name, Params_Ht);
        }

        public int execute_sprc_with_return(string sprc_name, Hashtable Params_Ht)
        {
            using (MySqlConnection con = new MySqlConnection(ConfigurationManager.ConnectionStrings["DBConnection"].ConnectionString))
            using (MySqlCommand cmd = new MySqlCommand(sprc_name, con))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                foreach (DictionaryEntry param in Params_Ht)
                {
                    // Each key must be a string, or the cast throws.
                    cmd.Parameters.AddWithValue((string)param.Key, param.Value);
                }
                con.Open();
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }
    }
}
