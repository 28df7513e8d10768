/*
 * One step of a session: the regulation mode and maximum airflow it was run at, the points
 * measured during it and the constants fitted from them. Clone copies a whole step by a binary
 * round trip. Both constructors give the step its own empty point collection, so OriginalPoints is
 * never null on a new step.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using DorsaTra.Common;
using System.Xml.Serialization;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Modules.AirflowCharacterization.Presentation.Models
{
    [Serializable]
    public class SessionStep : ICloneable
    {
        private RegulationMode _regulationMode;
        private double _maxAirflow;
        private AFPointCollection _originalPoints;
        private AirflowConstants _airflowConstants;
        private int _algorithmVersion;

        /// <summary>
        /// maxAirflow arrives as a float and is widened to double; the constants stay null until
        /// CalculatedConstants is set.
        /// </summary>
        public SessionStep(RegulationMode regulationMode, float maxAirflow)
        {
            _regulationMode = regulationMode;
            _maxAirflow = maxAirflow;
            _originalPoints = new AFPointCollection();
        }

        /// <summary>
        /// The parameterless form that XmlSerializer needs in order to rebuild a step; mode and
        /// maximum airflow keep their default values.
        /// </summary>
        public SessionStep()
        {
            _originalPoints = new AFPointCollection();
        }

        /// <summary>
        /// Serializes into memory and deserializes back, so the copy's points and constants are new
        /// objects, separate from this step's.
        /// </summary>
        public virtual object Clone()
        {
            MemoryStream serializationStream = new MemoryStream();
            BinaryFormatter BF = new BinaryFormatter();
            BF.Serialize(serializationStream, this);
            serializationStream.Seek(0, SeekOrigin.Begin);
            SessionStep clonedSessionStep = (SessionStep)BF.Deserialize(serializationStream);
            serializationStream.Close();
            return clonedSessionStep;
        }

        /// <summary>
        /// Saved under the element name OperatingMode, not under the property name, so keep that
        /// element name to read existing files.
        /// </summary>
        [XmlElement(ElementName = "OperatingMode", Type = typeof(RegulationMode))]
        public RegulationMode RegulationModes
        {
            get
            {
                return _regulationMode;
            }
            set
            {
                _regulationMode = value;
            }
        }
        public double MaxAirFlow
        {
            get
            {
                return _maxAirflow;
            }
            set
            {
                _maxAirflow = value;
            }
        }

        public AFPointCollection OriginalPoints
        {
            get
            {
                return _originalPoints;
            }
            set
            {
                _originalPoints = value;
            }
        }

        /// <summary>
        /// Null on a new step until it is set, so check it before reading A0 to A6.
        /// </summary>
        public AirflowConstants CalculatedConstants
        {
            get
            {
                return _airflowConstants;
            }
            set
            {
                _airflowConstants = value;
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
    }
}
