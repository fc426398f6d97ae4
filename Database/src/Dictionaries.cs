/*
 * Supplies the option lists shown to the user: engine labels paired with DatabaseTypeEnum values,
 * and source databases fetched from the data service.
 */
using System.Collections.Generic;

namespace Database
{
    public class Dictionaries
    {
        public List<System.Tuple<string, DatabaseTypeEnum>> DatabaseType()
        {
            // Four engines are listed; Oracle is handled by ConectedDatabase but has no entry
            // here.
            return new List<System.Tuple<string, DatabaseTypeEnum>>
            {
                new System.Tuple<string, DatabaseTypeEnum>("MSSQL Server",DatabaseTypeEnum.MSSQL),
                new System.Tuple<string, DatabaseTypeEnum>("SQLite",DatabaseTypeEnum.SQLite),
                new System.Tuple<string, DatabaseTypeEnum>("Access",DatabaseTypeEnum.Access),
                new System.Tuple<string, DatabaseTypeEnum>("MySQL",DatabaseTypeEnum.MySQL)
            };
        }

        public List<System.Tuple<string, string>> DatabaseSource()
        {
            // Returns null when the service answers with an error status.
            return ApiClient.Instance.ListDatabase(Generate.ListTypeEnum.source);
        }
    }
}
