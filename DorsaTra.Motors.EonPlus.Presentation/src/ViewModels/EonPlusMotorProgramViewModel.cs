/*
 * Specializes the motor-program screen for one motor family. Printing gathers the application and
 * configuration settings into a flat report model of display strings, binds it to a Telerik report
 * instance, and hands that to the base print flow through ReportSource. Saving stamps the
 * application record with the customer, schema version and a four-part version before the base
 * save runs. Any exception while building the report is logged to file and not rethrown, so
 * ReportSource keeps its previous value and the base print is skipped.
 */
using System;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.Reports;
using DorsaTra.Modules.MotorProgram.Properties;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Motors.EonPlus.Infrastructure.Models.Reports;
using DorsaTra.Motors.EonPlus.Presentation.Properties;
using DorsaTra.Motors.EonPlus.Presentation.Reports;
using DorsaTra.Motors.EonPlus.Resources;
using DorsaTra.Utilities.Logging;
using Telerik.Reporting;

namespace DorsaTra.Motors.EonPlus.Presentation.ViewModels
{
    public class EonPlusMotorProgramViewModel : MotorProgramViewModel
    {
        private const string dataSourceDataMember = "GetProgramReportModel";


        public EonPlusMotorProgramViewModel()
        {
        }

        /// <summary>
        /// The model and flags pass straight to the base constructor, and the model is also kept in
        /// MotorProgramModel.
        /// </summary>
        public EonPlusMotorProgramViewModel(MotorProgramModel model, MotorType motorType, bool isEditMode = false,
                                            bool loadFromModel = false)
            : base(model, motorType, isEditMode, loadFromModel)
        {
            MotorProgramModel = model;
        }


        public MotorProgramModel MotorProgramModel { get; set; }


        protected override void OnPrint()
        {
            var ins = new InstanceReportSource();

            try
            {
                // The cast yields null when ConfigurationViewModel is some other type;
                // GetReportValues then throws on its first member access and the general catch
                // below logs it.
                var reportValues = GetReportValues(ApplicationDataViewModel.ApplicationModel, ConfigurationViewModel as EonPlusConfigurationViewModel);

                var objectDataSource = new ObjectDataSource
                {
                    DataSource = typeof(EonPlusProgramReportModel),
                    DataMember = dataSourceDataMember
                };

                objectDataSource.Parameters.Add(new ObjectDataSourceParameter("EonPlusProgramReportModel",
                                                                              typeof(EonPlusProgramReportModel),
                                                                              reportValues));


                ins = new InstanceReportSource();
                // The report binds directly to the single model instance; ReportSource must be
                // assigned before base.OnPrint runs, since that call follows it.
                var rep = new EonPlusReport { DataSource = reportValues };
                ins.ReportDocument = rep;

                ReportSource = ins;
                base.OnPrint();
            }
            catch (MotorProgramException ex)
            {
                // Both handlers log the same way with the same module name, so a
                // MotorProgramException is treated like any other failure and the caller sees no
                // error.
                Logger.Error(LogTypes.SendToFile,
                             DorsaTra.Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, ex.Message, ex);
            }
            catch (Exception ex)
            {
                Logger.Error(LogTypes.SendToFile,
                             DorsaTra.Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, ex.Message, ex);
            }
        }


        /// <summary>
        /// Converts every setting to a display string; each Selected* property is read with .Text
        /// or .Value without a null check, so none may be null.
        /// </summary>
        private EonPlusProgramReportModel GetReportValues(ApplicationDataModel applicationDataModel,
                                                          EonPlusConfigurationViewModel
                                                              eonPlusConfigurationViewModel)
        {
            var eonPlusProgramReportModel = new EonPlusProgramReportModel();

            eonPlusProgramReportModel.ReportTitle = Resource.ReportTitle;
            // DateTime uses the current culture's default format while Date is fixed to
            // month/day/year; each reads DateTime.Now separately.
            eonPlusProgramReportModel.DateTime = DateTime.Now.ToString();
            eonPlusProgramReportModel.Date = DateTime.Now.Date.ToString("MM/dd/yyyy");

            // Placeholder names are used when the application or program name is null or empty.
            string applicationName = CommonResource.NewApplication;
            string programName = CommonResource.NewProgram;
            if (!string.IsNullOrEmpty(applicationDataModel.Name))
            {
                applicationName = applicationDataModel.Name;
            }
            if (!string.IsNullOrEmpty(eonPlusConfigurationViewModel.Model.Name))
            {
                programName = eonPlusConfigurationViewModel.Model.Name;
            }

            var publishedStatus = EnumUtils<MotorProgramPublicationStatus>.GetDescription(eonPlusConfigurationViewModel.Model.PublicationStatus);
            // The three parts are joined with tildes, so an application "Plant A" and program "Fan
            // 1" give "Plant A~Fan 1~" followed by the status description.
            eonPlusProgramReportModel.ReportHeader = applicationName + "~" + programName + "~" + publishedStatus;
            eonPlusProgramReportModel.HorsePower = eonPlusConfigurationViewModel.SelectedHorsepower.Text;
            eonPlusProgramReportModel.Voltage = eonPlusConfigurationViewModel.SelectedVoltage.Text;
            eonPlusProgramReportModel.Mode = eonPlusConfigurationViewModel.SelectedMode.Text;
            eonPlusProgramReportModel.DirectionOfRotation = eonPlusConfigurationViewModel.SelectedDirectionOfRotation.Text;
            eonPlusProgramReportModel.OutputType = eonPlusConfigurationViewModel.SelectedOutputMode.Text;
            eonPlusProgramReportModel.RegulationMode = eonPlusConfigurationViewModel.SelectedRegulationMode.Text;

            // Duty-cycle values get their unit appended with no space, whereas the demand lines
            // below insert a space before the demand unit.
            eonPlusProgramReportModel.DutyCycleOff = eonPlusConfigurationViewModel.OffDutyCycle + CommonResource.DutyCycleUnitDescription;
            eonPlusProgramReportModel.DutyCycleMin = eonPlusConfigurationViewModel.MinimumDutyCycle + CommonResource.DutyCycleUnitDescription;
            eonPlusProgramReportModel.DutyCycleOn = eonPlusConfigurationViewModel.OnDutyCycle + CommonResource.DutyCycleUnitDescription;
            eonPlusProgramReportModel.DutyCycleMax = eonPlusConfigurationViewModel.MaximumDutyCycle + CommonResource.DutyCycleUnitDescription;
            eonPlusProgramReportModel.DemandOff = eonPlusConfigurationViewModel.OffDemand + " " + eonPlusConfigurationViewModel.DemandUnitDescription;
            eonPlusProgramReportModel.DemandMin = eonPlusConfigurationViewModel.MinimumDemand + " " +eonPlusConfigurationViewModel.DemandUnitDescription;
            eonPlusProgramReportModel.DemandMax = eonPlusConfigurationViewModel.MaximumDemand + " " + eonPlusConfigurationViewModel.DemandUnitDescription;
            eonPlusProgramReportModel.HiLimSpeed = (eonPlusConfigurationViewModel.HighLimitSpeed).ToString();
            eonPlusProgramReportModel.HiLimRate = (eonPlusConfigurationViewModel.SelectedHiLimitRate.Value).ToString();
            // When the blink setting is not visible, the report shows "0" regardless of
            // OutputBlinks.
            eonPlusProgramReportModel.Blinks = eonPlusConfigurationViewModel.IsBlinkVisible ? (eonPlusConfigurationViewModel.OutputBlinks).ToString() : "0";
            eonPlusProgramReportModel.MaxAirflow = eonPlusConfigurationViewModel.MaximumAirFlow.ToString();
            eonPlusProgramReportModel.A1 = eonPlusConfigurationViewModel.A1.ToString();
            eonPlusProgramReportModel.A2 = eonPlusConfigurationViewModel.A2.ToString();
            eonPlusProgramReportModel.A3 = eonPlusConfigurationViewModel.A3.ToString();
            eonPlusProgramReportModel.A4 = eonPlusConfigurationViewModel.A4.ToString();

            return eonPlusProgramReportModel;
        }

        protected override void OnSave()
        {
            // These fields are set before base.OnSave so they are part of what gets saved.
            Model.Application.Customer = LicenseProvider.CustomerName;
            Model.Application.SchemaVersion = Settings.Default.EONPLUS_SHEMA_VERSION;
            var version = AssemblyHelper.GetApplicationVersion();
            Model.Application.Version = $"{version[0]}.{version[1]}.{version[2]}.{version[3]}";

            base.OnSave();
        }
    }
}
