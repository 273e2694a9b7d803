namespace CalraNor.Views.Tables
{
    /// <summary>
    /// How a field shows in the grid, the query bar and the edit panel. The screens' names for a
    /// kind share its value: TEXT, String and TYPE_TEXT are text columns, TIME, DATE, DateTime and
    /// TimePicker date columns (queried through date pickers), HTML the actions column.
    /// </summary>
    public enum ColumnType
    {
        TYPE_STRING,
        TYPE_TIME,
        TYPE_LIST,
        TYPE_LINK,
        TYPE_BUTTON,
        TYPE_ACTIONS,

        TYPE_TEXT = TYPE_STRING,
        TEXT = TYPE_STRING,
        String = TYPE_STRING,

        TIME = TYPE_TIME,
        DATE = TYPE_TIME,
        DateTime = TYPE_TIME,
        TimePicker = TYPE_TIME,

        HTML = TYPE_ACTIONS
    }

    /// <summary>
    /// Which fields an action takes: add and query use the query-visible ones, update the
    /// grid-visible ones.
    /// </summary>
    public enum ActionMode
    {
        MODE_ADD_QUERY,
        MODE_UPDATE
    }

    public enum MessageLevel
    {
        LEVEL_NORMAL,
        LEVEL_ERROR
    }
}
