/*
 * Wraps a parsed license file and answers which features it unlocks for each product type. A
 * constructor passes the path to LoadLicenseFile, which fills _licenseContent and sets
 * LicenseStatus. For a passed expiration date that is not enforced, it also spends one stored use,
 * writes the file back and may start a repeating nag timer. The feature queries read
 * _licenseContent and return false when nothing was loaded; the value properties fall back to
 * empty, zero or minimum values. Two lazily cached lists add customer data: related IDs read from
 * the license, and alternative names looked up in an XML file beside the entry assembly.
 */
namespace DorsaTra.Shared.Licensing
{
	using System;
	using System.Collections.Generic;
	using System.Configuration;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Windows.Forms;
	using System.Xml.Linq;

	using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;

	using DorsaTra.Common;
	using DorsaTra.Shared.Licensing.Interfaces;

	using Motors.LicenseManager;

	public class LicenseProvider : ILicenseProvider
	{
		/// <summary>
		/// Created with the instance, so its ticks run on the Dispatcher of the thread that
		/// constructed the provider; only the nag path in LoadLicenseFile configures and starts it.
		/// </summary>
		private readonly System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();

		/// <summary>
		/// Stays null when the path is empty, the file is missing or loading throws before
		/// assignment; every feature check tests it first.
		/// </summary>
		private License _licenseContent;

		/// <summary>
		/// Holds the usage count as read on the nag path, before the decrement that is saved to the
		/// file.
		/// </summary>
		public int _currentUsageCount;

		/// <summary>
		/// Read from application configuration only after a license file loads; otherwise it stays
		/// false.
		/// </summary>
		public bool IsAlreadyOpened;

		/// <summary>
		/// Cache for RelatedCustomerIDs; once built it is never rebuilt.
		/// </summary>
		private IList<string> _relatedCustomerIDs;

		/// <summary>
		/// Cache for AlternativeCustomerNames, filled on the first successful read.
		/// </summary>
		private IList<string> _alternativeCustomerNames;

		/// <summary>
		/// A null or empty path leaves FullFilename null, _licenseContent null and LicenseStatus at
		/// the enum's default value.
		/// </summary>
		public LicenseProvider( string filePath )
		{
			if( ! string.IsNullOrEmpty( filePath ) )
			{
				this.FullFilename   = filePath;
				// Set before loading, so a path to a missing file, or a load that throws before a
				// status branch runs, leaves the status as FileIsFound.
				this.LicenseStatus  = LicenseState.FileIsFound;
				this.LoadLicenseFile( filePath );
			}
		}

		/// <summary>
		/// Takes the license path from the settings service and delegates to the path constructor;
		/// a null service throws before any state is set.
		/// </summary>
		public LicenseProvider( IApplicationSettingsServiceBase applicationSettingsService )
			: this( applicationSettingsService.FilePaths.LicenseFileFullName )
		{
		}

		public LicenseState LicenseStatus { get; private set; }

		public IReadOnlyCollection<ProductTypes> SupportedProducts
		{
			get
			{
				// Builds a new list on every read, in a fixed order, with one entry for each
				// application-and-program flag the license grants; with no license it is empty.
				var result = new List<ProductTypes>();

				if( this._licenseContent == null )
					return result;

				if( this._licenseContent.AllowApplicationAndProgramFunctions_UlteMAX )
					result.Add( ProductTypes.UlteMAX );

				if( this._licenseContent.AllowApplicationAndProgramFunctions_Endura_Pro )
					result.Add( ProductTypes.EnduraPro );

				if( this._licenseContent.AllowApplicationAndProgramFunctions_Endura )
					result.Add( ProductTypes.Endura );

				if( this._licenseContent.AllowApplicationAndProgramFunctions_X13 )
					result.Add( ProductTypes.X13 );

				if( this._licenseContent.AllowApplicationAndProgramFunctions_3_0 )
					result.Add( ProductTypes.Proentek3 );

				if( this._licenseContent.AllowApplicationAndProgramFunctions_5_0 )
					result.Add( ProductTypes.Proentek5 );

				if( this._licenseContent.AllowApplicationAndProgramFunctions_DEC_Star )
					result.Add( ProductTypes.DECStar );

				if( this._licenseContent.AllowApplicationAndProgramFunctions_142R )
					result.Add( ProductTypes.MPT14R );

				if( this._licenseContent.AllowApplicationAndProgramFunctions_MPT_29 )
					result.Add( ProductTypes.MPT29 );

				if( this._licenseContent.AllowApplicationAndProgramFunctions_SyMAX_i56 )
					result.Add( ProductTypes.SyMAX );

				if( this._licenseContent.AllowApplicationAndProgramFunctions_Ensite )
					result.Add( ProductTypes.EnSite64 );

				if( this._licenseContent.AllowApplicationAndProgramFunctions_MPT51 )
					result.Add( ProductTypes.EnsiteMPT51 );

				if( this._licenseContent.AllowApplicationAndProgramFunctions_EnsiteAir )
					result.Add( ProductTypes.EnsiteAir );

				if( this._licenseContent.AllowApplicationAndProgramFunctions_EnsiteAir460 )
					result.Add( ProductTypes.EnsiteAir460 );

				if( this._licenseContent.AllowApplicationAndProgramFunctions_142RR )
					result.Add( ProductTypes.MPT14RR );

				if( this._licenseContent.AllowApplicationAndProgramFunctions_EonK_II )
					result.Add( ProductTypes.EonKII );

				if( this._licenseContent.AllowApplicationAndProgramFunctions_EonC )
					result.Add( ProductTypes.EonC );

				if( this._licenseContent.AllowApplicationAndProgramFunctions_MPT_32 )
					result.Add( ProductTypes.MPT32 );

				if( this._licenseContent.AllowApplicationAndProgramFunctions_EnduraPro_II )
					result.Add( ProductTypes.EnduraProII );

				if( this._licenseContent.AllowApplicationAndProgramFunctions_EnduraPro_II_460 )
					result.Add( ProductTypes.EnduraProII_460 );

				if( this._licenseContent.AllowApplicationAndProgramFunctions_142R_II )
					result.Add( ProductTypes.MPT_14R_II );

				return result.AsReadOnly();
			}
		}

		/// <summary>
		/// True when the license carries the internal-use flag or its customer ID equals LAB in any
		/// casing, such as lab; false when nothing is loaded.
		/// </summary>
		public bool IsInternalUse => this._licenseContent != null && ( this._licenseContent.InternalUse || string.Equals( this._licenseContent.CustomerID, "LAB", StringComparison.InvariantCultureIgnoreCase ) );

		public bool IsUsageAllowed => true;

		public bool IsLicenseExpired
		{
			get
			{
				if( this._licenseContent == null )
					return false;

				// Both sides are cut to midnight, so the time of day cannot shift the day count.
				var diff              = this._licenseContent.ExpirationDate.Date - DateTime.Now.Date;
				// Expiry counts only when the license enforces the date or asks for a nag; a
				// license with neither flag is never reported expired. Example: an expiration
				// yesterday gives -1 days, so with either flag set this returns true.
				return ( this._licenseContent.EnforceExpirationDate || this._licenseContent.UseNagWhenExpired ) && diff.TotalDays < 0;
			}
		}

		public bool IsLicenseExpiringToday
		{
			get
			{
				// Unlike IsLicenseExpired, this needs the enforcement flag, so a nag-only license
				// never reports expiring today.
				if( this._licenseContent               != null
				    && this._licenseContent.EnforceExpirationDate )
				{
					// Comparing year, month and day in turn amounts to comparing the two calendar
					// dates.
					if( this._licenseContent.ExpirationDate.Year == DateTime.Now.Year )
					{
						if( this._licenseContent.ExpirationDate.Month == DateTime.Now.Month )
						{
							return this._licenseContent.ExpirationDate.Day == DateTime.Now.Day;
						}
					}
				}
				return false;
			}
		}

		public bool IsLicenseExpiringWithinTenDays
		{
			get
			{
				if( this._licenseContent == null )
					return false;

				var diff              = this._licenseContent.ExpirationDate.Date - DateTime.Now.Date;
				// The range has no lower bound, so an already passed date also counts: an
				// expiration 3 days ago gives -3, which is <= 10.
				return this._licenseContent.EnforceExpirationDate && diff.TotalDays <= 10;
			}
		}

		public bool IsLicenseExpiringWithinThirtyDays
		{
			get
			{
				if( this._licenseContent == null )
					return false;

				var diff              = this._licenseContent.ExpirationDate.Date - DateTime.Now.Date;
				// Example: an expiration 30 days ahead gives 30 and is included, while 31 days
				// ahead gives false; as with the ten-day check, past dates also pass.
				return this._licenseContent.EnforceExpirationDate && diff.TotalDays <= 30;
			}
		}

		/// <summary>
		/// Retrieves the number of days until the license expires.
		/// </summary>
		public int DaysUntilLicenseExpires
		{
			get
			{
				// int.MaxValue stands for no deadline, both when nothing is loaded and when the
				// date is not enforced.
				if( this._licenseContent == null
				    || ! this._licenseContent.EnforceExpirationDate )
					return int.MaxValue;

				else
				{
					var diff = this._licenseContent.ExpirationDate.Date - DateTime.Now.Date;
					// Both dates sit at midnight, so TotalDays is a whole number and the cast
					// loses nothing; an expiration five days ago gives -5.
					return ( int ) diff.TotalDays;
				}
			}
		}

		/// <summary>
		/// Maps each product type to its own license flag; an unloaded license gives false for
		/// every type.
		/// </summary>
		public bool IsAppAndProgramFunctionsSupported( ProductTypes productType )
		{
			if( this._licenseContent == null )
				return false;

			switch( productType )
			{
			case ProductTypes.UlteMAX:
				return this._licenseContent.AllowApplicationAndProgramFunctions_UlteMAX;

			case ProductTypes.EnduraPro:
				return this._licenseContent.AllowApplicationAndProgramFunctions_Endura_Pro;

			case ProductTypes.Endura:
				return this._licenseContent.AllowApplicationAndProgramFunctions_Endura;

			case ProductTypes.Proentek5:
				return this._licenseContent.AllowAirflowFunctions_5_0;

			case ProductTypes.DECStar:
				return this._licenseContent.AllowAirflowFunctions_DEC_Star;

			case ProductTypes.MPT14R:
				return this._licenseContent.AllowApplicationAndProgramFunctions_142R;

			case ProductTypes.MPT29:
				return this._licenseContent.AllowApplicationAndProgramFunctions_MPT_29;

			case ProductTypes.SyMAX:
				return this._licenseContent.AllowAirflowFunctions_SyMAX_i56;

			case ProductTypes.EnSite64:
				return this._licenseContent.AllowApplicationAndProgramFunctions_Ensite;

			case ProductTypes.EnsiteMPT51:
				return this._licenseContent.AllowApplicationAndProgramFunctions_MPT51;

			case ProductTypes.EnsiteAir:
				return this._licenseContent.AllowApplicationAndProgramFunctions_EnsiteAir;

			case ProductTypes.EnsiteAir460:
				return this._licenseContent.AllowApplicationAndProgramFunctions_EnsiteAir460;

			case ProductTypes.MPT14RR:
				return this._licenseContent.AllowApplicationAndProgramFunctions_142RR;

			case ProductTypes.EonKII:
				return this._licenseContent.AllowApplicationAndProgramFunctions_EonK_II;
			
			case ProductTypes.EonC:
				return this._licenseContent.AllowApplicationAndProgramFunctions_EonC;

			case ProductTypes.MPT32:
				return this._licenseContent.AllowApplicationAndProgramFunctions_MPT_32;

			case ProductTypes.EnduraProII:
				return this._licenseContent.AllowApplicationAndProgramFunctions_EnduraPro_II;

			case ProductTypes.EnduraProII_460:
				return this._licenseContent.AllowApplicationAndProgramFunctions_EnduraPro_II_460;

			case ProductTypes.MPT_14R_II:
				return this._licenseContent.AllowApplicationAndProgramFunctions_142R_II;

			// Types without a case fall to false, including some that SupportedProducts can list.
			default:
				return false;
			}
		}

		/// <summary>
		/// Distributor programming is looked up per product type; the set of covered types differs
		/// from the application check, and any type without a case is refused.
		/// </summary>
		public bool IsDistributorProgrammingSupported( ProductTypes productType )
		{
			if( this._licenseContent == null )
				return false;

			switch( productType )
			{
			case ProductTypes.EnduraPro:
				return this._licenseContent.AllowProgramDist_Endura_Pro;

			case ProductTypes.X13:
				return this._licenseContent.AllowProgramDist_X13;

			case ProductTypes.Endura:
				return this._licenseContent.AllowProgramDist_Endura;

			case ProductTypes.Proentek5:
				return this._licenseContent.AllowProgramDist_5_0;

			case ProductTypes.DECStar:
				return this._licenseContent.AllowProgramDist_DEC_Star;

			case ProductTypes.MPT14R:
				return this._licenseContent.AllowProgramDist_142R;

			case ProductTypes.MPT29:
				return this._licenseContent.AllowProgramDist_MPT_29;

			case ProductTypes.SyMAX:
				return this._licenseContent.AllowProgramDist_SyMAX_i56;

			case ProductTypes.EnSite64:
				return this._licenseContent.AllowProgramDist_Ensite;

			case ProductTypes.EnsiteMPT51:
				return this._licenseContent.AllowProgramDist_MPT51;

			case ProductTypes.EnsiteAir:
				return this._licenseContent.AllowProgramDist_EnsiteAir;

			case ProductTypes.EnsiteAir460:
				return this._licenseContent.AllowProgramDist_EnsiteAir460;

			case ProductTypes.MPT14RR:
				return this._licenseContent.AllowProgramDist_142RR;

			case ProductTypes.EonKII:
				return this._licenseContent.AllowProgramDist_EonK_II;

			case ProductTypes.EonC:
				return this._licenseContent.AllowProgramDist_EonC;

			case ProductTypes.MPT32:
				return this._licenseContent.AllowProgramDist_MPT_32;

			case ProductTypes.EnduraProII:
				return this._licenseContent.AllowProgramDist_EnduraPro_II;

			case ProductTypes.EnduraProII_460:
				return this._licenseContent.AllowProgramDist_EnduraPro_II_460;

			case ProductTypes.MPT_14R_II:
				return this._licenseContent.AllowProgramDist_142R_II;

			default:
				return false;
			}
		}

		/// <summary>
		/// Only two product types can report DSI controller support; every other type returns false
		/// whatever the license holds.
		/// </summary>
		public bool IsDSIControllerSupported( ProductTypes productTypes )
		{
			if( this._licenseContent == null )
				return false;

			switch( productTypes )
			{
			case ProductTypes.EnsiteMPT51:
				return this._licenseContent.AllowProgramDSI_MPT51;

			case ProductTypes.MPT_14R_II:
				return this._licenseContent.AllowProgramDSI_142R_II;

			default:
				return false;
			}
		}

		/// <summary>
		/// Each listed product type reads its own variable-speed flag; unlisted types return false.
		/// </summary>
		public bool IsVariableSpeedSupported( ProductTypes productType )
		{
			if( this._licenseContent == null )
				return false;

			switch( productType )
			{
			case ProductTypes.Endura:
				return this._licenseContent.AllowProgramVSpd_Endura;

			case ProductTypes.EnduraPro:
				return this._licenseContent.AllowProgramVSpd_Endura_Pro;

			case ProductTypes.MPT29:
				return this._licenseContent.AllowProgramVSpd_MPT_29;

			case ProductTypes.EnSite64:
				return this._licenseContent.AllowProgramVSpd_Ensite;

			case ProductTypes.EnsiteAir:
				return this._licenseContent.AllowProgramVSpd_EnsiteAir;

			case ProductTypes.EnsiteAir460:
				return this._licenseContent.AllowProgramVSpd_EnsiteAir460;

			case ProductTypes.MPT14RR:
				return this._licenseContent.AllowProgramVSpd_142RR;

			case ProductTypes.EonKII:
				return this._licenseContent.AllowProgramVSpd_EonK_II;

			case ProductTypes.EonC:
				return this._licenseContent.AllowProgramVSpd_EonC;

			case ProductTypes.MPT32:
				return this._licenseContent.AllowProgramVSpd_MPT_32;

			case ProductTypes.EnduraProII:
				return this._licenseContent.AllowProgramVSpd_EnduraPro_II;

			case ProductTypes.EnsiteMPT51:
				return this._licenseContent.AllowProgramVSpd_MPT51;

			case ProductTypes.EnduraProII_460:
				return this._licenseContent.AllowProgramVSpd_EnduraPro_II_460;

			case ProductTypes.MPT_14R_II:
				return this._licenseContent.AllowProgramVSpd_142R_II;

			default:
				return false;
			}
		}

		/// <summary>
		/// Each listed product type reads its own PWM flag; unlisted types and an unloaded license
		/// give false.
		/// </summary>
		public bool IsPWMControllerSupported( ProductTypes productType )
		{
			if( this._licenseContent == null )
				return false;

			switch( productType )
			{
			case ProductTypes.EnSite64:
				return this._licenseContent.AllowPWMFunctions_Ensite;

			case ProductTypes.EnsiteAir:
				return this._licenseContent.AllowPWMFunctions_EnsiteAir;

			case ProductTypes.EnsiteAir460:
				return this._licenseContent.AllowPWMFunctions_EnsiteAir460;

			case ProductTypes.MPT14RR:
				return this._licenseContent.AllowPWMFunctions_142RR;

			case ProductTypes.EonKII:
				return this._licenseContent.AllowPWMFunctions_EonK_II;

			case ProductTypes.EonC:
				return this._licenseContent.AllowPWMFunctions_EonC;

			case ProductTypes.MPT32:
				return this._licenseContent.AllowPWMFunctions_MPT_32;

			case ProductTypes.MPT29:
				return this._licenseContent.AllowPWMFunctions_MPT_29;

			case ProductTypes.EnduraProII:
				return this._licenseContent.AllowPWMFunctions_EnduraPro_II;

			case ProductTypes.EnsiteMPT51:
				return this._licenseContent.AllowPWMFunctions_MPT51;

			case ProductTypes.EnduraProII_460:
				return this._licenseContent.AllowPWMFunctions_EnduraPro_II_460;

			case ProductTypes.MPT_14R_II:
				return this._licenseContent.AllowPWMFunctions_142R_II;

			default:
				return false;
			}
		}

		/// <summary>
		/// Each listed product type reads its own virtual development flag; any other type is
		/// refused.
		/// </summary>
		public bool IsVirtualDevBoxSupported( ProductTypes productType )
		{
			if( this._licenseContent == null )
				return false;

			switch( productType )
			{
			case ProductTypes.EnSite64:
				return this._licenseContent.AllowVirtualDevelopmentFunctions_Ensite;

			case ProductTypes.EnsiteAir:
				return this._licenseContent.AllowVirtualDevelopmentFunctions_EnsiteAir;

			case ProductTypes.EnsiteAir460:
				return this._licenseContent.AllowVirtualDevelopmentFunctions_EnsiteAir460;

			case ProductTypes.MPT14RR:
				return this._licenseContent.AllowVirtualDevelopmentFunctions_142RR;

			case ProductTypes.EonKII:
				return this._licenseContent.AllowVirtualDevelopmentFunctions_EonK_II;

			case ProductTypes.MPT32:
				return this._licenseContent.AllowVirtualDevelopmentFunctions_MPT_32;

			case ProductTypes.EonC:
				return this._licenseContent.AllowVirtualDevelopmentFunctions_EonC;

			case ProductTypes.MPT29:
				return this._licenseContent.AllowVirtualDevelopmentFunctions_MPT_29;

			case ProductTypes.EnduraProII:
				return this._licenseContent.AllowVirtualDevelopmentFunctions_EnduraPro_II;

			case ProductTypes.EnduraProII_460:
				return this._licenseContent.AllowVirtualDevelopmentFunctions_EnduraPro_II_460;

			case ProductTypes.EnsiteMPT51:
				return this._licenseContent.AllowVirtualDevelopmentFunctions_MPT51;

			case ProductTypes.MPT_14R_II:
				return this._licenseContent.AllowVirtualDevelopmentFunctions_142R_II;

			default:
				return false;
			}
		}

		/// <summary>
		/// Only one product type has a high-speed flag; every other type gives false.
		/// </summary>
		public bool IsHighSpeedAllowed( ProductTypes productType )
		{
			if( this._licenseContent == null )
				return false;

			if( productType == ProductTypes.EnsiteAir )
			{
				return this._licenseContent.AllowHighSpeed_EnsiteAir;
			}
			return false;
		}

		public bool IsLowerSpeedSupported( ProductTypes productType )
		{
			if( this._licenseContent == null )
				return false;

			// This branch covers two product types and accepts either of two flags, so a license
			// that grants the lower minimum for one of them grants it for both.
			if( productType == ProductTypes.EnduraPro || productType == ProductTypes.X13 )
			{
				return this._licenseContent.AllowLowerMinRPMX13 || this._licenseContent.AllowLowerMinRPM_Endura_Pro;
			}

			if( productType == ProductTypes.Endura )
			{
				return this._licenseContent.AllowLowerMinRPM_Endura;
			}

			if( productType == ProductTypes.EnSite64 )
			{
				return this._licenseContent.AllowLowerMinRPM_Ensite;
			}

			if( productType == ProductTypes.EnsiteAir )
			{
				return this._licenseContent.AllowLowerMinRPM_EnsiteAir;
			}

			if( productType == ProductTypes.EnsiteAir460 )
			{
				return this._licenseContent.AllowLowerMinRPM_EnsiteAir460;
			}

			if( productType == ProductTypes.EnduraProII )
			{
				return this._licenseContent.AllowLowerMinRPM_EnduraPro_II;
			}

			if( productType == ProductTypes.EnduraProII_460 )
			{
				return this._licenseContent.AllowLowerMinRPM_EnduraPro_II_460;
			}

			return false;
		}

		/// <summary>
		/// Only one product type is checked for the 200 RPM minimum; the rest return false.
		/// </summary>
		public bool Is200RPMSupported( ProductTypes productType )
		{
			if( this._licenseContent == null )
				return false;

			if( productType == ProductTypes.EnsiteAir460 )
			{
				return this._licenseContent.AllowLowerMin200RPM_EnsiteAir460;
			}
			return false;
		}

		/// <summary>
		/// Each listed product type reads its own five-speed flag; the first matching test returns,
		/// and unlisted types fall through to false.
		/// </summary>
		public bool IsFiveSpeedModeSupported( ProductTypes productType )
		{
			if( this._licenseContent == null )
				return false;

			if( productType == ProductTypes.EnSite64 )
			{
				return this._licenseContent.FiveDiscreteSpeeds_Ensite;
			}

			if( productType == ProductTypes.EnsiteAir )
			{
				return this._licenseContent.FiveDiscreteSpeeds_EnsiteAir;
			}

			if( productType == ProductTypes.EnsiteAir460 )
			{
				return this._licenseContent.FiveDiscreteSpeeds_EnsiteAir460;
			}

			if( productType == ProductTypes.EonKII )
			{
				return this._licenseContent.FiveDiscreteSpeeds_EonK_II;
			}

			if( productType == ProductTypes.EnduraProII )
			{
				return this._licenseContent.FiveDiscreteSpeeds_EnduraPro_II;
			}

			if( productType == ProductTypes.EnduraProII_460 )
			{
				return this._licenseContent.FiveDiscreteSpeeds_EnduraPro_II_460;
			}

			if( productType == ProductTypes.MPT_14R_II )
			{
				return this._licenseContent.FiveDiscreteSpeeds_142R_II;
			}

			if( productType == ProductTypes.EnsiteMPT51 )
			{
				return this._licenseContent.FiveDiscreteSpeeds_MPT51;
			}
			return false;
		}

		/// <summary>
		/// Extended off-delays are defined for five product types only.
		/// </summary>
		public bool IsExtendedOffDelaysAllowed( ProductTypes productType )
		{
			if( this._licenseContent == null )
				return false;

			if( productType == ProductTypes.EnsiteAir )
			{
				return this._licenseContent.AllowExtendedDelays_EnsiteAir;
			}

			if( productType == ProductTypes.EnsiteAir460 )
			{
				return this._licenseContent.AllowExtendedDelays_EnsiteAir460;
			}

			if( productType == ProductTypes.EnduraProII )
			{
				return this._licenseContent.AllowExtendedDelays_EnduraPro_II;
			}

			if( productType == ProductTypes.EnduraProII_460 )
			{
				return this._licenseContent.AllowExtendedDelays_EnduraPro_II_460;
			}

			if( productType == ProductTypes.EnsiteMPT51 )
			{
				return this._licenseContent.AllowExtendedDelays_MPT51;
			}
			return false;
		}

		/// <summary>
		/// On-delays are defined for the same five product types as the extended delays, each with
		/// its own flag.
		/// </summary>
		public bool IsOnDelaysAllowed( ProductTypes productType )
		{
			if( this._licenseContent == null )
				return false;

			if( productType == ProductTypes.EnsiteAir )
			{
				return this._licenseContent.AllowOnDelays_EnsiteAir;
			}

			if( productType == ProductTypes.EnsiteAir460 )
			{
				return this._licenseContent.AllowOnDelays_EnsiteAir460;
			}

			if( productType == ProductTypes.EnduraProII )
			{
				return this._licenseContent.AllowOnDelays_EnduraPro_II;
			}

			if( productType == ProductTypes.EnduraProII_460 )
			{
				return this._licenseContent.AllowOnDelays_EnduraPro_II_460;
			}

			if( productType == ProductTypes.EnsiteMPT51 )
			{
				return this._licenseContent.AllowOnDelays_MPT51;
			}
			return false;
		}

		/// <summary>
		/// Reads the same extended-delay flags as IsExtendedOffDelaysAllowed, so for every product
		/// type the two methods give the same answer.
		/// </summary>
		public bool IsExtendedOnDelaysAllowed( ProductTypes productType )
		{
			if( this._licenseContent == null )
				return false;

			if( productType == ProductTypes.EnsiteAir )
			{
				return this._licenseContent.AllowExtendedDelays_EnsiteAir;
			}

			if( productType == ProductTypes.EnsiteAir460 )
			{
				return this._licenseContent.AllowExtendedDelays_EnsiteAir460;
			}

			if( productType == ProductTypes.EnduraProII )
			{
				return this._licenseContent.AllowExtendedDelays_EnduraPro_II;
			}

			if( productType == ProductTypes.EnduraProII_460 )
			{
				return this._licenseContent.AllowExtendedDelays_EnduraPro_II_460;
			}


			if( productType == ProductTypes.EnsiteMPT51 )
			{
				return this._licenseContent.AllowExtendedDelays_MPT51;
			}
			return false;
		}

		/// <summary>
		/// Each listed product type reads its own nine-speed flag; any type not listed returns
		/// false.
		/// </summary>
		public bool IsNineSpeedModeSupported( ProductTypes productType )
		{
			if( this._licenseContent == null )
				return false;

			if( productType == ProductTypes.EnSite64 )
			{
				return this._licenseContent.NineDiscreteSpeeds_Ensite;
			}

			if( productType == ProductTypes.EnsiteAir )
			{
				return this._licenseContent.NineDiscreteSpeeds_EnsiteAir;
			}

			if( productType == ProductTypes.EnsiteAir460 )
			{
				return this._licenseContent.NineDiscreteSpeeds_EnsiteAir460;
			}

			if( productType == ProductTypes.EonKII )
			{
				return this._licenseContent.NineDiscreteSpeeds_EonK_II;
			}

			if( productType == ProductTypes.EnduraProII )
			{
				return this._licenseContent.NineDiscreteSpeeds_EnduraPro_II;
			}

			if( productType == ProductTypes.EnsiteMPT51 )
			{
				return this._licenseContent.NineDiscreteSpeeds_MPT51;
			}

			if( productType == ProductTypes.EnduraProII_460 )
			{
				return this._licenseContent.NineDiscreteSpeeds_EnduraPro_II_460;
			}

			if( productType == ProductTypes.MPT_14R_II )
			{
				return this._licenseContent.NineDiscreteSpeeds_142R_II;
			}
			return false;
		}

		/// <summary>
		/// A single product type qualifies, and the product test comes first, so any other type
		/// returns false without reading the flag.
		/// </summary>
		public bool IsFiveEightsHPSupported( ProductTypes productType )
		{
			if( this._licenseContent == null )
				return false;

			return productType == ProductTypes.EnSite64 && this._licenseContent.AllowFiveEightsHP_Ensite;
		}

		/// <summary>
		/// Speed regulation, like the 0-10 V and autoswitch checks below, applies to one product
		/// type only.
		/// </summary>
		public bool IsSpeedRegModeSupported( ProductTypes productType )
		{
			if( this._licenseContent == null )
				return false;

			return productType == ProductTypes.EnsiteMPT51 && this._licenseContent.AllowSpeedRegulation_MPT51;
		}

		public bool Is0_10VSupported( ProductTypes productType )
		{
			if( this._licenseContent == null )
				return false;

			return productType == ProductTypes.EnsiteMPT51 && this._licenseContent.Allow_0_10V_MPT51;
		}

		public bool IsAutoswitchSupported( ProductTypes productType )
		{
			if( this._licenseContent == null )
				return false;

			return productType == ProductTypes.EnsiteMPT51 && this._licenseContent.Allow_Autoswitch_MPT51;
		}

		/// <summary>
		/// Four product types each map to their own CCFM flag; IsCCFM2Supported uses a parallel set
		/// of flags for the same four types.
		/// </summary>
		public bool IsCCFMSupported( ProductTypes productType )
		{
			if( this._licenseContent == null )
				return false;

			switch( productType )
			{
			case ProductTypes.Proentek5:
				return this._licenseContent.AllowCCFM_MELVAVEL_5_0;

			case ProductTypes.MPT32:
				return this._licenseContent.AllowCCFM_EonPlus;

			case ProductTypes.EonC:
				return this._licenseContent.AllowCCFM_EON_C;

			case ProductTypes.EnsiteMPT51:
				return this._licenseContent.AllowCCFM_MPT51;

			default:
				return false;
			}
		}

		public bool IsCCFM2Supported( ProductTypes productType )
		{
			if( this._licenseContent == null )
				return false;

			switch( productType )
			{
			case ProductTypes.Proentek5:
				return this._licenseContent.AllowCCFM2_MELVAVEL_5_0;

			case ProductTypes.MPT32:
				return this._licenseContent.AllowCCFM2_EonPlus;

			case ProductTypes.EonC:
				return this._licenseContent.AllowCCFM2_EON_C;
		
			case ProductTypes.EnsiteMPT51:
				return this._licenseContent.AllowCCFM2_MPT51;

			default:
				return false;
			}
		}

		/// <summary>
		/// Reads the Allow120 flag for a single product type; every other type returns false.
		/// </summary>
		public bool Is115VSupported( ProductTypes productType )
		{
			if( this._licenseContent == null )
				return false;

			return productType == ProductTypes.EnsiteAir && this._licenseContent.Allow120_EnsiteAir;
		}

		/// <summary>
		/// Assigned only by the path constructor, and only for a non-empty path.
		/// </summary>
		public string FullFilename { get; }

		public IList<string> RelatedCustomerIDs
		{
			get
			{
				// Built on the first read and then cached, so later changes to the license do not
				// show up in the list.
				if( this._relatedCustomerIDs == null )
				{
					this._relatedCustomerIDs = new List<string>();
					// Walks a fixed 300 slots of the license's related-ID table and keeps each
					// distinct value in first-seen order. Example: slots returning X, X, Y give
					// the list X, Y. With no license every slot yields null, so the list holds a
					// single null entry.
					for( short index = 0; index < 300; index++ )
					{
						// Contains uses ordinal string equality, so two values that differ only in
						// case are both kept; the accessor runs twice per slot, once for the test
						// and once for the add.
						if( ! this._relatedCustomerIDs.Contains( this._licenseContent?.get_RelatedCustID( index ) ) )
						{
							this._relatedCustomerIDs.Add( this._licenseContent?.get_RelatedCustID( index ) );
						}
					}
				}
				return this._relatedCustomerIDs;
			}
		}

		public IList<string> AlternativeCustomerNames
		{
			get
			{
				if( this._alternativeCustomerNames != null )
				{
					return this._alternativeCustomerNames;
				}

				// Reads CustomerNameLookup.xml from the entry assembly's folder on every uncached
				// read. A missing file or missing element throws out of the getter and nothing is
				// cached, so the next read tries again.
				var dsCustomerNameLookup = XDocument.Load( Path.Combine( Path.GetDirectoryName( Assembly.GetEntryAssembly().Location ), "CustomerNameLookup.xml" ) ).Element( "dsCustomerNameLookup" ).Elements( "dtCustomerNameLookup" );
				foreach( var element in dsCustomerNameLookup )
				{
					// Each group lists names that refer to one customer; the first group
					// containing CustomerName wins.
					foreach( var referenceElement in element.Element( "CustomerNames" ).Elements() )
					{
						// The match ignores case. Example: for a group of Alpha and Alpha Group
						// and a customer name of alpha group, the whole group is returned,
						// including the matched name.
						if( referenceElement.Value.Equals( this.CustomerName, StringComparison.InvariantCultureIgnoreCase ) )
						{
							this._alternativeCustomerNames = element.Element( "CustomerNames" ).Elements().Select( x => x.Value ).ToList();
							return this._alternativeCustomerNames;
						}
					}
				}

				// When no group matches, an empty list is cached, so the file is not read again.
				this._alternativeCustomerNames = new List<string>();
				return this._alternativeCustomerNames;
			}
		}

		/// <summary>
		/// With nothing loaded, each accessor below falls back to a neutral value:
		/// DateTime.MinValue, an empty string or zero.
		/// </summary>
		public DateTime NDA_Agreement_Signed_On => this._licenseContent?.NDA_Agreement_Signed_On ?? DateTime.MinValue;

		public string NDA_Agreement_Signed_By => this._licenseContent?.NDA_Agreement_Signed_By ?? string.Empty;

		public int NDA_Agreement_Duration_In_Years => this._licenseContent?.NDA_Agreement_Duration_In_Years ?? 0;

		public string CustomerName => this._licenseContent?.CustomerName ?? string.Empty;

		public string CustomerID => this._licenseContent?.CustomerID ?? string.Empty;

		public int Year_NDA_Agreement_Expires => this._licenseContent?.Year_NDA_Agreement_Expires ?? 0;

		public string RAM_EMail => this._licenseContent?.RAM_EMail ?? string.Empty;

		/// <summary>
		/// Parses the file and sets LicenseStatus from the first matching case: missing file, wrong
		/// version, enforced expiry, unenforced expiry with the usage countdown, and otherwise
		/// valid.
		/// </summary>
		private void LoadLicenseFile( string filepath )
		{
			// Existence is checked again here because the constructor sets FileIsFound from the
			// path alone.
			if( filepath.Length == 0 || ! File.Exists( filepath ) )
				return;

			try
			{
				this._licenseContent = License.LoadFromFile( filepath );
				// A missing key gives false. A value that is not a boolean string throws into the
				// catch block after the license is assigned, so no status branch runs.
				this.IsAlreadyOpened = Convert.ToBoolean( ConfigurationManager.AppSettings["IsAlreadyOpened"] );

				// These flags come from the loaded license object, so a parse can succeed and
				// still report a missing or mismatched file.
				if( this._licenseContent.LicenseFileNotFound )
				{
					this.LicenseStatus = LicenseState.FileNotFound;
				}
				else if( this._licenseContent.IncorrectVersion )
				{
					this.LicenseStatus = LicenseState.FileIncorrect;
				}
				else if( this._licenseContent.EnforceExpirationDate && DateTime.Now.Date > this._licenseContent.ExpirationDate )
				{
					// Only an enforced date makes a passed expiration final; today's date is
					// compared against the stored expiration, so an expiration dated today is not
					// yet expired.
					this.LicenseStatus = LicenseState.FileExpired;
				}
				else if( DateTime.Now.Date > this._licenseContent.ExpirationDate )
				{
					// Reached only for a passed date that is not enforced, and each load spends
					// one use. Example: a stored count of 3 sets UsingNag and saves 2. After three
					// such loads the count reads 0, and the status becomes FileMaxTriesExceeded
					// without a save.
					this._currentUsageCount = Convert.ToInt32( this._licenseContent.MaxUsageCount );
					if( this._currentUsageCount < 1 )
					{
						this.LicenseStatus = LicenseState.FileMaxTriesExceeded;

					}
					else
					{
						this.LicenseStatus = LicenseState.UsingNag;

						if( this.LicenseStatus == LicenseState.UsingNag && this._licenseContent.UseNagWhenExpired )
						{
							// NagDelay is taken as seconds. The timer repeats, so the message
							// reappears every interval until the timer is stopped; a provider
							// loads once, from its constructor, so the handler is attached once.
							this.timer.Interval = TimeSpan.FromSeconds( this._licenseContent.NagDelay );
							this.timer.Tick     += this.OnTimerTick;
							this.timer.Start();
						}

						// The decremented count is written back to the same file, so the countdown
						// survives restarts; a failed save lands in the catch block with the
						// status already set to UsingNag.
						this._licenseContent.MaxUsageCount = this._currentUsageCount - 1;
						this._licenseContent.SaveToFile( filepath );
					}
				}
				else
				{
					this.LicenseStatus = LicenseState.FileIsValid;
				}
			}
			catch( Exception )
			{
			}
		}

		/// <summary>
		/// Shows a modal message on each tick of the nag timer and reads nothing from the license.
		/// </summary>
		private void OnTimerTick( object sender, EventArgs e )
		{
			MessageBox.Show( "Your license to use this software has expired. Please contact your Vantorq representative to renew your license." );
		}
	}
}
