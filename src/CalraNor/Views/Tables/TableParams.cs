/*
 * Describes one table column: its field and column names, whether it is read-only, whether it is
 * visible in query conditions, the edit form and the grid, and its length and type. A column can
 * also carry a map of allowed values or a set of row actions. One constructor serves ordinary data
 * columns and the other serves action columns.
 */
using System.Collections.Generic;
using CalraNor.Common;

namespace CalraNor.Views.Tables {
    public class TableParams{
        public string FieldName { get; set; }

        public string ColumnName { get; set; }

        public bool ColumnIsReadOnly { get; set; }

        public bool QueryConditionVisibility { get; set; }

        public bool EditConditionVisibility { get; set; }

        public bool ColumnVisibility { get; set; }

        public int ColumnLength { get; set; }

        public ColumnType ColumnType { get; set; }

        public Dictionary<string, TableAction> Actions { get; set; }

        public Dictionary<string, PairInfo> Values { get; set; }

        /// <summary>
        /// Defaults: length 1, string type, and no value map.
        /// </summary>
        public TableParams(string fieldName, string columnName, bool columnIsReadOnly, bool queryConditionVisibility, bool editConditionVisibility, bool columnVisibility, int columnLength = 1, ColumnType columnType = ColumnType.TYPE_STRING, Dictionary<string, PairInfo> beans = null){
            FieldName = fieldName;
            ColumnName = columnName;
            ColumnIsReadOnly = columnIsReadOnly;
            QueryConditionVisibility = queryConditionVisibility;
            EditConditionVisibility = editConditionVisibility;
            ColumnVisibility = columnVisibility;
            ColumnLength = columnLength;
            this.ColumnType = columnType;
            Values = beans;
        }

        /// <summary>
        /// Action columns leave ColumnIsReadOnly and the query and edit visibility flags at false,
        /// and Values at null.
        /// </summary>
        public TableParams(string fieldName, string columnName, Dictionary<string, TableAction> actions, bool columnVisibility, int columnLength, ColumnType columnType){
            FieldName = fieldName;
            ColumnName = columnName;
            Actions = actions;
            ColumnVisibility = columnVisibility;
            ColumnLength = columnLength;
            this.ColumnType = columnType;
        }
    }
}
