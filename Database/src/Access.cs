/*
 * Builds a database inside a Microsoft Access file through OLE DB, using table definitions that
 * FileToTable fetches. GenerateFullDatabase first creates each table and inserts its rows through
 * the base InsertTable. It adds foreign keys only after every table exists. TestConnection and
 * CreateDatabase here report success without opening the file, and script export throws
 * NotSupportedException. Every statement runs over the connection string built in the constructor,
 * which names the file directly, so the databaseName arguments of ExecuteQuery play no part in
 * choosing the target.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using Generate;

namespace Database
{
    public class Access : ExtensionDatabase, IDatabase
    {
        /// <summary>
        /// Hides the base field of the same name; only this class's ExecuteQuery overloads read it,
        /// while the base class keeps its own separate copy.
        /// </summary>
        internal string _conString;
        internal string _dbName;

        public Access(string dbName)
        {
            // The raw argument, spaces included, becomes the OLE DB data source, so it must be a
            // path to the Access file rather than a bare database name.
            _conString = $"Provider=Microsoft.ACE.OLEDB.12.0; Data source={dbName}";
            // Spaces become underscores, e.g. "My Db" gives "My_Db". The value is copied into the
            // base field because base InsertTable reads that hidden copy, not this one.
            _dbName = dbName.Replace(' ', '_');
            base._dbName = _dbName;
        }
        public bool TestConnection()
        {
            return true;
        }

        public void GenerateTable()
        {
        }

        public bool CreateDatabase()
        {
            return true;
        }

        public void CreateTable(Table table) 
        {
            // Prepends an auto-numbered key named after the table. For example, a table Person
            // with one string column Name whose nullable flag is false gives "CREATE TABLE Person
            // (IdPerson AUTOINCREMENT PRIMARY KEY , Name TEXT NOT NULL)".
            string createQuery = $"CREATE TABLE {table.Name} (Id{table.Name} AUTOINCREMENT PRIMARY KEY ";

            for (int y = 0; y < table.Columns; y++)
                createQuery += $", {table.Head[y]} {GetType(table.TypesApostrophePrecision[y])} {Nullable(table.TypesApostrophePrecision[y])}";

            createQuery += ")";

            ExecuteQuery(createQuery, _dbName);
        }

        public bool GenerateFullDatabase(string filePath)
        {
            if (!CreateDatabase())
                return false;
            List<Table> tables = new FileToTable(filePath).Tables;
            foreach (var table in tables)
            {
                CreateTable(table);
                InsertTable(table);
            }
            // Constraints run only after every table is created and filled, so each referenced
            // table already exists and its rows are present before the keys apply.
            Constraint(tables);
            return true;
        }

        public bool GenerateFullQueryies(string filePath)
        {
            throw new NotSupportedException();
        }

        internal override void ExecuteQuery(string query)
        {
            using (OleDbConnection connection = new OleDbConnection())
            {
                connection.ConnectionString = _conString;
                OleDbCommand sqlComm = new OleDbCommand();
                sqlComm.Connection = connection;
                sqlComm.CommandType = CommandType.Text;

                connection.Open();
                sqlComm.CommandText = query;
                sqlComm.ExecuteNonQuery();
                connection.Close();
            }
        }

        internal override void ExecuteQuery(string query, string databaseName)
        {
            using (OleDbConnection connection = new OleDbConnection())
            {
                connection.ConnectionString = _conString;
                OleDbCommand sqlComm = new OleDbCommand();
                sqlComm.Connection = connection;
                sqlComm.CommandType = CommandType.Text;

                connection.Open();
                sqlComm.CommandText = query;
                sqlComm.ExecuteNonQuery();
                connection.Close();
            }
        }

        /// <summary>
        /// Access types ignore the third tuple item, so text and decimal columns get no length or
        /// precision. An unrecognised kind yields an empty string, which leaves that column without
        /// a type in CREATE TABLE.
        /// </summary>
        internal override string GetType(Tuple<DataTypeEnum, bool, string, bool> type)
        {
            switch (type.Item1)
            {
                case DataTypeEnum.String:
                    return "TEXT";
                case DataTypeEnum.DateTime:
                    return "DATETIME";
                case DataTypeEnum.Decimal:
                    return "DECIMAL";
                case DataTypeEnum.Integer:
                    return "INTEGER";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// All statements share one open connection. An exception from any statement leaves the
        /// loop and reaches the caller, and statements that ran before it stay applied.
        /// </summary>
        internal override void ExecuteQuery(List<string> querys, string databaseName)
        {
            using (OleDbConnection connection = new OleDbConnection())
            {
                connection.ConnectionString = _conString;
                OleDbCommand sqlComm = new OleDbCommand();
                sqlComm.Connection = connection;
                sqlComm.CommandType = CommandType.Text;

                connection.Open();
                foreach (var query in querys)
                {
                    sqlComm.CommandText = query;
                    sqlComm.ExecuteNonQuery();
                }
                connection.Close();
            }
        }

        private void Constraint(List<Table> tables)
        {
            List<string> querys = new List<string>();
            foreach (var table in tables)
                foreach (var constraint in table.Constraint)
                {
                    // Each constraint string is "column;ReferencedTable". For example,
                    // "AddressId;Address" on Person yields constraint PersonAddressIdAddress
                    // referencing Address(IdAddress). A string without ';' throws
                    // IndexOutOfRangeException.
                    var values = constraint.Split(';');
                    querys.Add($"ALTER TABLE {table.Name} ADD CONSTRAINT " +
                                $"{table.Name}{values[0]}{values[1]} FOREIGN KEY ({values[0]}) " +
                                $"REFERENCES {values[1]} (Id{values[1]})");
                }
            ExecuteQuery(querys, _dbName);
        }
    }
}
