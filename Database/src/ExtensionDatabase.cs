/*
 * Holds the SQL text building shared by the engine classes. It turns a Table's headers and rows
 * into INSERT statements, quotes values and maps the nullable flag. Each subclass supplies its own
 * ExecuteQuery overloads and type names. InsertTable reads _dbName from this base class, so
 * subclasses must assign it here.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using Generate;

namespace Database
{
    public abstract class ExtensionDatabase
    {
        internal string _dbName;
        internal string _conString;

        internal abstract void ExecuteQuery(string query);
        internal abstract void ExecuteQuery(string query, string databaseName);
        internal abstract void ExecuteQuery(List<string> querys, string databaseName);
        internal abstract string GetType(Tuple<DataTypeEnum, bool, string, bool> type);

        internal void InsertTable(Table table)
        {
            List<string> querys = GetInsertTableQueries(table);
            ExecuteQuery(querys, _dbName);
        }

        internal List<string> GetInsertTableQueries(Table table)
        {
            List<string> querys = new List<string>();
            string head = HeadToSQL(table);
            // Produces one INSERT per row, in row order; a table with no rows yields an empty
            // list.
            for (int j = 0; j < table.Rows.Count; j++)
                querys.Add(string.Format("INSERT INTO {0} ({1}) VALUES ({2})", table.Name, head, ValuesToSQL(table, j)));
            return querys;
        }

        internal string HeadToSQL(Table table)
        {
            // Joins the headers with commas, e.g. Name and Age give "Name,Age". Head[0] is read
            // unconditionally, so a table needs at least one column.
            string head = table.Head[0];
            for (int i = 1; i < table.Columns; i++)
                head += ("," + table.Head[i]);
            return head;
        }

        internal string ValuesToSQL(Table table, int element)
        {
            // Quotes each value according to its column's second tuple item. For example, row
            // ("Ann", "2,5") with a quoted text column and an unquoted numeric column gives
            // "'Ann', 2.5".
            string values = Apostrophe(table.Rows[element][0], table.TypesApostrophePrecision[0].Item2);
            for (int i = 1; i < table.Columns; i++)
                values += (string.Format(", {0}", Apostrophe(table.Rows[element][i], table.TypesApostrophePrecision[i].Item2)));
            return values;
        }

        internal string Apostrophe(string val,bool apostrope)
        {
            // Quoted values double any embedded apostrophe, so O'Brien becomes 'O''Brien'. The
            // literal NULL stays unquoted. Unquoted values have commas turned into dots, so a
            // decimal comma becomes a SQL decimal point.
            if (apostrope && val != "NULL")
                return string.Format("'{0}'", val?.Replace("'", "''"));
            return val.Replace(',', '.');
        }

        internal string Nullable(Tuple<DataTypeEnum, bool, string, bool> type)
        {
            // A true fourth tuple item means the column accepts nulls.
            if (type.Item4)
                return "NULL";
            return "NOT NULL";
        }
    }
}
