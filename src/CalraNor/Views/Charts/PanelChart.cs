/*
 * Builds a chart from a DataTable. The constructor fixes the series type, value kind, rounding and
 * row filter, and hosts the chart. Init adds a title and series built from the rows that pass
 * IsFiltered. Each point's value comes from GetValue, which turns the cell into a double and, for
 * TYPE_PERCENT, into a percent of the row's first x column. Titles and series accumulate over Init
 * calls until ClearChart removes them.
 */
using CalraNor.Views.Tables;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Forms.Integration;

namespace CalraNor.Views.Charts
{
    /// <summary>
    /// A table's chart view: a Windows Forms chart hosted in WPF. With y columns, each y column is
    /// a series over the rows, labelled by the first x column. Without them, each row is a series
    /// over the x columns, named by the row's first cell.
    /// </summary>
    public class PanelChart : UserControl
    {
        private Chart chart = new Chart();
        private SeriesChartType type;
        private ChartUtil.ChartDataType dataType;
        private int digit;
        private string[] filter;

        /// <param name="yInterval">Y 轴刻度间隔</param>
        /// <param name="digit">百分比的小数位数</param>
        /// <param name="filter">"列标题:值"，去掉该列为该值的行</param>
        public PanelChart(SeriesChartType type, ChartUtil.ChartDataType dataType, int yInterval, int digit, string[] filter)
        {
            this.type = type;
            this.dataType = dataType;
            this.digit = digit;
            this.filter = filter;

            ChartArea area = new ChartArea();
            area.AxisY.Interval = yInterval;
            // An X interval of 1 marks every point on the axis.
            area.AxisX.Interval = 1;
            chart.ChartAreas.Add(area);
            chart.Legends.Add(new Legend());
            WindowsFormsHost host = new WindowsFormsHost();
            host.Child = chart;
            Content = host;
        }

        public void ClearChart()
        {
            chart.Series.Clear();
            chart.Titles.Clear();
        }

        public void Init(string name, DataTable table, string[] xColumns, string[] yColumns, Dictionary<string, TableParams> fields)
        {
            if (xColumns == null || xColumns.Length == 0)
            {
                // Without x columns, nothing is added, not even the title.
                return;
            }
            chart.Titles.Add(name);
            List<DataRow> rows = table.Rows.Cast<DataRow>().Where(row => !IsFiltered(row, fields)).ToList();
            if (yColumns != null && yColumns.Length > 0)
            {
                foreach (string y in yColumns)
                {
                    Series series = CreateSeries(GetHeader(y, fields));
                    foreach (DataRow row in rows)
                    {
                        // The label and the percent base both come from the first x column. For
                        // example, with TYPE_PERCENT and digit 1, a base of 200 and a value of 37
                        // plot 18.5.
                        series.Points.AddXY(row[xColumns[0]].ToString(), GetValue(row, y, xColumns[0]));
                    }
                }
            }
            else
            {
                foreach (DataRow row in rows)
                {
                    // The series is named by the table's first column, which need not be one of
                    // the x columns.
                    Series series = CreateSeries(row[0].ToString());
                    foreach (string x in xColumns)
                    {
                        // Under TYPE_PERCENT, the point for xColumns[0] itself is always 100
                        // unless its base is 0.
                        series.Points.AddXY(GetHeader(x, fields), GetValue(row, x, xColumns[0]));
                    }
                }
            }
        }

        private Series CreateSeries(string name)
        {
            Series series = new Series(name);
            series.ChartType = type;
            series.IsValueShownAsLabel = true;
            chart.Series.Add(series);
            return series;
        }

        private double GetValue(DataRow row, string column, string baseColumn)
        {
            // Empty or non-numeric cells count as 0.
            double value = ToDouble(row[column]);
            if (dataType != ChartUtil.ChartDataType.TYPE_PERCENT)
            {
                return value;
            }
            double total = ToDouble(row[baseColumn]);
            // A zero base gives 0 instead of dividing.
            return total == 0 ? 0 : Math.Round(value * 100 / total, digit);
        }

        private static double ToDouble(object value)
        {
            double result;
            return double.TryParse(value.ToString(), out result) ? result : 0;
        }

        private static string GetHeader(string column, Dictionary<string, TableParams> fields)
        {
            // The field's display title is used when fields define the column; otherwise the raw
            // column name is used.
            return fields != null && fields.ContainsKey(column) ? fields[column].ColumnName : column;
        }

        private bool IsFiltered(DataRow row, Dictionary<string, TableParams> fields)
        {
            if (filter == null)
            {
                return false;
            }
            foreach (string item in filter)
            {
                // A filter such as "Status:Off" is split on ':'. A value that contains ':' gives
                // more than two parts, so that filter never matches.
                string[] pair = item.Split(':');
                string column = pair[0];
                if (fields != null)
                {
                    // The title is turned into its FieldName when fields know it; otherwise it is
                    // taken as the column name.
                    TableParams field = fields.Values.FirstOrDefault(f => f.ColumnName == pair[0]);
                    if (field != null)
                    {
                        column = field.FieldName;
                    }
                }
                // A column missing from the table is ignored, and the cell text must equal the
                // value exactly.
                if (pair.Length == 2 && row.Table.Columns.Contains(column) && row[column].ToString() == pair[1])
                {
                    // A row that matches any single filter is excluded.
                    return true;
                }
            }
            return false;
        }
    }
}
