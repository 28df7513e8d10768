/*
 * Removes the configuration choices that the licence does not allow from MPT51 metadata before it
 * is offered for editing. An internal-use licence returns the metadata untouched. Otherwise each
 * unlicensed feature removes its entry, found by display text, from the modes, regulation modes,
 * low speed limits or delay lists. The object passed in is edited in place and returned. Any
 * exception is logged and turns the whole result into null, so callers must handle a null
 * configuration.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Motors.MPT51.Infrastructure.Models;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;

namespace DorsaTra.Motors.MPT51.BusinessLogic
{
    public class MPT51ConfigurationBusinessLogic : ConfigurationBusinessLogicBase, IConfigurationBusinessLogic
    {
        /// <summary>
        /// The base constructor runs first with the same arguments. These checks then throw
        /// ArgumentNullException for a missing repository or licence provider before anything is
        /// stored.
        /// </summary>
        public MPT51ConfigurationBusinessLogic(IMetadataRepository repository, ILicenseProvider licenseProvider, IAppLogger appLogger)
            : base(repository, licenseProvider, appLogger)
        {
            _repository = repository ?? throw (new ArgumentNullException("repository"));
            _licenseProvider = licenseProvider ?? throw (new ArgumentNullException("licenseProvider"));
        }

        /// <summary>
        /// Returns the same instance it receives, after removals, or null on failure. Each licence
        /// check is independent, so the order of the blocks does not change the result.
        /// </summary>
        protected override IMetadataConfiguration GetLicensesMetadataConfiguration(IMetadataConfiguration metadataConfiguration)
        {
            if (_licenseProvider.IsInternalUse)
            {
                return metadataConfiguration;
            }
            try
            {
                // If the input is not an MPT51MetadataConfiguration, metadata is null. The first
                // removal that runs then throws, and the catch turns that into a null result. If
                // every feature is licensed, nothing touches metadata and the input comes back
                // unchanged.
                var metadata = metadataConfiguration as MPT51MetadataConfiguration;

                // Discrete Speeds stays available when either the five-speed or the nine-speed
                // mode is licensed.
                if (!(_licenseProvider.IsFiveSpeedModeSupported((ProductTypes)MPT51Constants.MPT51ProductType) || _licenseProvider.IsNineSpeedModeSupported((ProductTypes)MPT51Constants.MPT51ProductType)))
                {
                    // Text matching ignores case, and only the first matching entry is removed. A
                    // mode missing from the list is silently skipped.
                    IdValueText mode = metadata.Modes.FirstOrDefault(x => x.Text.Equals("Discrete Speeds", StringComparison.OrdinalIgnoreCase));
                    if (mode != null)
                    {
                        metadata.Modes.Remove(mode);
                    }
                }

                if (!_licenseProvider.IsVariableSpeedSupported((ProductTypes)MPT51Constants.MPT51ProductType))
                {
                    IdValueText mode = metadata.Modes.FirstOrDefault(x => x.Text.Equals("PWM Variable Speed", StringComparison.OrdinalIgnoreCase));
                    if (mode != null)
                    {
                        metadata.Modes.Remove(mode);
                    }
                }

                if (!_licenseProvider.Is0_10VSupported((ProductTypes)MPT51Constants.MPT51ProductType))
                {
                    IdValueText mode = metadata.Modes.FirstOrDefault(x => x.Text.Equals("0-10V Variable Speed", StringComparison.OrdinalIgnoreCase));
                    if (mode != null)
                    {
                        metadata.Modes.Remove(mode);
                    }
                }

                if (!_licenseProvider.IsAutoswitchSupported((ProductTypes)MPT51Constants.MPT51ProductType))
                {
                    IdValueText mode = metadata.Modes.FirstOrDefault(x => x.Text.Equals("Autoswitch", StringComparison.OrdinalIgnoreCase));
                    if (mode != null)
                    {
                        metadata.Modes.Remove(mode);
                    }
                }

                if (!_licenseProvider.IsDSIControllerSupported((ProductTypes)MPT51Constants.MPT51ProductType))
                {
                    IdValueText mode = metadata.Modes.FirstOrDefault(x => x.Text.Equals("Digital Serial Interface", StringComparison.OrdinalIgnoreCase));
                    if (mode != null)
                    {
                        metadata.Modes.Remove(mode);
                    }
                }

                if (!_licenseProvider.IsSpeedRegModeSupported((ProductTypes)MPT51Constants.MPT51ProductType))
                {
                    IdValueText regMode = metadata.RegulationModes.FirstOrDefault(x => x.Text.Equals("Speed", StringComparison.OrdinalIgnoreCase));
                    if (regMode != null)
                    {
                        metadata.RegulationModes.Remove(regMode);
                    }
                }

                // Airflow regulation is kept when either CCFM variant is licensed and removed only
                // when both are unsupported.
                if (!_licenseProvider.IsCCFMSupported((ProductTypes)MPT51Constants.MPT51ProductType)
                    && !_licenseProvider.IsCCFM2Supported((ProductTypes)MPT51Constants.MPT51ProductType))
                {
                    IdValueText regMode = metadata.RegulationModes.FirstOrDefault(x => x.Text.Equals("Airflow", StringComparison.OrdinalIgnoreCase));
                    if (regMode != null)
                    {
                        metadata.RegulationModes.Remove(regMode);
                    }
                }

                if (!_licenseProvider.IsLowerSpeedSupported((ProductTypes)MPT51Constants.MPT51ProductType))
                {
                    // Each entry's leading token before the first space is parsed as an integer,
                    // and the smallest is removed. For texts "250 a" and "300 a", minLowSpeed is
                    // 250 and the first entry containing "250 " is dropped. A non-numeric token or
                    // an empty list throws, which the catch turns into a null result.
                    int minLowSpeed = metadata.LowSpeedLimits.Min(X => Int32.Parse(X.Text.Split(' ')[0]));
                    // First takes the earliest entry in list order whose text contains the number
                    // followed by a space.
                    IdValueText entryToRemove = metadata.LowSpeedLimits.First(x => x.Text.Contains(minLowSpeed.ToString() + " "));
                    metadata.LowSpeedLimits.Remove(entryToRemove);
                }

                if (!_licenseProvider.IsExtendedOffDelaysAllowed((ProductTypes)MPT51Constants.MPT51ProductType))
                {
                    // Removal runs over a copy because changing OffDelaysList while enumerating it
                    // would throw. The copy keeps only entries whose Controlled is not false.
                    // After the loop, only entries with Controlled false remain in the list.
                    var delaysToRemove = metadata.OffDelaysList.ToList();
                    delaysToRemove.RemoveAll(x => x.Controlled == false);
                    foreach (var elementToRemove in delaysToRemove)
                    {
                        metadata.OffDelaysList.Remove(elementToRemove);
                    }
                }

                if (!_licenseProvider.IsExtendedOnDelaysAllowed((ProductTypes)MPT51Constants.MPT51ProductType))
                {
                    // Same filtering as for off delays, applied to OnDelaysList.
                    var delaysToRemove = metadata.OnDelaysList.ToList();
                    delaysToRemove.RemoveAll(x => x.Controlled == false);
                    foreach (var elementToRemove in delaysToRemove)
                    {
                        metadata.OnDelaysList.Remove(elementToRemove);
                    }
                }
            }
            catch (Exception exc)
            {
                // Any failure above is logged under the licence-restriction message. The null
                // return replaces the partly edited metadata.
                AppLogger.Error(LogTypes.Error, "MPT 51 Metadata", CommonResource.Msg_LicenseFileRestrictionsApply, exc, "");
                return null;
            }
            return metadataConfiguration;
        }
    }
}
