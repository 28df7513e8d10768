/*
 * Trims the setup options offered for this motor to match the license. When the base class asks
 * for the metadata configuration, each license check that fails removes its options from the same
 * Outdoor460 configuration object, which is then returned. Internal-use licenses get the
 * configuration untouched. Any failure during trimming is logged and turns into a null result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Motors.Outdoor460.Infrastructure.BusinessLogic;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;
using System.Collections.Generic;
using System.Linq;
using DorsaTra.Modules.MotorProgram.BusinessLogic;

namespace DorsaTra.Motors.MELVAVEL142RII460.BusinessLogic
{
    public class MELVAVEL142RII460ConfigurationBusinessLogic : ConfigurationBusinessLogicBase, IConfigurationBusinessLogic
    {
        /// <summary>
        /// Product type passed to every license query in this class; it is fixed in the
        /// constructor.
        /// </summary>
        private ProductTypes motorProductType;
        public MELVAVEL142RII460ConfigurationBusinessLogic(IMetadataRepository repository, ILicenseProvider licenseProvider, IAppLogger appLogger)
            : base(repository, licenseProvider, appLogger)
        {
            // Both dependencies are checked here as well as passed to base; a null one throws
            // ArgumentNullException naming the parameter.
            _repository = repository ?? throw new ArgumentNullException("repository");
            _licenseProvider = licenseProvider ?? throw new ArgumentNullException("licenseProvider");
            motorProductType = ProductTypes.MELVAVEL142R_MELVAVEL2_460;

        }

        
        /// <summary>
        /// Edits the passed object in place and returns that same instance, or null after any
        /// exception. If the object is not an Outdoor460MetadataConfiguration, the as cast gives
        /// null and the first member access throws, which also ends in the null result.
        /// </summary>
        protected override Modules.MotorProgram.Infrastructure.Interfaces.Models.IMetadataConfiguration GetLicensesMetadataConfiguration(Modules.MotorProgram.Infrastructure.Interfaces.Models.IMetadataConfiguration metadataConfiguration)
        {
            if (_licenseProvider.IsInternalUse)
                return metadataConfiguration;

            try
            {
                var outdoor460MetadataConfiguration = metadataConfiguration as Outdoor460MetadataConfiguration;

                if (!_licenseProvider.IsVariableSpeedSupported(motorProductType))
                {
                    // Modes are matched by display text, ignoring case; only the first match is
                    // removed, and a mode that is not present is skipped.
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
                    // Each limit's text must start with an integer followed by a space: for "200
                    // RPM" and "300 RPM" the minimum is 200, and the entry containing "200 " is
                    // removed. Non-numeric text or an empty list throws and leads to the null
                    // result.
                    var minimumLowSpeed = outdoor460MetadataConfiguration.LowSpeedLimits.Min(X => Int32.Parse(X.Text.Split(' ')[0]));
                    var lowSpeedTextValue = outdoor460MetadataConfiguration.LowSpeedLimits.First(x => x.Text.Contains(minimumLowSpeed + " "));
                    outdoor460MetadataConfiguration.LowSpeedLimits.Remove(lowSpeedTextValue);
                }

                if (!_licenseProvider.IsExtendedOffDelaysAllowed(motorProductType))
                {
                    // Works on a copy because the original list is modified in the loop; RemoveAll
                    // leaves only the entries with Controlled set, and those are then removed from
                    // the real list.
                    var delayList = outdoor460MetadataConfiguration.OffDelaysList.ToList();
                    delayList.RemoveAll(x => x.Controlled == false);
                    foreach (var delay in delayList)
                    {
                        outdoor460MetadataConfiguration.OffDelaysList.Remove(delay);
                    }
                }

                if (!_licenseProvider.IsExtendedOnDelaysAllowed(motorProductType))
                {
                    // Same pattern as the off delays: every on-delay entry with Controlled set is
                    // removed.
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
                // Logged with the license-restrictions message and the exception, under the "142R
                // II 460 Metadata" source.
                AppLogger.Error(Utilities.Logging.LogTypes.Error, "142R II 460 Metadata",
                    CommonResource.Msg_LicenseFileRestrictionsApply, ex);

                return null;
            }

            return metadataConfiguration;
        }
    }
}
