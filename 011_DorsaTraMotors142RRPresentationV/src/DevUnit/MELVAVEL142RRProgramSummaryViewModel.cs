/*
 * Fills the 142RR program summary (mode, voltage, horsepower, regulation) from the 142RR metadata
 * lists. LoadDefaultValues (base) serves a new program; LoadProgramInformation reads a program from
 * its application file and keeps it on the shared development-unit model for the other screens.
 */
using System.IO;
using System.Linq;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Motors._142RR.Infrastructure.Models;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Models;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;

namespace DorsaTra.Motors._142RR.Presentation.ViewModels.DevUnit
{
    public class MELVAVEL142RRProgramSummaryViewModel : ProgramSummaryViewModelBase
    {
        public MELVAVEL142RRProgramSummaryViewModel(IConfigurationBusinessLogic configurationBusinessLogic,
            IApplicationSettingsServiceBase applicationSettingsService,
            IMotorProgramService motorProgramService,
            DevelopmentUnitAndAnalyzerSharedModelBase developmentUnitAndAnalyzerSharedModel)
            : base(applicationSettingsService, motorProgramService, developmentUnitAndAnalyzerSharedModel)
        {
            MetadataConfigurations = (_142RRMetadataConfiguration)configurationBusinessLogic.GetMetadataConfiguration();
        }

        public override ProgramConfigurationModel LoadProgramInformation(string applicationName, string programName)
        {
            string filePath = Path.Combine(ApplicationSettingsService.FilePaths.ApplicationPath, applicationName) + ".MELVAVEL_Application";
            MotorProgramService.GetProgramWithApplicationData<ApplicationDataModel, MELVAVEL142RRConfigurationModel>(filePath, programName, out var applicationDataModel, out var configurationModel);

            configurationModel.InitializeUserMemory();
            SetOperatingMode(configurationModel.OpMode.ToString());
            Volts = MetadataConfigurations.Voltages.FirstOrDefault(volt => volt.Value == configurationModel.Voltage)?.Text;
            HorsePower = MetadataConfigurations.Horsepowers.FirstOrDefault(hp => hp.Value.ToLower() == configurationModel.HP.ToString().ToLower())?.Text;
            RegulationMode = ((_142RRMetadataConfiguration)MetadataConfigurations).RegulationModes.FirstOrDefault(mode => mode.Id == (int)configurationModel.RegMode)?.Text;

            DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel = configurationModel;
            return configurationModel;
        }
    }
}
