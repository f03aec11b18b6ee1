// Part of the SQL Server stand-in (see TdsServer.cs): what running one statement gives back, and a
// table-valued parameter as it arrives.
namespace TalriNex.StandIns
{
    public abstract record SqlOutcome;

    public sealed record SqlResultSet(string[] Columns, List<object?[]> Rows) : SqlOutcome;

    public sealed record SqlRowCount(int Count) : SqlOutcome;

    public sealed record SqlTable(string TypeName, List<object?[]> Rows);
}
