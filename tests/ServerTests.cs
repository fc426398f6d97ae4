using System;
using System.IO;
using System.Linq;
using Database;
using MySql.Data.MySqlClient;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Needs the data service, the SQL Server stand-in on 127.0.0.1 writing to SQLSERVER_LOG, and
    /// MariaDB with the login backend/backend (see test.sh).
    /// </summary>
    public class ServerTests
    {
        static readonly string[] MSSQLStatements =
        {
            "CREATE TABLE Klient (IdKlient INTEGER PRIMARY KEY IDENTITY , Imie varchar(4) NOT NULL, Nazwisko varchar(7) NULL, Data_urodzenia datetime NOT NULL)",
            "INSERT INTO Klient (Imie,Nazwisko,Data_urodzenia) VALUES ('Jan', 'O''Brien', '1980-05-01')",
            "INSERT INTO Klient (Imie,Nazwisko,Data_urodzenia) VALUES ('Anna', NULL, '1990-12-31')",
            "CREATE TABLE Zamowienie (IdZamowienie INTEGER PRIMARY KEY IDENTITY , Kwota decimal(4,2) NOT NULL, Ilosc int NULL, IdKlient int NOT NULL)",
            "INSERT INTO Zamowienie (Kwota,Ilosc,IdKlient) VALUES (12.5, 3, 1)",
            "INSERT INTO Zamowienie (Kwota,Ilosc,IdKlient) VALUES (7.25, NULL, 2)",
            "ALTER TABLE Zamowienie ADD CONSTRAINT ZamowienieIdKlientKlient FOREIGN KEY (IdKlient) REFERENCES Klient (IdKlient)"
        };

        static string[] LoggedSince(string statement)
        {
            var lines = File.ReadAllLines(Environment.GetEnvironmentVariable("SQLSERVER_LOG")).Where(l => !l.StartsWith("USE ")).ToList();
            return lines.Skip(lines.LastIndexOf(statement)).ToArray();
        }

        [Fact]
        public void MSSQL_TestConnection()
        {
            Assert.True(new ConectedDatabase(DatabaseTypeEnum.MSSQL).GetDatabase(true, "sa", "haslo", "Sklep", "127.0.0.1").TestConnection());
            Assert.False(new ConectedDatabase(DatabaseTypeEnum.MSSQL).GetDatabase(true, "sa", "haslo", "Sklep", "127.0.0.1,1").TestConnection());
        }

        [Fact]
        public void MSSQL_GeneratesTheDatabaseOnceAndTheScriptOnce()
        {
            File.Delete("sklep.txt");
            var con = new ConectedDatabase(DatabaseTypeEnum.MSSQL).GetDatabase(true, "sa", "haslo", "Sklep mssql", "127.0.0.1");

            Assert.True(con.GenerateFullDatabase("sklep"));
            Assert.Equal(new[] { "CREATE DATABASE Sklep_mssql" }.Concat(MSSQLStatements), LoggedSince("CREATE DATABASE Sklep_mssql"));
            Assert.False(con.GenerateFullDatabase("sklep"));

            Assert.True(con.GenerateFullQueryies("sklep"));
            Assert.Equal(MSSQLStatements, File.ReadAllLines("sklep.txt"));
            Assert.False(con.GenerateFullQueryies("sklep"));
        }

        [Fact]
        public void Oracle_ReachesTheCallersServerAndDatabase()
        {
            var con = new ConectedDatabase(DatabaseTypeEnum.Oracle).GetDatabase(true, "sa", "haslo", "Sklep oracle", "127.0.0.1");

            Assert.True(con.GenerateFullDatabase("sklep"));
            Assert.Equal(new[] { "CREATE DATABASE Sklep_oracle" }.Concat(MSSQLStatements), LoggedSince("CREATE DATABASE Sklep_oracle"));
        }

        [Fact]
        public void MySQL_TestConnection()
        {
            Assert.True(new ConectedDatabase(DatabaseTypeEnum.MySQL).GetDatabase(true, "backend", "backend", "Sklep", "localhost").TestConnection());
            Assert.False(new ConectedDatabase(DatabaseTypeEnum.MySQL).GetDatabase(true, "backend", "zle", "Sklep", "localhost").TestConnection());
        }

        [Fact]
        public void MySQL_GeneratesTheDatabaseOnceAndTheScriptOnce()
        {
            File.Delete("sklep.txt");
            using (var connection = new MySqlConnection("Server=localhost;Uid=backend;Pwd=backend"))
            {
                connection.Open();
                new MySqlCommand("DROP DATABASE IF EXISTS Sklep_mysql", connection).ExecuteNonQuery();
                var con = new ConectedDatabase(DatabaseTypeEnum.MySQL).GetDatabase(true, "backend", "backend", "Sklep mysql", "localhost");

                Assert.True(con.GenerateFullDatabase("sklep"));
                Assert.False(con.GenerateFullDatabase("sklep"));
                var command = new MySqlCommand("SELECT CONCAT_WS('|', k.Nazwisko, z.Kwota, z.Ilosc) FROM Sklep_mysql.Zamowienie z JOIN Sklep_mysql.Klient k ON k.IdKlient = z.IdKlient ORDER BY z.IdZamowienie", connection);
                using (var reader = command.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal("O'Brien|12.50|3", reader.GetString(0));
                    Assert.True(reader.Read());
                    Assert.Equal("7.25", reader.GetString(0));
                }
                command.CommandText = "SELECT REFERENCED_TABLE_NAME FROM information_schema.REFERENTIAL_CONSTRAINTS WHERE CONSTRAINT_SCHEMA = 'Sklep_mysql' AND TABLE_NAME = 'Zamowienie'";
                Assert.Equal("Klient", command.ExecuteScalar());

                Assert.True(con.GenerateFullQueryies("sklep"));
                Assert.Equal(new[] { "CREATE TABLE", "INSERT INTO", "INSERT INTO", "CREATE TABLE", "INSERT INTO", "INSERT INTO", "ALTER TABLE" },
                    File.ReadAllLines("sklep.txt").Select(l => l.Substring(0, l.IndexOf(' ', 7))));
                Assert.False(con.GenerateFullQueryies("sklep"));
            }
        }
    }
}
