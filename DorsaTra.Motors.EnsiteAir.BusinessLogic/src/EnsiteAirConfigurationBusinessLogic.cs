/*
 * Trims the Ensite metadata offered for configuration so that options the license does not grant
 * never reach the user. Internal use returns the metadata untouched. Otherwise each license check
 * that fails removes its entries from the same object, which is changed in place. Any exception
 * during trimming is logged, and null is returned in place of the metadata.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using System;
using System.Linq;

namespace DorsaTra.Motors.EnsiteAir.BusinessLogic
{
    public class EnsiteAirConfigurationBusinessLogic : ConfigurationBusinessLogicBase, IConfigurationBusinessLogic
    {
        public EnsiteAirConfigurationBusinessLogic(IMetadataRepository repository, ILicenseProvider licenseProvider, IAppLogger appLogger)
            : base(repository, licenseProvider, appLogger)
        {
            // A null repository or license provider throws ArgumentNullException here. After that,
            // both fields hold the same references the base received.
            this._repository = repository ?? throw new ArgumentNullException("repository");
            this._licenseProvider = licenseProvider ?? throw new ArgumentNullException("licenseProvider");
        }

        protected override IMetadataConfiguration GetLicensesMetadataConfiguration(IMetadataConfiguration metadataConfiguration)
        {
            // Internal use gives access to all metadata
            if (_licenseProvider.IsInternalUse)
            {
                // The object comes back unchanged, with no cast and no trimming.
                return metadataConfiguration;
            }

            try
            {
                // A configuration of another type gives null here. The first trimming step that
                // uses it then throws into the catch below, so the method returns null.
                var ensiteMetadataConfiguration = metadataConfiguration as EnsiteMetadataConfiguration;

                //
                // Variable Speed Mode
                //
                if (!_licenseProvider.IsVariableSpeedSupported(ProductTypes.EnsiteAir))
                {
                    //Remove Variable Speed Mode from metadata
                    var vsItem = ensiteMetadataConfiguration.ConfigModes.FirstOrDefault(x => x.Text.Equals("Variable Speed", StringComparison.OrdinalIgnoreCase));

                    // A mode list without this entry is left as it is.
                    if (vsItem != null)
                    {
                        ensiteMetadataConfiguration.ConfigModes.Remove(vsItem);
                    }
                }

                //
                // LowSpeed
                //
                if (!_licenseProvider.IsLowerSpeedSupported(ProductTypes.EnsiteAir))
                {
                    //Remove max LowSpeed from the Metadata LowSpeeds
                    int maxLowSpeed = ensiteMetadataConfiguration.LowSpeedLimits.Min(X => int.Parse(X.Text.Split(' ')[0]));

                    // maxLowSpeed holds the smallest leading integer among the LowSpeedLimits
                    // texts, each cut at its first space. For example, "300 RPM" and "400 RPM"
                    // give 300, and the first entry containing "300 " is removed. An empty list,
                    // or a text that does not start with an integer, throws into the catch.
                    var maxFanOperation = ensiteMetadataConfiguration.LowSpeedLimits.First(x => x.Text.Contains(maxLowSpeed.ToString() + " "));

                    ensiteMetadataConfiguration.LowSpeedLimits.Remove(maxFanOperation);
                }

                //
                // Off Delays
                //
                if (!_licenseProvider.IsExtendedOffDelaysAllowed(ProductTypes.EnsiteAir))
                {
                    // A copy is taken so the original list can be changed while looping over the
                    // copy.
                    var offDelaysToRemove = ensiteMetadataConfiguration.OffDelaysList.ToList();

                    // After this filter only the Controlled entries remain in the copy, and only
                    // those are removed from the metadata. Entries that are not Controlled stay
                    // available.
                    offDelaysToRemove.RemoveAll(x => !x.Controlled);

                    foreach (var offDelayToRemove in offDelaysToRemove)
                    {
                        ensiteMetadataConfiguration.OffDelaysList.Remove(offDelayToRemove);
                    }
                }

                //
                // On Delays
                //
                if (!_licenseProvider.IsExtendedOnDelaysAllowed(ProductTypes.EnsiteAir))
                {
                    var onDelaysToRemove = ensiteMetadataConfiguration.OnDelaysList.ToList();

                    // Same rule as the off delays: only Controlled on-delay entries are removed.
                    onDelaysToRemove.RemoveAll(x => !x.Controlled);

                    foreach (var onDelayToRemove in onDelaysToRemove)
                    {
                        ensiteMetadataConfiguration.OnDelaysList.Remove(onDelayToRemove);
                    }
                }

                //
                // Higher HP (Speed) Remove 1 HP
                //
                if (!_licenseProvider.IsHighSpeedAllowed(ProductTypes.EnsiteAir))
                {
                    //Remove 1 HP from the Metadata Horsepowers
                    var horpowerHighSpeed = ensiteMetadataConfiguration.Horsepowers.FirstOrDefault(x => x.Text.Equals("1 HP (1800 RPM)", StringComparison.OrdinalIgnoreCase));

                    // The match uses the exact text, ignoring case. Any other horsepower wording
                    // is kept.
                    if (horpowerHighSpeed != null)
                    {
                        ensiteMetadataConfiguration.Horsepowers.Remove(horpowerHighSpeed);
                    }
                }
                //
                // VAC Level Remove 115V
                //

                if (!_licenseProvider.Is115VSupported(ProductTypes.EnsiteAir))
                {
                    //Remove 115V from the Metadata VacLevels
                    var vac115V = ensiteMetadataConfiguration.Voltages.FirstOrDefault(x => x.Text.Equals("115V", StringComparison.OrdinalIgnoreCase));

                    // When there is no 115V entry, this check changes nothing.
                    if (vac115V != null)
                    {
                        ensiteMetadataConfiguration.Voltages.Remove(vac115V);
                    }
                }
            }
            catch (Exception ex)
            {
                // Removals made before the exception have already been applied to the passed
                // object, even though the caller gets null.
                AppLogger.Error(LogTypes.File, "Ensite Air Metadata", CommonResource.Msg_LicenseFileRestrictionsApply, ex);
                return null;
            }

            // This is the caller's own object, trimmed in place rather than copied.
            return metadataConfiguration;
        }
    }
}
