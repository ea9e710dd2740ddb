// Stand-in for System.Data.OleDb over the Jet engine (Microsoft.Jet.OLEDB.4.0), which Mono lacks: its
// OleDbConnection throws "OleDb is not implemented". Only the members that SqlHelper and the pages call,
// working on SQLite through Mono.Data.Sqlite. It reads the pages' Jet SQL as Jet does: CDate('a date in
// the page's culture') and date() give a date, + joins text; DB/Meeting.sql's trigger stores the date
// text written into a Date/Time column as a date, and Date/Time columns are read back as DateTime.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection : IDisposable
    {
        internal readonly SqliteConnection Inner;

        static OleDbConnection()
        {
            SqliteFunction.RegisterFunction(typeof(CDateFunction));
            SqliteFunction.RegisterFunction(typeof(DateFunction));
        }

        public OleDbConnection(string connectionString)
        {
            Inner = new SqliteConnection("Data Source=" + DataSourceOf(connectionString));
        }

        internal static string DataSourceOf(string connectionString)
        {
            return Regex.Match(connectionString, "Data Source=([^;]*)").Groups[1].Value;
        }

        public void Open() { Inner.Open(); }

        public void Close() { Inner.Close(); }

        public void Dispose() { Inner.Dispose(); }

        // Dates are kept as text that sorts in time order and that Mono.Data.Sqlite reads as DateTime.
        private static string DateText(DateTime value)
        {
            return value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        [SqliteFunction(Name = "CDate", Arguments = 1, FuncType = FunctionType.Scalar)]
        private class CDateFunction : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return args[0] is DBNull ? args[0] : DateText(Convert.ToDateTime(args[0], CultureInfo.CurrentCulture));
            }
        }

        [SqliteFunction(Name = "date", Arguments = 0, FuncType = FunctionType.Scalar)]
        private class DateFunction : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return DateText(DateTime.Today);
            }
        }
    }

    public class OleDbCommand
    {
        internal readonly SqliteCommand Inner;

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            Inner = new SqliteCommand(JoinText(cmdText), connection.Inner);
        }

        public int ExecuteNonQuery() { return Inner.ExecuteNonQuery(); }

        public OleDbDataReader ExecuteReader(CommandBehavior behavior)
        {
            return new OleDbDataReader(Inner.ExecuteReader(behavior));
        }

        // Jet joins text with +, SQLite with ||: a + outside quotes between a [name] or 'text' and another is one.
        private static string JoinText(string sql)
        {
            StringBuilder result = new StringBuilder();
            bool quoted = false;
            char last = ' ';
            for (int i = 0; i < sql.Length; i++)
            {
                if (sql[i] == '\'')
                {
                    quoted = !quoted;
                }
                string next = !quoted && sql[i] == '+' ? sql.Substring(i + 1).TrimStart() : "";
                if (next.Length > 0 && (last == ']' || last == '\'') && (next[0] == '[' || next[0] == '\''))
                {
                    result.Append("||");
                }
                else
                {
                    result.Append(sql[i]);
                }
                if (!char.IsWhiteSpace(sql[i]))
                {
                    last = sql[i];
                }
            }
            return result.ToString();
        }
    }

    public class OleDbDataReader
    {
        private readonly SqliteDataReader inner;

        internal OleDbDataReader(SqliteDataReader reader) { inner = reader; }

        public bool Read() { return inner.Read(); }

        public object this[string name] { get { return inner[name]; } }

        public void Close() { inner.Close(); }
    }

    public class OleDbDataAdapter
    {
        private readonly OleDbCommand command;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            command = new OleDbCommand(selectCommandText, selectConnection);
        }

        public int Fill(DataTable dataTable)
        {
            return new SqliteDataAdapter(command.Inner).Fill(dataTable);
        }
    }
}
