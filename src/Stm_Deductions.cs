/*
 * Loads and saves one row of the Stm_Deductions table, keyed by Code, as public fields of rial and
 * euro amounts plus two numeric and two string extra values. LoadStmDed reads the row by column
 * position over its own connection, and Statement_Main.LoadStatement calls it with the statement's
 * code. AddUpdate writes the fields back through the base class as an ordered string array.
 */
using System;

using System.Data;
using System.Data.SqlClient;

public class Stm_Deductions : DB_BaseClass
{
    #region Variables

    public string Code;

    public decimal Received_Rial;
    public decimal Received_Euro;

    public decimal Insurance_Rial;
    public decimal Insurance_Euro;

    public decimal Tax_Rial;
    public decimal Tax_Euro;

    public decimal GPerformance_Rial;
    public decimal GPerformance_Euro;

    public decimal PreReceived_Rial;
    public decimal PreReceived_Euro;

    public decimal Resolution_Rial;
    public decimal Resolution_Euro;

    public decimal Data1;
    public decimal Data2;

    public string Data3;
    public string Data4;

    #endregion

    #region Methods

    public Stm_Deductions()
    {
        
    }

    /// <summary>
    /// Only the first matching row is used. A NULL in any of columns 1 to 14 reaches
    /// Convert.ToDecimal as an empty string and throws a FormatException, while NULLs in columns 15
    /// and 16 just become empty strings.
    /// </summary>
    public static Stm_Deductions  LoadStmDed(string _Code)
    {

        Stm_Deductions Deductions = new Stm_Deductions();
        using SqlConnection Connection = new SqlConnection(ConnectionStringStr);

        Connection.Open();
        string SelectCommand = "SELECT T.* FROM [dbo].[Stm_Deductions] T WHERE T.Code = @Code";

        SqlDataAdapter da = new SqlDataAdapter(SelectCommand, Connection);
        // A null code is replaced so the parameter always has a value.
        da.SelectCommand.Parameters.AddWithValue("@Code", _Code ?? string.Empty);

        DataTable tbl = new DataTable();
        da.Fill(tbl);
        Connection.Close();

        // With no row this returns a fresh object with every amount zero and the strings null,
        // never null itself; a loaded object has its Code set, a missing one leaves Code null.
        if (tbl.Rows.Count > 0)
        {
            DataRow dr = tbl.Rows[0];

            // Column 0 is Code; the values start at column 1.
            Deductions.Code = dr[0].ToString();
            Deductions.Received_Rial = Convert.ToDecimal(dr[1].ToString());
            Deductions.Received_Euro = Convert.ToDecimal(dr[2].ToString());

            Deductions.Insurance_Rial = Convert.ToDecimal(dr[3].ToString());
            Deductions.Insurance_Euro = Convert.ToDecimal(dr[4].ToString());

            Deductions.Tax_Rial = Convert.ToDecimal(dr[5].ToString());
            Deductions.Tax_Euro = Convert.ToDecimal(dr[6].ToString());

            Deductions.GPerformance_Rial = Convert.ToDecimal(dr[7].ToString());
            Deductions.GPerformance_Euro = Convert.ToDecimal(dr[8].ToString());

            Deductions.PreReceived_Rial = Convert.ToDecimal(dr[9].ToString());
            Deductions.PreReceived_Euro = Convert.ToDecimal(dr[10].ToString());

            Deductions.Resolution_Rial = Convert.ToDecimal(dr[11].ToString());
            Deductions.Resolution_Euro = Convert.ToDecimal(dr[12].ToString());

            Deductions.Data1 = Convert.ToDecimal(dr[13].ToString());
            Deductions.Data2 = Convert.ToDecimal(dr[14].ToString());

            Deductions.Data3 = dr[15].ToString();
            Deductions.Data4 = dr[16].ToString();

        }


        return Deductions;
    }

    #endregion

    #region AddUpdate
    public int AddUpdate()
    {
        // The array has 17 entries, one for each column the loader reads. Position 0 is Code and
        // positions 1 to 14 are the amounts in loader order, for instance Tax_Euro at 6. Positions
        // 15 and 16 are Data3 and Data4, and unlike the statement classes there are no trailing
        // constants.
        return base.AddUpdate(Table_Names.Stm_Deductions, new string[] {Code , 
        Received_Rial.ToString() , Received_Euro.ToString() , 
        Insurance_Rial.ToString() , Insurance_Euro.ToString() ,
        Tax_Rial.ToString() , Tax_Euro.ToString() ,
        GPerformance_Rial.ToString() , GPerformance_Euro.ToString(),
        PreReceived_Rial.ToString(),PreReceived_Euro.ToString(),Resolution_Rial.ToString(),Resolution_Euro.ToString(),
        Data1.ToString() , Data2.ToString() , Data3 , Data4});

    }

    #endregion
}
