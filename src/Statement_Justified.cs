/*
 * Maps one row of the Statement_Justified table onto an object of public fields and writes it
 * back. LoadStatement opens its own connection, fetches the row whose Code matches, and copies
 * each column by position into a new instance. AddUpdate flattens the same fields into a string
 * array in that column order and hands it to the base class. The fields form four stage groups,
 * each with a rial and a euro amount, a _C pair, a date and a number. Dates are kept as strings
 * and are not parsed.
 */
using System;

using System.Data;
using System.Data.SqlClient;


public class Statement_Justified : DB_BaseClass
{
    #region Variables

    public string  Code;
    public string User_Code;

    public string Statement_Date;

    public decimal In_Progress_Rial;
    public decimal In_Progress_Euro;

    public decimal In_Progress_Rial_C;
    public decimal In_Progress_Euro_C;

    public string In_Progress_Date;
    public string In_Progress_Number;

    public decimal Consultant_Sent_Rial;
    public decimal Consultant_Sent_Euro;

    public decimal Consultant_Sent_Rial_C;
    public decimal Consultant_Sent_Euro_C;

    public string Consultant_Sent_Date;
    public string Consultant_Sent_Number;

    public decimal Consultant_Confirmed_Rial;
    public decimal Consultant_Confirmed_Euro;

    public decimal Consultant_Confirmed_Rial_C;
    public decimal Consultant_Confirmed_Euro_C;

    public string Consultant_Confirmed_Date;
    public string Consultant_Confirmed_Number;

    public decimal TaskMaster_Confirmed_Rial;
    public decimal TaskMaster_Confirmed_Euro;

    public decimal TaskMaster_Confirmed_Rial_C;
    public decimal TaskMaster_Confirmed_Euro_C;

    public string TaskMaster_Confirmed_Date;
    public string TaskMaster_Confirmed_Number;

    /// <summary>
    /// LoadStatement never sets this, so it stays null after a load, and AddUpdate does not save
    /// it; a caller that needs deductions must fill and save it separately.
    /// </summary>
    public Stm_Deductions STMD;
    
    #endregion

    #region Methods

    public Statement_Justified()
    {
        
    }

    /// <summary>
    /// Returns null when no row has the given code; if several rows match, only the first row the
    /// query returns is used. Exceptions from opening the connection or filling the table reach the
    /// caller.
    /// </summary>
    public static Statement_Justified LoadStatement(string _Code)
    {

        Statement_Justified Statement = new Statement_Justified();
        using SqlConnection Connection = new SqlConnection(ConnectionStringStr);

        Connection.Open();
        string SelectCommand = "SELECT T.* FROM [dbo].[Statement_Justified] T WHERE T.Code = @Code";

        SqlDataAdapter da = new SqlDataAdapter(SelectCommand, Connection);
        // A null code is replaced so the parameter always carries a value; the code is passed as a
        // parameter rather than joined into the SQL text.
        da.SelectCommand.Parameters.AddWithValue("@Code", _Code ?? string.Empty);

        DataTable tbl = new DataTable();
        da.Fill(tbl);
        // The table is filled before the connection closes, so it can be closed early. If Fill
        // throws, the using declaration still closes the connection.
        Connection.Close();

        if (tbl.Rows.Count > 0)
        {
            DataRow dr = tbl.Rows[0];


            // Columns are read by position, so the table's column order must match these indexes;
            // Code and User_Code come from columns 0 and 1.
            Statement.Code = dr[0].ToString();
            Statement.User_Code = dr[1].ToString();
            Statement.Statement_Date = dr[2].ToString();

            // A NULL amount column becomes an empty string here, and Convert.ToDecimal rejects
            // that with a FormatException, so every amount column needs a value for the load to
            // succeed. Parsing uses the current culture, as decimal.ToString does in AddUpdate, so
            // the round trip matches when both run under the same culture.
            Statement.In_Progress_Rial = Convert.ToDecimal(dr[3].ToString());
            Statement.In_Progress_Euro = Convert.ToDecimal(dr[4].ToString());

            Statement.In_Progress_Rial_C = Convert.ToDecimal(dr[5].ToString());
            Statement.In_Progress_Euro_C = Convert.ToDecimal(dr[6].ToString());

            Statement.In_Progress_Date = dr[7].ToString();
            Statement.In_Progress_Number = dr[8].ToString();

            Statement.Consultant_Sent_Rial = Convert.ToDecimal(dr[9].ToString());
            Statement.Consultant_Sent_Euro = Convert.ToDecimal(dr[10].ToString());

            Statement.Consultant_Sent_Rial_C = Convert.ToDecimal(dr[11].ToString());
            Statement.Consultant_Sent_Euro_C = Convert.ToDecimal(dr[12].ToString());

            Statement.Consultant_Sent_Date = dr[13].ToString();
            Statement.Consultant_Sent_Number = dr[14].ToString();

            Statement.Consultant_Confirmed_Rial = Convert.ToDecimal(dr[15].ToString());
            Statement.Consultant_Confirmed_Euro = Convert.ToDecimal(dr[16].ToString());

            Statement.Consultant_Confirmed_Rial_C = Convert.ToDecimal(dr[17].ToString());
            Statement.Consultant_Confirmed_Euro_C = Convert.ToDecimal(dr[18].ToString());

            Statement.Consultant_Confirmed_Date = dr[19].ToString();
            Statement.Consultant_Confirmed_Number = dr[20].ToString();

            Statement.TaskMaster_Confirmed_Rial = Convert.ToDecimal(dr[21].ToString());
            Statement.TaskMaster_Confirmed_Euro = Convert.ToDecimal(dr[22].ToString());

            Statement.TaskMaster_Confirmed_Rial_C = Convert.ToDecimal(dr[23].ToString());
            Statement.TaskMaster_Confirmed_Euro_C = Convert.ToDecimal(dr[24].ToString());

            Statement.TaskMaster_Confirmed_Date = dr[25].ToString();
            Statement.TaskMaster_Confirmed_Number = dr[26].ToString();

            return Statement;
        }
        else
            return null;

    }

    #endregion

    #region AddUpdate
    /// <summary>
    /// The array holds 29 strings. Positions 0 to 26 match the loader's columns 0 to 26; for
    /// example, position 9 is Consultant_Sent_Rial, just as dr[9] is. Positions 27 and 28 are the
    /// two constant "0" values, which the loader never reads.
    /// </summary>
    public int AddUpdate()
    {
        // The values go in a fixed order that must match the table's columns, Code and User_Code
        // first, then the same sequence the loader reads from column 2 on, then two trailing "0"
        // values. A null string field is saved as NULL.
        return base.AddUpdate(Table_Names.Statement_Justified,new string[] {Code , User_Code,
        Statement_Date , In_Progress_Rial.ToString() , In_Progress_Euro.ToString() , In_Progress_Rial_C.ToString() , In_Progress_Euro_C.ToString() ,
        In_Progress_Date , In_Progress_Number,
        Consultant_Sent_Rial.ToString() , Consultant_Sent_Euro.ToString(),Consultant_Sent_Rial_C.ToString() , Consultant_Sent_Euro_C.ToString(),
        Consultant_Sent_Date , Consultant_Sent_Number,
        Consultant_Confirmed_Rial.ToString() , Consultant_Confirmed_Euro.ToString(),Consultant_Confirmed_Rial_C.ToString(),Consultant_Confirmed_Euro_C.ToString(),
        Consultant_Confirmed_Date , Consultant_Confirmed_Number,
        TaskMaster_Confirmed_Rial.ToString(), TaskMaster_Confirmed_Euro.ToString(), TaskMaster_Confirmed_Rial_C.ToString() ,TaskMaster_Confirmed_Euro_C.ToString(),
        TaskMaster_Confirmed_Date,TaskMaster_Confirmed_Number,"0","0"});

    }

    #endregion
}
