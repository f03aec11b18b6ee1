// Part of the SQL Server stand-in (see TdsServer.cs): one login's SQLite connection. Statements run
// one by one with their @parameters bound by name as SQL Server compares names (case-insensitive,
// trailing spaces ignored); a table-valued parameter becomes a temporary table with the columns of
// its type, and SET @x = ... sets a variable, which an output parameter then returns. A procedure's
// parameters must be sent and take their declared INT type, as on SQL Server.
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace TalriNex.StandIns
{
    public sealed class SqlSession : IDisposable
    {
        private readonly SqlCatalog _catalog;
        private readonly SqliteConnection _connection;

        public SqlSession(SqlCatalog catalog, SqliteConnection connection)
        {
            _catalog = catalog;
            _connection = connection;
        }

        public static Dictionary<string, object?> NewValues() => new(StringComparer.OrdinalIgnoreCase);

        public IEnumerable<SqlOutcome> RunProcedure(string name, Dictionary<string, object?> values)
        {
            name = name.Split('.').Last().Trim('[', ']');
            if (!_catalog.Procedures.TryGetValue(name, out var procedure))
                throw new InvalidOperationException($"Could not find stored procedure '{name}'.");

            foreach (var (parameter, type) in procedure.Parameters)
            {
                // Unlike SQL Server, a parameter that has a declared default must still be
                // supplied, since the catalog keeps only each parameter's name and type.
                if (!values.TryGetValue(parameter, out var value))
                    throw new SqlServerError(201, $"Procedure or function '{name}' expects parameter '{parameter}', which was not supplied.");
                if (type.Equals("INT", StringComparison.OrdinalIgnoreCase) && value is string text)
                    values[parameter] = text.Trim().Length == 0 ? 0L
                        : int.TryParse(text.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var number) ? (long)number
                        : throw new SqlServerError(8114, "Error converting data type nvarchar to int.");
            }

            return Run(procedure.Statements, values);
        }

        public IEnumerable<SqlOutcome> RunBatch(string sql, Dictionary<string, object?> values)
            => Run(SqlCatalog.SplitStatements(sql), values);

        private IEnumerable<SqlOutcome> Run(List<string> statements, Dictionary<string, object?> values)
        {
            var tables = values.Where(v => v.Value is SqlTable).Select(v => (v.Key, Name: "tvp_" + v.Key.TrimStart('@'))).ToList();
            try
            {
                foreach (var (parameter, table) in tables)
                    CreateTable(table, (SqlTable)values[parameter]!);

                foreach (var statement in statements)
                {
                    var sql = SqlCatalog.Rewrite(statement);
                    foreach (var (parameter, table) in tables)
                        sql = Regex.Replace(sql, Regex.Escape(parameter) + @"\b", table, RegexOptions.IgnoreCase);

                    var assignment = Regex.Match(sql, @"^SET\s+(@\w+)\s*=\s*(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (assignment.Success)
                        values[assignment.Groups[1].Value] = ((SqlResultSet)Execute("SELECT " + assignment.Groups[2].Value, values)).Rows[0][0];
                    else if (!Regex.IsMatch(sql, @"^SET\s", RegexOptions.IgnoreCase))
                        yield return Execute(sql, values);
                }
            }
            finally
            {
                foreach (var (_, table) in tables)
                    Execute($"DROP TABLE IF EXISTS temp.{table}", values);
            }
        }

        private void CreateTable(string table, SqlTable rows)
        {
            if (!_catalog.Types.TryGetValue(rows.TypeName, out var columns))
                throw new InvalidOperationException($"Cannot find data type {rows.TypeName}.");

            Execute($"CREATE TEMP TABLE {table} ({SqlCatalog.Rewrite(columns)})", NewValues());
            foreach (var row in rows.Rows)
            {
                var values = NewValues();
                for (var i = 0; i < row.Length; i++)
                    values["@p" + i] = row[i];

                Execute($"INSERT INTO temp.{table} VALUES ({string.Join(", ", values.Keys)})", values);
            }
        }

        private SqlOutcome Execute(string sql, Dictionary<string, object?> values)
        {
            using var command = _connection.CreateCommand();
            command.CommandText = sql;
            foreach (var name in Regex.Matches(sql, @"@\w+").Select(m => m.Value).Distinct())
                command.Parameters.AddWithValue(name, values.GetValueOrDefault(name) is { } value and not SqlTable ? value : DBNull.Value);

            using var reader = command.ExecuteReader();
            if (reader.FieldCount == 0)
                return new SqlRowCount(reader.RecordsAffected);

            var result = new SqlResultSet(
                Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray(),
                new List<object?[]>());
            while (reader.Read())
                result.Rows.Add(Enumerable.Range(0, reader.FieldCount).Select(i => reader.IsDBNull(i) ? null : reader.GetValue(i)).ToArray());

            return result;
        }

        public void Dispose()
        {
            _connection.Dispose();
        }
    }
}
