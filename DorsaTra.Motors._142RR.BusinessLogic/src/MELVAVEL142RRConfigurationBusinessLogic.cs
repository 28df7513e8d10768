/*
 * Turns stored motor metadata into a configuration model and trims the operating modes that the
 * licence does not allow. GetMetaDataAsConfigurationModel takes the selected entry from each
 * metadata list (modes, voltages, horsepower, rotation, regulation). It copies that entry's Id, or
 * for voltage its Text, into an MELVAVEL142RRConfigurationModel. GetLicensesMetadataConfiguration edits
 * the metadata it is given in place. Internal-use licences keep everything, and without variable
 * speed support the Variable Speed and Autoswitch modes are removed by matching their display
 * text.
 */
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Common.Interfaces;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors._142RR.Infrastructure.Models;
using DorsaTra.Motors.EnsiteBase.BusinessLogic;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using System;

namespace DorsaTra.Motors._142RR.BusinessLogic
{
    public class MELVAVEL142RRConfigurationBusinessLogic : ConfigurationBusinessLogicBase, IConfigurationBusinessLogic
    {
        // used to indentify the current component. On logs files this will allow users to identify a module from another one
        // when looking at a log file in Notepad
        private const string COMPONENT_NAME = "EonK_BUSINESS_LOGIC";

        /// <summary>
        /// These texts are matched case-insensitively against each mode's Text when licensing
        /// removes modes, so they must agree with the metadata's wording.
        /// </summary>
        public const string OP_MODE_DISCRETE_SPEED_TEXT = "Discrete Speeds";
        public const string OP_MODE_VARIABLE_SPEED_TEXT = "Variable Speed";
        public const string OP_MODE_AUTOSWITCH_TEXT = "Autoswitch";

        /// <summary>
        /// Default constructor
        /// </summary>
        public MELVAVEL142RRConfigurationBusinessLogic(IMetadataRepository repository, ILicenseProvider licenseProvider, IAppLogger appLogger)
            : base(repository, licenseProvider, appLogger)
        {
            // Argument Assertions
            if (repository == null) throw new ArgumentNullException("repository");
            if (licenseProvider == null) throw new ArgumentNullException("licenseProvider");

            // Assignments
            _repository = repository;
            // The null checks run only after the base constructor has already received the same
            // arguments; GetLicensesMetadataConfiguration reads _licenseProvider.
            _licenseProvider = licenseProvider;
        }

        public override ProgramConfigurationModel GetMetaDataAsConfigurationModel()
        {
            // The cast yields null if the metadata is not the 142RR type. Every list must also
            // hold a Selected entry, because FirstOrDefault returns null otherwise and reading Id
            // or Text then throws NullReferenceException.
            _142RRMetadataConfiguration normalConfig = GetMetadataConfiguration() as _142RRMetadataConfiguration;
            MELVAVEL142RRConfigurationModel model = new MELVAVEL142RRConfigurationModel();
            
            // Assign values from the normal (non-hardware-licensed) class of metadata
            model.OpMode  = (OperatingMode) normalConfig.Modes.Where(mode => mode.Selected == true).FirstOrDefault().Id;
            // Voltage keeps the entry's display text rather than an Id.
            model.Voltage = normalConfig.Voltages.Where(volt => volt.Selected == true).FirstOrDefault().Text;
            model.HP      = (HorsePower) normalConfig.Horsepowers.Where(horsepower => horsepower.Selected == true).FirstOrDefault().Id;
            model.DirectionOfRotation = (RotationDirection) normalConfig.DirectionOfRotations.Where(rotation => rotation.Selected == true).FirstOrDefault().Id;
            model.RegMode = (RegulationMode) normalConfig.RegulationModes.Where(regulation => regulation.Selected == true).FirstOrDefault().Id;

            return model;
        }

        /// <summary>
        /// This function removes any IdValueText that are not authorized through the license type
        /// </summary>
        /// <param name="metadataConfiguration"></param>
        /// <returns></returns>
        protected override IMetadataConfiguration GetLicensesMetadataConfiguration(IMetadataConfiguration metadataConfiguration)
        {
            // Internal-use licences skip all filtering and get every mode.
            if (_licenseProvider.IsInternalUse)
                return metadataConfiguration;

            try
            {
                // If the cast fails normalConfig is null, the next access throws, and the catch
                // below returns null.
                _142RRMetadataConfiguration normalConfig = metadataConfiguration as _142RRMetadataConfiguration;

                // Both Variable Speed and Autoswitch are removed when variable speed is not
                // licensed; an entry that is not present is simply skipped.
                if (_licenseProvider.IsVariableSpeedSupported(ProductTypes.MELVAVEL_142RR) == false)
                {
                    var modeToRemove = normalConfig.Modes.FirstOrDefault(x => x.Text.Equals(OP_MODE_VARIABLE_SPEED_TEXT, StringComparison.OrdinalIgnoreCase));
                    if (modeToRemove != null)
                    {
                        normalConfig.Modes.Remove(modeToRemove);
                    }

                    var disableItem = normalConfig.Modes.FirstOrDefault(x => x.Text.Equals(OP_MODE_AUTOSWITCH_TEXT, StringComparison.OrdinalIgnoreCase));
                    if (disableItem != null)
                    {
                        normalConfig.Modes.Remove(disableItem);
                    }
                }
            }
            catch (Exception exc)
            {
                // Any failure is logged under this component's name and null is returned, so the
                // caller receives no configuration at all rather than an unfiltered one.
                AppLogger.Error(LogTypes.Other, COMPONENT_NAME, CommonResource.Msg_LicenseFileRestrictionsApply, exc, "");
                return null;
            }

            // Returns the same object that was passed in, with any unlicensed modes already
            // removed.
            return metadataConfiguration;
        }
    }
}
