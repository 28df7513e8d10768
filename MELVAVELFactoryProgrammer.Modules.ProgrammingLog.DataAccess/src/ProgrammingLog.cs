/*
 * Keeps a table of programming events in a local Access-format database. On first use, the
 * database is created by copying a template from beside the running assembly into the common
 * folder. The constructor builds one shared connection and purges rows older than three months.
 * Write, Get and the purge each open that connection through OpenDBConn and close it in a finally
 * block. Write inserts one row, Get turns the results of a caller-supplied query into entries, and
 * Export writes a given list to CSV using ProgrammingLogWriterMap. The three filter properties
 * supply column names for building such queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Reflection;
using CsvHelper;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog.Models;
using DorsaTra.Common;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using Microsoft.Practices.ServiceLocation;

namespace MELVAVELFactoryProgrammer.Modules.ProgrammingLog.DataAccess
{
	public class ProgrammingLog : IProgrammingLog
	{
		/// <summary>
		/// The template is looked up beside the executing assembly, while the working copy lives
		/// under FilePaths.FactoryProgrammerCommon.
		/// </summary>
		private const string _templateLogFileName = @"LogFileTemplate.mdb";
		private const string _logFileName = @"LogFile.mdb";

		/// <summary>
		/// OleDb binds parameters by position, so the order of the Add calls in Write must match
		/// the order of the names in the values list.
		/// </summary>
		private const string _sqlInsert = "PARAMETERS @LogDate DATE,@EventCategory TEXT, @ErrorCategory TEXT,@ControlSerialNumber TEXT,@MotorProgramName TEXT,@GroupNumber TEXT,@Message TEXT;insert into LoggedEvents (LogDate, EventCategory, ErrorCategory, ControlSerialNumber, MotorProgramName, GroupNumber, Message) values (@LogDate,@EventCategory, @ErrorCategory,@ControlSerialNumber,@MotorProgramName,@GroupNumber,@Message)";

		/// <summary>
		/// Static, so once any instance has shown the failure dialog, later write failures anywhere
		/// in the process stay silent.
		/// </summary>
		private static bool _displayMsgToUser = true;

		private readonly IAppLogger _logger;
		private readonly IInteractivityService _interactivity;
		private readonly OleDbConnection _dbConn;

		public ProgrammingLog(IAppLogger logger, IInteractivityService interactivity)
		{
			_logger = logger;
			_interactivity = interactivity;

			var fileName = Path.Combine(FilePaths.FactoryProgrammerCommon, _logFileName);
			// The template is copied only when the log file is missing, so an existing log keeps
			// its rows across runs.
			if (!File.Exists(fileName))
			{
				// get the currently executing dir
				var filePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

				var templateFileName = Path.Combine(filePath, _templateLogFileName);
				if (!File.Exists(templateFileName))
				{
					_interactivity.ErrorDialog(
						"The template log file named 'LogFileTemplate.mdb' cannot be found in the startup directory."
						+ Environment.NewLine + Environment.NewLine
						+ "This application will terminate as soon as this dialog is closed.",
						"Log File Error");

					var misc = ServiceLocator.Current.GetInstance<IMiscellaneous>();
					misc?.ShutdownApplication();
					return;
				}

				File.Copy(templateFileName, fileName);
			}

			// The data source is the same path checked above; the connection is only built here
			// and is opened later, once per call.
			_dbConn = new OleDbConnection
			{
				ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;"
					+ "User ID=Admin;"
					+ $"Data Source= {Path.Combine(FilePaths.FactoryProgrammerCommon, _logFileName)};"
			};

			// purge old entries from the info table
			try
			{
				// PurgeOldEntries handles its own open and query failures; this catch keeps any
				// other exception from escaping the constructor.
				PurgeOldEntries();
			}
			catch (Exception ex)
			{
				_logger.Error(LogTypes.Internal, "Programming Log", $"An exception was encountered while opening the connection to the programming database. The programming log will not be updated in this session. Ex: {ex.Message}", string.Empty);
			}
		}

		/// <summary>
		///     Removes records older than 3 months.
		/// </summary>
		private void PurgeOldEntries()
		{
			// If the connection cannot be opened, the purge is skipped without any message.
			if (!OpenDBConn())
			{
				return;
			}

			try
			{
				const string sql = "DELETE from LoggedEvents where LogDate < ?";

				var dt = DateTime.Now;
				using (var dbcmd = new OleDbCommand(sql, _dbConn))
				{
					// Example: run on 31 May in a non-leap year, AddMonths(-3) clamps to 28
					// February at the same time of day, and every row logged before that moment is
					// deleted.
					dbcmd.Parameters.Add("@LogDate", OleDbType.Date).Value = dt.AddMonths(-3);
					dbcmd.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				_logger.Error(LogTypes.Debug, "Programming Log", $"An exception was encountered while purging old entries from the programming log. Ex: {ex.Message}", string.Empty);
			}
			finally
			{
				// Closing in finally means a failed delete does not leave the shared connection
				// open for the next call.
				_dbConn.Close();
			}
		}

		/// <summary>
		/// Returns true whether the connection was already open or was opened now; any open failure
		/// is swallowed, so callers only see false.
		/// </summary>
		private bool OpenDBConn()
		{
			try
			{
				if (_dbConn.State != ConnectionState.Open)
				{
					_dbConn.Open();
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		///     Writes a new event to the database
		/// </summary>
		/// <returns>True if successful, false otherwise.</returns>
		public bool Write(ProgrammingLogEntry entry)
		{
			if (!OpenDBConn())
			{
				return false;
			}

			using (var dbCmd = new OleDbCommand(_sqlInsert, _dbConn))
			{
				try
				{
					// The timestamp is taken at write time rather than from the entry, and
					// EventCategory and GroupNumber are always stored as empty strings.
					dbCmd.Parameters.Add("@LogDate", OleDbType.DBTimeStamp).Value = DateTime.Now;
					dbCmd.Parameters.AddWithValue("@EventCategory", string.Empty);
					dbCmd.Parameters.AddWithValue("@ErrorCategory", entry.ErrorCategory.ToString());
					dbCmd.Parameters.AddWithValue("@ControlSerialNumber", entry.SerialNumber);
					// Math.Min keeps Substring within the string. Example: a 250-character name
					// keeps its first 100 characters, while a 40-character name is stored whole;
					// Message is capped at 200 the same way.
					dbCmd.Parameters.AddWithValue("@MotorProgramName", entry.MotorProgramName.Substring(0, Math.Min(entry.MotorProgramName.Length, 100)));
					dbCmd.Parameters.AddWithValue("@GroupNumber", string.Empty);
					dbCmd.Parameters.AddWithValue("@Message", entry.Message.Substring(0, Math.Min(entry.Message.Length, 200)));

					dbCmd.ExecuteNonQuery();
				}
				catch (Exception ex)
				{
					// Only the first failure logs and shows the dialog; the flag is then cleared,
					// so later failures just return false.
					if (_displayMsgToUser)
					{
						_logger.Error(LogTypes.Internal, "Programming Log", $"An exception was encountered while adding to the programming log. Ex: {ex.Message}", string.Empty);

						_interactivity.ErrorDialog(
							"A failure has occurred in the logging this application normally performs."
							+ Environment.NewLine + Environment.NewLine
							+ "It is HIGHLY recommended that this situation be corrected before continuing to use this application, but in the interest of minimizing downtime, this application will be allowed to continue in operation.",
							"Programming Log Error");
					}

					_displayMsgToUser = false;
					return false;
				}
				finally
				{
					// The connection is closed after both success and failure; the final return
					// true is reached only when the insert did not throw.
					_dbConn.Close();
				}
			}

			return true;
		}

		/// <summary>
		///     Gets a list of log entries based on the provided filter.
		/// </summary>
		/// <param name="filter">An sql query, or an empty string to get all records from the log.</param>
		public IList<ProgrammingLogEntry> Get(string filter)
		{
			if (!OpenDBConn())
			{
				return new List<ProgrammingLogEntry>();
			}

			try
			{
				// A null or empty filter reads the whole table. Otherwise the filter is used as
				// the complete query text, so it must return the columns read below.
				if (string.IsNullOrEmpty(filter))
				{
					filter = "Select * from LoggedEvents";
				}

				var adapter = new OleDbDataAdapter(filter, _dbConn);
				var ds = new DataSet();

				adapter.Fill(ds, "LoggedEvents");
				var data = ds.Tables[0];

				return (from rec in data.AsEnumerable()
						select new ProgrammingLogEntry()
						{
							// Enum.Parse throws if the stored ErrorCategory text names no
							// ErrorCategoryEnum member; the catch then discards the whole result,
							// and an empty list is returned.
							EntryId = rec.Field<int>("ID"),
							LogDate = rec.Field<DateTime>("LogDate"),
							ErrorCategory = (ErrorCategoryEnum)Enum.Parse(typeof(ErrorCategoryEnum), rec.Field<string>("ErrorCategory")),
							SerialNumber = rec.Field<string>("ControlSerialNumber"),
							MotorProgramName = rec.Field<string>("MotorProgramName"),
							Message = rec.Field<string>("Message"),
						}).ToList();
			}
			catch (Exception ex)
			{
				_logger.Error(LogTypes.Internal, "Programming Log", $"An exception was encountered while retrieving the programming log. Ex: {ex.Message}", string.Empty);
			}
			finally
			{
				_dbConn.Close();
			}

			// Reached only after an exception, when the finally has already closed the connection.
			return new List<ProgrammingLogEntry>();
		}

		public bool Export(IList<ProgrammingLogEntry> entries, string filePath)
		{
			try
			{
				// Passing false as the append flag overwrites any existing file at filePath.
				using (TextWriter writer = new StreamWriter(filePath, false))
				{
					var csvWriter = new CsvWriter(writer);
					var map = new ProgrammingLogWriterMap();
					csvWriter.Configuration.RegisterClassMap(map);

					// The header row follows the registered map, so the column names and order
					// match the records written below.
					csvWriter.WriteHeader<ProgrammingLogEntry>();
					csvWriter.NextRecord();

					foreach (var entry in entries)
					{
						csvWriter.WriteRecord(entry);
						csvWriter.NextRecord();
					}

					csvWriter.Flush();

					return true;
				}
			}
			catch (Exception ex)
			{
				_logger.Error(LogTypes.Internal, "Programming Log", $"An exception was encountered while exporting the programming log. Ex: {ex.Message}", string.Empty);
				return false;
			}
		}

		/// <summary>
		/// These properties return LoggedEvents column names, for callers composing the query
		/// passed to Get.
		/// </summary>
		public string SerialNumberFilter
		{
			get
			{
				return "ControlSerialNumber";
			}
		}

		public string ErrorCategoryFilter
		{
			get
			{
				return "ErrorCategory";
			}
		}

		public string DateFilter
		{
			get
			{
				return "LogDate";
			}
		}
	}
}
