/*
 * Gathers a motor's diagnostic picture from its decoded user memory and the serial link, and keeps
 * a daily aggregate CSV report of each diagnosed motor. Read-only properties turn memory bytes and
 * bit flags into display text, answering "not read" when no memory object was supplied.
 * GetProductionTrace decodes the pass-mark byte into a line-per-finding production history.
 * RecordMotor appends one row per motor to today's file, pulling every property plus the trace and
 * error counters. RecordTest, UpdateUserSerialNumber and UpdateUserDateCode then rewrite the last
 * row of that same file, so they must follow RecordMotor on the same day.
 */
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Communication.SerialBox;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Modules.MotorProgram.BusinessLogic
{
    /// <summary>
    /// Base diagnostics for one motor. Virtual members give fixed base answers that derived types
    /// can override. UserMemory may be null; the text properties then fall back to NotRead, while
    /// PrepareMotorInfo, SecondaryMemory and the Read methods need it set.
    /// </summary>
    public class AdvancedDiagnosticsBase : IAdvancedDiagnostics
    {
        /// <summary>
        /// Text the user typed for the report. The setters below turn null into an empty string,
        /// and some also replace commas so the value stays in one CSV cell.
        /// </summary>
        private string _motorUserGivenIdentifier;
        private string _motorUserGivenDateCode;
        private string _customerID;
        private string _controlGroup;
        private string _additionalComments;
        private string _userEnteredSerialNumber;
        private string _userEnteredDateCode;
        /// <summary>
        /// Decoded motor memory, shared with subclasses. Null means the motor was not read, and
        /// most getters check for that before touching it.
        /// </summary>
        protected readonly UserMemory UserMemory;
        /// <summary>
        /// Marker text used both as a property answer and as report cell text when memory is
        /// absent.
        /// </summary>
        protected const string NotRead = "not read";
        public bool InvertComm { get; set; }

        /// <summary>
        /// Link used by the members that take no ICommManager argument (IsMotorMemoryValid,
        /// PrepareMotorInfo, ReadFlg1, ReadSpd1). The other link methods act on the instance passed
        /// to them instead.
        /// </summary>
        protected ICommManager CommManager;

        /// <summary>
        /// Stores both references as given. A null userMemory is accepted and makes the
        /// memory-based properties report NotRead.
        /// </summary>
        public AdvancedDiagnosticsBase(UserMemory userMemory, ICommManager commManager)
        {
            this.UserMemory = userMemory;
            this.CommManager = commManager;
        }
        /// <summary>
        /// Built from DateTime.Now on every access, so each call addresses the file for the current
        /// day. A row written before midnight is not found by RecordTest after it. Month and day
        /// are padded to two digits, so the file names sort by date.
        /// </summary>
        private string AggregateReportFilename => $"{DateTime.Now.Year}-{DateTime.Now.Month.ToString("00")}-{DateTime.Now.Day.ToString("00")} Aggregate Advanced Diagnostics Data.csv";

        private string AggregateReportFullFilename => Path.Combine(FilePaths.AdvancedDiagnosticReportsFolder, AggregateReportFilename);

        /// <summary>
        /// Column indexes are found by name in the header, so they move with it if columns are
        /// inserted. Example: SerialNumber is the thirteenth name, giving offset 12, and MotorTest
        /// gives 23. A name that is not found gives -1.
        /// </summary>
        private int SerialNumberColumnOffset => Array.IndexOf(AggregateReportFileHeader.Split(','), "SerialNumber");
        private int ProductModeTestColumnOffset => Array.IndexOf(AggregateReportFileHeader.Split(','), "PassedProductModeTest");
        private int TestModeTestColumnOffset => Array.IndexOf(AggregateReportFileHeader.Split(','), "PassedTestModeTest");
        private int MotorTestColumnOffset => Array.IndexOf(AggregateReportFileHeader.Split(','), "MotorTest");
        private int TestCommentsColumnOffset => Array.IndexOf(AggregateReportFileHeader.Split(','), "TestComments");
        /// <summary>
        /// The offset properties above look names up in this header, so reordering it moves the
        /// cells RecordTest writes. The trailing newline stays attached to the last name after
        /// Split, so only names before it can be looked up.
        /// </summary>
        private static string AggregateReportFileHeader => "ReportDate,UserGivenID,CustomerID,ControlGroup,UserEnteredSerialNumber,UserEnteredDateCode,AdditionalComments,MotorType,PassedOptoTest,PassedCableTest,PassedProductModeTest,PassedTestModeTest,SerialNumber,ManufacturingDate,FirmwareVersion,Horsepower,Voltage,IsProgrammed,SupportedModes,ProgrammedBy,VersionToolLastProgrammedMotor,ProductionTrace,MotorErrors,MotorTest,TestComments,RawPrimaryMemData,RawSecondaryMemData,ReadByToolboxVersion" + Environment.NewLine;

        /// <summary>
        /// Set by the caller after running the tests; RecordMotor writes each one as Yes or No.
        /// </summary>
        public bool PassedOptoTest { get; set; }
        public bool PassedCableTest { get; set; }
        /// <summary>
        /// When false, RecordMotor writes N/A in both user-entered serial and date-code cells
        /// instead of the typed values.
        /// </summary>
        public bool ReportUserEnteredSerialNumber { get; set; }

        /// <summary>
        /// A null or empty value is written to the report as N/A.
        /// </summary>
        public virtual string MotorType { get; set; }
        /// <summary>
        /// These three read already decoded values; a null UserMemory gives NotRead rather than an
        /// exception.
        /// </summary>
        public virtual string MotorVoltage => UserMemory == null ? NotRead : UserMemory.MotorVoltage.ToString();
        public virtual string Horsepower => UserMemory == null ? NotRead : UserMemory.Horsepower.ToString();
        public virtual string MotorSerialNumber => UserMemory == null ? NotRead : UserMemory.SerialNumberAsBase36;
        public string UserEnteredSerialNumber
        {
            get { return _userEnteredSerialNumber; }
            set { _userEnteredSerialNumber = value; }
        }
        public string UserEnteredDateCode
        {
            get { return _userEnteredDateCode; }
            set { _userEnteredDateCode = value; }
        }
        public virtual string MotorManufacturingDate
        {
            get
            {
                if (UserMemory == null) return NotRead;

                // A first date byte of 0x00 or 0xFF is taken as no date written and gives "can't
                // determine". Any other value returns the decoded date.
                if (UserMemory.GetByteValueAt("_nvMfrDate0") != 0x00 &&
                    UserMemory.GetByteValueAt("_nvMfrDate0") != 0xff)
                    return UserMemory.ControlManufacturedDate;

                return "can't determine";
            }
        }
        /// <summary>
        /// The base answer is always No once memory has been read; subclasses can override it.
        /// </summary>
        public virtual string IsMotorProgrammed => UserMemory == null ? NotRead : "No";
        public virtual bool IsMotorMemoryValid
        {
            // True only when the comm manager reports ChecksumValid for the three listed sections
            // together. Any other code, including a failed exchange, reads as invalid.
            get { return CommManager.RequestMotorMemoryChecksumVerification(new[] { MemorySectionNumber.ProgrammableSection, MemorySectionNumber.ControlSection1, MemorySectionNumber.ControlSection2 }, true) == CommManagerCode.ChecksumValid; }
        }
        public virtual string SupportedModes
        {
            get
            {
                if (UserMemory == null) return NotRead;

                // Each of the low three bits of Flags1 adds a mode name, joined with "; ".
                // Example: Flags1 = 0x05 sets bits 0 and 2 and gives "PWM; DSI". With none of them
                // set the result is an empty string, which RecordMotor writes as N/A.
                String supportedModes = String.Empty;
                //PWM is bit 0
                if ((UserMemory.Flags1 & 0x01) != 0)
                {
                    supportedModes += "PWM";
                }

                //Discrete is bit 1
                if ((UserMemory.Flags1 & 0x02) != 0)
                {
                    if (supportedModes.Length > 0)
                        supportedModes += "; ";

                    supportedModes += "Discrete";
                }

                //DSI is bit 2
                if ((UserMemory.Flags1 & 0x04) != 0)
                {
                    if (supportedModes.Length > 0)
                        supportedModes += "; ";

                    supportedModes += "DSI";
                }

                return supportedModes;
            }
        }

        /// <summary>
        /// Decoded by GetProgrammedBy from the low five bits of _nvProgBy.
        /// </summary>
        public virtual string MotorProgrammedBy => GetProgrammedBy(UserMemory);


        public virtual string ToolVerLastProgrammedMotor
        {
            get
            {
                if (UserMemory == null) return NotRead;

                // Low five bits of _nvProgBy, range 0 to 31. Only the values 3, 4, 5 and 9 lead to
                // a version read; every other value gives N/A.
                int progByEnum = UserMemory.GetByteValueAt("_nvProgBy") & 0x1f;
                if (progByEnum == 3 || progByEnum == 4 || progByEnum == 5 || progByEnum == 9)
                {
                    //New full Product version trace
                    if (UserMemory.GetByteValueAt("TB_ver_rev") != 0x00 &&
                        UserMemory.GetByteValueAt("TB_ver_rev") != 0xff)
                    {
                        // A TB_ver_rev of 0x00 or 0xFF means no version was stored, and the result
                        // falls through to N/A. A nonzero build byte adds a tracking suffix.
                        // Example: major 2, minor 1, rev 7 and build 0 give "2.1.7"; build 12
                        // gives "2.1.7 tracking 12".
                        if (UserMemory.GetByteValueAt("TB_ver_build") != 0x00)
                        {
                            return $"{UserMemory.GetByteValueAt("TB_ver_major")}.{UserMemory.GetByteValueAt("TB_ver_minor")}.{UserMemory.GetByteValueAt("TB_ver_rev")} tracking {UserMemory.GetByteValueAt("TB_ver_build")}";
                        }
                        return $"{UserMemory.GetByteValueAt("TB_ver_major")}.{UserMemory.GetByteValueAt("TB_ver_minor")}.{UserMemory.GetByteValueAt("TB_ver_rev")}";
                    }
                }

                return "N/A";
            }
        }

        /// <summary>
        /// Builds text from the pass-mark byte _nvPassmarksNew and the fixture, count and
        /// calibration bytes. Internal use gets a dashed line per finding, joined by
        /// Environment.NewLine. Otherwise it gives only one sentence about the motor final test.
        /// RecordMotor flattens the newlines to semicolons.
        /// </summary>
        public string GetProductionTrace(bool forInternalLicense)
        {
            if (UserMemory == null) return NotRead;

            string productionTrace = String.Empty;

            // Every flag below is set when its pass-mark bit is clear, except burn-in when
            // mfrDate0 is 8 or more. A pass-mark byte of 0x00 therefore makes all of them true.
            bool isBurnInIncomplete, isControlIntermediateTestIncomplete,
                 isMotorIntermediateTestIncomplete, isMotorFinalTestComplete,
                 isControlFinalTestComplete, noCommAtControlInspection, isOffDelayPresent;

            byte pwrFlags = UserMemory.GetByteValueAt("_nvPassmarksNew");
            noCommAtControlInspection = (pwrFlags & 0x40) == 0x00;
            byte mfrDate0 = UserMemory.GetByteValueAt("_nvMfrDate0");
            // The sense of bit 0 flips with the first date byte. Below 8, a clear bit means
            // burn-in is incomplete; from 8 up, a set bit does. Either way it only counts when bit
            // 6 is clear. Example: pwrFlags 0x01 gives complete with mfrDate0 5 and incomplete
            // with mfrDate0 10.
            if (mfrDate0 < 8)
            {
                isBurnInIncomplete = ((pwrFlags & 0x01) == 0x00) && noCommAtControlInspection;
            }
            else
            {
                isBurnInIncomplete = ((pwrFlags & 0x01) != 0x00) && noCommAtControlInspection;
            }
            // Bits 1 to 5 each map to one flag, true when the bit is clear.
            isControlIntermediateTestIncomplete = (pwrFlags & 0x02) == 0x00;
            isMotorIntermediateTestIncomplete = (pwrFlags & 0x04) == 0x00;
            isMotorFinalTestComplete = (pwrFlags & 0x08) == 0x00;
            isControlFinalTestComplete = (pwrFlags & 0x10) == 0x00;
            isOffDelayPresent = (pwrFlags & 0x20) == 0x00;
            int progByEnum = UserMemory.GetByteValueAt("_nvProgBy") & 0x1f;
            // Bit 7 is read the same way: true when clear.
            bool isHipotFailInMotorFinalTest = (pwrFlags & 0x80) == 0x00;

            if (forInternalLicense)
            {
                // Customer letters are shown only when the first letter byte is printable ASCII,
                // 32 to 126.
                if (UserMemory.GetByteValueAt("_nvLtr1") >= 32 && UserMemory.GetByteValueAt("_nvLtr1") <= 126)
                    productionTrace = productionTrace + "- Customer Letters:  " + UserMemory.CustomerLetters + Environment.NewLine;

                // The GUID line is left out when its text starts with eight zeros or eight F
                // characters.
                if (!UserMemory.GUID_EE.ToString().StartsWith("00000000"))
                    if (!UserMemory.GUID_EE.ToString().StartsWith("FFFFFFFF"))
                        productionTrace = productionTrace + "- GUID:             " + UserMemory.GUID_EE.ToString().ToUpper() + Environment.NewLine;
                string passmark = String.Empty;
                // Each bit, from bit 0 upward, is prepended, so the string reads most significant
                // bit first. Example: 0x45 gives "01000101".
                for (int i = 0; i < 8; i++)
                {
                    if (((pwrFlags >> i) & 0x01) != 0)
                        passmark = "1" + passmark;
                    else
                        passmark = "0" + passmark;
                }

                productionTrace = productionTrace + "- Passmarks: " + passmark + Environment.NewLine;

                // Written when bit 5 is clear, unless the programmer code is 4.
                if (isOffDelayPresent && progByEnum != 4)
                    productionTrace = productionTrace + "- Warning! Attempt at Factory Programming failed or unit has been reprogrammed by '" + GetProgrammedBy(UserMemory) + "'" + Environment.NewLine;

                // Driven by bit 2 being clear.
                if (isMotorIntermediateTestIncomplete)
                    productionTrace += "- Warning!  Unit failed Hipot at control final test." + Environment.NewLine;

                // Burn-in lines appear only when bit 6 is clear; with bit 6 set, neither the
                // warning nor the pass line is written.
                if (isBurnInIncomplete)
                    productionTrace = productionTrace + "- Warning! Unit appears to have failed burn-in (not definitive)." + Environment.NewLine;
                else if (noCommAtControlInspection)
                    productionTrace = productionTrace + "- Unit passed burn-in." + Environment.NewLine;

                // One of four outcomes, checked in order: bit 4 clear; else bit 6 clear; else bit
                // 3 clear; else never started. A zero _nvMotrFixt means no fixture recorded a
                // pass. The count is the low three bits of _nvTestCount, 0 to 7. Example: 0x1A
                // gives 2.
                if (isControlFinalTestComplete)
                    productionTrace = productionTrace + "- Unit passed motor final test after burn-in." + Environment.NewLine;
                else if (noCommAtControlInspection)
                {
                    productionTrace += "- Warning!  Unit started burn-in test but didn't pass motor final test afterward." + Environment.NewLine;
                    if (UserMemory.GetByteValueAt("_nvMotrFixt") == 0x00)
                        productionTrace = productionTrace + "        Warning!  Unit didn't pass motor final test ever." + Environment.NewLine;
                    else
                        productionTrace += string.Format("        Unit passed motor final test before burn-in. Fixture: '{0}'. Tested {1} times.{2}", UserMemory.GetByteValueAt("_nvMotrFixt"), UserMemory.GetByteValueAt("_nvTestCount") & 0x07, Environment.NewLine);
                }
                else if (isMotorFinalTestComplete)
                {
                    productionTrace += "- Unit started motor final test." + Environment.NewLine;
                    if (UserMemory.GetByteValueAt("_nvMotrFixt") == 0x00)
                        productionTrace = productionTrace + "        Warning!  Unit didn't pass motor final test." + Environment.NewLine;
                    else
                        productionTrace += string.Format("        Unit passed motor final test. Fixture: '{0}'. Tested {1} times.{2}", UserMemory.GetByteValueAt("_nvMotrFixt"), UserMemory.GetByteValueAt("_nvTestCount") & 0x07, Environment.NewLine);
                }
                else
                {
                    productionTrace += "- Warning!  Unit never started motor final test." + Environment.NewLine;
                }

                // Driven by bit 7 being clear.
                if (isHipotFailInMotorFinalTest)
                    productionTrace = productionTrace + "- Warning! Unit failed Hipot at motor final test." + Environment.NewLine;

                if (isControlIntermediateTestIncomplete)
                {
                    productionTrace = productionTrace + "- Unit started control final test." + Environment.NewLine;
                    // The control test count is bits 3 to 5 of _nvTestCount, shifted down by
                    // dividing by 8. Example: 0x1A masks to 0x18, which is 24, and 24 / 8 gives 3.
                    // Failure is reported only when both the control fixture byte and this count
                    // are zero.
                    if (UserMemory.GetByteValueAt("_nvContFixt") == 0x00 && ((UserMemory.GetByteValueAt("_nvTestCount") & 0x38) / 8) == 0x00)
                        productionTrace = productionTrace + "        Unit did not pass final test." + Environment.NewLine;
                    else
                        productionTrace += string.Format("        Unit passed final test. Test Fixture: {0}. Tested {1} time(s).{2}", UserMemory.GetByteValueAt("_nvContFixt"), (UserMemory.GetByteValueAt("_nvTestCount") & 0x38) / 8, Environment.NewLine);
                }
                else
                {
                    productionTrace += "- Warning!  Unit never started control final test." + Environment.NewLine;
                }
            }
            else
            {
                // Non-internal text: when bit 3 is clear, one sentence judged by whether
                // _nvMotrFixt is nonzero. Otherwise it gives a single sentence with no trailing
                // newline.
                if (isMotorFinalTestComplete)
                {
                    if (UserMemory.GetByteValueAt("_nvMotrFixt") != 0x00)
                        productionTrace = productionTrace + "Motor passed final test." + Environment.NewLine;
                    else
                        productionTrace = productionTrace + "Motor didn't pass final test." + Environment.NewLine;
                }
                else productionTrace += "There is no information to provide.";
            }

            if (forInternalLicense)
            {
                byte mfrDate1 = UserMemory.GetByteValueAt("_nvMfrDate1");
                // ICT findings are added only when _nvMfrDate0 is above 5 or _nvMfrDate1 is above
                // 8.
                if (mfrDate0 > 5 || mfrDate1 > 8)
                {
                    if (UserMemory.GetByteValueAt("_nvContFixt") == 0x00)
                        productionTrace += $"- Warning!  Unit didn't pass ICT.{Environment.NewLine}";
                    else
                        productionTrace += String.Format("- ICT fixture: {0}{1}", UserMemory.GetByteValueAt("_ICT_Fixt"), Environment.NewLine);
                }

                // Calibration byte: 0x00 or 0xFF gives not calibrated or blanked, and 0xFE gives
                // calibrated at control final test. Any other value is printed as the ICT
                // revision. This is always the last line and carries no newline.
                if (UserMemory.GetByteValueAt("_ICT_CalRev") == 0x00 || UserMemory.GetByteValueAt("_ICT_CalRev") == 0xff)
                    productionTrace += "- Control wasn't 2-point calibrated or CAL Rev blanked out.";
                else if (UserMemory.GetByteValueAt("_ICT_CalRev") == 0xfe)
                    productionTrace += "- Control was 2 point calibrated at Control Final Test.";
                else
                    productionTrace += string.Format("- Control was 2 point calibrated at ICT.  ICT Cal Rev: {0}.", UserMemory.GetByteValueAt("_ICT_CalRev"));
            }

            return productionTrace;
        }



        /// <summary>
        /// The base answer is always true, without asking the user.
        /// </summary>
        public virtual bool ProceedWithCurrentCable(IInteractivityService interactivityService) { return true; }

        /// <summary>
        /// Returns six Name/Value rows in fixed order. With no memory read, the Value cells stay
        /// DBNull. RecordMotor sees those as empty and writes the name alone.
        /// </summary>
        public virtual DataView GetMotorErrors(bool forInternalLicense)
        { 
            DataTable table = new DataTable { Columns = { "Name", "Value" } };
            DataRow row = table.Rows.Add();
            row[0] = "Max Module Temp Seen (ºC)";
            if (UserMemory != null) row[1] = UserMemory.SecondaryUserMemory.TemperatureMaxRecorded;
            row = table.Rows.Add();
            row[0] = "Max Bus Voltage Seen (V)";
            if (UserMemory != null) row[1] = UserMemory.SecondaryUserMemory.BusVoltageMaxRecorded;
            row = table.Rows.Add();
            row[0] = "Time in Temperature Cutback (% of run time)";
            if (UserMemory != null)
            {
                // Cutback time as a percentage of run time, rounded to two decimal places.
                // Example: 90 s of cutback in 3600 s of running gives 2.5. Zero cutback gives 0
                // without dividing, and a run time that is not positive gives N/A.
                if (UserMemory.SecondaryUserMemory.TotalTimeInCutbackTemperatureInSeconds != 0)
                {
                    if (UserMemory.SecondaryUserMemory.TotalRunTimeInSeconds > 0 && UserMemory.SecondaryUserMemory.TotalRunTimeInSeconds != -1)
                        row[1] = Math.Round((((double)UserMemory.SecondaryUserMemory.TotalTimeInCutbackTemperatureInSeconds.Value /
                                              UserMemory.SecondaryUserMemory.TotalRunTimeInSeconds))*100, 2);
                    else
                        row[1] = "N/A";
                }
                else
                    row[1] = 0;
            }
            row = table.Rows.Add();
            row[0] = "Reset Count";
            if (UserMemory != null) row[1] = UserMemory.SecondaryUserMemory.TotalTimesThruInitialization;
            row = table.Rows.Add();
            row[0] = "Good Starts Count";
            if (UserMemory != null) row[1] = UserMemory.SecondaryUserMemory.TotalGoodStarts;
            row = table.Rows.Add();
            row[0] = "Stall Count";
            if (UserMemory != null) row[1] = UserMemory.SecondaryUserMemory.TotalStallEvents;

            return table.AsDataView();
        }

        /// <summary>
        /// These base answers are fixed; derived types can override them to report real conditions.
        /// </summary>
        public virtual bool FatalErrorsPresent
        {
            get { return false; }
        }

        public virtual bool IsOffDelayPresent(ICommManager commManager)
        {
            return false;
        }

        public virtual bool IsOnDelayPresent(ICommManager commManager)
        {
            return false;
        }

        /// <summary>
        /// User given identifier, Name plate S/N or other ID
        /// </summary>
        public string MotorUserGivenIdentifier
        {
            get { return _motorUserGivenIdentifier; }
            // Commas become pipes, so the value cannot split the CSV row. Null becomes empty,
            // which RecordMotor writes as "not entered".
            set { _motorUserGivenIdentifier = value != null ? value.Replace(",", "|") : String.Empty; }
        }
        /// <summary>
        /// User given date code, Name plate date code or mfd date.
        /// </summary>
        public string MotorUserGivenDateCode
        {
            get { return _motorUserGivenDateCode; }
            set { _motorUserGivenDateCode = value != null ? value.Replace(",", "|") : String.Empty; }
        }
        public string CustomerID
        {
            get { return _customerID; }
            // Null becomes empty, so RecordMotor's single IsNullOrEmpty check covers both cases.
            set { _customerID = value ?? String.Empty; }
        }
        public string ControlGroup
        {
            get { return _controlGroup; }
            set { _controlGroup = value ?? String.Empty; }
        }
        public string AdditionalComments
        {
            get { return _additionalComments; }
            set { _additionalComments = value ?? String.Empty; }
        }

        /// <summary>
        /// Appends one row for the current motor to today's report, creating the folder and a
        /// header-only file first when they are missing. Returns true after the append. Any
        /// exception is logged in detail to the trace and as a warning for the user, and gives
        /// false.
        /// </summary>
        public bool RecordMotor(bool testSuccess, string testComments, string firmwareVersion)
        {
            DateTime dateTime = DateTime.Now;
            string filename = this.AggregateReportFilename;

            try
            {
                if (!Directory.Exists(FilePaths.AdvancedDiagnosticReportsFolder))
                    Directory.CreateDirectory(FilePaths.AdvancedDiagnosticReportsFolder);
                string fullPath = Path.Combine(FilePaths.AdvancedDiagnosticReportsFolder, filename);
                if (!File.Exists(fullPath))
                    File.AppendAllText(fullPath, AggregateReportFileHeader);
                string reportingAssemblyVersion = AssemblyHelper.GetVersionString(AssemblyHelper.AssemblyName.Version);

                string omittedTest = "N/A,";
                // The first cell is local time as year-month-day hour-minute-second,
                // hyphen-separated with two-digit parts, so the cell contains no comma or colon.
                StringBuilder recordBuilder = new StringBuilder($"{dateTime.Year}-{dateTime.Month.ToString("00")}-{dateTime.Day.ToString("00")} {dateTime.Hour.ToString("00")}-{dateTime.Minute.ToString("00")}-{dateTime.Second.ToString("00")},");

                // Each cell carries its own trailing comma. Empty values become placeholder text,
                // so the cell count does not depend on which values were entered or read.
                recordBuilder.Append(String.IsNullOrEmpty(MotorUserGivenIdentifier) ? "not entered," : MotorUserGivenIdentifier + ",");
                recordBuilder.Append(String.IsNullOrEmpty(MotorUserGivenDateCode) ? "N/A," : MotorUserGivenDateCode + ",");
                recordBuilder.Append(String.IsNullOrEmpty(CustomerID) ? "not entered," : CustomerID + ",");
                recordBuilder.Append(String.IsNullOrEmpty(ControlGroup) ? "not entered," : ControlGroup + ",");
                if (ReportUserEnteredSerialNumber)
                {
                    recordBuilder.Append(String.IsNullOrEmpty(UserEnteredSerialNumber) ? "not entered," : UserEnteredSerialNumber + ",");
                    recordBuilder.Append(String.IsNullOrEmpty(UserEnteredDateCode) ? "not entered," : UserEnteredDateCode + ",");
                }
                else
                {
                    recordBuilder.Append(omittedTest);
                    recordBuilder.Append(omittedTest);
                }
                // Newlines become spaces and commas become semicolons, so the comments stay in one
                // cell on one line.
                recordBuilder.Append(String.IsNullOrEmpty(AdditionalComments) ? "not entered," : AdditionalComments.Replace(Environment.NewLine, " ").Replace(",", ";") + ",");
                recordBuilder.Append(!String.IsNullOrEmpty(MotorType) ? MotorType + "," : omittedTest);
                recordBuilder.Append(PassedOptoTest ? "Yes," : "No,");
                recordBuilder.Append(PassedCableTest ? "Yes," : "No,");

                // Placeholders for the product-mode and test-mode results. The second has no comma
                // because the next block starts with one.
                recordBuilder.Append("not tested,");
                recordBuilder.Append("not tested");

                if (PassedCableTest || MotorSerialNumber != NotRead || MotorSerialNumber != null)
                {
                    // The license decides whether the long internal trace or the short one is
                    // stored; its newlines are turned into semicolons below.
                    string productionTrace = GetProductionTrace(ServiceLocator.Current.GetInstance<ILicenseProvider>().IsInternalUse);

                    recordBuilder.Append(",");
                    recordBuilder.Append(!String.IsNullOrEmpty(MotorSerialNumber) ? MotorSerialNumber + "," : omittedTest);
                    recordBuilder.Append(!String.IsNullOrEmpty(MotorManufacturingDate) ? MotorManufacturingDate + "," : omittedTest);
                    recordBuilder.Append(!String.IsNullOrEmpty(firmwareVersion) ? firmwareVersion + "," : omittedTest);
                    recordBuilder.Append(!String.IsNullOrEmpty(Horsepower) ? Horsepower + "," : omittedTest);
                    recordBuilder.Append(!String.IsNullOrEmpty(MotorVoltage) ? MotorVoltage + "," : omittedTest);
                    recordBuilder.Append(!String.IsNullOrEmpty(IsMotorProgrammed) ? IsMotorProgrammed + "," : omittedTest);
                    recordBuilder.Append(!String.IsNullOrEmpty(SupportedModes) ? SupportedModes + "," : omittedTest);
                    recordBuilder.Append(!String.IsNullOrEmpty(MotorProgrammedBy) ? MotorProgrammedBy + "," : omittedTest);
                    recordBuilder.Append(!String.IsNullOrEmpty(ToolVerLastProgrammedMotor) ? ToolVerLastProgrammedMotor + "," : omittedTest);
                    recordBuilder.Append(!String.IsNullOrEmpty(productionTrace) ? productionTrace.Replace(Environment.NewLine, ";") + "," : omittedTest);
                    DataView motorErrors = GetMotorErrors(ServiceLocator.Current.GetInstance<ILicenseProvider>().IsInternalUse);
                    if (motorErrors != null)
                    {
                        // All error rows share one cell as Name=Value; pairs. A row with an empty
                        // value writes only its name, with no separator.
                        foreach (DataRowView rowView in motorErrors)
                        {
                            DataRow row = rowView.Row;
                            if (row["Value"].ToString().Length > 0)
                                recordBuilder.Append(row["Name"] + "=" + row["Value"] + ";");
                            else
                                recordBuilder.Append(row["Name"]);
                        }
                    }
                    else if (UserMemory == null)
                        recordBuilder.Append(NotRead);
                    else
                        recordBuilder.Append("N/A");
                }
                else
                {
                    // Fills the cells from the SerialNumber offset up to, but not including, the
                    // MotorTest offset. With offsets 12 and 23 that is eleven cells, matching the
                    // eleven the other branch writes.
                    for (int i = SerialNumberColumnOffset; i < MotorTestColumnOffset; i++)
                        recordBuilder.Append(",not read");
                }

                // Overall verdict cell; RecordTest later overwrites the cell at the MotorTest
                // offset.
                recordBuilder.Append(testSuccess ? ",PASS" : ",FAIL");

                // testComments is written as given; null or empty gives "none".
                recordBuilder.Append(string.IsNullOrEmpty(testComments) ? ",none," : "," + testComments + ",");
                // Raw memory images are stored as Base64, whose alphabet has no comma or line
                // break, so each image stays in a single cell.
                if (UserMemory != null)
                    recordBuilder.Append(Convert.ToBase64String(UserMemory.VEE.ToArray()) + ",");
                else
                    recordBuilder.Append("not read,");
                if (UserMemory?.SecondaryUserMemory != null)
                    recordBuilder.Append(Convert.ToBase64String(UserMemory.SecondaryUserMemory.SEE));
                else
                    recordBuilder.Append(NotRead);
                // The last cell records the tool version that wrote the row.
                recordBuilder.Append("," + reportingAssemblyVersion);

                recordBuilder.Append(Environment.NewLine);

                File.AppendAllText(fullPath, recordBuilder.ToString());

                return true;
            }
            catch (Exception ex)
            {
                IAppLogger logger = ServiceLocator.Current.GetInstance<IAppLogger>();

                logger.Error(LogTypes.Trace, "Advanced Diagnostics", $"An exception occured while adding diagnostics data to the aggregate report. Message: {ex.Message}", ex);

                // For an IOException, such as a file held open by another program, the user
                // message asks for the named file to be closed.
                if (ex is IOException)
                    logger.Log(LogTypes.Hmi, LogLevels.Warning, "Advanced Diagnostics", $"An exception occured while adding diagnostics data to the aggregate report. Please ensure that file '{filename}' is closed before trying again.");
                else
                    logger.Log(LogTypes.Hmi, LogLevels.Warning, "Advanced Diagnostics", "An exception occured while adding diagnostics data to the aggregate report.");
            }

            return false;
        }

        /// <summary>
        /// Rewrites today's report with the sixth cell (index 5) of its last non-blank line
        /// replaced. That is where RecordMotor puts the user-entered serial number, so this call
        /// must follow RecordMotor on the same day. The rewrite also drops blank lines from the
        /// whole file.
        /// </summary>
        public bool UpdateUserSerialNumber(string userSerialNumber)
        {
            var filename = $"{DateTime.Now.Year}-{DateTime.Now.Month:00}-{DateTime.Now.Day:00} Aggregate Advanced Diagnostics Data.csv";

            try
            {
                if (!Directory.Exists(FilePaths.AdvancedDiagnosticReportsFolder))
                    Directory.CreateDirectory(FilePaths.AdvancedDiagnosticReportsFolder);
                string fullPath = Path.Combine(FilePaths.AdvancedDiagnosticReportsFolder, filename);
                if (!File.Exists(fullPath))
                    File.AppendAllText(fullPath, AggregateReportFileHeader);
                // Blank lines are filtered out so that Last() finds the newest row even after the
                // trailing newline.
                List<string> lines = File.ReadAllLines(fullPath).Where(l => !string.IsNullOrWhiteSpace(l)).ToList();
                string[] lastLine = lines.Last().Split(',');

                lastLine[5] = userSerialNumber;
                lines[lines.Count - 1] = string.Join(",", lastLine);

                File.WriteAllLines(fullPath, lines);
            }
            catch (Exception ex)
            {
                IAppLogger logger = ServiceLocator.Current.GetInstance<IAppLogger>();

                logger.Error(LogTypes.Trace, "Advanced Diagnostics", $"An exception occured while adding diagnostics data to the aggregate report. Message: {ex.Message}", ex);

                if (ex is IOException)
                    logger.Log(LogTypes.Hmi, LogLevels.Warning, "Advanced Diagnostics", $"An exception occured while adding diagnostics data to the aggregate report. Please ensure that file '{filename}' is closed before trying again.");
                else
                    logger.Log(LogTypes.Hmi, LogLevels.Warning, "Advanced Diagnostics", "An exception occured while adding diagnostics data to the aggregate report.");
            }

            return true;
        }

        /// <summary>
        /// Works like UpdateUserSerialNumber, but for index 6, where RecordMotor puts the
        /// user-entered date code.
        /// </summary>
        public bool UpdateUserDateCode(string userDateCode)
        {
            string filename = $"{DateTime.Now.Year}-{DateTime.Now.Month:00}-{DateTime.Now.Day:00} Aggregate Advanced Diagnostics Data.csv";

            try
            {
                if (!Directory.Exists(FilePaths.AdvancedDiagnosticReportsFolder))
                    Directory.CreateDirectory(FilePaths.AdvancedDiagnosticReportsFolder);
                string fullPath = Path.Combine(FilePaths.AdvancedDiagnosticReportsFolder, filename);
                if (!File.Exists(fullPath))
                    File.AppendAllText(fullPath, AggregateReportFileHeader);
                List<string> lines = File.ReadAllLines(fullPath).Where(l => !string.IsNullOrWhiteSpace(l)).ToList();
                string[] lastLine = lines.Last().Split(',');

                lastLine[6] = userDateCode;
                lines[lines.Count - 1] = string.Join(",", lastLine);

                File.WriteAllLines(fullPath, lines);
            }
            catch (Exception ex)
            {
                IAppLogger logger = ServiceLocator.Current.GetInstance<IAppLogger>();

                logger.Error(LogTypes.Trace, "Advanced Diagnostics", $"An exception occured while adding diagnostics data to the aggregate report. Message: {ex.Message}", ex);

                if (ex is IOException)
                    logger.Log(LogTypes.Hmi, LogLevels.Warning, "Advanced Diagnostics", $"An exception occured while adding diagnostics data to the aggregate report. Please ensure that file '{filename}' is closed before trying again.");
                else
                    logger.Log(LogTypes.Hmi, LogLevels.Warning, "Advanced Diagnostics", "An exception occured while adding diagnostics data to the aggregate report.");
            }

            return true;
        }

        /// <summary>
        /// Updates the last row of today's report with one test result, the overall verdict and the
        /// comments. Only ProductMode and TestMode are accepted; any other type returns false
        /// without touching the file.
        /// </summary>
        public bool RecordTest(MotorTestType testType, bool testSuccess, bool overallMotorTestSuccess, string testComments)
        {
            int testColumnOffset;
            switch (testType)
            {
                case MotorTestType.ProductMode:
                    testColumnOffset = this.ProductModeTestColumnOffset;
                    break;
                case MotorTestType.TestMode:
                    testColumnOffset = this.TestModeTestColumnOffset;
                    break;
                default:
                    return false;
            }

            try
            {
                // A missing file raises FileNotFoundException, which is an IOException. It lands
                // in the catch with the close-the-file message and returns false.
                string[] lines = File.ReadAllLines(this.AggregateReportFullFilename);
                if (lines.Length == 0)
                    return false;
                string[] motorRecord = lines[lines.Length - 1].Split(',');
                // The row is changed only when its cell at the SerialNumber offset equals the
                // current motor's base-36 serial, ignoring case. With no memory read, nothing is
                // written.
                if (this.UserMemory == null || !motorRecord[this.SerialNumberColumnOffset].Equals(this.UserMemory.SerialNumberAsBase36, StringComparison.InvariantCultureIgnoreCase))
                    return false;
                // A row with fewer cells than these offsets throws, and the catch turns that into
                // false before anything is written.
                motorRecord[testColumnOffset] = testSuccess ? "Yes" : "No";
                motorRecord[this.MotorTestColumnOffset] = overallMotorTestSuccess ? "PASS" : "FAIL";
                motorRecord[this.TestCommentsColumnOffset] = testComments;
                // The file is rewritten without its last line and the edited line appended, so the
                // updated row stays last.
                File.WriteAllLines(this.AggregateReportFullFilename, lines.Take(lines.Length - 1));
                File.AppendAllText(this.AggregateReportFullFilename, string.Join(",", motorRecord) + Environment.NewLine);
                return true;
            }
            catch (Exception ex)
            {
                IAppLogger logger = ServiceLocator.Current.GetInstance<IAppLogger>();
                logger.Error(LogTypes.Trace, "Advanced Diagnostics", "An exception occured while adding diagnostics data to the aggregate report. Message: " + ex.Message, ex);
                if (ex is IOException)
                    logger.Log(LogTypes.Hmi, LogLevels.Warning, "Advanced Diagnostics", "An exception occured while adding diagnostics data to the aggregate report. Please ensure that file '" + this.AggregateReportFilename + "' is closed before trying again.");
                else
                    logger.Log(LogTypes.Hmi, LogLevels.Warning, "Advanced Diagnostics", "An exception occured while adding diagnostics data to the cumulative report.");
                return false;
            }
        }

        /// <summary>
        /// Rereads the four serial-number bytes from the motor into UserMemory. Returns false when
        /// no memory object exists or any step throws.
        /// </summary>
        public bool RefreshSerialNumber(ICommManager commManager)
        {
            try
            {
                if (UserMemory == null)
                    return false;

                // The absolute address is the parameter's offset in the map plus the start of the
                // VEE block, sent as low and high bytes. Example: offset 0x20 plus start 0x100
                // gives 0x120, sent as 0x20 and 0x01.
                int serialNumberMemOffset = UserMemory.Map.OffsetOfParameter("_nvSerNum") + UserMemory.Map.MemoryMapDefinitions.MetaData.BlockVEEBegin;
                // Called before the read; an exception here skips the read and gives false.
                commManager.EnsurePasstruAndTestModeActive();
                byte[] data;
                short bytesRead;
                if (commManager.ReadUserMemory(out data, out bytesRead, (byte)(serialNumberMemOffset & 0xff), (byte)((serialNumberMemOffset >> 8) & 0xff), 4))
                {
                    // Only a successful read updates the memory image.
                    UserMemory.UpdateVEE(data, 0, UserMemory.Map.OffsetOfParameter("_nvSerNum"));
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public virtual bool RunCableTest(ICommManager commManager)
        {
            byte sideADebug, sideBDebug;
            if (commManager.RunCableTestBothDirections(out sideADebug, out sideBDebug) != CommManagerCode.Success)
                return false;

            // Passes only when the comm manager returns Success and bit 6 (0x40) of the side A
            // debug byte is set.
            return ((sideADebug & 0x40) == 0x40);
        }

        public virtual bool RunOptoTest(ICommManager commManager)
        {
            return false;
        }

        public virtual bool RunMotor(ICommManager commManager)
        {
            return commManager.RunMotor();
        }

        public virtual bool ReadSecondaryMemory()
        {
            return false;
        }

        /// <summary>
        /// Reads 640 bytes from the motor, starting at UserMemory's starting offset, and loads them
        /// with the count actually read. UserMemory must be set. Only a successful read returns
        /// true.
        /// </summary>
        public virtual bool PrepareMotorInfo()
        {
            byte[] data;
            short bytesRead;
            if (CommManager.ReadUserMemory(out data, out bytesRead, this.UserMemory.UserMemoryStartingOffsetLow, this.UserMemory.UserMemoryStartingOffsetHigh, 640))
            {
                UserMemory.UpdateVEE(data, bytesRead);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the single _nvFlg1 byte straight from the motor, addressed as in
        /// RefreshSerialNumber. flg1 stays 0 when the read fails.
        /// </summary>
        public virtual bool ReadFlg1(out byte flg1)
        {
            flg1 = 0;
            int num = this.PrimaryMemory.Map.OffsetOfParameter("_nvFlg1") + this.PrimaryMemory.Map.MemoryMapDefinitions.MetaData.BlockVEEBegin;
            byte[] data;
            short bytesRead;
            if (!this.CommManager.ReadUserMemory(out data, out bytesRead, (byte)(num & 0xff), (byte)((num >> 8) & 0xff), 1))
                return false;
            flg1 = data[0];
            return true;
        }

        /// <summary>
        /// Reads at the _nvSpd1 address in the same way and returns the first byte read in spd1.
        /// spd1 stays 0 when the read fails.
        /// </summary>
        public virtual bool ReadSpd1(out ushort spd1)
        {
            spd1 = 0;
            int num = this.PrimaryMemory.Map.OffsetOfParameter("_nvSpd1") + this.PrimaryMemory.Map.MemoryMapDefinitions.MetaData.BlockVEEBegin;
            byte[] data;
            short bytesRead;
            if (!this.CommManager.ReadUserMemory(out data, out bytesRead, (byte)(num & 0xff), (byte)((num >> 8) & 0xff), 1))
                return false;
            spd1 = data[0];
            return true;
        }

        /// <summary>
        /// Maps the low five bits of _nvProgBy to a name through MotorProgrammedBy.Get. Gives
        /// NotRead when UserMemory is null.
        /// </summary>
        private string GetProgrammedBy(UserMemory userMemory)
        {
            if (UserMemory is null)
                return NotRead;

            return DorsaTra.Common.MotorProgrammedBy.Get(userMemory.GetByteValueAt("_nvProgBy") & 0x1f);
        }

        /// <summary>
        /// Same object as UserMemory, exposed publicly.
        /// </summary>
        public UserMemory PrimaryMemory
        {
            get { return UserMemory; }
        }

        /// <summary>
        /// Needs UserMemory to be set; unlike the text properties, it has no NotRead fallback.
        /// </summary>
        public SecondaryUserMemory SecondaryMemory => UserMemory.SecondaryUserMemory;
    }
}
