using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using Database;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Needs the data service stand-in running at DATA_SERVICE_URL (see test.sh).
    /// </summary>
    public class DataServiceTests
    {
        [Fact]
        public void DatabaseSource_ListsTheServedDataSets()
        {
            Assert.Equal(new List<Tuple<string, string>> { Tuple.Create("Sklep testowy", "sklep") }, new Dictionaries().DatabaseSource());
        }

        [Fact]
        public void GetDatabase_OfAnUnknownSetIsEmpty()
        {
            Assert.Empty(ApiClient.Instance.GetDatabase("brak"));
        }

        [Fact]
        public void GetVersion_GivesTheServiceSettingsNumber()
        {
            // stubs/DataService/appsettings.json
            Assert.Equal(1.2, ApiClient.Instance.GetVersion());
        }

        [Fact]
        public void SQLite_GeneratesTheDatabaseFileButNoScript()
        {
            var con = new ConectedDatabase(DatabaseTypeEnum.SQLite).GetDatabase(false, "", "", "Sklep sqlite", "");

            Assert.True(con.GenerateFullDatabase("sklep"));
            Assert.False(con.GenerateFullQueryies("sklep"));
            using (var connection = new SQLiteConnection("Data Source=Sklep_sqlite.db"))
            {
                connection.Open();
                var command = new SQLiteCommand("SELECT Nazwisko FROM Klient ORDER BY IdKlient", connection);
                using (var reader = command.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal("O'Brien", reader.GetString(0));
                    Assert.True(reader.Read());
                    Assert.True(reader.IsDBNull(0));
                    Assert.False(reader.Read());
                }
                command.CommandText = "SELECT Kwota FROM Zamowienie ORDER BY IdZamowienie";
                Assert.Equal(12.5, Convert.ToDouble(command.ExecuteScalar()));
            }
        }

        [Fact]
        public void Access_WritesTheTablesAndRowsButNoScript()
        {
            var path = Path.Combine(Path.GetTempPath(), "sklep_access.accdb");
            File.Delete(path);
            var con = new ConectedDatabase(DatabaseTypeEnum.Access).GetDatabase(false, "", "", path, "");

            Assert.True(con.GenerateFullDatabase("sklep"));
            Assert.Equal(new[]
            {
                "CREATE TABLE Klient (IdKlient AUTOINCREMENT PRIMARY KEY , Imie TEXT NOT NULL, Nazwisko TEXT NULL, Data_urodzenia DATETIME NOT NULL)",
                "INSERT INTO Klient (Imie,Nazwisko,Data_urodzenia) VALUES ('Jan', 'O''Brien', '1980-05-01')",
                "INSERT INTO Klient (Imie,Nazwisko,Data_urodzenia) VALUES ('Anna', NULL, '1990-12-31')",
                "CREATE TABLE Zamowienie (IdZamowienie AUTOINCREMENT PRIMARY KEY , Kwota DECIMAL NOT NULL, Ilosc INTEGER NULL, IdKlient INTEGER NOT NULL)",
                "INSERT INTO Zamowienie (Kwota,Ilosc,IdKlient) VALUES (12.5, 3, 1)",
                "INSERT INTO Zamowienie (Kwota,Ilosc,IdKlient) VALUES (7.25, NULL, 2)",
                "ALTER TABLE Zamowienie ADD CONSTRAINT ZamowienieIdKlientKlient FOREIGN KEY (IdKlient) REFERENCES Klient (IdKlient)"
            }, File.ReadAllLines(path));
            Assert.Throws<NotSupportedException>(() => con.GenerateFullQueryies("sklep"));
        }
    }
}
