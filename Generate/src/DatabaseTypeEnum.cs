/*
 * Lists the database kinds the generator targets; MSSQL is the only one.
 */
namespace Generate
{
    public enum DatabaseTypeEnum
    {
        MSSQL
    }
}
