/*
 * Trims the Ensite metadata offered for configuration to what the licence grants: variable speed
 * mode, the lowest low-speed limit, the controlled (extended) off and on delays, the 1 HP high
 * speed rating and 115 V. Internal use gets the metadata untouched; a failure while trimming is
 * logged and gives null.
 */
using System;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;

namespace DorsaTra.Motors.Ensite.BusinessLogic
{
    /// <summary>
    /// Applies the licence limits to the configuration object it is given, removing entries from
    /// its lists in place, so the caller's instance is changed as well as returned.
    /// </summary>
    public class EnsiteConfigurationBusinessLogic : ConfigurationBusinessLogicBase, IConfigurationBusinessLogic
    {
        public EnsiteConfigurationBusinessLogic(IMetadataRepository repository, ILicenseProvider licenseProvider, IAppLogger appLogger)
            : base(repository, licenseProvider, appLogger)
        {
            // These checks run only after the base constructor has already received the same
            // arguments.
            _repository = repository ?? throw new ArgumentNullException("repository");
            _licenseProvider = licenseProvider ?? throw new ArgumentNullException("licenseProvider");
        }

        protected override IMetadataConfiguration GetLicensesMetadataConfiguration(IMetadataConfiguration metadataConfiguration)
        {
            if (_licenseProvider.IsInternalUse)
            {
                // Internal use skips every licence check and hands back the same instance
                // unchanged.
                return metadataConfiguration;
            }

            try
            {
                // For any other configuration type this cast yields null, and the first member
                // access under a failed licence check throws into the catch below, giving null; if
                // every feature is licensed, nothing is dereferenced and the original object is
                // returned.
                var ensiteMetadataConfiguration = metadataConfiguration as EnsiteMetadataConfiguration;

                if (!_licenseProvider.IsVariableSpeedSupported(ProductTypes.Ensite))
                {
                    // Matched by display text, ignoring case; if no such mode is listed, nothing
                    // is removed.
                    var vsItem = ensiteMetadataConfiguration.ConfigModes.FirstOrDefault(x => x.Text.Equals("Variable Speed", StringComparison.OrdinalIgnoreCase));
                    if (vsItem != null)
                    {
                        ensiteMetadataConfiguration.ConfigModes.Remove(vsItem);
                    }
                }

                if (!_licenseProvider.IsLowerSpeedSupported(ProductTypes.Ensite))
                {
                    // Takes the number before the first space of each entry and keeps the
                    // smallest, e.g. entries "20 x" and "30 x" give 20; an empty list or a
                    // non-numeric first word throws and ends in the catch.
                    int maxLowSpeed = ensiteMetadataConfiguration.LowSpeedLimits.Min(x => int.Parse(x.Text.Split(' ')[0]));
                    // Picks the first entry whose text contains that number followed by a space,
                    // so only one entry is removed even if several share the smallest value.
                    var maxFanOperation = ensiteMetadataConfiguration.LowSpeedLimits.First(x => x.Text.Contains(maxLowSpeed.ToString() + " "));
                    ensiteMetadataConfiguration.LowSpeedLimits.Remove(maxFanOperation);
                }

                if (!_licenseProvider.IsExtendedOffDelaysAllowed(ProductTypes.Ensite))
                {
                    // ToList copies the matches first, so removing from OffDelaysList does not
                    // change the sequence being enumerated.
                    foreach (var offDelayToRemove in ensiteMetadataConfiguration.OffDelaysList.Where(x => x.Controlled).ToList())
                    {
                        ensiteMetadataConfiguration.OffDelaysList.Remove(offDelayToRemove);
                    }
                }

                if (!_licenseProvider.IsExtendedOnDelaysAllowed(ProductTypes.Ensite))
                {
                    // Copied to a list for the same reason as the off delays, so OnDelaysList can
                    // be changed inside the loop.
                    foreach (var onDelayToRemove in ensiteMetadataConfiguration.OnDelaysList.Where(x => x.Controlled).ToList())
                    {
                        ensiteMetadataConfiguration.OnDelaysList.Remove(onDelayToRemove);
                    }
                }

                if (!_licenseProvider.IsHighSpeedAllowed(ProductTypes.Ensite))
                {
                    // Only an entry with exactly this rating text is removed; other horsepower
                    // entries stay.
                    var horsepowerHighSpeed = ensiteMetadataConfiguration.Horsepowers.FirstOrDefault(x => x.Text.Equals("1 HP (1800 RPM)", StringComparison.OrdinalIgnoreCase));
                    if (horsepowerHighSpeed != null)
                    {
                        ensiteMetadataConfiguration.Horsepowers.Remove(horsepowerHighSpeed);
                    }
                }

                if (!_licenseProvider.Is115VSupported(ProductTypes.Ensite))
                {
                    var vac115V = ensiteMetadataConfiguration.Voltages.FirstOrDefault(x => x.Text.Equals("115V", StringComparison.OrdinalIgnoreCase));
                    if (vac115V != null)
                    {
                        ensiteMetadataConfiguration.Voltages.Remove(vac115V);
                    }
                }
            }
            catch (Exception ex)
            {
                // Removals made before the failure remain applied to the passed-in object, but the
                // caller receives null instead of it.
                AppLogger.Error(LogTypes.File, "Ensite Metadata", CommonResource.Msg_LicenseFileRestrictionsApply, ex);
                return null;
            }

            // The same instance that came in, now trimmed of every unlicensed option.
            return metadataConfiguration;
        }
    }
}
