/*
 * Parses line-based table definitions, fetched from the data service under the given name, into
 * Table objects. Tables reruns both the fetch and the parse on every read.
 */
using System.Collections.Generic;
using Generate;

namespace Database
{
    public class FileToTable
    {
        private readonly string _path;
        public List<Table> Tables => GenerateTable();

        public FileToTable(string path)
        {
            _path = path;
        }

        private List<Table> GenerateTable()
        {
            // i indexes the current table. It stays -1 until the first table line, so a row or
            // constraint line that comes before any table line fails on table[-1].
            int i = -1;
            string line;
            string name = string.Empty;
            List<Table> table = new List<Table>();
            List<string> file = ApiClient.Instance.GetDatabase(_path);
            // The first returned element is skipped. A "table:Name" line is followed by a header
            // line and a type line, each shaped "label:a;b;c" and consumed by advancing j. Later
            // lines are either "constraint:..." entries or ';'-separated rows of the current
            // table.
            for (int j = 1; j < file.Count; j++)
            {
                line = file[j];
                if (line.Split(':')[0] == "table")
                {
                    i++;
                    name = line.Split(':')[1];
                    j++;
                    line = file[j].Split(':')[1];
                    table.Add(new Table(name, line.Split(';')));
                    j++;
                    line = file[j].Split(':')[1];
                    table[i].DataType = line.Split(';');
                }
                else if (line.Split(':')[0] == "constraint")
                    table[i].AddConstraint(line.Split(':')[1]);
                else
                    table[i].AddRow(line.Split(';'));
            }
            return table;
        }
    }
}
