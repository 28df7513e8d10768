/*
 * Keeps the measured points of one session step in an untyped ArrayList, with typed Add, Remove,
 * IndexOf and indexer wrappers around it. A collection is copied either point by point through the
 * copy constructor or whole by Clone, which sends it through BinaryFormatter and back. Both
 * constructors give each instance a new AirflowConstants object of its own.
 */
using System;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;

namespace DorsaTra.Modules.AirflowCharacterization.Presentation.Models
{
    [Serializable]
    public class AFPointCollection : CollectionBase, ICloneable
    {
        AirflowConstants _airflowConstants;
        public AFPointCollection()
        {
            _airflowConstants = new AirflowConstants();
        }

        /// <summary>
        /// Adds what ObjectsCloning.CloneJson returns for each source point, in source order; the
        /// source's constants object is not carried over, and a new one is made instead.
        /// </summary>
        public AFPointCollection(AFPointCollection Points)
        {

            foreach (Point point in Points)
                this.Add(ObjectsCloning.CloneJson<Point>(point));

            _airflowConstants = new AirflowConstants();
        }

        public int Add(Point point)
        {
            // Add point to CollectionBase dataset
            return InnerList.Add(point);
        }

        public int Add(AirflowConstants ccfm)
        {
            // Keep constants apart from the CollectionBase dataset, which holds only points
            _airflowConstants = ccfm;
            return -1;
        }

        public void Remove(Point point)
        {
            InnerList.Remove(point);
        }


        [XmlElement("Points")]
        public Point this[int index]
        {
            get
            {
                return ((Point)InnerList[index]);
            }
            set
            {
            }
        }

        /// <summary>
        /// Compares by reference, not by value, so an equal-looking copy of a point is not found.
        /// Returns the first matching index, or -1 when the point is absent or the list is empty.
        /// </summary>
        public int IndexOf(Point point)
        {
            int nRet = -1;

            for (int i = 0; i <= InnerList.Count - 1; i++)
            {
                if (InnerList[i] == point)
                {
                    nRet = i;
                    break;
                }
            }
            return nRet;
        }

        /// <summary>
        /// The Seek back to the start is required because Serialize leaves the stream at its end
        /// and Deserialize reads from the current position.
        /// </summary>
        public virtual object Clone()
        {
            System.IO.MemoryStream serializationStream = new System.IO.MemoryStream();
            BinaryFormatter BF = new BinaryFormatter();
            BF.Serialize(serializationStream, this);
            serializationStream.Seek(0, System.IO.SeekOrigin.Begin);
            AFPointCollection clonedPoints = (AFPointCollection)BF.Deserialize(serializationStream);
            serializationStream.Close();
            return clonedPoints;
        }

    }
}
