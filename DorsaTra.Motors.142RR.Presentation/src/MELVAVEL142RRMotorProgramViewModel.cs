/*
 * Specializes the base motor program screen for this motor. Reading from the motor runs in the
 * background and picks the serial or NFC path by interface type. Printing defers to the base class
 * and logs any exception instead of letting it escape. Saving writes the customer, schema version
 * and tool version into the model before the base save runs.
 */
using System;
using System.Threading.Tasks;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Modules.MotorProgram.Properties;
using DorsaTra.Utilities.Logging;
using Telerik.Reporting;

namespace DorsaTra.Motors._142RR.Presentation.ViewModels
{
    public class MELVAVEL142RRMotorProgramViewModel : MotorProgramViewModel
    {
        private const string dataSourceDataMember = "GetProgramReportModel";

        public MELVAVEL142RRMotorProgramViewModel()
        {
        }

        /// <summary>
        /// Passes everything to the base constructor and also keeps the model in MotorProgramModel
        /// so it can be reached through that property.
        /// </summary>
        public MELVAVEL142RRMotorProgramViewModel(MotorProgramModel model, MotorType motorType, bool isEditMode = false,
            bool loadFromModel = false)
            : base(model, motorType, isEditMode, loadFromModel)
        {
            MotorProgramModel = model;
        }

        public MotorProgramModel MotorProgramModel { get; set; }

        protected override void OnReadFromMotor()
        {
            // The task is not awaited, so ReadMotorProgram has to catch its own exceptions, which
            // its catch block does.
            Task.Run(() => ReadMotorProgram());
        }

        protected override void OnPrint()
        {
            var reportProcessor = new InstanceReportSource();
            try
            {
                base.OnPrint();
            }
            catch (MotorProgramException ex)
            {
                Logger.Error(LogTypes.Application, Resources.LOGGING_MODULE_NAME, ex.Message, ex, "");
            }
            catch (Exception ex)
            {
                Logger.Error(LogTypes.Application, Resources.LOGGING_MODULE_NAME, ex.Message, ex, "");
            }
        }
        
        protected override void OnSave()
        {
            Model.Application.Customer = LicenseProvider.CustomerName;
            Model.Application.SchemaVersion = "30";
            var version = AssemblyHelper.GetApplicationVersion();
            Model.Application.Version = $"{version[0]}.{version[1]}.{version[2]}.{version[3]}";
            // The fields are set first so the saved data carries them.
            base.OnSave();
        }
        
        private void ReadMotorProgram()
        {
            // Zero means no notification is showing; if ShowNotification throws, id stays 0 and
            // the finally block skips hiding.
            int id = 0;
            
            try
            {
                id = InteractivityService.ShowNotification(
                    CommonResource.Msg_CheckingMotorConnection);

                if (IsSerialTypeInterface)
                {
                    // Passed by ref so the reader can replace the notification, and the finally
                    // block then hides whichever id is current.
                    ReadViaSerialBox(ref id);
                }
                else
                {
                    ReadViaNfc(ref id);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogTypes.Application, LogLevels.Info,
                    Resources.LOGGING_MODULE_NAME, CommonResource.Msg_ReadFromMotorError, null, "");

                Logger.Error(LogTypes.Exception, Resources.LOGGING_MODULE_NAME,
                    ex.Message, ex, "");
            }
            finally
            {
                // Reset on every exit path, whether the read succeeded or failed.
                _sharedVariablesService.InvertComm = false;

                if (id != 0)
                {
                    InteractivityService.HideNotification(id);
                }
            }
        }
    }
}
