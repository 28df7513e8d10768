/*
 * One draggable bar of a DynamicCartesianChart: its category (tap caption), the name of the
 * ChartItemSource property it stands for, its value and its fill. Changes are announced so the
 * converter can write a dragged value back into the source row.
 */
using System.Windows.Media;
using Prism.Mvvm;

namespace DorsaTra.Shared.UIControls.ProgramConfigurationSpeedChart
{
    public class ChartDraggableItem : BindableBase
    {
        private string _name;
        private string _category;
        private double _verticalValue;
        private double _horizontalValue;
        private Brush _background;

        /// <summary>Name of the ChartItemSource property (Tap1..Tap5) this bar shows.</summary>
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public string Category
        {
            get => _category;
            set => SetProperty(ref _category, value);
        }

        /// <summary>The bar height; its property name is DirectionPropertiesNames.VerticalValue.</summary>
        public double VerticalValue
        {
            get => _verticalValue;
            set => SetProperty(ref _verticalValue, value);
        }

        public double HorizontalValue
        {
            get => _horizontalValue;
            set => SetProperty(ref _horizontalValue, value);
        }

        public Brush Background
        {
            get => _background;
            set => SetProperty(ref _background, value);
        }
    }
}
