using System;

using System.Data.SqlClient;

public class DB_BaseClass
{
    #region Variables

    // Set by the program that uses the library.
    public static string ConnectionStringStr;

    #endregion

    #region AddUpdate

    /// <summary>
    /// Adds the row, or replaces the row with the same Code. Values are in the table's column
    /// order, Values[0] the Code. Returns the insert's rows-affected count.
    /// </summary>
    public int AddUpdate(Table_Names Table, string[] Values)
    {
        using SqlConnection Connection = new SqlConnection(ConnectionStringStr);

        Connection.Open();
        string DeleteCommand = "DELETE FROM [dbo].[" + Table + "] WHERE Code = @P0";

        SqlCommand Delete = new SqlCommand(DeleteCommand, Connection);
        Delete.Parameters.AddWithValue("@P0", (object)Values[0] ?? DBNull.Value);
        Delete.ExecuteNonQuery();

        string[] Names = new string[Values.Length];
        SqlCommand Insert = new SqlCommand();
        for (int i = 0; i < Values.Length; i++)
        {
            Names[i] = "@P" + i;
            Insert.Parameters.AddWithValue(Names[i], (object)Values[i] ?? DBNull.Value);
        }

        Insert.CommandText = "INSERT INTO [dbo].[" + Table + "] VALUES (" + string.Join(", ", Names) + ")";
        Insert.Connection = Connection;
        int Result = Insert.ExecuteNonQuery();
        Connection.Close();

        return Result;
    }

    #endregion
}
