/*
 * The licence data class: what a licence file grants (products and per-product features), to whom,
 * until when, and how an expired licence behaves (enforced expiry, or a nag with a limited number
 * of further uses). The original licence manager assembly and its file format were not available;
 * this class stores its fields as plain XML (root element License with a Version attribute, one
 * element per field) that LoadFromFile and SaveToFile round-trip. LoadFromFile reports a missing
 * file through LicenseFileNotFound and a file of another format version through IncorrectVersion;
 * a file that is not such XML makes it throw. Nothing here creates or signs licences.
 */
namespace Motors.LicenseManager
{
    using System;
    using System.IO;
    using System.Xml.Serialization;

    /// <summary>
    /// XmlSerializer builds a License through the implicit parameterless constructor, so a field
    /// whose element is missing from the file keeps its default: flags false, numbers 0, dates
    /// DateTime.MinValue and strings null.
    /// </summary>
    [XmlRoot("License")]
    public class License
    {
        /// <summary>
        /// The file format version this class reads and writes.
        /// </summary>
        public const int CurrentVersion = 1;

        /// <summary>
        /// Built once for the type and shared by LoadFromFile and SaveToFile; XmlSerializer
        /// generates its reading and writing code when it is constructed, so a new one per call
        /// would repeat that work.
        /// </summary>
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(License));

        /// <summary>
        /// The format version stored in the file; 0 when the file names none.
        /// </summary>
        [XmlAttribute]
        public int Version { get; set; }

        /// <summary>
        /// True when LoadFromFile found no file at the given path.
        /// </summary>
        [XmlIgnore]
        public bool LicenseFileNotFound { get; private set; }

        /// <summary>
        /// True when the file was written in another format version than this class reads.
        /// </summary>
        [XmlIgnore]
        public bool IncorrectVersion { get; private set; }

        /// <summary>
        /// Customer IDs related to the licensee, up to 300.
        /// </summary>
        [XmlArray("RelatedCustIDs")]
        [XmlArrayItem("CustID")]
        public string[] RelatedCustIDs { get; set; } = new string[0];

        /// <summary>
        /// Each flag is its own element named after the property and written as true or false, e.g.
        /// &lt;Allow120_EnsiteAir&gt;true&lt;/Allow120_EnsiteAir&gt;; renaming a property changes
        /// its element name, so files that use the old name then read that flag as false.
        /// </summary>
        public bool Allow120_EnsiteAir { get; set; }

        public bool AllowAirflowFunctions_5_0 { get; set; }

        public bool AllowAirflowFunctions_DEC_Star { get; set; }

        public bool AllowAirflowFunctions_SyMAX_i56 { get; set; }

        public bool AllowApplicationAndProgramFunctions_142R { get; set; }

        public bool AllowApplicationAndProgramFunctions_142RR { get; set; }

        public bool AllowApplicationAndProgramFunctions_142R_II { get; set; }

        public bool AllowApplicationAndProgramFunctions_3_0 { get; set; }

        public bool AllowApplicationAndProgramFunctions_5_0 { get; set; }

        public bool AllowApplicationAndProgramFunctions_DEC_Star { get; set; }

        public bool AllowApplicationAndProgramFunctions_Endura { get; set; }

        public bool AllowApplicationAndProgramFunctions_EnduraPro_II { get; set; }

        public bool AllowApplicationAndProgramFunctions_EnduraPro_II_460 { get; set; }

        public bool AllowApplicationAndProgramFunctions_Endura_Pro { get; set; }

        public bool AllowApplicationAndProgramFunctions_Ensite { get; set; }

        public bool AllowApplicationAndProgramFunctions_EnsiteAir { get; set; }

        public bool AllowApplicationAndProgramFunctions_EnsiteAir460 { get; set; }

        public bool AllowApplicationAndProgramFunctions_EonC { get; set; }

        public bool AllowApplicationAndProgramFunctions_EonK_II { get; set; }

        public bool AllowApplicationAndProgramFunctions_MPT51 { get; set; }

        public bool AllowApplicationAndProgramFunctions_MPT_29 { get; set; }

        public bool AllowApplicationAndProgramFunctions_MPT_32 { get; set; }

        public bool AllowApplicationAndProgramFunctions_SyMAX_i56 { get; set; }

        public bool AllowApplicationAndProgramFunctions_UlteMAX { get; set; }

        public bool AllowApplicationAndProgramFunctions_X13 { get; set; }

        public bool AllowCCFM2_EON_C { get; set; }

        public bool AllowCCFM2_EonPlus { get; set; }

        public bool AllowCCFM2_MELVAVEL_5_0 { get; set; }

        public bool AllowCCFM2_MPT51 { get; set; }

        public bool AllowCCFM_EON_C { get; set; }

        public bool AllowCCFM_EonPlus { get; set; }

        public bool AllowCCFM_MELVAVEL_5_0 { get; set; }

        public bool AllowCCFM_MPT51 { get; set; }

        /// <summary>
        /// Like the other flags, a plain stored bool: no member of this class ties one flag to
        /// another, so any mix of them loads and saves unchanged.
        /// </summary>
        public bool AllowExtendedDelays_EnduraPro_II { get; set; }

        public bool AllowExtendedDelays_EnduraPro_II_460 { get; set; }

        public bool AllowExtendedDelays_EnsiteAir { get; set; }

        public bool AllowExtendedDelays_EnsiteAir460 { get; set; }

        public bool AllowExtendedDelays_MPT51 { get; set; }

        public bool AllowFiveEightsHP_Ensite { get; set; }

        public bool AllowHighSpeed_EnsiteAir { get; set; }

        public bool AllowLowerMin200RPM_EnsiteAir460 { get; set; }

        public bool AllowLowerMinRPMX13 { get; set; }

        public bool AllowLowerMinRPM_Endura { get; set; }

        public bool AllowLowerMinRPM_EnduraPro_II { get; set; }

        public bool AllowLowerMinRPM_EnduraPro_II_460 { get; set; }

        public bool AllowLowerMinRPM_Endura_Pro { get; set; }

        public bool AllowLowerMinRPM_Ensite { get; set; }

        public bool AllowLowerMinRPM_EnsiteAir { get; set; }

        public bool AllowLowerMinRPM_EnsiteAir460 { get; set; }

        public bool AllowOnDelays_EnduraPro_II { get; set; }

        public bool AllowOnDelays_EnduraPro_II_460 { get; set; }

        public bool AllowOnDelays_EnsiteAir { get; set; }

        public bool AllowOnDelays_EnsiteAir460 { get; set; }

        public bool AllowOnDelays_MPT51 { get; set; }

        public bool AllowPWMFunctions_142RR { get; set; }

        public bool AllowPWMFunctions_142R_II { get; set; }

        public bool AllowPWMFunctions_EnduraPro_II { get; set; }

        public bool AllowPWMFunctions_EnduraPro_II_460 { get; set; }

        public bool AllowPWMFunctions_Ensite { get; set; }

        public bool AllowPWMFunctions_EnsiteAir { get; set; }

        public bool AllowPWMFunctions_EnsiteAir460 { get; set; }

        public bool AllowPWMFunctions_EonC { get; set; }

        public bool AllowPWMFunctions_EonK_II { get; set; }

        public bool AllowPWMFunctions_MPT51 { get; set; }

        public bool AllowPWMFunctions_MPT_29 { get; set; }

        public bool AllowPWMFunctions_MPT_32 { get; set; }

        public bool AllowProgramDSI_142R_II { get; set; }

        public bool AllowProgramDSI_MPT51 { get; set; }

        public bool AllowProgramDist_142R { get; set; }

        public bool AllowProgramDist_142RR { get; set; }

        public bool AllowProgramDist_142R_II { get; set; }

        public bool AllowProgramDist_5_0 { get; set; }

        public bool AllowProgramDist_DEC_Star { get; set; }

        public bool AllowProgramDist_Endura { get; set; }

        public bool AllowProgramDist_EnduraPro_II { get; set; }

        public bool AllowProgramDist_EnduraPro_II_460 { get; set; }

        public bool AllowProgramDist_Endura_Pro { get; set; }

        public bool AllowProgramDist_Ensite { get; set; }

        public bool AllowProgramDist_EnsiteAir { get; set; }

        public bool AllowProgramDist_EnsiteAir460 { get; set; }

        public bool AllowProgramDist_EonC { get; set; }

        public bool AllowProgramDist_EonK_II { get; set; }

        public bool AllowProgramDist_MPT51 { get; set; }

        public bool AllowProgramDist_MPT_29 { get; set; }

        public bool AllowProgramDist_MPT_32 { get; set; }

        public bool AllowProgramDist_SyMAX_i56 { get; set; }

        public bool AllowProgramDist_X13 { get; set; }

        public bool AllowProgramVSpd_142RR { get; set; }

        public bool AllowProgramVSpd_142R_II { get; set; }

        public bool AllowProgramVSpd_Endura { get; set; }

        public bool AllowProgramVSpd_EnduraPro_II { get; set; }

        public bool AllowProgramVSpd_EnduraPro_II_460 { get; set; }

        public bool AllowProgramVSpd_Endura_Pro { get; set; }

        public bool AllowProgramVSpd_Ensite { get; set; }

        public bool AllowProgramVSpd_EnsiteAir { get; set; }

        public bool AllowProgramVSpd_EnsiteAir460 { get; set; }

        public bool AllowProgramVSpd_EonC { get; set; }

        public bool AllowProgramVSpd_EonK_II { get; set; }

        public bool AllowProgramVSpd_MPT51 { get; set; }

        public bool AllowProgramVSpd_MPT_29 { get; set; }

        public bool AllowProgramVSpd_MPT_32 { get; set; }

        public bool AllowSpeedRegulation_MPT51 { get; set; }

        public bool AllowVirtualDevelopmentFunctions_142RR { get; set; }

        public bool AllowVirtualDevelopmentFunctions_142R_II { get; set; }

        public bool AllowVirtualDevelopmentFunctions_EnduraPro_II { get; set; }

        public bool AllowVirtualDevelopmentFunctions_EnduraPro_II_460 { get; set; }

        public bool AllowVirtualDevelopmentFunctions_Ensite { get; set; }

        public bool AllowVirtualDevelopmentFunctions_EnsiteAir { get; set; }

        public bool AllowVirtualDevelopmentFunctions_EnsiteAir460 { get; set; }

        public bool AllowVirtualDevelopmentFunctions_EonC { get; set; }

        public bool AllowVirtualDevelopmentFunctions_EonK_II { get; set; }

        public bool AllowVirtualDevelopmentFunctions_MPT51 { get; set; }

        public bool AllowVirtualDevelopmentFunctions_MPT_29 { get; set; }

        public bool AllowVirtualDevelopmentFunctions_MPT_32 { get; set; }

        public bool Allow_0_10V_MPT51 { get; set; }

        public bool Allow_Autoswitch_MPT51 { get; set; }

        /// <summary>
        /// A null string is left out when saving and reads back as null, so an unset CustomerID
        /// survives a save and load as null, not as an empty string.
        /// </summary>
        public string CustomerID { get; set; }

        public string CustomerName { get; set; }

        /// <summary>
        /// Stored only: nothing in this class compares ExpirationDate with the clock, so how an
        /// expired licence is treated depends on the code that reads this flag and
        /// UseNagWhenExpired.
        /// </summary>
        public bool EnforceExpirationDate { get; set; }

        /// <summary>
        /// Written as an xs:dateTime string; its DateTimeKind decides whether a zone offset or Z is
        /// appended, and an absent element leaves DateTime.MinValue.
        /// </summary>
        public DateTime ExpirationDate { get; set; }

        /// <summary>
        /// The FiveDiscreteSpeeds and NineDiscreteSpeeds flags of the same product are independent,
        /// so a file may set both.
        /// </summary>
        public bool FiveDiscreteSpeeds_142R_II { get; set; }

        public bool FiveDiscreteSpeeds_EnduraPro_II { get; set; }

        public bool FiveDiscreteSpeeds_EnduraPro_II_460 { get; set; }

        public bool FiveDiscreteSpeeds_Ensite { get; set; }

        public bool FiveDiscreteSpeeds_EnsiteAir { get; set; }

        public bool FiveDiscreteSpeeds_EnsiteAir460 { get; set; }

        public bool FiveDiscreteSpeeds_EonK_II { get; set; }

        public bool FiveDiscreteSpeeds_MPT51 { get; set; }

        public bool InternalUse { get; set; }

        /// <summary>
        /// Reads as 0 when the file has no element for it; no member here counts uses against it.
        /// </summary>
        public int MaxUsageCount { get; set; }

        /// <summary>
        /// The duration, NDA_Agreement_Signed_On and Year_NDA_Agreement_Expires are separate
        /// fields; nothing here derives one from the others, so they agree only if the file's
        /// writer made them agree.
        /// </summary>
        public int NDA_Agreement_Duration_In_Years { get; set; }

        public string NDA_Agreement_Signed_By { get; set; }

        public DateTime NDA_Agreement_Signed_On { get; set; }

        public int NagDelay { get; set; }

        public bool NineDiscreteSpeeds_142R_II { get; set; }

        public bool NineDiscreteSpeeds_EnduraPro_II { get; set; }

        public bool NineDiscreteSpeeds_EnduraPro_II_460 { get; set; }

        public bool NineDiscreteSpeeds_Ensite { get; set; }

        public bool NineDiscreteSpeeds_EnsiteAir { get; set; }

        public bool NineDiscreteSpeeds_EnsiteAir460 { get; set; }

        public bool NineDiscreteSpeeds_EonK_II { get; set; }

        public bool NineDiscreteSpeeds_MPT51 { get; set; }

        public string RAM_EMail { get; set; }

        /// <summary>
        /// May be true together with EnforceExpirationDate; the class keeps both exactly as stored.
        /// </summary>
        public bool UseNagWhenExpired { get; set; }

        public int Year_NDA_Agreement_Expires { get; set; }

        /// <summary>
        /// Returns the related customer ID at the index, or null past the last one.
        /// </summary>
        public string get_RelatedCustID(short index)
        {
            // A negative index, a null array or an index at or past Length yields null, so with
            // RelatedCustIDs {"A", "B"} index 1 gives "B" while 2 and -1 give null; a null entry
            // inside the array also comes back as null.
            return index >= 0 && RelatedCustIDs != null && index < RelatedCustIDs.Length ? RelatedCustIDs[index] : null;
        }

        public static License LoadFromFile(string fileName)
        {
            // File.Exists is also false for a null, empty or malformed path and for a file the
            // caller may not read, so each of these is reported through LicenseFileNotFound
            // instead of an exception.
            if (!File.Exists(fileName))
            {
                // This instance keeps every default, IncorrectVersion included, so a caller tests
                // LicenseFileNotFound first: its Version of 0 does not set IncorrectVersion.
                return new License { LicenseFileNotFound = true };
            }

            License license;
            // A file removed or locked after the Exists check makes OpenRead throw instead; the
            // using block closes the stream whether or not Deserialize throws.
            using (var stream = File.OpenRead(fileName))
            {
                // XmlSerializer reports malformed XML or a root element other than License as an
                // InvalidOperationException; the two ignored flags start false on the new object.
                license = (License)Serializer.Deserialize(stream);
            }

            // Only an exact match counts: a file with Version 2, or with no Version attribute and
            // so 0, sets IncorrectVersion, yet all its fields are still returned as read.
            license.IncorrectVersion = license.Version != CurrentVersion;
            return license;
        }

        /// <summary>
        /// Version is written as it stands, not as CurrentVersion, so a caller sets Version to
        /// CurrentVersion before saving for the file to load without IncorrectVersion; a new
        /// License() saves Version 0.
        /// </summary>
        public void SaveToFile(string fileName)
        {
            // File.Create truncates an existing file, so a Serialize that throws partway can leave
            // it incomplete.
            using (var stream = File.Create(fileName))
            {
                // The two XmlIgnore flags are not written, so they describe only the last
                // LoadFromFile, never the saved file.
                Serializer.Serialize(stream, this);
            }
        }
    }
}
