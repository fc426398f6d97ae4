/*
 * Declares the operations each database backend offers, from connection checking to building
 * tables from a file.
 */
using Generate;

namespace Database
{
    public interface IDatabase
    {
        bool TestConnection();
        void GenerateTable();
        bool CreateDatabase();
        void CreateTable(Table table);
        bool GenerateFullDatabase(string filePath);
        bool GenerateFullQueryies(string filePath);
    }
}
