// Part of the SQL Server stand-in (see TdsServer.cs): reads the T-SQL schema that ships in
// src/Database/Schema.sql (batches separated by GO) and makes each database named at login a SQLite
// database of its own: CREATE TABLE runs there with the least rewriting, CREATE TYPE ... AS TABLE is
// kept as its column list and CREATE PROCEDURE as its parameters (name, type) and statements.
// Every statement, a query's text too, runs on SQLite after Rewrite.
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace TalriNex.StandIns
{
    public sealed class SqlCatalog
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;

        private readonly string _directory;
        private readonly List<string> _tables = new();
        private readonly object _gate = new();

        public SqlCatalog(string schemaPath, string directory)
        {
            _directory = directory;
            Directory.CreateDirectory(directory);

            var schema = Regex.Replace(File.ReadAllText(schemaPath), "--[^\n]*", "");
            foreach (var batch in Regex.Split(schema, @"^\s*GO\s*$", RegexOptions.IgnoreCase | RegexOptions.Multiline))
            {
                var text = batch.Trim();
                Match match;
                if ((match = Regex.Match(text, @"^CREATE\s+TYPE\s+(\w+)\s+AS\s+TABLE\s*\((.*)\)$", Options)).Success)
                    Types[match.Groups[1].Value] = match.Groups[2].Value;
                else if ((match = Regex.Match(text, @"^CREATE\s+PROC(?:EDURE)?\s+(\w+)(.*?)\bAS\s+BEGIN\b(.*)\bEND$", Options)).Success)
                    Procedures[match.Groups[1].Value] = new SqlProcedure(
                        Regex.Matches(match.Groups[2].Value, @"(@\w+)\s+(\w+)").Select(p => (p.Groups[1].Value, p.Groups[2].Value)).ToList(),
                        SplitStatements(match.Groups[3].Value));
                else if (text.Length > 0)
                    _tables.Add(Rewrite(text));
            }
        }

        public Dictionary<string, string> Types { get; } = new(StringComparer.OrdinalIgnoreCase);

        public Dictionary<string, SqlProcedure> Procedures { get; } = new(StringComparer.OrdinalIgnoreCase);

        public SqlSession Open(string database)
        {
            var path = Path.Combine(_directory, Regex.Replace(database, @"[^\w\-]", "_") + ".db");
            var connection = new SqliteConnection($"Data Source={path}");
            connection.Open();
            // GETDATE here returns local time as text in yyyy-MM-dd HH:mm:ss.fff form, not a
            // datetime value as on SQL Server.
            connection.CreateFunction("GETDATE", () => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            connection.CreateFunction("LEN", (string? text) => text?.TrimEnd(' ').Length);

            lock (_gate)
            {
                using var command = connection.CreateCommand();
                command.CommandText = "SELECT COUNT(*) FROM sqlite_master";
                if ((long)command.ExecuteScalar()! == 0)
                {
                    foreach (var table in _tables)
                    {
                        command.CommandText = table;
                        command.ExecuteNonQuery();
                    }
                }
            }

            return new SqlSession(this, connection);
        }

        public static string Rewrite(string sql)
        {
            sql = Regex.Replace(sql, @"\bINT\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)", "INTEGER", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\(\s*MAX\s*\)", "", RegexOptions.IgnoreCase);
            // Only a TOP at the very start of the statement becomes LIMIT; SQL Server also takes
            // TOP in subqueries and in UPDATE or DELETE, which pass through unchanged here.
            sql = Regex.Replace(sql, @"^SELECT\s+TOP\s*\(?\s*(\d+)\s*\)?\s+(.*)$", "SELECT $2 LIMIT $1", Options);
            sql = Regex.Replace(sql, @"(?:\[dbo\]|\bdbo)\.", "", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"(?:\bN)?('(?:[^']|'')*')", "$1");
            sql = Regex.Replace(sql, @"\bISNULL\s*\(", "IFNULL(", RegexOptions.IgnoreCase);
            return Regex.Replace(sql, @"\bCAST\s*\((.*?)\s+AS\s+DATE\s*\)", "date($1)", Options);
        }

        /// <summary>
        /// A statement ends only at a semicolon outside quotes, while SQL Server needs no
        /// semicolons, so statements separated only by line breaks reach SQLite as one.
        /// </summary>
        public static List<string> SplitStatements(string sql)
        {
            var statements = new List<string>();
            var current = new StringBuilder();
            var quoted = false;
            foreach (var c in sql + ";")
            {
                if (c == '\'')
                    quoted = !quoted;

                if (c != ';' || quoted)
                {
                    current.Append(c);
                    continue;
                }

                if (!string.IsNullOrWhiteSpace(current.ToString()))
                    statements.Add(current.ToString().Trim());
                current.Clear();
            }

            return statements;
        }
    }
}
