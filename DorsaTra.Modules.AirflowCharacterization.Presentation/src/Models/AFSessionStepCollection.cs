/*
 * Keeps the session steps in order in an untyped ArrayList, with typed Add, Remove and indexer
 * wrappers. Steps are copied one by one through ObjectsCloning.CloneJson, or the whole list is
 * copied by a BinaryFormatter round trip. The file also defines AirflowConstants, the set of fit
 * coefficients a step stores: either four values, A1 to A4, or seven values, A0 to A6.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Modules.AirflowCharacterization.Presentation.Models
{
    public class AFSessionStepCollection : CollectionBase, ICloneable
    {
        public AFSessionStepCollection()
        {

        }
        /// <summary>
        /// Adds the steps in source order, each one being what CloneJson returns for it.
        /// </summary>
        public AFSessionStepCollection(AFSessionStepCollection SessionSteps)
        {

            foreach (SessionStep sessionStep in SessionSteps)
                this.Add(ObjectsCloning.CloneJson<SessionStep>(sessionStep));

        }

        public virtual object Clone()
        {
            MemoryStream serializationStream = new MemoryStream();
            BinaryFormatter BF = new BinaryFormatter();
            BF.Serialize(serializationStream, this);
            serializationStream.Seek(0, SeekOrigin.Begin);
            AFSessionStepCollection clonedSessionSteps = (AFSessionStepCollection)BF.Deserialize(serializationStream);
            serializationStream.Close();
            return clonedSessionSteps;
        }

        /// <summary>
        /// Returns the zero-based position of the new step, which equals the Count before the call.
        /// </summary>
        public int Add(SessionStep sessionStep)
        {
            // Add session step to CollectionBase dataset
            return InnerList.Add(sessionStep);
        }

        /// <summary>
        /// ArrayList.Remove drops only the first match and does nothing when the step is absent.
        /// </summary>
        public void Remove(SessionStep sessionStep)
        {
            InnerList.Remove(sessionStep);
        }


        [XmlElement("SessionStep")]
        public SessionStep this[int index]
        {
            // This is a read-write property member
            get
            {
                return ((SessionStep)InnerList[index]);
            }
            // Replaces the step at the given index; the index must be between 0 and Count - 1, or
            // ArrayList throws ArgumentOutOfRangeException.
            set
            {
                InnerList[index] = value;
            }
        }
    }

    public class AirflowConstants
    {
        public AirflowConstants() { }

        /// <summary>
        /// Four-value form, matching the CCFM1 set; A0, A5 and A6 stay 0.
        /// </summary>
        public AirflowConstants(double a1, double a2, double a3, double a4)
        {
            A1 = a1;
            A2 = a2;
            A3 = a3;
            A4 = a4;
        }

        /// <summary>
        /// Seven-value form, matching the CCFM2 set A0 to A6.
        /// </summary>
        public AirflowConstants(double a0, double a1, double a2, double a3, double a4, double a5, double a6)
        {
            A0 = a0;
            A1 = a1;
            A2 = a2;
            A3 = a3;
            A4 = a4;
            A5 = a5;
            A6 = a6;
        }

        public double A0 { get; set; }

        public double A1 { get; set; }

        public double A2 { get; set; }

        public double A3 { get; set; }

        public double A4 { get; set; }

        public double A5 { get; set; }

        public double A6 { get; set; }
    }
}
