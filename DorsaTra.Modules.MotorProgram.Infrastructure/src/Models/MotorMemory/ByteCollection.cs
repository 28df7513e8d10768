/*
 * A byte list built on CollectionBase. The index setter and Remove raise DataChanged before the
 * change takes effect, so handlers still see the old contents; Remove raises it even when the byte
 * is absent, and Add raises nothing.
 */
using System;
using System.Collections;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    public class ByteCollection : CollectionBase
    {
        #region Delegates

        public delegate void DataChangedEventHandler();

        public event DataChangedEventHandler DataChanged;

        #endregion

        #region Methods

        public int Add(byte oByte)
        {
            return InnerList.Add(oByte);
        }

        public void Remove(byte oByte)
        {
            if (DataChanged != null)
                DataChanged();

            InnerList.Remove(oByte);
        }

        #endregion

        #region Properties

        public byte this[int index]
        {
            get
            {
                // Items are held as objects in InnerList and converted back to byte on each read.
                return Convert.ToByte(InnerList[index]);
            }
            set
            {
                if (DataChanged != null)
                    DataChanged();

                InnerList[index] = value;
            }
        }

        #endregion
    }
}
