/*
 * Serializable column description implementing IColumn. The three-argument constructor sets Name,
 * DataType and Size only, so Index stays 0 and Value stays null until they are assigned.
 */
using RALVANO.StrongTypes;

namespace Tool
{
    /// <summary>
    /// A column description kept in the Columns step field.
    /// </summary>
    [System.Serializable]
    public class Column : IColumn
    {
        public Column()
        {
        }

        public Column(string name, ColumnType dataType, int size)
        {
            Name = name;
            DataType = dataType;
            Size = size;
        }

        public string Name { get; set; }

        public ColumnType DataType { get; set; }

        public int Size { get; set; }

        public int Index { get; set; }

        public object Value { get; set; }
    }
}
