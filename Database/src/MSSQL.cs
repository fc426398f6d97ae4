/*
 * Builds a SQL Server database from table definitions that FileToTable fetches, either directly
 * through SqlClient or as a script file. Connections open on master, where CreateDatabase runs;
 * other statements are preceded by USE on the same connection. Both generate methods create each
 * table, then insert its rows, and add foreign keys only after all tables exist. Batched
 * statements swallow their own exceptions, while single statements let exceptions reach the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Generate;
using System.Data.SqlClient;
using System.IO;

namespace Database
{
    public class MSSQL : ExtensionDatabase, IDatabase
    {
        /// <summary>
        /// These hide the base fields; the base _dbName is assigned separately in each constructor
        /// because base InsertTable reads it.
        /// </summary>
        internal string _conString;
        internal string _dbName;

        /// <summary>
        /// Normal login
        /// </summary>
        public MSSQL(string user, string password, string server, string dbName)
        {
            // Initial Catalog is master because the target database may not exist yet; later
            // statements switch to it with USE.
            _conString = $"Data Source={server};Initial Catalog=master;User ID ={user};Password={password}";
            // Spaces become underscores, e.g. "Sales Data" gives "Sales_Data", since the name is
            // written unquoted into CREATE DATABASE and USE.
            _dbName = dbName.Replace(' ', '_');
            base._dbName = _dbName;
        }

        /// <summary>
        /// Windows login
        /// </summary>
        public MSSQL(string server, string dbName)
        {
            // Integrated Security authenticates as the running Windows account instead of a user
            // and password.
            _conString = $"Data Source={server};Initial Catalog=master;Integrated Security=True";
            _dbName = dbName.Replace(' ', '_');
            base._dbName = _dbName;
        }

        public bool TestConnection()
        {
            // Only SqlException maps to false; other exceptions, such as one from a malformed
            // connection string, propagate to the caller.
            using (SqlConnection conn = new SqlConnection(_conString))
            {
                try
                {
                    conn.Open();
                    return true;
                }
                catch (SqlException)
                {
                    return false;
                }
            }
        }

        public void GenerateTable()
        {
        }

        public bool CreateDatabase()
        {
            // Runs on master without USE. Any exception, including one for an existing database of
            // that name, returns false and stops GenerateFullDatabase before any table is created.
            try
            {
                ExecuteQuery("CREATE DATABASE " + _dbName);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public void CreateTable(Table table)
        {
            string createQuery = GetCreateTableQuery(table);

            ExecuteQuery(createQuery, _dbName);
        }

        private string GetCreateTableQuery(Table table)
        {
            // Adds an IDENTITY key named after the table. For example, Person with a string column
            // Name, third item "50" and nullable flag false gives "CREATE TABLE Person (IdPerson
            // INTEGER PRIMARY KEY IDENTITY , Name varchar(50) NOT NULL)".
            string createQuery = $"CREATE TABLE {table.Name} (Id{table.Name} INTEGER PRIMARY KEY IDENTITY ";

            for (int y = 0; y < table.Columns; y++)
                createQuery += $", {table.Head[y]} {GetType(table.TypesApostrophePrecision[y])} {Nullable(table.TypesApostrophePrecision[y])}";

            createQuery += ")";
            return createQuery;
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
            // Foreign keys go in after every table holds its rows, so referenced tables exist and
            // inserts run before the keys apply.
            Constraint(tables);
            return true;
        }

        public bool GenerateFullQueryies(string filePath)
        {
            // Returns false without writing when filePath plus ".txt" already exists. The same
            // filePath also names the definition fetched from the service.
            if (System.IO.File.Exists(filePath + ".txt"))
                return false;
            // The script contains no CREATE DATABASE or USE, so it must be run inside an already
            // selected target database.
            using (System.IO.StreamWriter file = new System.IO.StreamWriter(filePath + ".txt"))
            {
                List<Table> tables = new FileToTable(filePath).Tables;
                foreach (var table in tables)
                {
                    file.WriteLine(GetCreateTableQuery(table)); 
                    foreach (string insertQuerys in GetInsertTableQueries(table))
                        file.WriteLine(insertQuerys);
                }
                foreach (string constraintQuerys in GetConstraintQuerys(tables))
                    file.WriteLine(constraintQuerys);
            }
            return true;
        }

        internal override void ExecuteQuery(string query)
        {
            using (SqlConnection connection = new SqlConnection())
            {
                connection.ConnectionString = _conString;
                SqlCommand sqlComm = new SqlCommand();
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
            using (SqlConnection connection = new SqlConnection())
            {
                connection.ConnectionString = _conString;
                SqlCommand sqlComm = new SqlCommand();
                sqlComm.Connection = connection;
                sqlComm.CommandType = CommandType.Text;

                connection.Open();
                // USE runs first on the same connection, so the following query targets
                // databaseName instead of master.
                sqlComm.CommandText = "USE " + databaseName;
                sqlComm.ExecuteNonQuery();
                sqlComm.CommandText = query;
                sqlComm.ExecuteNonQuery();
                connection.Close();
            }
        }

        internal override string GetType(Tuple<DataTypeEnum, bool, string, bool> type)
        {
            switch (type.Item1)
            {
                case DataTypeEnum.String:
                    // The third tuple item is inserted verbatim, so "50" gives varchar(50) and
                    // "10,2" gives decimal(10,2).
                    return $"varchar({type.Item3})";
                case DataTypeEnum.DateTime:
                    return "datetime";
                case DataTypeEnum.Decimal:
                    return $"decimal({type.Item3})";
                case DataTypeEnum.Integer:
                    return "int";
                default:
                    // An unrecognised kind yields an empty type string in CREATE TABLE.
                    return string.Empty;
            }
        }

        internal override void ExecuteQuery(List<string> querys, string databaseName)
        {
            using (SqlConnection connection = new SqlConnection())
            {
                connection.ConnectionString = _conString;
                SqlCommand sqlComm = new SqlCommand();
                sqlComm.Connection = connection;
                sqlComm.CommandType = CommandType.Text;

                connection.Open();
                sqlComm.CommandText = "USE " + databaseName;
                sqlComm.ExecuteNonQuery();
                // One connection serves the whole batch. An exception from a statement is caught
                // and discarded, so the remaining statements still run and the caller receives no
                // error.
                foreach (var query in querys)
                {
                    sqlComm.CommandText = query;
                    try
                    {
                        sqlComm.ExecuteNonQuery();
                    }
                    catch (Exception)
                    {
                    }
                }
                connection.Close();
            }
        }

        private void Constraint(List<Table> tables)
        {
            List<string> querys = GetConstraintQuerys(tables);
            ExecuteQuery(querys, _dbName);
        }

        private static List<string> GetConstraintQuerys(List<Table> tables)
        {
            List<string> querys = new List<string>();
            foreach (var table in tables)
                foreach (var constraint in table.Constraint)
                {
                    // Each constraint string is "column;ReferencedTable". For example,
                    // "AddressId;Address" on Person gives "ALTER TABLE Person ADD CONSTRAINT
                    // PersonAddressIdAddress FOREIGN KEY (AddressId) REFERENCES Address
                    // (IdAddress)". A string without ';' throws IndexOutOfRangeException.
                    var values = constraint.Split(';');
                    querys.Add($"ALTER TABLE {table.Name} ADD CONSTRAINT " +
                                $"{table.Name}{values[0]}{values[1]} FOREIGN KEY ({values[0]}) " +
                                $"REFERENCES {values[1]} (Id{values[1]})");
                }
            return querys;
        }
    }
}
