/*
 * The program summary of a family that shows a saved program's mode, voltage and horsepower from
 * its own metadata lists (TMetadata) and program type (TConfiguration). LoadDefaultValues (base)
 * serves a new program; LoadProgramInformation reads a program from its application file and
 * keeps it on the shared development-unit model for the other screens. ShowProgram is where a
 * family adds its further summary fields.
 */
using System.IO;
using System.Linq;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Models;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;

namespace DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore
{
    public class ProgramSummaryViewModelBase<TMetadata, TConfiguration> : ProgramSummaryViewModelBase
        where TMetadata : MetadataConfiguration
        where TConfiguration : ProgramConfigurationModel
    {
        public ProgramSummaryViewModelBase(IConfigurationBusinessLogic configurationBusinessLogic,
            IApplicationSettingsServiceBase applicationSettingsService,
            IMotorProgramService motorProgramService,
            DevelopmentUnitAndAnalyzerSharedModelBase developmentUnitAndAnalyzerSharedModel)
            : base(applicationSettingsService, motorProgramService, developmentUnitAndAnalyzerSharedModel)
        {
            MetadataConfigurations = (TMetadata)configurationBusinessLogic.GetMetadataConfiguration();
        }

        public override ProgramConfigurationModel LoadProgramInformation(string applicationName, string programName)
        {
            string filePath = Path.Combine(ApplicationSettingsService.FilePaths.ApplicationPath, applicationName) + ".MELVAVEL_Application";
            MotorProgramService.GetProgramWithApplicationData<ApplicationDataModel, TConfiguration>(filePath, programName, out var applicationDataModel, out var configurationModel);

            configurationModel.InitializeUserMemory();
            ShowProgram(configurationModel);

            DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel = configurationModel;
            return configurationModel;
        }

        protected virtual void ShowProgram(TConfiguration configurationModel)
        {
            SetOperatingMode(configurationModel.OpMode.ToString());
            Volts = MetadataConfigurations.Voltages.FirstOrDefault(volt => volt.Value == configurationModel.Voltage)?.Text;
            HorsePower = MetadataConfigurations.Horsepowers.FirstOrDefault(hp => hp.Value.ToLower() == configurationModel.HP.ToString().ToLower())?.Text;
        }
    }
}
