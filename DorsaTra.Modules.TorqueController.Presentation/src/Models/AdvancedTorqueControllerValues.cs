/*
 * Ramp inputs of the advanced torque test: start and end torque percentages, the slew time being
 * edited (TimeSlewSecondsTemp), its ceiling from the settings (MaxTimeSlewSeconds) and the slew time
 * frozen for the running test (TimeSlewSeconds).
 */
using DorsaTra.Common.Models;

namespace DorsaTra.Modules.TorqueController.Presentation.Models
{
    public class AdvancedTorqueControllerValues : ModelBindableBase
    {
        private float _torquePercentageStart;
        private float _torquePercentageEnd;
        private int _timeSlewSecondsTemp;
        private int _maxTimeSlewSeconds;
        private int _timeSlewSeconds;

        public float TorquePercentageStart
        {
            get { return _torquePercentageStart; }
            set { SetProperty(ref _torquePercentageStart, value); }
        }

        public float TorquePercentageEnd
        {
            get { return _torquePercentageEnd; }
            set { SetProperty(ref _torquePercentageEnd, value); }
        }

        public int TimeSlewSecondsTemp
        {
            get { return _timeSlewSecondsTemp; }
            set { SetProperty(ref _timeSlewSecondsTemp, value); }
        }

        public int MaxTimeSlewSeconds
        {
            get { return _maxTimeSlewSeconds; }
            set { SetProperty(ref _maxTimeSlewSeconds, value); }
        }

        public int TimeSlewSeconds
        {
            get { return _timeSlewSeconds; }
            set { SetProperty(ref _timeSlewSeconds, value); }
        }
    }
}
