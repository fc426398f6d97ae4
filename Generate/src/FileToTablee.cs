/*
 * Parses a text file into Table objects, one per table section. Each section opens with a table
 * line, then a header line and a type line. Later constraint and data lines attach to the most
 * recently opened table. The Tables property re-reads and re-parses the file on every access, so
 * keep the returned list instead of reading the property repeatedly.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Generate
{
    public class FileToTablee
    {
        private readonly string _path;
        public List<Table> Tables
        {
            get
            {
                return GenerateTable();
            }
        }

        public FileToTablee(string path)
        {
            _path = path;
        }

        private List<Table> GenerateTable()
        {
            int tablecount = -1;
            var headLine = string.Empty;
            string nameTable = string.Empty;
            var ret = new List<Table>();
            using (var reader = new StreamReader(_path))
            {
                // The file's first line is discarded, so parsing starts on the second line.
                reader.ReadLine();
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Split(':')[0] == "table")
                    {
                        tablecount++;
                        nameTable = line.Split(':')[1];
                        // Only the text after the first colon is kept from the header and type
                        // lines, so the label before the colon is ignored.
                        headLine = reader.ReadLine().Split(':')[1];
                        ret.Add(new Table(nameTable, headLine.Split(';')));
                        headLine = reader.ReadLine().Split(':')[1];
                        ret[tablecount].DataType = headLine.Split(';');
                    }
                    else if (line.Split(':')[0] == "constraint")
                    {
                        ret[tablecount].AddConstraint(line.Split(':')[1]);
                    }
                    else
                    {
                        ret[tablecount].AddRow(line.Split(';'));
                    }
                }
            }
            return ret;
        }
    }
}
