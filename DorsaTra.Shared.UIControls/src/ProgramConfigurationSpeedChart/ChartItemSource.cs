/*
 * One row of the speed-chart table: a value for each of the five taps. The converter reads the
 * Tap properties by name (GetIncludedProperties), and writes dragged values back into them. The
 * SerializedTap strings carry the values through XML in invariant-culture text; derived rows
 * (MotorChartItemSource) only change their attributes.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Prism.Mvvm;

namespace DorsaTra.Shared.UIControls.ProgramConfigurationSpeedChart
{
    public class ChartItemSource : BindableBase
    {
        private double? _tap1;
        private double? _tap2;
        private double? _tap3;
        private double? _tap4;
        private double? _tap5;

        [XmlIgnore]
        public double? Tap1 { get => _tap1; set => SetProperty(ref _tap1, value); }
        [XmlIgnore]
        public double? Tap2 { get => _tap2; set => SetProperty(ref _tap2, value); }
        [XmlIgnore]
        public double? Tap3 { get => _tap3; set => SetProperty(ref _tap3, value); }
        [XmlIgnore]
        public double? Tap4 { get => _tap4; set => SetProperty(ref _tap4, value); }
        [XmlIgnore]
        public double? Tap5 { get => _tap5; set => SetProperty(ref _tap5, value); }

        public virtual string SerializedTap1 { get => Format(Tap1); set => Tap1 = Parse(value); }
        public virtual string SerializedTap2 { get => Format(Tap2); set => Tap2 = Parse(value); }
        public virtual string SerializedTap3 { get => Format(Tap3); set => Tap3 = Parse(value); }
        public virtual string SerializedTap4 { get => Format(Tap4); set => Tap4 = Parse(value); }
        public virtual string SerializedTap5 { get => Format(Tap5); set => Tap5 = Parse(value); }

        /// <summary>The tap properties, in the order Tap1..Tap5 (the names of ItemSourcePropertiesNames).</summary>
        public static PropertyInfo[] GetIncludedProperties()
        {
            return System.Enum.GetNames(typeof(ItemSourcePropertiesNames))
                .Select(name => typeof(ChartItemSource).GetProperty(name))
                .ToArray();
        }

        private static string Format(double? value) => value?.ToString(CultureInfo.InvariantCulture);

        private static double? Parse(string value) =>
            double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var result) ? result : (double?)null;
    }
}
