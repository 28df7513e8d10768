/*
 * Maps each of the four AirKom V2 command bytes to one fixed expected length; GetExpectedLength
 * simply reads that table, with no per-protocol choice.
 */
using System.Collections.Generic;

namespace DorsaTra.Shared.Communication.SerialBox.Implementation.Protocols {
    public class AirKomProtocolV2
    {
        public enum AirKomV2Command:byte
        {
            START_MOTOR = 0x47,  /* 'G' */
            STOP_MOTOR = 0x51,  /* 'Q' */
            SET_ROTATION = 0x52,  /* 'R' */
            SET_TORQUE = 0x28  /* '(' */
        }

        private static readonly Dictionary<AirKomV2Command, int> _commandsLength = new Dictionary<AirKomV2Command, int>() 
        {
            {AirKomV2Command.START_MOTOR, 8},
            {AirKomV2Command.STOP_MOTOR, 8},
            {AirKomV2Command.SET_ROTATION, 9},
            {AirKomV2Command.SET_TORQUE, 10},
        };

        public static int GetExpectedLength(AirKomV2Command cmdId)
        {
            // A byte cast to AirKomV2Command that is not one of the four members throws
            // KeyNotFoundException here.
            return _commandsLength[cmdId];
        }
    }
}
