/*
 * Fills the EnsiteAir460 program summary (mode, voltage, horsepower) from the EnsiteAir460 metadata
 * lists. LoadDefaultValues (base) serves a new program; LoadProgramInformation reads a program from
 * its application file and keeps it on the shared development-unit model for the other screens.
 */
using System.IO;
using System.Linq;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.Models;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Models;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;

namespace DorsaTra.Motors.EnsiteAir460.ViewModels.DevUnit
{
    public class EnsiteAir460ProgramSummaryViewModel : ProgramSummaryViewModelBase
    {
        public EnsiteAir460ProgramSummaryViewModel(IConfigurationBusinessLogic configurationBusinessLogic,
            IApplicationSettingsServiceBase applicationSettingsService,
            IMotorProgramService motorProgramService,
            DevelopmentUnitAndAnalyzerSharedModelBase developmentUnitAndAnalyzerSharedModel)
            : base(applicationSettingsService, motorProgramService, developmentUnitAndAnalyzerSharedModel)
        {
            MetadataConfigurations = (EnsiteAir460MetadataConfiguration)configurationBusinessLogic.GetMetadataConfiguration();
        }

        public override ProgramConfigurationModel LoadProgramInformation(string applicationName, string programName)
        {
            string filePath = Path.Combine(ApplicationSettingsService.FilePaths.ApplicationPath, applicationName) + ".MELVAVEL_Application";
            MotorProgramService.GetProgramWithApplicationData<ApplicationDataModel, EnsiteAir460ConfigurationModel>(filePath, programName, out var applicationDataModel, out var configurationModel);

            configurationModel.InitializeUserMemory();
            SetOperatingMode(configurationModel.OpMode.ToString());
            Volts = MetadataConfigurations.Voltages.FirstOrDefault(volt => volt.Value == configurationModel.Voltage)?.Text;
            HorsePower = MetadataConfigurations.Horsepowers.FirstOrDefault(hp => hp.Value.ToLower() == configurationModel.HP.ToString().ToLower())?.Text;

            DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel = configurationModel;
            return configurationModel;
        }
    }
}
