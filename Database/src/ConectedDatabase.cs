/*
 * Maps the engine chosen at construction, plus login details, onto the matching IDatabase
 * implementation.
 */
namespace Database
{
    public class ConectedDatabase
    {
        private DatabaseTypeEnum _databaseType;

        public ConectedDatabase(DatabaseTypeEnum databaseType)
        {
            _databaseType = databaseType;
        }

        /// <summary>
        /// For MSSQL and Oracle, normalLogin picks the user/password constructor and otherwise the
        /// integrated-login one. MySQL takes the credentials regardless, while Access and SQLite
        /// receive only the database name. An engine value that matches no case returns null.
        /// </summary>
        public IDatabase GetDatabase(bool normalLogin, string user, string password, string databaseName, string server)
        {
            switch (_databaseType)
            {
                case DatabaseTypeEnum.MSSQL:
                    if (normalLogin)
                        return new MSSQL(user, password, server, databaseName);
                    return new MSSQL(server, databaseName);
                case DatabaseTypeEnum.SQLite:
                    return new SQLite(databaseName);
                case DatabaseTypeEnum.Access:
                    return new Access(databaseName);
                case DatabaseTypeEnum.Oracle:
                    if (normalLogin)
                        return new Oracle(user, password, server, databaseName);
                    return new Oracle(server, databaseName);
                case DatabaseTypeEnum.MySQL:
                    return new MySQL(user, password, server, databaseName);
            }
            return null;
        }
    }
}
