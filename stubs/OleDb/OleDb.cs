// Stand-in for the Access engine (System.Data.OleDb, Windows only): just what Access.cs calls.
// Open makes the file that the connection string's Data source names; each statement run is
// appended to that file as one line.
using System.Data.Common;
using System.IO;

namespace System.Data.OleDb
{
    public class OleDbConnection : IDisposable
    {
        public string ConnectionString { get; set; }

        internal string FileName => (string)new DbConnectionStringBuilder { ConnectionString = ConnectionString }["Data source"];

        public void Open()
        {
            if (!File.Exists(FileName))
                File.WriteAllText(FileName, string.Empty);
        }

        public void Close()
        {
        }

        public void Dispose()
        {
        }
    }

    public class OleDbCommand
    {
        public OleDbConnection Connection { get; set; }
        public CommandType CommandType { get; set; }
        public string CommandText { get; set; }

        public int ExecuteNonQuery()
        {
            File.AppendAllText(Connection.FileName, CommandText + Environment.NewLine);
            return 1;
        }
    }
}
