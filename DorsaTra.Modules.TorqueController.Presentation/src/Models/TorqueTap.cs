/*
 * One tap of the torque controller's scratchpad: a one-based name, a zero-based index and the torque
 * percentage stored in it (null while empty). PercentageValue changes are announced, since the view
 * model mirrors every tap into the shared tap values on each change.
 */
using DorsaTra.Common.Models;

namespace DorsaTra.Modules.TorqueController.Presentation.Models
{
    public class TorqueTap : ModelBindableBase
    {
        private string _name;
        private int _index;
        private float? _percentageValue;

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        public int Index
        {
            get { return _index; }
            set { SetProperty(ref _index, value); }
        }

        public float? PercentageValue
        {
            get { return _percentageValue; }
            set { SetProperty(ref _percentageValue, value); }
        }
    }
}
