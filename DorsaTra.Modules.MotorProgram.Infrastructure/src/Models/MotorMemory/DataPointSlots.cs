namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    #region InverterDataPoint
    /// <summary>
    /// These values identity a slot number for a collective inverter
    /// </summary>
    public enum DataPointSlots
    {
        /// <summary>
        /// This is the demand value (-3)
        /// </summary>
        Slot0 = 0,
        /// <summary>
        /// This is the one-hour value (-2)
        /// </summary>
        Slot1 = 1,
        /// <summary>
        /// This is the eighteen minke value (-1)
        /// </summary>
        Slot2 = 2,
        /// <summary>
        /// This is the last 24 hour energy consumption (+1)
        /// </summary>
        Slot3 = 3,
        /// <summary>
        /// This is the current energy consumption value(-3) 
        /// </summary>
        SlotN3 = -3,
        /// <summary>
        /// This is the 1 hour energy consumption value(-2) 
        /// </summary>
        SlotN2 = -2,
        /// <summary>
        /// This is the 18 minute energy consumption value(-1) 
        /// </summary>
        SlotN1 = -1,

    }
    #endregion InverterDataPoint
}
