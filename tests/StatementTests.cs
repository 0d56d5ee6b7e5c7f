/*
 * Runs the statement classes against a Python server script that is started once per test class.
 * xUnit creates the StandIn fixture before the first test and disposes it after the last; the
 * fixture launches the script and points DB_BaseClass at the port the script reports. Each test
 * fills an object through reflection with values that differ per field, saves it, loads it back by
 * Code and compares it field by field. A null string saved this way is expected back as an empty
 * string, so the tests change the expected value to empty before comparing.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

/// <summary>
/// Starts the SQL Server stand-in from stubs/ on a free loopback port and points the library at it.
/// </summary>
public sealed class StandIn : IDisposable
{
    private readonly Process Server;

    public StandIn()
    {
        string Root = AppContext.BaseDirectory;
        // Walks up from the output directory to the first parent that holds stubs/.
        while (!Directory.Exists(Path.Combine(Root, "stubs")))
            Root = Path.GetDirectoryName(Root);

        ProcessStartInfo Start = new ProcessStartInfo("python3");
        Start.ArgumentList.Add(Path.Combine(Root, "stubs", "sqlserver_standin.py"));
        Start.ArgumentList.Add("0");
        Start.RedirectStandardOutput = true;
        Server = Process.Start(Start);

        // ReadLine blocks until the script writes its first line, and that line is taken as the
        // port to connect to.
        DB_BaseClass.ConnectionStringStr = "Data Source=127.0.0.1," + Server.StandardOutput.ReadLine() + ";User ID=sa;Password=x";
    }

    public void Dispose()
    {
        Server.Kill();
        Server.WaitForExit();
    }
}

public class StatementTests : IClassFixture<StandIn>
{
    // Sets every string and decimal field to its own value, so a column read from the wrong index shows.
    private static T Filled<T>(string Code) where T : new()
    {
        T Item = new T();
        int Index = 0;
        foreach (FieldInfo Field in typeof(T).GetFields())
        {
            // Index counts every public field, not only strings and decimals, so each decimal gets
            // a value from its position: a decimal returned third by GetFields is set to 3000.25.
            Index++;
            if (Field.FieldType == typeof(string))
                Field.SetValue(Item, Field.Name == "Code" ? Code : Field.Name + "-" + Code);
            else if (Field.FieldType == typeof(decimal))
                Field.SetValue(Item, Index * 1000 + 0.25m);
        }
        return Item;
    }

    /// <summary>
    /// Only string and decimal fields are compared, so the STMD reference is left out and its
    /// fields are checked by a call of their own.
    /// </summary>
    private static void AssertSameFields<T>(T Expected, T Actual)
    {
        foreach (FieldInfo Field in typeof(T).GetFields())
            if (Field.FieldType == typeof(string) || Field.FieldType == typeof(decimal))
                Assert.Equal(Field.GetValue(Expected), Field.GetValue(Actual));
    }

    [Fact]
    public void MainStatementComesBackWithItsDeductions()
    {
        Statement_Main Statement = Filled<Statement_Main>("M-1");
        Statement.STMD = Filled<Stm_Deductions>("M-1");
        Statement.In_Progress_Date = null;

        Assert.Equal(1, Statement.AddUpdate());
        Assert.Equal(1, Statement.STMD.AddUpdate());

        Statement_Main Loaded = Statement_Main.LoadStatement("M-1");
        // The date was saved as null and is expected to come back empty, so the expected value is
        // changed only after saving.
        Statement.In_Progress_Date = string.Empty;
        AssertSameFields(Statement, Loaded);
        AssertSameFields(Statement.STMD, Loaded.STMD);
    }

    [Fact]
    public void JustifiedStatementComesBack()
    {
        Statement_Justified Statement = Filled<Statement_Justified>("J-1");
        Statement.TaskMaster_Confirmed_Number = null;
        Statement.AddUpdate();

        Statement_Justified Loaded = Statement_Justified.LoadStatement("J-1");
        Statement.TaskMaster_Confirmed_Number = string.Empty;
        AssertSameFields(Statement, Loaded);
        Assert.Null(Loaded.STMD);
    }

    [Fact]
    public void DeductionsComeBackAndANullSpareStringComesBackEmpty()
    {
        Stm_Deductions Deductions = Filled<Stm_Deductions>("D-1");
        Deductions.Data4 = null;
        Deductions.AddUpdate();

        Stm_Deductions Loaded = Stm_Deductions.LoadStmDed("D-1");
        Deductions.Data4 = string.Empty;
        AssertSameFields(Deductions, Loaded);
    }

    [Fact]
    public void SavingUnderAnExistingCodeReplacesTheRow()
    {
        Stm_Deductions First = Filled<Stm_Deductions>("R-1");
        First.AddUpdate();
        Stm_Deductions Second = Filled<Stm_Deductions>("R-1");
        Second.Tax_Rial = 7m;
        Second.Data3 = "second";

        // The second save still reports 1, the insert's count, while the earlier row under R-1 is
        // replaced.
        Assert.Equal(1, Second.AddUpdate());
        AssertSameFields(Second, Stm_Deductions.LoadStmDed("R-1"));
    }

    [Fact]
    public void LoadedStatementSavedAgainKeepsItsCodeAndUserCode()
    {
        Filled<Statement_Main>("E-1").AddUpdate();

        Statement_Main Loaded = Statement_Main.LoadStatement("E-1");
        Loaded.Consultant_Sent_Euro = 42.5m;
        Assert.Equal(1, Loaded.AddUpdate());

        Statement_Main Again = Statement_Main.LoadStatement("E-1");
        Assert.Equal("E-1", Again.Code);
        Assert.Equal("User_Code-E-1", Again.User_Code);
        Assert.Equal(42.5m, Again.Consultant_Sent_Euro);
    }

    [Fact]
    public void MissingCodesAndRowsWithoutACode()
    {
        Assert.Null(Statement_Main.LoadStatement("none"));
        Assert.Null(Statement_Justified.LoadStatement("none"));
        // A missing deductions Code is expected to give an object with default fields, not the
        // null that the two statement loaders give.
        AssertSameFields(new Stm_Deductions(), Stm_Deductions.LoadStmDed("none"));

        Stm_Deductions NoCode = Filled<Stm_Deductions>(null);
        Assert.Throws<SqlException>(() => NoCode.AddUpdate());
    }
}
