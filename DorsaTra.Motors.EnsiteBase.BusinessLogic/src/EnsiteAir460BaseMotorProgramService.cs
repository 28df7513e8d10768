/*
 * Turns a motor's stored secondary memory into a diagnostic report made of named groups of table
 * rows. ProcessSecondaryMemory fills a single report model and calls GetDiagnosticInfo, which runs
 * each group builder in a fixed order and hands each result to AddGroupIfValid. Most builders
 * follow the same sequence: declare rows with their memory parameter names, pass the column titles
 * to AddGroupColumns, get back the indexes of columns to skip, then load values and add rows with
 * AddGroupRow. Run profile and system trend rows are built in raw form and then rescaled in place,
 * and the system trend group then gets ratio rows added. Several groups, and some rows within
 * groups, are built only when LicenseProvider.IsInternalUse is true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.PWM;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;

namespace DorsaTra.Motors.EnsiteBase.BusinessLogic
{
    /// <summary>
    /// Report service for these motors, built on MotorProgramService with UserMemory and
    /// SecondaryUserMemoryType6 as the memory types. Every builder here takes a
    /// SecondaryUserMemoryType6 and returns a MotorMemoryDiagnosticGridDataGroup, or null when its
    /// columns or rows cannot be set up. It also exposes the base class's PWM test members through
    /// IMotorPWMSupport.
    /// </summary>
    public abstract class
        EnsiteAir460BaseMotorProgramService<TUserMemory, TSecondaryUserMemory> :
        MotorProgramService<DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.UserMemory,
            DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.SecondaryUserMemoryType6>,
        IMotorProgramService, IMotorPWMSupport
    {
        /// <summary>
        /// Applied only to the run profile rows whose header contains "Time". Each raw value other
        /// than 255 becomes raw * 6.4 / 60, rounded to one decimal, and is shown in minutes. For
        /// example, a raw value of 100 gives 640 / 60 = 10.67, shown as 10.7.
        /// </summary>
        private const float TIME_CONVERSION_FACTOR = 6.4f;

        /// <summary>
        /// Passes every dependency straight to the base service, which owns them. The only setting
        /// of its own is OverrideUserMemory.
        /// </summary>
        public EnsiteAir460BaseMotorProgramService(
            IApplicationSettingsServiceBase applicationSettingService,
            IApplicationRepository applicationRepository,
            IProgramRepository programRepository,
            ICommunicationService communicationService, ISharedVariablesService sharedVariablesService, IAppLogger logger, ISerialLogService serialLogService,
            ICommManager commManager, ILicenseProvider licenseProvider, IInteractivityService interactivityService, IIntegrityVerification integrityVerificationService, IProgrammingLog programmingLog)
            : base(applicationSettingService, applicationRepository, programRepository, communicationService, sharedVariablesService, logger, serialLogService, commManager, licenseProvider, interactivityService, integrityVerificationService, programmingLog)
        {
            // Set once at construction, before any report method can run.
            OverrideUserMemory = false;
        }

        /// <summary>
        /// Builds the monthly UL fault table with a code row and a count row for the baseline year
        /// and for the current year, four rows in all under twelve month columns. Returns null if
        /// AddGroupColumns rejects the rows or if no row ends up in the group.
        /// </summary>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetULFaultsGroup(
            SecondaryUserMemoryType6 secondaryUserMemory)
        {
            MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> result = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>();
            result.GroupName = "UL Faults";
            result.ColumnsCategoryName = "Month";

            var presentationType =
                DataPresentationType.Numeric_12ColumnsIncrementalForward;
            var ulFaultsbaseline =
                secondaryUserMemory.BaselineYearULFaults;
            var ulFaultscurrent = secondaryUserMemory.CurrentYearULFaults;
            // Header and unit for the code row, then for the count row. CreateULFaultsRows reads
            // these by position, index 0 and then index 1, so their order fixes which row is
            // which.
            List<Tuple<string, string>> rows = new List<Tuple<string, string>>()
            {
                Tuple.Create("UL Faults Code", string.Empty),
                Tuple.Create("UL Faults Count", string.Empty)
            };
            // The baseline and current rows are built from separate key/value tuple arrays. Only
            // the keys, which are the parameter names, are used at this point. The values are read
            // later, in LoadULFaultsGroupData.
            List<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> baselineULFaults =
                CreateULFaultsRows(presentationType, rows, "Baseline", ulFaultsbaseline);
            List<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> currentULFaults =
                CreateULFaultsRows(presentationType, rows, "Current", ulFaultscurrent);


            var columnsNames = Enumerable.Range(1, 12).Select(x => x.ToString()).ToList(); ;

            result.ColumnNames = new List<string>();
            List<int> skipedIndexes;
            // All four rows are checked together, so a single skipedIndexes list applies to both
            // years. When the check fails, the whole group is dropped as null.
            if (!AddGroupColumns(secondaryUserMemory, columnsNames, baselineULFaults.Concat(currentULFaults).ToList(), result, out skipedIndexes))
            {
                return null;
            }

            // Baseline loads first, so its two rows come before the two current rows in the group.
            LoadULFaultsGroupData(secondaryUserMemory, result, baselineULFaults, ulFaultsbaseline, skipedIndexes);
            LoadULFaultsGroupData(secondaryUserMemory, result, currentULFaults, ulFaultscurrent, skipedIndexes);

            // LoadULFaultsGroupData adds a row only when AddGroupRow accepts it, so the group can
            // end up with no rows even after the columns were accepted.
            if (result.Rows.Count == 0)
            {
                return null;
            }

            return result;
        }


        /// <summary>
        /// Builds a twelve-column table of undervoltage and overvoltage seconds per month. The two
        /// voltage thresholds are attached as ExtraData.
        /// </summary>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetLineVoltages(SecondaryUserMemoryType6 secondaryUserMemory)
        {
            MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> result = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>();
            result.GroupName = "Line Voltage Time";
            result.ColumnNames = new List<string>();

            #region Under voltage
            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> underVoltageRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>();
            underVoltageRow.PresentationType = DataPresentationType.Numeric_8ColumnsIncrementalForwardWithEmptyLast;
            underVoltageRow.Header = "Undervoltage (sec)";
            // Twelve column slots, each naming the high and low parameter for that month, from
            // eeUVtime_H_0/eeUVtime_L_0 up to index 11.
            underVoltageRow.ParametersNames = new string[12][];

            for (int i = 0; i < underVoltageRow.ParametersNames.Length; i++)
            {
                underVoltageRow.ParametersNames[i] = new string[] { $"eeUVtime_H_{i}", $"eeUVtime_L_{i}" };
            }
            #endregion

            #region Over voltage

            var overVoltagecRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>();
            overVoltagecRow.PresentationType = DataPresentationType.Numeric_8ColumnsIncrementalForwardWithEmptyLast;
            overVoltagecRow.Header = "Overvoltage (sec)";
            overVoltagecRow.ParametersNames = new string[12][];

            for (int i = 0; i < overVoltagecRow.ParametersNames.Length; i++)
            {
                overVoltagecRow.ParametersNames[i] = new string[] { $"eeOVtime_H_{i}", $"eeOVtime_L_{i}" };
            }
            #endregion

            var columnsNames = Enumerable.Range(1, 12).Select(x => x.ToString()).ToList(); ;

            List<int> skipedIndexes;
            // Both voltage rows are checked in one call, so one skip list applies to both.
            if (!AddGroupColumns(secondaryUserMemory, columnsNames, new List<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>>() { underVoltageRow, overVoltagecRow }, result, out skipedIndexes))
            {
                return null;
            }

            #region Load under voltage data
            // The array is sized to the full seconds array, so skipped months stay in place as 0
            // rather than being removed. The UL fault loading removes them instead. When the raw
            // data fails the validity check, every month stays 0.
            var uvuUnderVoltageTimes = new uint[secondaryUserMemory.UnderVoltageTimeSeconds.Length];
            // Validity is tested on the raw array, not on the seconds array. Data counts as absent
            // only when every raw entry is 0xFFFF; one other entry anywhere makes all non-skipped
            // months be read.
            bool uvIsTimeRawValid = !Array.TrueForAll(secondaryUserMemory.UnderVoltageTimeRaw, (v) => v == 0xFFFF);
            if (uvIsTimeRawValid)
            {
                for (int i = 0; i < uvuUnderVoltageTimes.Length; i++)
                {
                    if (!skipedIndexes.Contains(i))
                    {
                        uvuUnderVoltageTimes[i] = secondaryUserMemory.UnderVoltageTimeSeconds[i];
                    }
                }
            }
            underVoltageRow.Data = new MotorMemoryTypeNumericUnsignedNonReal(
                uvuUnderVoltageTimes);
            
            // Data is set before the row is added, unlike the UL fault and profile loaders, which
            // add the row first.
            AddGroupRow(secondaryUserMemory, result, underVoltageRow);
            #endregion

            #region Loading over voltage data
            // Same rules as the undervoltage block: absent only when every OverVoltageTimeRaw
            // entry is 0xFFFF, and skipped months are left as 0.
            var uvOverVoltageTimes = new uint[secondaryUserMemory.OverVoltageTimeSeconds.Length];
            bool ovIsTimeRawValid = !Array.TrueForAll(secondaryUserMemory.OverVoltageTimeRaw, (v) => v == 0xFFFF);
            if (ovIsTimeRawValid)
            {
                for (int i = 0; i < uvOverVoltageTimes.Length; i++)
                {
                    if (!skipedIndexes.Contains(i))
                    {
                        uvOverVoltageTimes[i] = secondaryUserMemory.OverVoltageTimeSeconds[i];

                    }
                }
            }
            overVoltagecRow.Data = new MotorMemoryTypeNumericUnsignedNonReal(
                uvOverVoltageTimes);
            AddGroupRow(secondaryUserMemory, result, overVoltagecRow);
            #endregion

            // Both thresholds are stored as their ToString text next to the table, not as rows in
            // it.
            result.ExtraData.Add("UV Threshold", secondaryUserMemory.UnderVoltageThreshold.ToString());
            result.ExtraData.Add("OV Threshold", secondaryUserMemory.OverVoltageThreshold.ToString());

            return result;
        }

        /// <summary>
        /// Makes two rows, one for codes and one for counts, both with the same presentation type
        /// and row group. It fills in parameter names only; the caller supplies the data later.
        /// Each row gets one single-name slot per entry in data.
        /// </summary>
        private static List<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> CreateULFaultsRows(
            DataPresentationType presentationType,
            List<Tuple<string, string>> rows,
            string rowGroup,
            Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>>[] data)
        {
            var rowsCollection = new List<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>>()
            {
                new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>()
                {
                    PresentationType = presentationType,
                    Header = rows[0].Item1,
                    Unit = rows[0].Item2,
                    RowGroup = rowGroup,
                    ParametersNames = new string[data.Length][]
                },
                new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>()
                {
                    PresentationType = presentationType,
                    Header = rows[1].Item1,
                    Unit = rows[1].Item2,
                    RowGroup = rowGroup,
                    ParametersNames = new string[data.Length][]
                }
            };

            // Item1 of each tuple names the code parameter and Item2 names the count parameter for
            // that month. For example, with twelve tuples each row gets twelve one-element name
            // arrays.
            for (int i = 0; i < data.Length; i++)
            {
                rowsCollection[0].ParametersNames[i] = new string[] { data[i].Item1.Key };
                rowsCollection[1].ParametersNames[i] = new string[] { data[i].Item2.Key };
            }

            return rowsCollection;
        }

        /// <summary>
        /// Extends the base totals group. For internal licences it appends four counter rows as
        /// text. Non-internal users get the base group unchanged.
        /// </summary>
        protected override MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetTotalsDataGroup(
            SecondaryUserMemory userMemory)
        {
            var result = base.GetTotalsDataGroup(userMemory);
            // The as cast gives null for any other memory type. The internal branch below then
            // reads its properties, so for internal licences the input must be a
            // SecondaryUserMemoryType6.
            var secondaryUserMemory = userMemory as SecondaryUserMemoryType6;

            // Each row is offered through AddGroupRow, which can decline it. IncludeInExport is
            // set to true on all four rows.
            if (LicenseProvider.IsInternalUse)
            {
                AddGroupRow(
                    secondaryUserMemory,
                    result,
                    new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>()
                    {
                        PresentationType =
                            DataPresentationType.Numeric_8ColumnsIncrementalForwardWithEmptyLast,
                        Header = "Open Phase Detect Count",
                        Data =
                            new MotorMemoryTypeText(
                                secondaryUserMemory.OpenPhaseDetectCount),
                        IncludeInExport = true,
                        ParameterName = "eeOpenP_count"
                    });

                AddGroupRow(secondaryUserMemory, result,
                    new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>()
                    {
                        PresentationType =
                            DataPresentationType.Numeric_8ColumnsIncrementalForwardWithEmptyLast,
                        Header = "Thermal Shock Events",
                        Data = new MotorMemoryTypeText(
                            secondaryUserMemory.ThermalShockEvents),
                        IncludeInExport = true,
                        ParameterName = "eeThm_shock"
                    });

                AddGroupRow(secondaryUserMemory, result,
                    new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>()
                    {
                        PresentationType =
                            DataPresentationType.Numeric_8ColumnsIncrementalForwardWithEmptyLast,
                        Header = "Reverse Start Attempt Count",
                        Data = new MotorMemoryTypeText(
                            secondaryUserMemory.ReverseStartAttemptCount),
                        IncludeInExport = true,
                        ParameterName = "eeRev_count"
                    });

                // This row lists two parameter names, low then high, in ParameterNames. The three
                // rows above use the single ParameterName.
                AddGroupRow(secondaryUserMemory, result,
                    new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>()
                    {
                        PresentationType =
                            DataPresentationType.Numeric_8ColumnsIncrementalForwardWithEmptyLast,
                        Header = "UL RAS Lockout Count",
                        Data = new MotorMemoryTypeText(
                            secondaryUserMemory.ULRASLockoutCount),
                        IncludeInExport = true,
                        ParameterNames = new string[] {"eeStartRasCnt_L", "eeStartRasCnt_H"}
                    });
            }

            return result;
        }

        /// <summary>
        /// Builds a two-row table of out-of-position counts and bad-packet counts across six
        /// operating categories, from starting up to burst.
        /// </summary>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetOOPAndBadPackets(
            SecondaryUserMemoryType6 secondaryUserMemory)
        {
            MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> result = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>();
            result.GroupName = "Out of Position / Bad Pkts Count";

            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> oopCountRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>();
            oopCountRow.Header = "OOP Count";
            oopCountRow.PresentationType = DataPresentationType.Numeric_8ColumnsIncrementalForwardWithEmptyLast;
            // Six name pairs, high then low, in the same order as the six column titles below.
            // Column index i reads entry i.
            oopCountRow.ParametersNames = new string[][]
            {
                new string[] {"eeOOPstart_H", "eeOOPstart_L"},
                new string[] {"eeOOP_LoPwr_H", "eeOOP_LoPwr_L"},
                new string[] {"eeOOP_MedPwr_H", "eeOOP_MedPwr_L"},
                new string[] {"eeOOP_HiPwr_H", "eeOOP_HiPwr_L"},
                new string[] {"eeOOP_HiTemp_H", "eeOOP_HiTemp_L"},
                new string[] {"eeOOP_Burst_H", "eeOOP_Burst_L"}
            };
            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> badPacketCountRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>();
            badPacketCountRow.Header = "Bad Pkts Count";
            badPacketCountRow.PresentationType = DataPresentationType.Numeric_8ColumnsIncrementalForwardWithEmptyLast;
            badPacketCountRow.ParametersNames = new string[][]
            {
                new string[] {"eeBadPkt_strt_H", "eeBadPkt_strt_L"},
                new string[] {"eeBadPkt_LoPwr_H", "eeBadPkt_LoPwr_L"},
                new string[] {"eeBadPkt_MedPwr_H", "eeBadPkt_MedPwr_L"},
                new string[] {"eeBadPkt_HiPwr_H", "eeBadPkt_HiPwr_L"},
                new string[] {"eeBadPkt_HiTemp_H", "eeBadPkt_HiTemp_L"},
                new string[] {"eeBadPkt_Burst_H", "eeBadPkt_Burst_L"}
            };

            result.ColumnNames = new List<string>();
            var columnsNames = new List<string>() { "Starting", "0 - 40% Power", "40-80% Power", "80-100% Power", "High Temperature", "Burst" };
            List<int> skipedIndexes;
            // Only the OOP row is passed to the column check. The skipedIndexes it returns are
            // then applied to both rows.
            if (!AddGroupColumns(secondaryUserMemory, columnsNames, new[] { oopCountRow }, result, out skipedIndexes))
            {
                return null;
            }

            // A two-dimensional array. The first index is the category column and the second is 0
            // for the OOP count or 1 for the bad-packet count. Both result arrays are sized from
            // its first dimension.
            var dataOOP = secondaryUserMemory.OOPAndBadPackets;
            var oopCount = Enumerable.Repeat((uint)0, dataOOP.GetLength(0)).ToArray();
            // The whole array, both counts flattened together, is treated as absent only when
            // every entry is 0xFFFF. In that case both rows stay all 0.
            if (!Array.TrueForAll(dataOOP.Cast<uint>().ToArray(), (v) => v == 0xFFFF))
            {
                for (int i = 0; i < oopCount.Length; i++)
                {
                    if (!skipedIndexes.Contains(i))
                    {
                        // Skipped columns keep their 0 in place, so the row keeps the full
                        // category length.
                        oopCount[i] = dataOOP[i, 0];
                    }
                }
            }

            oopCountRow.Data = new MotorMemoryTypeNumericUnsignedNonReal(oopCount);

            // Repeats the same whole-array test, so the bad-packet row is either loaded or left at
            // 0 together with the OOP row.
            var badPkts = Enumerable.Repeat((uint)0, dataOOP.GetLength(0)).ToArray();
            if (!Array.TrueForAll(dataOOP.Cast<uint>().ToArray(), (v) => v == 0xFFFF))
            {
                for (int i = 0; i < badPkts.Length; i++)
                {
                    if (!skipedIndexes.Contains(i))
                    {
                        badPkts[i] = dataOOP[i, 1];
                    }
                }
            }

            badPacketCountRow.Data = new MotorMemoryTypeNumericUnsignedNonReal(badPkts);

            // Both rows get their Data first and are then added, OOP row first.
            AddGroupRow(secondaryUserMemory, result, oopCountRow);
            AddGroupRow(secondaryUserMemory, result, badPacketCountRow);
            return result;
        }

        /// <summary>
        /// Builds a table of the last four fault shutdowns, newest first, with event code, shaft
        /// watts, bus voltage, module temperature, torque and elapsed time. Only internal licences
        /// reach this method, through GetDiagnosticInfo.
        /// </summary>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetOperatingPointsAtFaultsShutdown(
            SecondaryUserMemoryType6 secondaryUserMemory)
        {
            MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> result = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>();
            result.GroupName = "Op Points at Fault Shutdown";

            // Only event0Row carries parameter names. The three rows below it have just a header
            // and a presentation type.
            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> event0Row = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>();
            event0Row.Header = "(most recent)";
            event0Row.PresentationType = DataPresentationType.Numeric_8ColumnsIncrementalForwardWithEmptyLast;
            event0Row.ParametersNames = new string[][]
            {
                new string[] {"eeEventCode_0", "eeEventCode_0"},
                new string[] {"eeLast_pout_0", "eeLast_pout_0"},
                new string[] {"eeLast_busV_0", "eeLast_busV_0"},
                new string[] {"eeLast_temp_0", "eeLast_temp_0"},
                new string[] {"eeLast_torque_0", "eeLast_torque_0"},
                new string[] {"eeLast_time0_L", "eeLast_time0_L"}
            };


            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> event1Row = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>()
            {
                Header = "...",
                PresentationType = DataPresentationType.Numeric_8ColumnsIncrementalForwardWithEmptyLast
            };

            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> event2Row = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>()
            {
                Header = "...",
                PresentationType = DataPresentationType.Numeric_8ColumnsIncrementalForwardWithEmptyLast
            };


            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> event3Row = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>()
            {
                Header = "(oldest)",
                PresentationType = DataPresentationType.Numeric_8ColumnsIncrementalForwardWithEmptyLast
            };

            result.ColumnNames = new List<string>();
            var columnsNames = new List<string>()
            {
                "Event Code",
                "Shaft Watts",
                "Bus Voltage (V)",
                "Module Temp",
                "Torque %",
                "Time (Yrs-Dys hrs:min:sec)"
            };
            List<int> skipedIndexes;
            // All four event rows go through the column check before any is loaded.
            if (!AddGroupColumns(secondaryUserMemory, columnsNames, new[] { event0Row, event1Row, event2Row, event3Row }, result, out skipedIndexes))
            {
                return null;
            }

            // Slots are read backward from LastDataPointSlot in steps of one, so the rows run from
            // most recent to oldest. Each call adds its own row to the group.
            LoadOperatingPointData(result, event0Row, secondaryUserMemory, secondaryUserMemory.LastDataPointSlot);
            LoadOperatingPointData(result, event1Row, secondaryUserMemory, secondaryUserMemory.LastDataPointSlot - 1);
            LoadOperatingPointData(result, event2Row, secondaryUserMemory, secondaryUserMemory.LastDataPointSlot - 2);
            LoadOperatingPointData(result, event3Row, secondaryUserMemory, secondaryUserMemory.LastDataPointSlot - 3);

            return result;
        }

        /// <summary>
        /// Fills one row from a fault shutdown operating point. Values are read by index: 0 event
        /// code, 1 power, 2 to 4 bus voltage, temperature and torque, 5 time. All are shown as
        /// text, and a slot with no data shows dashes throughout.
        /// </summary>
        private void LoadOperatingPointData(MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> group,
            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> dataRow,
            SecondaryUserMemoryType6 userMemory,
            DataPointSlots slot)
        {
            var opPoints = userMemory.GetFaultShutdownOpPoint(slot);
            // Starts every cell as "-", so cells left untouched below still print a dash.
            var result = Enumerable.Repeat("-", opPoints.Length).ToArray();
            // A slot counts as empty when its first three values are each within 0.001 of zero.
            // For example {0, 0, 0.0005, 12, 40, 900} shows all dashes even though later values
            // are set.
            bool isEmpty = Array.TrueForAll(opPoints.Take(3).ToArray(), (x) => Math.Abs(x - 0.0f) < 0.001);
            if (isEmpty)
            {
                dataRow.Data = new MotorMemoryTypeText(result);
                AddGroupRow(userMemory, group, dataRow);
                return;
            }

            result[0] = opPoints[0].ToString();
            // Convert.ToUInt32 rounds the float to the nearest whole number, then
            // ComputeShaftPower scales it by the motor rating. For example 1000.4 becomes 1000,
            // and at rating _1_2 that gives 32. A negative value throws OverflowException, which
            // ProcessSecondaryMemory catches.
            result[1] = ComputeShaftPower(Convert.ToUInt32(opPoints[1]), userMemory.HorsePower).ToString();
            // The stored time value becomes an int and then seconds through TimeInSeconds. It is
            // then formatted by MotorTime.
            var timeString = new MotorTime(
                (int) userMemory.TimeInSeconds(Convert.ToInt32(opPoints[5]))).ToString();
            // Time text that begins with "13-222" is not shown. The text of MotorTime(0) appears
            // in its place.
            if (!timeString.StartsWith("13-222"))
            {
                result[5] = timeString;
            }
            else
            {
                result[5] = new MotorTime(0).ToString();
            }

            // Copies indices 2 up to Length - 2 as raw text. With six values this fills 2, 3 and 4
            // and leaves index 5, already set to the time, untouched.
            for (int i = 2; i < result.Length - 1; i++)
            {
                result[i] = opPoints[i].ToString();
            }

            dataRow.Data = new MotorMemoryTypeText(result);
            AddGroupRow(userMemory, group, dataRow);
        }

        /// <summary>
        /// Builds a mean row and a standard deviation row. There are three columns (bus voltage,
        /// module temperature and device temperature), plus an A/D check column for internal
        /// licences.
        /// </summary>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetStandardDeviationData(
            SecondaryUserMemoryType6 secondaryUserMemory)
        {
            MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> result = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>();
            result.GroupName = "StDev";

            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> meanRow;
            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> deviationRow;
            string[] columnNames;
            // The internal and external branches differ only in the fourth name pair and the
            // fourth column title. The arrays sized from columnNames below follow that count.
            if (LicenseProvider.IsInternalUse)
            {
                meanRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>()
                {
                    Header = "Mean",
                    PresentationType = DataPresentationType.Numeric_8ColumnsIncrementalForwardWithEmptyLast,
                    ParametersNames = new string[][]
                    {
                        new string[] {"eeX_Vbus_L", "eeX_Vbus_H"},
                        new string[] {"eeX_Tmod_L", "eeX_Tmod_H"},
                        new string[] {"eeX_Tdev_L", "eeX_Tdev_H"},
                        new string[] {"eeX_ADchk_L", "eeX_ADchk_H"},
                    }
                };
                deviationRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>()
                {
                    Header = "STDEV est.",
                    PresentationType = DataPresentationType.Numeric_8ColumnsIncrementalForwardWithEmptyLast,
                    ParametersNames = new string[][]
                    {
                        new string[] {"eeX_VbusDev_L", "eeX_VbusDev_H"},
                        new string[] {"eeX_TmodDev_L", "eeX_TmodDev_H"},
                        new string[] {"eeX_TdevDev_L", "eeX_TdevDev_H"},
                        new string[] {"eeX_ADchkDev_L", "eeX_ADchkDev_H"},
                    }
                };
                columnNames = new string[] { "Bus V", "Module Temp (ºC)", "Device Temp (ºC)", "A/D Check" };
            }
            else
            {
                meanRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>()
                {
                    Header = "Mean",
                    PresentationType = DataPresentationType.Numeric_8ColumnsIncrementalForwardWithEmptyLast,
                    ParametersNames = new string[][]
                    {
                        new string[] {"eeX_Vbus_L", "eeX_Vbus_H"},
                        new string[] {"eeX_Tmod_L", "eeX_Tmod_H"},
                        new string[] {"eeX_Tdev_L", "eeX_Tdev_H"}
                    }
                };
                deviationRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>()
                {
                    Header = "STDEV est.",
                    PresentationType = DataPresentationType.Numeric_8ColumnsIncrementalForwardWithEmptyLast,
                    ParametersNames = new string[][]
                    {
                        new string[] {"eeX_VbusDev_L", "eeX_VbusDev_H"},
                        new string[] {"eeX_TmodDev_L", "eeX_TmodDev_H"},
                        new string[] {"eeX_TdevDev_L", "eeX_TdevDev_H"}
                    }
                };
                columnNames = new string[] { "Bus V", "Module Temp (ºC)", "Device Temp (ºC)" };
            }

            result.ColumnNames = new List<string>();
            List<int> skipedIndexes;
            if (!AddGroupColumns(secondaryUserMemory, columnNames, new[] { meanRow, deviationRow }, result, out skipedIndexes))
            {
                return null;
            }


            // A zero array as long as the column list receives the first N values of GetStDevMean.
            // For example, a non-internal licence copies three and ignores any fourth. The source
            // must hold at least N values, or Array.Copy throws ArgumentException.
            double[] meanData = Enumerable.Repeat<double>(0, columnNames.Length).ToArray();
            Array.Copy(secondaryUserMemory.GetStDevMean(), meanData, meanData.Length);
            meanRow.Data = new MotorMemoryTypeDouble(meanData);

            AddGroupRow(secondaryUserMemory, result, meanRow);

            // Same sizing and copy rule for the deviation values from GetStDevMeanDeviation.
            double[] stDevData = Enumerable.Repeat<double>(0, columnNames.Length).ToArray();

            Array.Copy(secondaryUserMemory.GetStDevMeanDeviation(), stDevData, stDevData.Length);

            deviationRow.Data = new MotorMemoryTypeDouble(stDevData);
            AddGroupRow(secondaryUserMemory, result, deviationRow);

            return result;
        }

        /// <summary>
        /// Builds a four-column table. It has a temperature range label row, then time spent in
        /// each temperature band, a blank separator row, a voltage range label row, and time spent
        /// in each voltage band.
        /// </summary>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetVoltageAndTemperatureData(
            SecondaryUserMemoryType6 secondaryUserMemory)
        {
            MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> result = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>();
            result.GroupName = "Voltage / Temperature";

            // Label row with no header or parameter names. Its fixed range text is set after the
            // column check.
            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> temperatureRangeRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>();
            temperatureRangeRow.PresentationType = DataPresentationType.Numeric_8ColumnsIncrementalForwardWithEmptyLast;

            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> temperatureTimeRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>();
            temperatureTimeRow.PresentationType = DataPresentationType.Numeric_8ColumnsIncrementalForwardWithEmptyLast;
            temperatureTimeRow.Header = "Module Temp (ºC)";
            temperatureTimeRow.ParametersNames = new string[][]
           {
               new string[] { "eeTimeAtTemp_0_L", "eeTimeAtTemp_0_H"},
               new string[] { "eeTimeAtTemp_1_L", "eeTimeAtTemp_1_H"},
               new string[] { "eeTimeAtTemp_2_L", "eeTimeAtTemp_2_H"},
               new string[] { "eeTimeAtTemp_3_L", "eeTimeAtTemp_3_H"}
           };

            // Blank spacer row between the temperature block and the voltage block.
            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> separatorRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>();
            separatorRow.PresentationType = DataPresentationType.Numeric_8ColumnsIncrementalForwardWithEmptyLast;

            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> voltageRangeRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>();
            voltageRangeRow.PresentationType = DataPresentationType.Numeric_8ColumnsIncrementalForwardWithEmptyLast;

            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> voltageTimeRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>();
            voltageTimeRow.PresentationType = DataPresentationType.Numeric_8ColumnsIncrementalForwardWithEmptyLast;
            voltageTimeRow.Header = "Bus Voltage (V)";
            voltageTimeRow.ParametersNames = new string[][]
           {
               new string[] { "eeTimeAtVolt_0_L", "eeTimeAtVolt_0_H"},
               new string[] { "eeTimeAtVolt_1_L", "eeTimeAtVolt_1_H"},
               new string[] { "eeTimeAtVolt_2_L", "eeTimeAtVolt_2_H"},
               new string[] { "eeTimeAtVolt_3_L", "eeTimeAtVolt_3_H"}
           };

            result.ColumnNames = new List<string>();
            var columnsNames = new List<string>() { "Low", "Medimum Low", "Medium High", "High" };
            List<int> skipedIndexes;
            // The five rows are passed in display order. Rows appear in the group in the order
            // they are added below.
            if (!AddGroupColumns(secondaryUserMemory, columnsNames, new[] { temperatureRangeRow, temperatureTimeRow, separatorRow, voltageRangeRow, voltageTimeRow }, result, out skipedIndexes))
            {
                return null;
            }

            // The range label rows and the separator go straight into result.Rows, bypassing
            // AddGroupRow. The two time rows go through AddGroupRow.
            temperatureRangeRow.Data = new MotorMemoryTypeText("45 - 65 ºC", "65 - 75 ºC", "75 - 85 ºC", "> 85 ºC");
            result.Rows.Add(temperatureRangeRow);

            // The time values are already strings from the memory model. They go in column order
            // from low band to high band.
            var temperatureTimeData = Enumerable.Repeat(string.Empty, columnsNames.Count).ToArray();
            temperatureTimeData[0] = secondaryUserMemory.TimeInLowTemp;
            temperatureTimeData[1] = secondaryUserMemory.TimeInMediumLowTemp;
            temperatureTimeData[2] = secondaryUserMemory.TimeInMediumHighTemp;
            temperatureTimeData[3] = secondaryUserMemory.TimeInHighTemp;
            temperatureTimeRow.Data = new MotorMemoryTypeText(temperatureTimeData);

            AddGroupRow(secondaryUserMemory, result, temperatureTimeRow);

            // Four empty strings keep the separator the same width as the other rows.
            separatorRow.Data = new MotorMemoryTypeText("", "", "", "");
            result.Rows.Add(separatorRow);

            voltageRangeRow.Data = new MotorMemoryTypeText("106 - 260V", "260 - 390V", "390 - 400V", "> 400V");
            result.Rows.Add(voltageRangeRow);
            var voltageTimeData = Enumerable.Repeat(string.Empty, columnsNames.Count).ToArray();
            voltageTimeData[0] = secondaryUserMemory.TimeInLowVoltage;
            voltageTimeData[1] = secondaryUserMemory.TimeInMediumLowVoltage;
            voltageTimeData[2] = secondaryUserMemory.TimeInMediumHighVoltage;
            voltageTimeData[3] = secondaryUserMemory.TimeInHighVoltage;
            voltageTimeRow.Data = new MotorMemoryTypeText(voltageTimeData);

            AddGroupRow(secondaryUserMemory, result, voltageTimeRow);

            return result;
        }

        /// <summary>
        /// Builds a twelve-month row of NFC read counts, which GetDiagnosticInfo requests only for
        /// internal licences.
        /// </summary>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetNFCReadsGroup(
            SecondaryUserMemoryType6 secondaryUserMemory)
        {
            MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> result = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>();
            result.GroupName = "NFC Reads by Month";

            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> nfcReadsRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>();
            nfcReadsRow.Header = "NFC Reads";
            nfcReadsRow.PresentationType = DataPresentationType.Numeric_8ColumnsIncrementalForwardWithEmptyLast;
            // One single-name slot per month, eeNFCreads_0 to eeNFCreads_11.
            nfcReadsRow.ParametersNames = new string[12][];

            for (int i = 0; i < nfcReadsRow.ParametersNames.Length; i++)
            {
                nfcReadsRow.ParametersNames[i] = new string[] { $"eeNFCreads_{i}" };
            }
            var columnNames = Enumerable.Range(1, 12).Select(x => x.ToString()).ToList();
            result.ColumnNames = new List<string>();
            List<int> skipedIndexes;
            if (!AddGroupColumns(secondaryUserMemory, columnNames, new[] { nfcReadsRow }, result, out skipedIndexes))
            {
                return null;
            }

            var nfcReads = new uint[secondaryUserMemory.NFCReadsByMonth.Length];
            // The readings count as absent only when every month equals 255; then all months stay
            // 0. Otherwise non-skipped months are copied, and skipped months stay 0 in place.
            bool isNFCReadValid = !Array.TrueForAll(secondaryUserMemory.NFCReadsByMonth, (v) => v == 255);

            if (isNFCReadValid)
            {
                for (int i = 0; i < nfcReads.Length; i++)
                {
                    if (!skipedIndexes.Contains(i))
                    {
                        nfcReads[i] = secondaryUserMemory.NFCReadsByMonth[i];
                    }
                }
            }

            nfcReadsRow.Data =
                new MotorMemoryTypeNumericUnsignedNonReal(nfcReads);

            AddGroupRow(secondaryUserMemory, result, nfcReadsRow);

            return result;
        }


        /// <summary>
        /// Builds one row of shutdown counts by cause: current trip, undervoltage, overvoltage,
        /// user abort, coherence trip and locked rotor trip.
        /// </summary>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetShutdownEventCountersGroup(
            SecondaryUserMemoryType6 secondaryUserMemory)
        {
            MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> result = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>();
            result.GroupName = "Shutdown Counters";

            #region Shutdown current trip row
            // Six low/high name pairs in the same order as the titles. Column index i matches pair
            // i.
            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> shutdownCountRow =
                new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>()
                {
                    Header = "Count",
                    PresentationType = DataPresentationType.Numeric_8ColumnsIncrementalForwardWithEmptyLast,
                    ParametersNames = new string[][]
                        {new string[] {"eeCurrTrip_L", "eeCurrTrip_H"},
                         new string[]{"eeUVtrip_L",  "eeUVtrip_H"},
                         new string[]{"eeOVtrip_L",  "eeOVtrip_H"},
                         new string[]{"eeUserAbort_L", "eeUserAbort_H"},
                         new string[]{"eeCoherTrip_L",  "eeCoherTrip_H"},
                         new string[]{"eeLRTrip_L", "eeLRTrip_H"}}
                };
            #endregion

            #region Count titles
            List<string> titles = new List<string>()
            {
                "Current Trip",
                "Undervoltage",
                "Overvoltage",
                "User Abort",
                "Coherence Trip",
                "Lck Rotor Trip"
            };
            #endregion

            #region Adding columns to the result set
            result.ColumnNames = new List<string>();
            // skipedIndexes is declared inline here. Index 0 to 5 matches the titles in order.
            bool isValid = AddGroupColumns(secondaryUserMemory,
                titles,
                new[] { shutdownCountRow },
                result,
                out var skipedIndexes);

            if (!isValid)
            {
                return null;
            }
            #endregion

            var shutdownCurrenTrip = secondaryUserMemory.CurrentTripShutdowns;
            var shutdownUnderVoltage = secondaryUserMemory.UnderVoltageShutdowns;
            var shutdownOverVoltage = secondaryUserMemory.OverVoltageShutdowns;
            var userAbort = secondaryUserMemory.UserAbortShutdowns;
            var coherenceCheck = secondaryUserMemory.CoherenceCheckShutdowns;
            var lockedRotor =
                secondaryUserMemory.LockedRotorTripShutdowns;


            // The row counts as valid when any one counter differs from 0xFFFF. In that case every
            // non-skipped counter is shown as stored, including any that are 0xFFFF.
            bool isValidData = (shutdownCurrenTrip != 0xFFFF) || (shutdownUnderVoltage != 0xFFFF) ||
                               (shutdownOverVoltage != 0xFFFF) || (userAbort != 0xFFFF) ||
                               (coherenceCheck != 0xFFFF) || (lockedRotor != 0xFFFF);

            if (isValidData)
            {
                // Skipped causes are left out, not zeroed, so the row shrinks. For example,
                // skipping index 1 gives five values: current trip, overvoltage, user abort,
                // coherence and locked rotor.
                var shutdownCountList = new List<uint>();
                if (!skipedIndexes.Contains(0))
                {
                    shutdownCountList.Add((uint)secondaryUserMemory.CurrentTripShutdowns);
                }

                if (!skipedIndexes.Contains(1))
                {
                    shutdownCountList.Add((uint)secondaryUserMemory.UnderVoltageShutdowns);
                }

                if (!skipedIndexes.Contains(2))
                {
                    shutdownCountList.Add((uint)secondaryUserMemory.OverVoltageShutdowns);
                }

                if (!skipedIndexes.Contains(3))
                {
                    shutdownCountList.Add((uint)secondaryUserMemory.UserAbortShutdowns);
                }

                if (!skipedIndexes.Contains(4))
                {

                    shutdownCountList.Add((uint)secondaryUserMemory.CoherenceCheckShutdowns);
                }

                if (!skipedIndexes.Contains(5))
                {
                    shutdownCountList.Add((uint)secondaryUserMemory.LockedRotorTripShutdowns);
                }

                shutdownCountRow.Data =
                    new MotorMemoryTypeNumericUnsignedNonReal(shutdownCountList.ToArray());
            }
            else
            {
                // When every counter is 0xFFFF, the row gets one zero per entry in
                // result.ColumnNames, as it stands after AddGroupColumns.
                shutdownCountRow.Data =
                    new MotorMemoryTypeNumericUnsignedNonReal(Enumerable.Repeat((uint)0,result.ColumnNames.Count).ToArray());
            }

            AddGroupRow(secondaryUserMemory, result, shutdownCountRow);

            return result;
        }

        /// <summary>
        /// Builds baseline and current rows of average power, average cycle time and run time per
        /// month. Raw values are then turned into watts and minutes.
        /// </summary>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetRunProfileGroup(
            SecondaryUserMemoryType6 secondaryUserMemory)
        {
            MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> result = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>();
            result.GroupName = "Run Profile";
            result.ColumnsCategoryName = "Month";

            var presentationType = DataPresentationType.Numeric_12ColumnsIncrementalForward;
            var profileBaseline = secondaryUserMemory.BaselineYearRunProfile;
            var profileCurrent = secondaryUserMemory.CurrentYearRunProfile;
            // The headers drive the later conversion. "Avg Power" is scaled to watts, and any
            // header containing "Time" is scaled to minutes.
            List<Tuple<string, string>> rows = new List<Tuple<string, string>>()
            {
                Tuple.Create("Avg Power", "Shaft Watts (W)"),
                Tuple.Create("Avg Cycle Time", "Minutes"),
                Tuple.Create("Run Time", "Minutes")
            };


            // Uses the same three-row builder as the system trend group. The first, second and
            // third tuple fields map to Avg Power, Avg Cycle Time and Run Time.
            List<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> baselineRows =
                CreateMaxPowerSpeedDemandRows(presentationType, rows, "Baseline", profileBaseline);
            List<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> currentRows =
                CreateMaxPowerSpeedDemandRows(presentationType, rows, "Current", profileCurrent);


            
            var columnsNames = Enumerable.Range(1, 12).Select(x => x.ToString()).ToList();;
            result.ColumnNames = new List<string>();
            List<int> skipedIndexes;
            if (!AddGroupColumns(secondaryUserMemory, columnsNames, baselineRows.Concat(currentRows).ToList(), result,
                out skipedIndexes))
            {
                return null;
            }

            // Baseline rows load first. Each row is added only if AddGroupRow accepts it, and
            // skipped months are removed from the values.
            LoadProfileGroupData(secondaryUserMemory, result, baselineRows, profileBaseline,
                skipedIndexes);
            LoadProfileGroupData(secondaryUserMemory, result, currentRows, profileCurrent, skipedIndexes);
            if (result.Rows.Count == 0)
            {
                return null;
            }

            // Iterates over a copy of the rows and overwrites the elements of each row's object[]
            // value in place. Rows from both years are converted the same way.
            result.Rows.ToList().ForEach(row =>
            {
                if (row.Header.Contains("Time"))
                {
                    for (int i = 0; i < row.Data.Value.Length; i++)
                    {
                        // A raw 255 becomes 0. Any other value is unboxed as double and converted
                        // to minutes. For example, raw 30 gives 30 * 6.4 / 60 = 3.2.
                        if (Convert.ToUInt32((row.Data.Value[i])) != 255)
                        {
                            row.Data.Value[i] =
                                Math.Round(((double) row.Data.Value[i] * TIME_CONVERSION_FACTOR / 60), 1);
                        }
                        else
                        {
                            row.Data.Value[i] = 0;
                        }
                    }
                }
                else if (row.Header.Contains("Avg Power"))
                {
                    // A raw 255 becomes 0. Otherwise the value is multiplied by 256 and passed to
                    // ComputeShaftPower, so the cell changes from a double to a uint. For example,
                    // raw 4 at rating _1_2 gives 1024 * 0.0323 = 33.08, shown as 33.
                    for (int i = 0; i < row.Data.Value.Length; i++)
                    {
                        if (Convert.ToUInt32((row.Data.Value[i])) != 255)
                        {
                            row.Data.Value[i] = ComputeShaftPower((Convert.ToUInt32((row.Data.Value[i])) * 256),
                                secondaryUserMemory.HorsePower);
                        }
                        else
                        {
                            row.Data.Value[i] = 0;
                        }
                    }
                }
            });

            return result;
        }

        /// <summary>
        /// Converts a unitless power reading to shaft watts by multiplying by a fixed factor for
        /// each HorsePower rating and rounding to a whole number. A rating not listed leaves the
        /// factor at 0, so the result is 0. The product is taken in float before it is rounded as a
        /// double, with Math.Round rounding halves to even. For example, 2000 at _1_4 gives 32.3,
        /// which rounds to 32.
        /// </summary>
        private uint ComputeShaftPower(uint unitlessPower, HorsePower hp)
        {
            float number = 0;
            switch (hp)
            {
                case HorsePower.OneEighth:
                    number = 0.008075f;
                    break;
                case HorsePower.OneSixth:
                    number = 0.010766666f;
                    break;
                case HorsePower.OneQuarter:
                    number = 0.01615f;
                    break;
                case HorsePower.OneFifth:
                    number = 0.020187499f;
                    break;
                case HorsePower.OneThird:
                    number = 0.024225f;
                    break;
                case HorsePower.OneHalf:
                    number = 0.0323f;
                    break;
            }

            return (uint) Math.Round((double) (unitlessPower * number), 0);
        }

        /// <summary>
        /// Builds baseline and current rows of monthly maximum power, speed and demand. It converts
        /// them to watts, RPM and percent, then adds Power / Demand and RPM / Demand ratio rows for
        /// each year and a power threshold.
        /// </summary>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetSystemTrendGroup(
            SecondaryUserMemoryType6 secondaryUserMemory)
        {
            MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> result = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>();
            result.GroupName = "System Trend";
            result.ColumnsCategoryName = "Month";

            var presentationType = DataPresentationType.Numeric_12ColumnsIncrementalForward;
            var profileBaseline = secondaryUserMemory.BaselineYearSystemTrend;
            var profileCurrent = secondaryUserMemory.CurrentYearSystemTrend;
            // The exact header text matters. The conversion below matches it with Equals, and the
            // ratio step selects rows by these same strings.
            List<Tuple<string, string>> rows = new List<Tuple<string, string>>()
            {
                Tuple.Create("Max Power", "Shaft Watts (W)"),
                Tuple.Create("Speed", "RPM"),
                Tuple.Create("Demand", "Percentage (%)")
            };


            List<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> baselineRows =
                CreateMaxPowerSpeedDemandRows(presentationType, rows, "Baseline", profileBaseline);
            List<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> currentRows =
                CreateMaxPowerSpeedDemandRows(presentationType, rows, "Current", profileCurrent);


            var columnsNames = Enumerable.Range(1, 12).Select(x => x.ToString()).ToList();; 
            result.ColumnNames = new List<string>();
            List<int> skipedIndexes;
            if (!AddGroupColumns(secondaryUserMemory, columnsNames, baselineRows.Concat(currentRows).ToList(), result,
                out skipedIndexes))
            {
                return null;
            }

            LoadProfileGroupData(secondaryUserMemory, result, baselineRows, profileBaseline,
                skipedIndexes);
            LoadProfileGroupData(secondaryUserMemory, result, currentRows, profileCurrent, skipedIndexes);
            if (result.Rows.Count == 0)
            {
                return null;
            }

            // Each branch converts one row type and returns, so a row gets at most one conversion.
            // A raw 255 becomes 0 in every branch.
            result.Rows.ToList().ForEach(row =>
            {
                // Speed is raw * 256 / 22, rounded to a whole number. For example, raw 10 gives
                // 2560 / 22 = 116.4, shown as 116.
                if (row.Header.Equals("Speed", StringComparison.CurrentCulture))
                {
                    for (int i = 0; i < row.Data.Value.Length; i++)
                    {
                        if (Convert.ToUInt32((row.Data.Value[i])) != 255)
                        {
                            row.Data.Value[i] =
                                (uint) (Math.Round((double)((Convert.ToUInt32((row.Data.Value[i])) * 256) / (float)22.0), 0));
                        }
                        else
                        {
                            row.Data.Value[i] = 0;
                        }
                    }

                    return;
                }

                // Max power goes through the same times-256 scaling and ComputeShaftPower as Avg
                // Power in the run profile.
                if (row.Header.Equals("Max Power", StringComparison.CurrentCulture))
                {
                    for (int i = 0; i < row.Data.Value.Length; i++)
                    {
                        if (Convert.ToUInt32((row.Data.Value[i])) != 255)
                        {
                            row.Data.Value[i] = ComputeShaftPower(
                                (Convert.ToUInt32((row.Data.Value[i])) * 256),
                                secondaryUserMemory.HorsePower);
                        }
                        else
                        {
                            row.Data.Value[i] = 0;
                        }
                    }

                    return;
                }

                // Demand is raw * 100 / 255 as a whole percentage. For example, raw 128 gives
                // 50.2, shown as 50, and raw 254 gives 99.6, shown as 100.
                if (row.Header.Equals("Demand", StringComparison.CurrentCulture))
                {
                    for (int i = 0; i < row.Data.Value.Length; i++)
                    {
                        if (Convert.ToUInt32((row.Data.Value[i])) != 255)
                        {
                            row.Data.Value[i] =
                                (uint) Math.Round((double)((float)(Convert.ToUInt32((row.Data.Value[i]))* 100) / 255f),
                                    0);
                        }else
                        {
                            row.Data.Value[i] = 0;
                        }
                    }
                }
            });

            // The selection is turned into a list before AddCalculatedRow appends to result.Rows,
            // so the group's rows are not enumerated while they change. Max Power and Speed were
            // added before Demand, so the numerator row comes first and Demand is the divisor.
            if (result.Rows.Any(row => row.Header == rows[2].Item1))
            {
                AddCalculatedRow(
                    result.Rows.Where(row => row.RowGroup == "Baseline" && new string[] {rows[0].Item1, rows[2].Item1}.Contains(row.Header)).ToList(),
                    result.Rows,
                    "Baseline",
                    "Power / Demand",
                    DataPresentationType.Numeric_8ColumnsIncrementalForward
                );

                AddCalculatedRow(
                    result.Rows.Where(row => row.RowGroup == "Baseline" && new string[] {rows[1].Item1, rows[2].Item1}.Contains(row.Header)).ToList(),
                    result.Rows,
                    "Baseline",
                    "RPM / Demand",
                    DataPresentationType.Numeric_8ColumnsIncrementalForward
                );
            }

            // Same two ratios for the current-year rows, under the same test for a Demand row. The
            // new rows are appended after the baseline ratio rows.
            if (result.Rows.Any(row => row.Header == rows[2].Item1))
            {
                AddCalculatedRow(
                    result.Rows.Where(row => row.RowGroup == "Current" && new string[] {rows[0].Item1, rows[2].Item1}.Contains(row.Header)).ToList(),
                    result.Rows,
                    "Current",
                    "Power / Demand",
                    DataPresentationType.Numeric_8ColumnsIncrementalForward
                );
                
                AddCalculatedRow(
                    result.Rows.Where(row => row.RowGroup == "Current" && new string[] {rows[1].Item1, rows[2].Item1}.Contains(row.Header)).ToList(),
                    result.Rows,
                    "Current",
                    "RPM / Demand",
                    DataPresentationType.Numeric_8ColumnsIncrementalForward
                );
            }

            // The threshold goes to ComputeShaftPower as stored, without the times-256 scaling
            // used for the monthly values. It is kept as text in ExtraData.
            result.ExtraData.Add("Pwr Threshold",
                ComputeShaftPower(secondaryUserMemory.SystemTrendPowerThreshold,
                    secondaryUserMemory.HorsePower).ToString());
            return result;
        }

        /// <summary>
        /// Makes three rows that share a presentation type and row group. Headers and units come
        /// from rows[0..2], and one parameter name per month comes from the keys in data. Values
        /// are loaded later by LoadProfileGroupData.
        /// </summary>
        private static List<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> CreateMaxPowerSpeedDemandRows(
            DataPresentationType presentationType,
            List<Tuple<string, string>> rows,
            string rowGroup,
            Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>[] data)
        {
            var rowsCollection = new List<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>>()
            {
                new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>()
                {
                    PresentationType = presentationType,
                    Header = rows[0].Item1,
                    Unit = rows[0].Item2,
                    RowGroup = rowGroup,
                    ParametersNames = new string[data.Length][]
                },
                new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>()
                {
                    PresentationType = presentationType,
                    Header = rows[1].Item1,
                    Unit = rows[1].Item2,
                    RowGroup = rowGroup,
                    ParametersNames = new string[data.Length][]
                },
                new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>()
                {
                    PresentationType = presentationType,
                    Header = rows[2].Item1,
                    Unit = rows[2].Item2,
                    RowGroup = rowGroup,
                    ParametersNames = new string[data.Length][]
                }
            };


            for (int i = 0; i < data.Length; i++)
            {
                rowsCollection[0].ParametersNames[i] = new string[] { data[i].Item1.Key };
                rowsCollection[1].ParametersNames[i] = new string[] { data[i].Item2.Key };
                rowsCollection[2].ParametersNames[i] = new string[] { data[i].Item3.Key };
            }

            return rowsCollection;
        }

        /// <summary>
        /// Builds one row counting start retries that ended in timeout, RAS, brownout and coherence
        /// failure. Returns null if the columns or the row are not accepted.
        /// </summary>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetStartRetriesGroup(
            SecondaryUserMemoryType6 secondaryUserMemory)
        {
            MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> result = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>();
            result.GroupName = "Start Retries";

            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> totalMonthsRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>();
            totalMonthsRow.Header = "Retries";
            totalMonthsRow.PresentationType = DataPresentationType.Numeric_8ColumnsIncrementalForwardWithEmptyLast;
            // Four low/high name pairs in the same order as the four titles.
            totalMonthsRow.ParametersNames = new string[][]
                {new string[] {"eeStartTmoCnt_L", "eeStartTmoCnt_H"},
                    new string[] {"eeStartRasCnt_L", "eeStartRasCnt_H"},
                    new string[]{"eeStartUVCnt_L",  "eeStartUVCnt_H"},
                    new string[]{"eeStartCohCnt_L",  "eeStartCohCnt_H"}};

            List<string> titles = new List<string>() { "With Timeout",
                        "With RAS",
                        "With Brownout",
                        "With Coherence"};
            result.ColumnNames = new List<string>();
            
            bool isValid = AddGroupColumns(secondaryUserMemory,
                titles,
                new[] { totalMonthsRow },
                result,
                out var skipedIndexes);

            if (!isValid)
            {
                return null;
            }

            // The row is added before it has data. If AddGroupRow declines it, the whole group is
            // dropped as null.
            bool result2 = AddGroupRow(secondaryUserMemory,
                result,
                totalMonthsRow);
            if (!result2)
            {
                return null;
            }

            // If any counter differs from 0xFFFF, all four are shown as stored. Otherwise the row
            // holds four zeros. Rows[0] is this row, because it is the only one added to the new
            // group.
            if (secondaryUserMemory.RetriesWithTimeout != 0xFFFF ||
                secondaryUserMemory.RetriesWithRAS != 0xFFFF ||
                secondaryUserMemory.RetriesWithUndervoltage != 0xFFFF ||
                secondaryUserMemory.RetriesWithCoherenceFail != 0xFFFF)
            {
                result.Rows[0].Data = new MotorMemoryTypeNumericUnsignedNonReal(
                    secondaryUserMemory.RetriesWithTimeout,
                    secondaryUserMemory.RetriesWithRAS,
                    secondaryUserMemory.RetriesWithUndervoltage,
                    secondaryUserMemory.RetriesWithCoherenceFail);
            }
            else
            {
                result.Rows[0].Data =
                    new MotorMemoryTypeNumericUnsignedNonReal(
                        Enumerable.Repeat((uint)0, titles.Count).ToArray());
            }
            
            return result;
        }

        /// <summary>
        /// Copies the code and count values for every month not in skipedIndexes, so skipped months
        /// are removed. For example, twelve months with {0, 1} skipped give ten values. Each row's
        /// Data is set only if AddGroupRow accepts that row.
        /// </summary>
        private void LoadULFaultsGroupData(SecondaryUserMemoryType6 secondaryUserMemory,
            MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> group,
            IReadOnlyList<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> rowsCollection,
            IReadOnlyList<Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>>> ulFaultsData,
            IReadOnlyList<int> skipedIndexes)
        {
            var codes = new List<uint>();
            var counts = new List<uint>();
            for (int i = 0; i < ulFaultsData.Count; i++)
            {
                if (!skipedIndexes.Contains(i))
                {
                    codes.Add(ulFaultsData[i].Item1.Value);
                    counts.Add(ulFaultsData[i].Item2.Value);
                }
            }

            // Because the row is added before Data is set, a declined row never receives values.
            if (AddGroupRow(secondaryUserMemory, group, rowsCollection[0]))
            {
                rowsCollection[0].Data =
                    new MotorMemoryTypeNumericUnsignedNonReal(codes.ToArray());
            }

            if (AddGroupRow(secondaryUserMemory, group, rowsCollection[1]))
            {
                rowsCollection[1].Data = new MotorMemoryTypeNumericUnsignedNonReal(counts.ToArray());
            }
        }

        /// <summary>
        /// Same pattern as LoadULFaultsGroupData, for three values per month. The uint values
        /// become doubles, which the run profile and system trend conversions later unbox.
        /// </summary>
        private void LoadProfileGroupData(SecondaryUserMemoryType6 secondaryUserMemory,
            MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> group,
            IReadOnlyList<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> rowsCollection,
            IReadOnlyList<Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>,
                KeyValuePair<string, uint>>> profileData,
            IReadOnlyList<int> skipedIndexes)
        {
            List<double> maxPower = new List<double>();
            List<double> runSpeed = new List<double>();
            List<double> runDemand = new List<double>();
            for (int i = 0; i < profileData.Count; i++)
            {
                if (!skipedIndexes.Contains(i))
                {
                    maxPower.Add(profileData[i].Item1.Value);
                    runSpeed.Add(profileData[i].Item2.Value);
                    runDemand.Add(profileData[i].Item3.Value);
                }
            }

           
            if (AddGroupRow(secondaryUserMemory, group, rowsCollection[0]))
            {
                rowsCollection[0].Data =
                    new MotorMemoryTypeDouble(maxPower.ToArray());
            }

            if (AddGroupRow(secondaryUserMemory, group, rowsCollection[1]))
            {
                rowsCollection[1].Data = new MotorMemoryTypeDouble(runSpeed.ToArray());
            }

            if (AddGroupRow(secondaryUserMemory, group, rowsCollection[2]))
            {
                rowsCollection[2].Data = new MotorMemoryTypeDouble(runDemand.ToArray());
            }
        }

        /// <summary>
        /// Adds a ratio row in which each column is the first row's value divided by the second
        /// row's value, rounded to two decimals. A zero divisor leaves 0. For example, 33 W over 50
        /// % gives 0.66. The new row is appended to sourceData, after every row already there.
        /// </summary>
        private void AddCalculatedRow(IList<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> rowsCollection,
            ICollection<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> sourceData,
            string rowGroup, string rowHeader,
            DataPresentationType presentationType)
        {
            // The result is sized from the first row, so the two rows are expected to have equal
            // lengths.
            var calculatedValue = Enumerable.Repeat(0.0, ((object[])rowsCollection[0].Data.Value).Length).ToArray();

            for (int i = 0; i < ((object[])rowsCollection[0].Data.Value).Length; i++)
            {
                if (Convert.ToUInt32(rowsCollection[1].Data[i]) != 0)
                {
                    calculatedValue[i] = Math.Round((Convert.ToDouble(rowsCollection[0].Data[i]) / (uint)rowsCollection[1].Data[i]), 2);
                }
            }

            sourceData.Add(new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>()
            {
                PresentationType = presentationType,
                Header = rowHeader,
                RowGroup = rowGroup,
                Data = new MotorMemoryTypeDouble(calculatedValue)
            });
        }

        /// <summary>
        /// Collects the report groups in display order. The totals and additional totals come
        /// first, then internal-only UL faults, OOP, NFC and shutdown counters, then run profile,
        /// system trend, start retries, line voltages, internal-only fault operating points,
        /// standard deviation, and voltage and temperature.
        /// </summary>
        protected override MotorMemoryDiagnosticGridDataCollection<IMotorMemoryDiagnosticDataType>
            GetDiagnosticInfo(
                SecondaryUserMemory secondaryUserMemory)
        {
            // The builders below read properties from this cast result, so the input must be a
            // SecondaryUserMemoryType6.
            var userMemory = secondaryUserMemory as SecondaryUserMemoryType6;

            MotorMemoryDiagnosticGridDataCollection<IMotorMemoryDiagnosticDataType> results =
                new MotorMemoryDiagnosticGridDataCollection<IMotorMemoryDiagnosticDataType>();
            results.CollectionName = "Diagnostic Info / Charts";


            // These two take the base-typed memory. The additional totals group is built by the
            // base generic method with ULFaultDecoder.
            AddGroupIfValid(GetTotalsDataGroup(secondaryUserMemory), results);
            AddGroupIfValid(GetAdditionalTotalsGroup<ULFaultDecoder>(secondaryUserMemory), results);

            // Any builder may return null, and that value is handed to AddGroupIfValid as is.
            if (LicenseProvider.IsInternalUse)
            {
                AddGroupIfValid(GetULFaultsGroup(userMemory), results);
                AddGroupIfValid(GetOOPAndBadPackets(userMemory), results);
                AddGroupIfValid(GetNFCReadsGroup(userMemory), results);
                AddGroupIfValid(GetShutdownEventCountersGroup(userMemory), results);
            }
           
            AddGroupIfValid(GetRunProfileGroup(userMemory), results);
            AddGroupIfValid(GetSystemTrendGroup(userMemory), results);
            AddGroupIfValid(GetStartRetriesGroup(userMemory), results);
            AddGroupIfValid(GetLineVoltages(userMemory), results);
            if (LicenseProvider.IsInternalUse)
            {
                AddGroupIfValid(GetOperatingPointsAtFaultsShutdown(userMemory), results);
            }
            AddGroupIfValid(GetStandardDeviationData(userMemory), results);
            AddGroupIfValid(GetVoltageAndTemperatureData(userMemory), results);

            return results;
        }

        /// <summary>
        /// Produces a collection holding one diagnostic model. The model carries identity fields,
        /// raw data, the diagnostic groups, the BlakBox type and the raw bytes. Any exception is
        /// logged under "BlaKBox" and null is returned, so callers must handle null.
        /// </summary>
        public override MotorMemoryDiagnosticModelCollection ProcessSecondaryMemory(
            SecondaryUserMemory secondaryUserMemory)
        {
            try
            {
                // The identity fields and raw data are filled before the groups are built. An
                // exception from either step ends in the same catch.
                var result = new MotorMemoryDiagnosticModel
                {
                    SerialNumberBase36 = secondaryUserMemory.SerialNumberAsBase36,
                    FirmwareVersion = secondaryUserMemory.Firmware,
                    HorsePower = new HorsePowerNames().Lookup(secondaryUserMemory.HorsePower),
                    RawData = GetDiagnosticRawData(secondaryUserMemory)
                };


                var diagnostics = GetDiagnosticInfo(secondaryUserMemory);
                result.DiagnosticsInfo = diagnostics.Groups;
                result.BlakBoxType = secondaryUserMemory.BlakBoxType;
                result.RawBytes = secondaryUserMemory.RawBytes();
                return new MotorMemoryDiagnosticModelCollection()
                {
                    Models = new ObservableCollection<MotorMemoryDiagnosticModel>()
                    {
                        result
                    }
                };
            }
            catch (Exception e)
            {
                // Covers exceptions from every builder, such as a negative conversion in
                // LoadOperatingPointData or a short source array in GetStandardDeviationData.
                Logger.Error(LogTypes.Exception, "BlaKBox", e.Message, e);
                return null;
            }
        }

        #region IMotorPWMSupport implementation

        /// <summary>
        /// Explicit interface property that reads and writes the inherited PerformanceTestMatrix
        /// directly.
        /// </summary>
        List<PerformanceTestMatrixItem> IMotorPWMSupport.PerformanceTestMatrix
        {
            get
            {
                return PerformanceTestMatrix;
            }
            set
            {
                PerformanceTestMatrix = value;
            }
        }

        /// <summary>
        /// Explicit interface method that returns the inherited GetAvailableTest result for the
        /// same modes.
        /// </summary>
        List<PerformanceTestTypes> IMotorPWMSupport.GetAvailableTest(RegulationMode regulationMode,
            OutputMode outputMode)
        {
            return GetAvailableTest(regulationMode, outputMode);
        }

        #endregion
    }
}
