/// <summary>
/// The tables that DB_BaseClass.AddUpdate writes; each name is its table's name under [dbo].
/// </summary>
public enum Table_Names
{
    Statement_Main,
    Statement_Justified,
    Stm_Deductions
}
