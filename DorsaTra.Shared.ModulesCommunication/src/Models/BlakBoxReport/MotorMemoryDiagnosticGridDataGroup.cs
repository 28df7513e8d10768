/*
 * Describes one titled section of a diagnostic grid: header and group names, column names, extra
 * key/value text, the rows of typed values, and an optional delegate. The delegate turns the
 * column names and rows into a keyed dictionary for export. The constructor gives every collection
 * and the header a value, so bindings and callers can add to them without null checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;

namespace DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport
{
    /// <summary>
    /// T must implement IMotorMemoryDiagnosticDataType, but rows use it only as their type
    /// argument. Each row's Data is typed as the interface itself, so any data type can sit in any
    /// group.
    /// </summary>
    public class MotorMemoryDiagnosticGridDataGroup<T> : DorsaTra.Common.Models.ModelBindableBase where T : IMotorMemoryDiagnosticDataType
    {
        /// <summary>
        /// Iniitalize the new instance of the <see cref="MotorMemoryDiagnosticGridDataGroup"/> class.
        /// </summary>
        public MotorMemoryDiagnosticGridDataGroup()
        {
            Rows = new ObservableCollection<MotorMemoryDiagnosticRow<T>>();
            // Starts with one empty column name rather than none. A fresh group therefore has
            // ColumnNames.Count of 1, and the first column added later lands at index 1.
            ColumnNames = new List<string>() { string.Empty };
            // GroupName, GroupPrefix, ColumnsCategoryName and ExportDelegate are left null until
            // assigned. Only HeaderName starts as an empty string.
            HeaderName = string.Empty;
            ExtraData = new Dictionary<string, string>();
        }



        /// <summary>
        /// Gets or sets the name of the header.
        /// </summary>
        /// <value>
        /// The name of the header.
        /// </value>
        public string HeaderName { get; set; }

        /// <summary>
        /// Gets or sets the name of the group.
        /// </summary>
        /// <value>
        /// The name of the group.
        /// </value>
        public string GroupName { get; set; }

        /// <summary>
        /// Gets or sets the group prefix.
        /// </summary>
        /// <value>
        /// The group prefix.
        /// </value>
        public string GroupPrefix { get; set; }

        /// <summary>
        /// Gets or sets the names of the columns.
        /// </summary>
        /// <value>
        /// The names of the columns.
        /// </value>
        public IList<string> ColumnNames { get; set; }

        /// <summary>
        /// Gets or sets the name of the columns category.
        /// </summary>
        /// <value>
        /// The name of the columns category.
        /// </value>
        public string ColumnsCategoryName { get; set; }

        /// <summary>
        /// Gets or sets the extra data.
        /// </summary>
        /// <value>
        /// The extra data.
        /// </value>
        public Dictionary<string, string> ExtraData { get; set; }

        /// <summary>
        /// Gets or sets the rows.
        /// </summary>
        /// <value>
        /// The rows.
        /// </value>
        public ObservableCollection<MotorMemoryDiagnosticRow<T>> Rows { get; set; }

        /// <summary>
        /// Export to CSV format delegate
        /// </summary>
        public Func<IList<string>, ObservableCollection<MotorMemoryDiagnosticRow<T>>, Dictionary<string, object>> ExportDelegate { get; set; }
    }
}
