/*
 * Builds a SQLite database file and its tables from table descriptions read from a file. The
 * constructor fixes the file name and connection string that every later call uses.
 * GenerateFullDatabase first creates the file with CreateDatabase, then reads tables through
 * FileToTable and, for each one, creates the table and then inserts its rows. Each ExecuteQuery
 * call opens and closes its own connection.
 */
using Generate;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
namespace Database
{
    internal class SQLite : ExtensionDatabase, IDatabase
    {
        private string _dbName;
        private string _conString;

        public SQLite(string dbName)
        {
            // Spaces become underscores, so "My Db" gives the file "My_Db.db", and both the
            // connection string and CreateFile use this name.
            _dbName = dbName.Replace(' ', '_');
            _conString = string.Format("Data Source={0}.db;Version=3;", _dbName);
        }

        public bool TestConnection() => true;
        public void GenerateTable() { }
        public bool CreateDatabase()
        {
            try
            {
                // Any exception from creating the file is reported as false rather than thrown.
                SQLiteConnection.CreateFile(_dbName + ".db");
                return true;
            }
            catch
            {
                return false;
            }
        }

        public void CreateTable(Table table)
        {
            // Each table gets an autoincrement integer key named "Id" plus the table name, so
            // table Orders gets the key "IdOrders" ahead of the data columns.
            string query = $"CREATE TABLE {QuoteIdentifier(table.Name)} ({QuoteIdentifier("Id" + table.Name)} INTEGER PRIMARY KEY AUTOINCREMENT ";
            // Columns is used as the count for both Head and TypesApostrophePrecision, so each
            // must hold at least that many entries.
            for (int i = 0; i < table.Columns; i++)
            {
                query += $", {QuoteIdentifier(table.Head[i])} {GetType(table.TypesApostrophePrecision[i])} {Nullable(table.TypesApostrophePrecision[i])}";
            }
            query += ")";

            ExecuteQuery(query, _dbName);
        }

        /// <summary>
        /// Wraps the name in double quotes and doubles any quote inside it, so a"b becomes "a""b";
        /// a null name is treated as empty.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }

        public bool GenerateFullDatabase(string filePath)
        {
            // Returns false before any table is read if the file cannot be created.
            if (!CreateDatabase())
                return false;

            FileToTable FT = new FileToTable(filePath);
            // Each table is created and filled before the next table is processed.
            foreach (var table in FT.Tables)
            {
                CreateTable(table);
                InsertTable(table);
            }
            return true;
        }

        public bool GenerateFullQueryies(string filePath) 
        { return false; }

        internal override void ExecuteQuery(string query)
        {
            // The using block disposes the connection even when the command throws.
            using (var con = new SQLiteConnection())
            {
                con.ConnectionString = _conString;

                var com = new SQLiteCommand { Connection = con, CommandType = System.Data.CommandType.Text };
                con.Open();
                com.CommandText = query;
                com.ExecuteNonQuery();
                con.Close();
            }
        }
        internal override void ExecuteQuery(string query, string databaseName)
        {
            using (var con = new SQLiteConnection())
            {
                con.ConnectionString = _conString;

                var com = new SQLiteCommand { Connection = con, CommandType = System.Data.CommandType.Text };
                con.Open();
                com.CommandText = query;
                com.ExecuteNonQuery();
                con.Close();
            }
        }
        /// <summary>
        /// Runs the statements in list order on one open connection; an exception stops the
        /// remaining statements.
        /// </summary>
        internal override void ExecuteQuery(List<string> querys, string databaseName)
        {
            using (var con = new SQLiteConnection())
            {
                con.ConnectionString = _conString;

                var com = new SQLiteCommand { Connection = con, CommandType = System.Data.CommandType.Text };
                con.Open();

                foreach (var item in querys)
                {
                    com.CommandText = item;
                    com.ExecuteNonQuery();
                }
                
                con.Close();
            }
        }

        /// <summary>
        /// Maps the first tuple item to a SQLite type name, so dates are stored as text. A decimal
        /// takes the third item as its precision, so "10,2" gives real(10,2). Any other kind gives
        /// an empty string.
        /// </summary>
        internal override string GetType(Tuple<DataTypeEnum, bool, string, bool> type)
        {
            switch (type.Item1)
            {
                case DataTypeEnum.String:
                    return "text";
                case DataTypeEnum.DateTime:
                    return "text";
                case DataTypeEnum.Integer:
                    return "integer";
                case DataTypeEnum.Decimal:
                    return $"real({type.Item3})";
                default:
                    return string.Empty;
            }
        }
    }
}
