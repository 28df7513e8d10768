/*
 * Describes the motor and blower under test and records who last edited the session; Session keeps
 * this record and saves it with itself. Every member is a plain field-backed property with no
 * validation or change notification, so values go in and come out exactly as set. SessionInfo
 * fills a core subset in one call, and the remaining details are set through their own properties.
 * The XmlElement attributes fix the element names and types that XmlSerializer uses for the
 * enum-typed members.
 */
using System;
using Prism.Regions;
using System.Xml.Serialization;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Common;
using DorsaTra.Modules.AirflowCharacterization.Presentation.ViewModels;
using DorsaTra.Shared.Communication.SerialBox;
using DorsaTra.Shared.MVVM;
using Telerik.Windows.Controls;
using OxyPlot;
using OxyPlot.Series;
using DorsaTra.Shared.ApplicationSettings.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Modules.AirflowCharacterization.Presentation.Models
{
    [Serializable]
    public class Info
    {
        /// <summary>
        /// Members take implicit values 0 to 23 in declaration order, with FiveHundredths as 0.
        /// Inserting or reordering members shifts the number of every later member. XmlSerializer
        /// writes these members by name, so renaming one stops saved files from being read.
        /// </summary>
        public enum CutbackSlopeOptions
        {
            FiveHundredths,
            OneTenth,
            FifteenHundredths,
            TwoTenths,
            TwentyFiveHundredths,
            ThreeTenths,
            ThirtyFiveHundredths,
            FourTenths,
            FourtyFiveHundredths,
            FiveTenths,
            FiftyFiveHundredths,
            SixTenths,
            EightTenths,
            OnePercent,
            OnePointTwo,
            OnePointFour,
            OnePointSix,
            OnePointEight,
            TwoPercent,
            TwoPointTwo,
            TwoPointFour,
            TwoPointSix,
            TwoPointEight,
            OneHundred,
        }

        private string _name;
        private HorsePower _horsepower;
        private MotorVoltageType _nameplateVoltage;
        private string _serialNumber;
        private string _blowerID;
        private string _systemID;
        private RotationDirection _directionOfRotation;
        /// <summary>
        /// Kept as text rather than a date, so no format is enforced on what is stored or loaded.
        /// </summary>
        private string _lastEdited;
        private string _editedBy;
        private string _workstation;

        private string _wheelSize;
        private string _generalDescription;
        private string _outletDuctDims;
        private string _blowerScrollDesc;
        private string _motorModelNumber;
        /// <summary>
        /// Free-text voltage, separate from the typed _nameplateVoltage; nothing in this class
        /// keeps the two in step.
        /// </summary>
        private string _voltage;
        private string _blowerCharData;
        /// <summary>
        /// Stored as text while the slope next to it is an enum, so no numeric range is enforced on
        /// it here.
        /// </summary>
        private string _cutbackSpeed;
        private CutbackSlopeOptions _cutbackSlope;
        private ProductTypes _motorProductType;
        /// <summary>
        /// Stays 0 until it is set. SessionStep carries its own AlgorithmVersion, and nothing here
        /// copies one to the other.
        /// </summary>
        private int _algorithmVersion;

        /// <summary>
        /// Overwrites only the eight fields passed in. Nameplate voltage, edit details, blower
        /// descriptions, motor model, product type and algorithm version keep whatever they held,
        /// so a reused Info can mix old and new values. Strings are taken as given, null included.
        /// </summary>
        public void SessionInfo(string name, HorsePower horsepower, string serialNumber, string blowerID, string systemID, RotationDirection directionOfRotation, string cutbackSpeed, CutbackSlopeOptions cutbackSlope)
        {
            _name = name;
            _horsepower = horsepower;
            _serialNumber = serialNumber;
            _blowerID = blowerID;
            _systemID = systemID;
            _directionOfRotation = directionOfRotation;
            _cutbackSpeed = cutbackSpeed;
            _cutbackSlope = cutbackSlope;
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }
            set
            {
                _serialNumber = value;
            }
        }
        public string SystemID
        {
            get
            {
                return _systemID;
            }
            set
            {
                _systemID = value;
            }
        }

        public string LastEdited
        {
            get
            {
                return _lastEdited;
            }
            set
            {
                _lastEdited = value;
            }
        }
        public string EditedBy
        {
            get
            {
                return _editedBy;
            }
            set
            {
                _editedBy = value;
            }
        }
        public string Workstation
        {
            get
            {
                return _workstation;
            }
            set
            {
                _workstation = value;
            }
        }

        public int AlgorithmVersion
        {
            get
            {
                return _algorithmVersion;
            }
            set
            {
                _algorithmVersion = value;
            }
        }

        public string WheelSize
        {
            get
            {
                return _wheelSize;
            }
            set
            {
                _wheelSize = value;
            }
        }
        public string GeneralDescription
        {
            get
            {
                return _generalDescription;
            }
            set
            {
                _generalDescription = value;
            }
        }
        public string OutletDuctDims
        {
            get
            {
                return _outletDuctDims;
            }
            set
            {
                _outletDuctDims = value;
            }
        }
        public string BlowerScrollDesc
        {
            get
            {
                return _blowerScrollDesc;
            }
            set
            {
                _blowerScrollDesc = value;
            }
        }
        public string MotorModelNumber
        {
            get
            {
                return _motorModelNumber;
            }
            set
            {
                _motorModelNumber = value;
            }
        }
        public string Voltage
        {
            get
            {
                return _voltage;
            }
            set
            {
                _voltage = value;
            }
        }

        public string CutbackSpeed
        {
            get
            {
                return _cutbackSpeed;
            }
            set
            {
                _cutbackSpeed = value;
            }
        }
        public string BlowerCharData
        {
            get
            {
                return _blowerCharData;
            }
            set
            {
                _blowerCharData = value;
            }
        }
        public string BlowerID
        {
            get
            {
                return _blowerID;
            }
            set
            {
                _blowerID = value;
            }
        }

        /// <summary>
        /// ElementName fixes the XML tag, so the property can be renamed without changing saved
        /// files. The string properties without an attribute are written under their property names
        /// instead, so renaming one of them does change the XML.
        /// </summary>
        [XmlElement(ElementName = "Horsepower", Type = typeof(HorsePower))]
        public HorsePower Horsepower
        {
            get
            {
                return _horsepower;
            }
            set
            {
                _horsepower = value;
            }
        }

        [XmlElement(ElementName = "NameplateVoltage", Type = typeof(MotorVoltageType))]
        public MotorVoltageType NameplateVoltage
        {
            get
            {
                return _nameplateVoltage;
            }
            set
            {
                _nameplateVoltage = value;
            }
        }

        /// <summary>
        /// Tagged like the other enums, so the XML stores the RotationDirection member name rather
        /// than a number.
        /// </summary>
        [XmlElement(ElementName = "DirectionOfRotation", Type = typeof(RotationDirection))]
        public RotationDirection DirectionOfRotation
        {
            get
            {
                return _directionOfRotation;
            }
            set
            {
                _directionOfRotation = value;
            }
        }

        /// <summary>
        /// An Info that was never given a slope reports FiveHundredths, the enum's zero value.
        /// </summary>
        [XmlElement(ElementName = "CutbackSlope", Type = typeof(CutbackSlopeOptions))]
        public CutbackSlopeOptions CutbackSlope
        {
            get
            {
                return _cutbackSlope;
            }
            set
            {
                _cutbackSlope = value;
            }
        }

        /// <summary>
        /// Returns the zero value of ProductTypes when it was never set.
        /// </summary>
        [XmlElement(ElementName = "MotorProductType", Type = typeof(ProductTypes))]
        public ProductTypes MotorProductType
        {
            get
            {
                return _motorProductType;
            }
            set
            {
                _motorProductType = value;
            }
        }
    }
}
