/*
 * Removes configuration choices from motor metadata that the licence does not allow for
 * ENDURA_PRO_II. Internal-use licences get the metadata back untouched. Otherwise each failed
 * licence check deletes matching entries from the profile's lists in place, and the same object is
 * returned. Any exception during trimming is logged and the result becomes null.
 */
using System;
using System.Linq;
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

namespace DorsaTra.Motors.EnduraProII.BusinessLogic
{
    public class EnduraProIIConfigurationBusinessLogic : ConfigurationBusinessLogicBase, IConfigurationBusinessLogic
    {
        public EnduraProIIConfigurationBusinessLogic(IMetadataRepository repository, ILicenseProvider licenseProvider, IAppLogger appLogger)
            : base(repository, licenseProvider, appLogger)
        {
            // The base constructor has already run with the same arguments; these checks throw
            // ArgumentNullException for a null repository or licence provider.
            _repository = repository ?? throw new ArgumentNullException(nameof(repository));
            _licenseProvider = licenseProvider ?? throw new ArgumentNullException(nameof(licenseProvider));
        }

        protected override IMetadataConfiguration GetLicensesMetadataConfiguration(IMetadataConfiguration metadataConfiguration)
        {
            if (_licenseProvider.IsInternalUse)
                return metadataConfiguration;

            try
            {
                // If the metadata is not an EnsiteMetadataConfiguration, profile is null, and the
                // first failed licence check throws into the catch block.
                var profile = metadataConfiguration as EnsiteMetadataConfiguration;

                //-------------------------------------------
                if (!_licenseProvider.IsVariableSpeedSupported(ProductTypes.ENDURA_PRO_II))
                {
                    var variableSpeedConfigMode = profile.ConfigModes.FirstOrDefault(x => x.Text.Equals("Variable Speed", StringComparison.OrdinalIgnoreCase));
                    if (variableSpeedConfigMode != null)
                        profile.ConfigModes.Remove(variableSpeedConfigMode);
                }

                //-------------------------------------------
                if (!_licenseProvider.IsLowerSpeedSupported(ProductTypes.ENDURA_PRO_II))
                {
                    // Takes the number before the first space of each label; for labels "300 RPM"
                    // and "400 RPM" the minimum is 300, and the first item containing "300 " is
                    // removed. An empty list, or a label that does not start with an integer,
                    // throws into the catch block.
                    var minSpeedValue = profile.LowSpeedLimits.Min(X => int.Parse(X.Text.Split(' ')[0]));
                    var lowSpeedItem = profile.LowSpeedLimits.First(x => x.Text.Contains(minSpeedValue + " "));
                    profile.LowSpeedLimits.Remove(lowSpeedItem);
                }

                //-------------------------------------------
                if (!_licenseProvider.IsExtendedOffDelaysAllowed(ProductTypes.ENDURA_PRO_II))
                {
                    // Enumerates a copy so that items can be removed from the original list. After
                    // RemoveAll the copy holds only entries whose Controlled is not false, and
                    // those are removed, which leaves the Controlled-false delays in place.
                    var valuesToRemove = profile.OffDelaysList.ToList();
                    valuesToRemove.RemoveAll(x => x.Controlled == false);

                    foreach (var itemToRemove in valuesToRemove)
                    {
                        profile.OffDelaysList.Remove(itemToRemove);
                    }
                }

                //-------------------------------------------
                if (!_licenseProvider.IsExtendedOnDelaysAllowed(ProductTypes.ENDURA_PRO_II))
                {
                    var valuesToRemove = profile.OnDelaysList.ToList();
                    valuesToRemove.RemoveAll(x => x.Controlled == false);

                    foreach (var itemToRemove in valuesToRemove)
                    {
                        profile.OnDelaysList.Remove(itemToRemove);
                    }
                }

                //-------------------------------------------
                if (!_licenseProvider.IsHighSpeedAllowed(ProductTypes.ENDURA_PRO_II))
                {
                    // Matched case-insensitively on the full label; if no such entry exists,
                    // nothing is removed.
                    var watt1RpmConfigMode = profile.Horsepowers.FirstOrDefault(x => x.Text.Equals("1 HP (1800 RPM)", StringComparison.OrdinalIgnoreCase));
                    if (watt1RpmConfigMode != null)
                        profile.Horsepowers.Remove(watt1RpmConfigMode);
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error(LogTypes.Trace, "Endura Pro II Metadata", CommonResource.Msg_LicenseFileRestrictionsApply, ex, string.Empty);
                // Any trimming already done stays on the passed object, because the changes are
                // made in place, but the caller receives null.
                return null;
            }

            return metadataConfiguration;
        }
    }
}
