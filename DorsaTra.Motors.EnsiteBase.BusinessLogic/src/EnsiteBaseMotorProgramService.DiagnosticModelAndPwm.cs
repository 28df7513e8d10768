/*
 * Turns one motor's secondary memory into a diagnostic collection and passes the base service's
 * performance-test members through the PWM-support interface. ProcessSecondaryMemory reads
 * identity fields, raw data, grouped diagnostics, report type and raw bytes from the same memory
 * object. If any step throws, it logs the error and returns null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.PWM;
using DorsaTra.Shared.ModulesCommunication.Models;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;
using DorsaTra.Utilities.Logging;

namespace DorsaTra.Motors.EnsiteBase.BusinessLogic
{
    public abstract partial class EnsiteBaseMotorProgramService<TUserMemory, TSecondaryUserMemory> : MotorProgramService<UserMemory, SecondaryUserMemoryType4>, IMotorProgramService, IMotorPWMSupport
    {
        #region Overrides of MotorProgramService

        public override MotorMemoryDiagnosticModelCollection ProcessSecondaryMemory(SecondaryUserMemory secondaryUserMemory)
        {
            // Exceptions from the memory accessors and the diagnostic helpers are caught here, so
            // callers must treat a null return as failure.
            try
            {
                var model = new MotorMemoryDiagnosticModel
                {
                    SerialNumberBase36 = secondaryUserMemory.SerialNumberAsBase36,
                    FirmwareVersion = secondaryUserMemory.Firmware,
                    HorsePower = new HorsePowerNames().Lookup(secondaryUserMemory.HorsePower),
                    RawData = this.GetDiagnosticRawData(secondaryUserMemory)
                };

                // Only the Groups of the diagnostic info are kept on the model.
                var diagnosticsInfo = this.GetDiagnosticInfo(secondaryUserMemory);

                model.DiagnosticsInfo = diagnosticsInfo.Groups;
                model.BlakBoxType = secondaryUserMemory.BlakBoxType;
                model.RawBytes = secondaryUserMemory.RawBytes();
                // The collection always holds exactly one model, built from this single memory
                // image.
                return new MotorMemoryDiagnosticModelCollection { Models = new ObservableCollection<MotorMemoryDiagnosticModel> { model } };
            }
            catch (Exception ex)
            {
                Logger.Error(LogTypes.Log, "BlaKBox", ex.Message, ex, "");
                return null;
            }
        }

        #endregion

        #region Implementation of IMotorPWMSupport

        List<PerformanceTestMatrixItem> IMotorPWMSupport.PerformanceTestMatrix
        {
            // Reads and writes go straight to the base property, so the interface and the base
            // class share one list.
            get { return base.PerformanceTestMatrix; }
            set { base.PerformanceTestMatrix = value; }
        }

        List<PerformanceTestTypes> IMotorPWMSupport.GetAvailableTest(RegulationMode regulationMode, OutputMode outputMode)
        {
            // Forwards unchanged, so the base class alone decides which tests a regulation and
            // output mode allow.
            return base.GetAvailableTest(regulationMode, outputMode);
        }

        #endregion

    }
}
