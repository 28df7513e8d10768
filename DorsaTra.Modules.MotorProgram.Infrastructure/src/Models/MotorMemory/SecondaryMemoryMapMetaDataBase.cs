/*
 * XML-serializable metadata for the secondary memory map, read from an sEEmetadata root. The chip
 * length, the block bounds and the bounds of checksum sections 0 and 2 arrive as strings, and the
 * Int properties turn them into numbers through MemoryMapHelper.GetIntValueOf.
 */
using System;
using System.Xml.Serialization;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    [Serializable]
    [XmlRoot("sEEmetadata")]
    public class SecondaryMemoryMapMetaDataBase
    {
        #region Meta Data Specified

        [XmlElement("EntireChipLength")]
        public string EntireChipLength { get; set; }

        /// <summary>
        /// The element name BBType maps onto the BlaKBoxType property.
        /// </summary>
        [XmlElement("BBType")]
        public string BlaKBoxType { get; set; }

        [XmlElement("BlockSEE_Begin")]
        public string BlockSEEBegin { get; set; }

        [XmlElement("BlockSEE_Length")]
        public string BlockSEELength { get; set; }

        /// <summary>
        /// Deserialized straight to an int, unlike the string bounds around it, so a non-numeric
        /// value makes deserialization fail.
        /// </summary>
        [XmlElement("NumChksumSec")]
        public int NumberCheckSumSection { get; set; }

        [XmlElement("ChksumSec0_Begin")]
        public string ChksumSection0Begin { get; set; }

        [XmlElement("ChksumSec0_End")]
        public string ChksumSection0End { get; set; }

        [XmlElement("ChksumSec2_Begin")]
        public string ChksumSection2Begin { get; set; }

        [XmlElement("ChksumSec2_End")]
        public string ChksumSection2End { get; set; }

        #endregion

        #region ADDS

        /// <summary>
        /// XmlSerializer skips get-only properties, so these are never written back; each read
        /// parses the matching string again.
        /// </summary>
        public int ChksumSection0BeginInt
        {
            get { return Helpers.MemoryMapHelper.GetIntValueOf(ChksumSection0Begin); }
        }

        public int ChksumSection0EndInt
        {
            get { return Helpers.MemoryMapHelper.GetIntValueOf(ChksumSection0End); }
        }

        public int ChksumSection2BeginInt
        {
            get { return Helpers.MemoryMapHelper.GetIntValueOf(ChksumSection2Begin); }
        }

        public int ChksumSection2EndInt
        {
            get { return Helpers.MemoryMapHelper.GetIntValueOf(ChksumSection2End); }
        }

        public int BlockSEELengthInt
        {
            get { return Helpers.MemoryMapHelper.GetIntValueOf(BlockSEELength); }
        }

        public int BlockSEEBeginInt
        {
            get { return Helpers.MemoryMapHelper.GetIntValueOf(BlockSEEBegin); }
        }
        
        public int ChipLengthInt
        {
            get { return Helpers.MemoryMapHelper.GetIntValueOf(EntireChipLength); }
        }
        #endregion
    }
}
