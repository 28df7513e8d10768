/*
 * XML-serializable metadata for the main memory map, read from a vEEmetadata root. The map type,
 * block start and block length are plain ints. Checksum sections 0 to 4 each have a begin bound
 * and an end bound kept as strings. Paired Int properties convert each bound through
 * MemoryMapHelper.GetIntValueOf on every read, so callers work with numbers while the file keeps
 * its own text form.
 */
using System;
using System.Xml.Serialization;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    [Serializable]
    [XmlRoot("vEEmetadata")]
    public class MemoryMapMetaDataBase
    {
        #region Meta Data Specified
        [XmlElement("MType")]
		public int MemoryMapType { get; set; }

        [XmlElement("BlockVEE_Begin")]
        public int BlockVEEBegin { get; set; }

        [XmlElement("BlockVEE_Len")]
        public int BlockVEELength { get; set; }

        /// <summary>
        /// Deserialized on its own, apart from the begin and end pairs; nothing here ties this
        /// count to how many sections are filled in.
        /// </summary>
        [XmlElement("NumChksumSec")]
        public int NumberCheckSumSection { get; set; }

        /// <summary>
        /// Bounds stay as text so the helper decides how they are parsed; a missing element leaves
        /// the string null, and that null is what the helper receives.
        /// </summary>
        [XmlElement("ChksumSec0_Begin")]
        public string ChksumSection0Begin { get; set; }

        [XmlElement("ChksumSec0_End")]
        public string ChksumSection0End { get; set; }

        [XmlElement("ChksumSec1_Begin")]
        public string ChksumSection1Begin { get; set; }

        [XmlElement("ChksumSec1_End")]
        public string ChksumSection1End { get; set; }

        [XmlElement("ChksumSec2_Begin")]
        public string ChksumSection2Begin { get; set; }

        [XmlElement("ChksumSec2_End")]
        public string ChksumSection2End { get; set; }

        [XmlElement("ChksumSec3_Begin")]
        public string ChksumSection3Begin { get; set; }

        [XmlElement("ChksumSec3_End")]
        public string ChksumSection3End { get; set; }

        [XmlElement("ChksumSec4_Begin")]
        public string ChksumSection4Begin { get; set; }

        [XmlElement("ChksumSec4_End")]
        public string ChksumSection4End { get; set; }

        

        #endregion
        #region ADDS

        /// <summary>
        /// Get-only, so XmlSerializer ignores these and they never appear in the XML; each read
        /// parses its string again.
        /// </summary>
        public int ChksumSection0BeginInt
        {
            get { return Helpers.MemoryMapHelper.GetIntValueOf(ChksumSection0Begin); }
        }

        public int ChksumSection0EndInt
        {
            get { return Helpers.MemoryMapHelper.GetIntValueOf(ChksumSection0End); }
        }

        public int ChksumSection1BeginInt
        {
            get { return Helpers.MemoryMapHelper.GetIntValueOf(ChksumSection1Begin); }
        }

        public int ChksumSection1EndInt
        {
            get { return Helpers.MemoryMapHelper.GetIntValueOf(ChksumSection1End); }
        }

        public int ChksumSection2BeginInt
        {
            get { return Helpers.MemoryMapHelper.GetIntValueOf(ChksumSection2Begin); }
        }

        public int ChksumSection2EndInt
        {
            get { return Helpers.MemoryMapHelper.GetIntValueOf(ChksumSection2End); }
        }

        public int ChksumSection3BeginInt
        {
            get { return Helpers.MemoryMapHelper.GetIntValueOf(ChksumSection3Begin); }
        }

        public int ChksumSection3EndInt
        {
            get { return Helpers.MemoryMapHelper.GetIntValueOf(ChksumSection3End); }
        }

        public int ChksumSection4BeginInt
        {
            get { return Helpers.MemoryMapHelper.GetIntValueOf(ChksumSection4Begin); }
        }

        public int ChksumSection4EndInt
        {
            get { return Helpers.MemoryMapHelper.GetIntValueOf(ChksumSection4End); }
        }
        #endregion
    }
}
