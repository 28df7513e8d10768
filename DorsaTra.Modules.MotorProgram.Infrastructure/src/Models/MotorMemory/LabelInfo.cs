/*
 * Builds a one-row DataTable of report label values, filled either from a key=value settings file
 * or from values typed in by the user. The constructor picks one of two column layouts. Each
 * CalcValuesTable call then refreshes a shared Hashtable from its source and copies the matching
 * entries into the single row, stamping the current time and a serial number. The Hashtable and
 * the table live as long as the object, so keys gathered by earlier calls stay and can still be
 * copied later. Separately, the class keeps a report definition in plain and encoded form, kept in
 * step through UserMemory.Encode and Decode.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    public class LabelInfo
    {
        /// <summary>
        /// Fallback definition returned when no custom one is set; the setters and
        /// ReportDefinitionExists also compare against it to detect "no custom definition".
        /// </summary>
        private string m_defline = string.Empty;
        /// <summary>
        /// m_encline and m_line are always assigned together by both setters, so the encoded and
        /// plain forms describe the same definition.
        /// </summary>
        private string m_encline;
        private string m_line;
        private string m_LabelInfoFilePath = "";
        /// <summary>
        /// Keys are stored upper case. Both LoadHashTable overloads write here and nothing clears
        /// it, so entries from earlier loads persist.
        /// </summary>
        private Hashtable m_LabelInfoHashTable = new Hashtable();
        /// <summary>
        /// Created with exactly one row by InitTable or InitDistTable; every UpdateTable writes to
        /// row 0.
        /// </summary>
        private DataTable m_tbl;
        private UserMemory m_usermem;
        private const string DefaultLabelInfoFileName = "LabelInfo.txt";
        private string id;

        /// <summary>
        /// DistributorLabel true selects the layout without the four PictureFromFile columns. The
        /// table is built here so that row 0 exists before any UpdateTable runs.
        /// </summary>
        public LabelInfo(bool DistributorLabel = false)
        {
            id = Guid.NewGuid().ToString();
            m_encline = "";
            m_line = "";

            LabelInfoFilePath = AppDomain.CurrentDomain.BaseDirectory;
            LabelInfoFileName = DefaultLabelInfoFileName;

            if (DistributorLabel == false)
            {
                InitTable();
            }
            else
            {
                InitDistTable();
            }
        }

        /// <summary>
        /// Returns the custom definition, or the default when m_line is empty.
        /// </summary>
        public string ReportDefinition
        {
            get
            {
                if (m_line == "")
                {
                    return m_defline;
                }
                else
                {
                    return m_line;
                }
            }
            set
            {
                // Empty, null or default input clears both forms, so the getter falls back to the
                // default and ReportDefinitionExists reports false.
                if (value == "" || value == null || value == m_defline)
                {
                    m_encline = "";
                    m_line = "";
                }
                else
                {
                    // The encoded copy is computed once, at set time, rather than on each read.
                    m_encline = UserMemory.Encode(value);
                    m_line = value;
                }
            }
        }

        public string EncodedReportDefinition
        {
            get
            {
                // When the stored definition equals the default, an empty string is returned
                // instead of the encoded form.
                if (m_line == m_defline)
                {
                    return "";
                }
                else
                {
                    return m_encline;
                }
            }
            set
            {
                // Compares against the encoded default, so assigning the encoded default clears
                // the definition just as assigning the plain default does.
                if (value == "" || value == null || value == UserMemory.Encode(m_defline))
                {
                    m_encline = "";
                    m_line = "";
                }
                else
                {
                    m_encline = value;
                    // Derives the plain form by decoding, which keeps both fields in step.
                    m_line = UserMemory.Decode(value);
                }
            }
        }

        /// <summary>
        /// True only when a custom definition is set and differs from the default.
        /// </summary>
        public bool ReportDefinitionExists
        {
            get
            {
                if (m_line == null)
                {
                    return false;
                }
                else if (m_line == "")
                {
                    return false;
                }
                else if (m_line == m_defline)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Returns the same table instance on every call, so a caller holding an earlier reference
        /// sees the row updated in place.
        /// </summary>
        public DataTable CalcValuesTable(string serialNumber)
        {
            UpdateTable(serialNumber);
            return m_tbl;
        }

        /// <summary>
        /// UI path. The serial number comes from the attached userMemory rather than from a
        /// parameter.
        /// </summary>
        public DataTable get_CalcValuesTable(string Lbl1, string Lbl2, string Lbl3, string Lbl4, string Lbl5, string Lbl6, string TransactionInfo)
        {
            UpdateTable(Lbl1, Lbl2, Lbl3, Lbl4, Lbl5, Lbl6, TransactionInfo);
            return m_tbl;
        }

        public UserMemory userMemory
        {
            get
            {
                return m_usermem;
            }
            set
            {
                m_usermem = value;
            }
        }

        /// <summary>
        /// Default LabelInfoFilePath =  AppDomain.CurrentDomain.BaseDirectory
        /// </summary>
        public string LabelInfoFilePath
        {
            get { return m_LabelInfoFilePath; }            
            set 
            { 
                m_LabelInfoFilePath = value; 
            }
        }

        /// <summary>
        /// Default LabelInfoFileName = LabelInfo.txt
        /// </summary>
        public string LabelInfoFileName { get; set; }


        /// <summary>
        /// Load only if the LabelInfo.txt file exists and is not empty
        /// (Will not initialize the hash table if the LabelInfo.txt file is not there)
        /// </summary>
        private void LoadHashTable()
        {
            // A missing file leaves the hashtable unchanged, so values from earlier loads or from
            // the UI remain in use.
            if (File.Exists(Path.Combine(LabelInfoFilePath, LabelInfoFileName)))
            {
                StreamReader srdr;
                string line;
                int x;
                string key;
                string val;

                srdr = new StreamReader(Path.Combine(LabelInfoFilePath, LabelInfoFileName));
                line = srdr.ReadLine();
                while (line != null)
                {
                    // Use only lines with the equal sign
                    if ((x = line.IndexOf("=")) != -1)
                    {
                        // Splits at the first '=': "TextFromFile1=A=B" gives key "TEXTFROMFILE1"
                        // and value "A=B". The key is not trimmed, so "TextFromFile1 = A" yields a
                        // key with a trailing space that matches no column.
                        key = line.Substring(0, x).ToUpper(); // key always upper case
                        val = line.Substring(x + 1, line.Length - 1 - x); // copy the rest of the string 
                        if (!m_LabelInfoHashTable.Contains(key))
                        {
                            m_LabelInfoHashTable.Add(key, val);
                        }
                        else
                        {
                            // A repeated key overwrites the earlier entry, so the last line in the
                            // file wins.
                            m_LabelInfoHashTable[key] = val;
                        }
                    }
                    line = srdr.ReadLine();
                }
                srdr.Close();
            }
        }

        /// <summary>
        /// Load the values from the UI for Report Labeler
        /// </summary>
        private void LoadHashTable(string Lbl1, string Lbl2, string Lbl3, string Lbl4, string Lbl5, string Lbl6, string TransactionInfo)
        {
            // Load Primary
            if (!m_LabelInfoHashTable.Contains("TextFromFile1".ToUpper()))
            {
                // Each key is added or overwritten. A UI call therefore replaces any value loaded
                // from the file for the same key, while keys that came only from the file stay.
                m_LabelInfoHashTable.Add("TextFromFile1".ToUpper(), Lbl1);
            }
            else
            {
                m_LabelInfoHashTable["TextFromFile1".ToUpper()] = Lbl1;
            }
            if (!m_LabelInfoHashTable.Contains("TextFromFile2".ToUpper()))
            {
                m_LabelInfoHashTable.Add("TextFromFile2".ToUpper(), Lbl2);
            }
            else
            {
                m_LabelInfoHashTable["TextFromFile2".ToUpper()] = Lbl2;
            }
            if (!m_LabelInfoHashTable.Contains("TextFromFile3".ToUpper()))
            {
                m_LabelInfoHashTable.Add("TextFromFile3".ToUpper(), Lbl3);
            }
            else
            {
                m_LabelInfoHashTable["TextFromFile3".ToUpper()] = Lbl3;
            }
            if (!m_LabelInfoHashTable.Contains("TextFromFile4".ToUpper()))
            {
                m_LabelInfoHashTable.Add("TextFromFile4".ToUpper(), Lbl4);
            }
            else
            {
                m_LabelInfoHashTable["TextFromFile4".ToUpper()] = Lbl4;
            }
            if (!m_LabelInfoHashTable.Contains("TextFromFile5".ToUpper()))
            {
                m_LabelInfoHashTable.Add("TextFromFile5".ToUpper(), Lbl5);
            }
            else
            {
                m_LabelInfoHashTable["TextFromFile5".ToUpper()] = Lbl5;
            }
            if (!m_LabelInfoHashTable.Contains("TextFromFile6".ToUpper()))
            {
                m_LabelInfoHashTable.Add("TextFromFile6".ToUpper(), Lbl6);
            }
            else
            {
                m_LabelInfoHashTable["TextFromFile6".ToUpper()] = Lbl6;
            }

            // Load Transaction Info
            if (!m_LabelInfoHashTable.Contains("TransactionInfo".ToUpper()))
            {
                m_LabelInfoHashTable.Add("TransactionInfo".ToUpper(), TransactionInfo);
            }
            else
            {
                m_LabelInfoHashTable["TransactionInfo".ToUpper()] = TransactionInfo;
            }
        }

        /// <summary>
        /// Initialize the table for the calc values (label info)
        /// </summary>
        private void InitTable()
        {
            // Columns are named in mixed case; the lookups in UpdateTable use these names, or
            // upper-case names that the column collection resolves by case-insensitive match.
            m_tbl = new DataTable("CalcValuesTable");
            // Add defaults to use if not loaded
            m_tbl.Columns.Add(new DataColumn("CurrentDateTime", typeof(DateTime)));
            m_tbl.Columns.Add(new DataColumn("SerialNumber", typeof(string)));
            m_tbl.Columns.Add(new DataColumn("TextFromFile1", typeof(string)));
            m_tbl.Columns.Add(new DataColumn("TextFromFile2", typeof(string)));
            m_tbl.Columns.Add(new DataColumn("TextFromFile3", typeof(string)));
            m_tbl.Columns.Add(new DataColumn("TextFromFile4", typeof(string)));
            m_tbl.Columns.Add(new DataColumn("TextFromFile5", typeof(string)));
            m_tbl.Columns.Add(new DataColumn("TextFromFile6", typeof(string)));
            m_tbl.Columns.Add(new DataColumn("PictureFromFile1", typeof(string)));
            m_tbl.Columns.Add(new DataColumn("PictureFromFile2", typeof(string)));
            m_tbl.Columns.Add(new DataColumn("PictureFromFile3", typeof(string)));
            m_tbl.Columns.Add(new DataColumn("PictureFromFile4", typeof(string)));
            m_tbl.Columns.Add(new DataColumn("TransactionInfo", typeof(string)));

            // One empty row; every cell stays DBNull until UpdateTable fills it.
            DataRow row1 = m_tbl.NewRow();
            m_tbl.Rows.Add(row1);
        }

        /// <summary>
        /// Initialize the table for the calc values (label info) for the Distributor Labeler
        /// </summary>
        private void InitDistTable()
        {
            // Same layout as InitTable minus the PictureFromFile columns.
            m_tbl = new DataTable("CalcValuesTable");
            // Add defaults to use if not loaded
            m_tbl.Columns.Add(new DataColumn("CurrentDateTime", typeof(DateTime)));
            m_tbl.Columns.Add(new DataColumn("SerialNumber", typeof(string)));
            m_tbl.Columns.Add(new DataColumn("TextFromFile1", typeof(string)));
            m_tbl.Columns.Add(new DataColumn("TextFromFile2", typeof(string)));
            m_tbl.Columns.Add(new DataColumn("TextFromFile3", typeof(string)));
            m_tbl.Columns.Add(new DataColumn("TextFromFile4", typeof(string)));
            m_tbl.Columns.Add(new DataColumn("TextFromFile5", typeof(string)));
            m_tbl.Columns.Add(new DataColumn("TextFromFile6", typeof(string)));
            m_tbl.Columns.Add(new DataColumn("TransactionInfo", typeof(string)));

            DataRow row1 = m_tbl.NewRow();
            m_tbl.Rows.Add(row1);
        }

        /// <summary>
        /// If the hashtable was created by loading the LabelInfo.txt file
        /// e.g. (CP,...) update the table
        /// </summary>
        private void UpdateTable(string serialNumber)
        {
            // Rereads the file on every call, so edits are picked up, while keys missing from the
            // file keep their previous values.
            LoadHashTable();  // check for LabelInfo.txt file
            // The timestamp is refreshed on each call, not fixed at construction.
            m_tbl.Rows[0]["CurrentDateTime"] = DateTime.Now;
            if (serialNumber != null)
            {
                m_tbl.Rows[0]["SerialNumber"] = serialNumber;
            }
            else
            {
                // A null serial number is replaced by this literal.
                m_tbl.Rows[0]["SerialNumber"] = "ABC123";
            }

            // update the ignored columns (various conditions)
            if (m_LabelInfoHashTable.Contains("TRANSACTIONINFO"))
            {
                // The column is named TransactionInfo; DataColumnCollection falls back to a
                // case-insensitive name match, so the upper-case name resolves to it.
                m_tbl.Rows[0]["TRANSACTIONINFO"] = m_LabelInfoHashTable["TRANSACTIONINFO"];
            }

            // update the rest of the columns
            // The only columns that should be updated are
            // Text1 - Text6
            for (Int16 index = 1; index <= 6; index++)
            {
                // For index 3, column "TextFromFile3" is filled from key "TEXTFROMFILE3". A
                // missing key leaves the cell at its previous value.
                string columnname = "TextFromFile" + index.ToString();
                if (m_LabelInfoHashTable.Contains(columnname.ToUpper()))
                {
                    m_tbl.Rows[0][columnname] = m_LabelInfoHashTable[columnname.ToUpper()];
                }
            }
        }

        private void UpdateTable(string Lbl1, string Lbl2, string Lbl3, string Lbl4, string Lbl5, string Lbl6, string TransactionInfo)
        {
            // UI values overwrite file values for the same keys before the row is filled.
            LoadHashTable(Lbl1, Lbl2, Lbl3, Lbl4, Lbl5, Lbl6, TransactionInfo);
            m_tbl.Rows[0]["CurrentDateTime"] = DateTime.Now;

            // The serial number comes from the attached UserMemory, so userMemory must be assigned
            // before this call or the literal is written.
            if (m_usermem != null)
            {
                m_tbl.Rows[0]["SerialNumber"] = m_usermem.SerialNumberAsBase36;
            }
            else
            {
                m_tbl.Rows[0]["SerialNumber"] = "ABC123";
            }

            // update the ignored columns (various conditions)
            if (m_LabelInfoHashTable.Contains("TRANSACTIONINFO"))
            {
                m_tbl.Rows[0]["TRANSACTIONINFO"] = m_LabelInfoHashTable["TRANSACTIONINFO"];
            }

            // update the rest of the columns
            // The only columns that should be updated are
            // Text1 - Text6 and Picture1 - Picture4
            for (Int16 index = 1; index <= 6; index++)
            {
                string columnname = "TextFromFile" + index.ToString();
                if (m_LabelInfoHashTable.Contains(columnname.ToUpper()))
                {
                    m_tbl.Rows[0][columnname] = m_LabelInfoHashTable[columnname.ToUpper()];
                }
            }
            // The UI overload adds only text and transaction keys, so picture keys reach the row
            // only from an earlier file load.
            for (Int16 index = 1; index <= 4; index++)
            {
                string columnname = "PictureFromFile" + index.ToString();
                if (m_tbl.Columns.Contains(columnname) && m_LabelInfoHashTable.Contains(columnname.ToUpper()))
                {
                    m_tbl.Rows[0][columnname] = m_LabelInfoHashTable[columnname.ToUpper()];
                }
            }

        }
    }
}
