// Part of the SQL Server stand-in (see TdsServer.cs): what running one statement gives back, a
// table-valued parameter as it arrives, a stored procedure as the schema declares it, and an error
// that SQL Server raises with a number of its own.
namespace TalriNex.StandIns
{
    public abstract record SqlOutcome;

    public sealed record SqlResultSet(string[] Columns, List<object?[]> Rows) : SqlOutcome;

    public sealed record SqlRowCount(int Count) : SqlOutcome;

    public sealed record SqlTable(string TypeName, List<object?[]> Rows);

    public sealed record SqlProcedure(List<(string Name, string Type)> Parameters, List<string> Statements);

    public sealed class SqlServerError : Exception
    {
        public SqlServerError(int number, string message) : base(message)
        {
            Number = number;
        }

        public int Number { get; }
    }
}
