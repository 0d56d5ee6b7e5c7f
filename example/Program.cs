/*
 * Runs one save-and-load round trip against the SQL Server named by the connection string. A
 * Statement_Main and its Stm_Deductions are built and saved under Code ST-1, and a
 * Statement_Justified is saved under SJ-1. Each statement is then loaded back by its Code and its
 * fields are printed. The saves go in the order statement, deductions, justified, and the loads
 * come only after all of them, so the loads see what this run wrote.
 */
using System;

// Saves a main statement with its deductions and a justified statement, loads them back by Code
// and prints what came back. The first argument is the connection string, else the stand-in's
// default port on this machine.
public static class Program
{
    public static void Main(string[] args)
    {
        // The connection string is a static field shared by every save and load, so it has to be
        // set before the first AddUpdate.
        DB_BaseClass.ConnectionStringStr = args.Length > 0 ? args[0] : "Data Source=127.0.0.1,1433;User ID=sa;Password=x";

        Statement_Main Statement = new Statement_Main();
        Statement.Code = "ST-1";
        Statement.User_Code = "U-7";
        Statement.Statement_Date = "2026/12/13";
        Statement.In_Progress_Rial = 1500000.50m;
        Statement.In_Progress_Euro = 320.75m;
        // Chained assignment gives all four stage dates the same value; the four numbers below are
        // set the same way.
        Statement.In_Progress_Date = Statement.Consultant_Sent_Date = Statement.Consultant_Confirmed_Date = Statement.TaskMaster_Confirmed_Date = "2026/12/13";
        Statement.In_Progress_Number = Statement.Consultant_Sent_Number = Statement.Consultant_Confirmed_Number = Statement.TaskMaster_Confirmed_Number = "N-1";

        Statement.STMD = new Stm_Deductions();
        // The deductions take the statement's Code, so they are saved under the same key the
        // statement is later loaded by.
        Statement.STMD.Code = Statement.Code;
        Statement.STMD.Tax_Rial = 90000m;
        Statement.STMD.Insurance_Euro = 12.5m;
        Statement.STMD.Data3 = "first deduction note";

        Statement.AddUpdate();
        Statement.STMD.AddUpdate();

        Statement_Justified Justified = new Statement_Justified();
        Justified.Code = "SJ-1";
        Justified.User_Code = "U-7";
        Justified.Statement_Date = "2026/12/14";
        Justified.TaskMaster_Confirmed_Rial = 1200000m;
        Justified.In_Progress_Date = Justified.Consultant_Sent_Date = Justified.Consultant_Confirmed_Date = Justified.TaskMaster_Confirmed_Date = "2026/12/14";
        Justified.In_Progress_Number = Justified.Consultant_Sent_Number = Justified.Consultant_Confirmed_Number = Justified.TaskMaster_Confirmed_Number = "J-1";
        Justified.AddUpdate();

        Statement_Main Loaded = Statement_Main.LoadStatement("ST-1");
        Console.WriteLine("Statement_Main " + Loaded.Code + " of " + Loaded.User_Code + " on " + Loaded.Statement_Date
            + ": in progress " + Loaded.In_Progress_Rial + " Rial, " + Loaded.In_Progress_Euro + " Euro");
        Console.WriteLine("  deductions: tax " + Loaded.STMD.Tax_Rial + " Rial, insurance " + Loaded.STMD.Insurance_Euro
            + " Euro, note \"" + Loaded.STMD.Data3 + "\"");

        Statement_Justified LoadedJustified = Statement_Justified.LoadStatement("SJ-1");
        Console.WriteLine("Statement_Justified " + LoadedJustified.Code + " of " + LoadedJustified.User_Code + " on "
            + LoadedJustified.Statement_Date + ": confirmed by the task master " + LoadedJustified.TaskMaster_Confirmed_Rial + " Rial");
    }
}
