/*
 * Holds one parsed table: its name, header columns, raw string rows, constraint strings and
 * per-column type names. TypesApostrophePrecision derives each column's description (type,
 * quoting, size, nullability) from the type names and current rows. It caches the result behind a
 * dirty flag that the constructor and AddRow set and DataTypeGenerate clears. DataType must be
 * assigned before that property is first read, because generation indexes into it for every
 * column.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Generate
{
    public enum DataTypeEnum
    {
        String,
        DateTime,
        Integer,
        Decimal
    }
    public class Table
    {
        Tuple<DataTypeEnum, bool, string, bool>[] _typesApostrophePrecision;
        string[] _dataType;
        bool reType;
        public string Name { get; }
        public int Columns { get; }
        public List<string[]> Rows { get; }
        public string[] Head { get; }

        public List<string> Constraint { get; }

        /// <summary>
        /// Items:
        /// 1) Type
        /// 2) Apostrophe
        /// 3) Precision
        /// 4) Nullable
        /// </summary>
        public Tuple<DataTypeEnum, bool, string, bool>[] TypesApostrophePrecision
        {
            get
            {
                // Recomputes only when rows were added since the last generation; otherwise the
                // cached array is returned as is.
                if (reType)
                {
                    DataTypeGenerate();
                }
                return _typesApostrophePrecision;
            }
        }

        public string[] DataType
        {
            set
            {
                _dataType = value;
            }
        }

        public Table(string name, string[] head)
        {
            // The caller's array is changed in place, since each cleaned name is written back to
            // it and the same array becomes Head.
            for (int i = 0; i < head.Length; i++)
            {
                //Podmiana spacji w nazwie na _
                head[i] = head[i].Replace(' ', '_');
            }
            Columns = head.Length;
            Name = name;
            Rows = new List<string[]>();
            Head = head;
            //flaga resetowanego typu
            reType = true;
            Constraint = new List<string>();
        }

        public void AddRow(string[] row)
        {
            Rows.Add(row);
            reType = true;
        }

        private void DataTypeGenerate()
        {
            Tuple<DataTypeEnum, bool, string, bool>[] types = new Tuple<DataTypeEnum, bool, string, bool>[Columns];
            for (int i = 0; i < Columns; i++)
            {
                // Type names other than napis, liczba and data leave that column's entry null.
                // Each row must have at least Columns values.
                switch (_dataType[i])
                {
                    case "napis":
                        types[i] = TypeString(i);
                        break;
                    case "liczba":
                        types[i] = TypeNumber(i);
                        break;
                    case "data":
                        types[i] = TypeDate(i);
                        break;
                }
            }
            _typesApostrophePrecision = types;
            reType = false;
        }

        /// <summary>
        /// Return DataType as string
        /// </summary>
        private Tuple<DataTypeEnum, bool, string, bool> TypeString(int element)
        {
            // Appending 0 keeps Max from throwing on a table with no rows; the literal NULL counts
            // as four characters.
            var max = Rows.Select(row => row[element].Length).Concat(new[] { 0 }).Max();
            // A column is nullable as soon as any value is exactly the text NULL.
            var nullable = Rows.Any(row => row[element] == "NULL");
            // Strings are flagged for apostrophes, and their size is the longest value, e.g. "ab"
            // and "abcd" give "4".
            return Tuple.Create(DataTypeEnum.String, true, max.ToString(), nullable);
        }

        /// <summary>
        /// Return DataType as number (decimal or no)
        /// </summary>
        private Tuple<DataTypeEnum, bool, string, bool> TypeNumber(int element)
        {
            var typeEnum = DataTypeEnum.Integer;
            var apartInt = false;
            var nullable = Rows.Any(row => row[element] == "NULL");
            // One comma in any value makes the whole column Decimal; values with two or more
            // commas do not trigger it.
            if (Rows.Any(row => row[element].Split(',').Length == 2))
            {
                typeEnum = DataTypeEnum.Decimal;
                apartInt = true;
            }
            if (apartInt == true)
            {
                var apartIntOne = 0;
                var apartBadyOne = 0;
                foreach (var row in Rows)
                {
                    var tmp = row[element].Split(',');
                    if (tmp.Length == 1)
                    {
                        // Comma-less values still widen the integer part, except the NULL marker.
                        if (tmp[0] != "NULL" && apartIntOne < tmp[0].Length)
                            apartIntOne = tmp[0].Length;
                        continue;
                    }
                    if (apartIntOne < tmp[0].Length)
                        apartIntOne = tmp[0].Length;
                    if (apartBadyOne < tmp[1].Length)
                        apartBadyOne = tmp[1].Length;
                }
                // Precision is the widest integer part, rows without a comma included, plus the widest
                // fraction part, and scale is the widest fraction part, e.g. "123,4" and "5,67" give "5,2".
                return Tuple.Create(typeEnum, false, (apartIntOne + apartBadyOne).ToString() + "," + apartBadyOne.ToString(), nullable);
            }
            // Integer columns carry no apostrophe flag and an empty precision.
            return Tuple.Create(typeEnum, apartInt, string.Empty, nullable);
        }

        /// <summary>
        /// Return DataType as DateTime
        /// </summary>
        private Tuple<DataTypeEnum, bool, string, bool> TypeDate(int element)
        {
            var nullable = Rows.Any(row => row[element] == "NULL");
            // Dates are quoted and carry no precision.
            return Tuple.Create(DataTypeEnum.DateTime, true, string.Empty, nullable);
        }

        public void AddConstraint(string constraint)
        {
            Constraint.Add(constraint);
        }
    }
}
