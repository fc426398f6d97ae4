/*
 * Lists the database engines the project can refer to by kind.
 */
namespace Database
{
    public enum DatabaseTypeEnum
    {
        MSSQL,
        SQLite,
        Access,
        Oracle,
        MySQL
    }
}
