/*
 * Gathers what a PWM performance test needs: the connected motor, regulation and output modes, a
 * speed calculation factor, the available PerformanceTestTypes, and a slope and Inercept.
 */
using System.Collections.Generic;
using DorsaTra.Common;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class GetPWMTestRequiredDataEventArgs : CommunicationEventArgsBase
    {
        #region Properties

        public int ConnectedMotor { get; set; }

        /// <summary>
        /// Settable by a subscriber; subscribers receive the same payload object, so a change is
        /// visible to the publisher after Publish returns when they run on its thread.
        /// </summary>
        public bool IsHandled { get; set; }

        public int RegulationMode { get; set; }

        public int OutputMode { get; set; }

        public uint SpeedCalculationFactor { get; set; }

        public List<PerformanceTestTypes> AvailableTests { get; set; }

        public double Slope { get; set; }

        public double Inercept { get; set; }

        #endregion

    }
}
