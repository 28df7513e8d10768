/*
 * Trims the Outdoor460 setup options offered for configuration to what the licence grants: the
 * variable speed modes (PWM, 0-10V, Autoswitch), the lowest low-speed limit and the controlled
 * (extended) off and on delays. Internal use gets the metadata untouched; a failure while
 * trimming is logged and gives null.
 */
using System;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;

namespace DorsaTra.Motors.Outdoor460.BusinessLogic
{
    /// <summary>
    /// Overrides only the licence step of ConfigurationBusinessLogicBase: the given configuration's
    /// lists are edited in place, so on success the same instance comes back, already trimmed.
    /// </summary>
    public class Outdoor460ConfigurationBusinessLogic : ConfigurationBusinessLogicBase, IConfigurationBusinessLogic
    {
        /// <summary>
        /// Set once in the constructor to Outdoor and passed to every licence query below.
        /// </summary>
        private ProductTypes motorProductType;
        public Outdoor460ConfigurationBusinessLogic(IMetadataRepository repository, ILicenseProvider licenseProvider, IAppLogger appLogger)
            : base(repository, licenseProvider, appLogger)
        {
            // Both are stored here after the base call as well, and a null for either throws
            // ArgumentNullException.
            _repository = repository ?? throw new ArgumentNullException("repository");
            _licenseProvider = licenseProvider ?? throw new ArgumentNullException("licenseProvider");
            motorProductType = ProductTypes.Outdoor;

        }

        
        protected override Modules.MotorProgram.Infrastructure.Interfaces.Models.IMetadataConfiguration GetLicensesMetadataConfiguration(Modules.MotorProgram.Infrastructure.Interfaces.Models.IMetadataConfiguration metadataConfiguration)
        {
            if (_licenseProvider.IsInternalUse)
                return metadataConfiguration;

            try
            {
                // With another configuration type the cast gives null; if any gate below is
                // closed, the first list access then throws, and the catch turns that into a
                // logged null.
                var outdoor460MetadataConfiguration = metadataConfiguration as Outdoor460MetadataConfiguration;

                if (!_licenseProvider.IsVariableSpeedSupported(motorProductType))
                {
                    // Modes are found by their display text, ignoring case; each of the three is
                    // removed only if present, and missing ones are skipped.
                    var modeItem = outdoor460MetadataConfiguration.Modes.FirstOrDefault(x => x.Text.Equals("PWM Variable Speed", StringComparison.OrdinalIgnoreCase));

                    if (modeItem != null)
                    {
                        outdoor460MetadataConfiguration.Modes.Remove(modeItem);
                    }

                    modeItem = outdoor460MetadataConfiguration.Modes.FirstOrDefault(x => x.Text.Equals("0-10V Variable Speed", StringComparison.OrdinalIgnoreCase));
                    if (modeItem != null)
                    {
                        outdoor460MetadataConfiguration.Modes.Remove(modeItem);
                    }

                    modeItem = outdoor460MetadataConfiguration.Modes.FirstOrDefault(x => x.Text.Equals("Autoswitch", StringComparison.OrdinalIgnoreCase));
                    if (modeItem != null)
                    {
                        outdoor460MetadataConfiguration.Modes.Remove(modeItem);
                    }
                 

                }


                if (!_licenseProvider.IsLowerSpeedSupported(motorProductType))
                {
                    // The first space-separated token of each text is parsed as a number. For "300
                    // RPM" and "400 RPM", the minimum is 300, so the first entry containing "300 "
                    // is removed. An empty list or a non-numeric first token throws and ends in
                    // the catch.
                    var minimumLowSpeed = outdoor460MetadataConfiguration.LowSpeedLimits.Min(X => Int32.Parse(X.Text.Split(' ')[0]));
                    var lowSpeedTextValue = outdoor460MetadataConfiguration.LowSpeedLimits.First(x => x.Text.Contains(minimumLowSpeed + " "));
                    outdoor460MetadataConfiguration.LowSpeedLimits.Remove(lowSpeedTextValue);
                }

                if (!_licenseProvider.IsExtendedOffDelaysAllowed(motorProductType))
                {
                    // Works on a copy that keeps only the Controlled entries, then removes those
                    // from the real list. Uncontrolled delays stay, and the list being changed is
                    // never the one enumerated.
                    var delayList = outdoor460MetadataConfiguration.OffDelaysList.ToList();
                    delayList.RemoveAll(x => x.Controlled == false);
                    foreach (var delay in delayList)
                    {
                        outdoor460MetadataConfiguration.OffDelaysList.Remove(delay);
                    }
                }

                if (!_licenseProvider.IsExtendedOnDelaysAllowed(motorProductType))
                {
                    // Same rule as the off delays, applied to the on delays.
                    var delayList = outdoor460MetadataConfiguration.OnDelaysList.ToList();
                    delayList.RemoveAll(x => x.Controlled == false);
                    foreach (var delay in delayList)
                    {
                        outdoor460MetadataConfiguration.OnDelaysList.Remove(delay);
                    }
                }



            }
            catch (Exception ex)
            {
                // Logged under the "Outdoor460 Metadata" source with the licence-restrictions
                // message and the exception.
                AppLogger.Error(Utilities.Logging.LogTypes.Error, "Outdoor460 Metadata",
                    CommonResource.Msg_LicenseFileRestrictionsApply, ex);

                // Removals made before the failure are not undone on the input object.
                return null;
            }

            return metadataConfiguration;
        }
    }
}
