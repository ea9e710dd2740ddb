// Stand-in for JRO (Jet and Replication Objects), a Windows COM library that Mono can't load:
// JetEngine.CompactDatabase writes a compacted copy of the source database into the target file,
// through SQLite's VACUUM INTO, beside the System.Data.OleDb stand-in in OleDb.cs.
using System.Data.OleDb;
using Mono.Data.Sqlite;

namespace JRO
{
    public class JetEngine
    {
        public void CompactDatabase(string SourceConnection, string Destconnection)
        {
            using (OleDbConnection source = new OleDbConnection(SourceConnection))
            {
                source.Open();
                SqliteCommand vacuum = new SqliteCommand("VACUUM INTO @target", source.Inner);
                vacuum.Parameters.AddWithValue("@target", OleDbConnection.DataSourceOf(Destconnection));
                vacuum.ExecuteNonQuery();
            }
        }
    }
}
