/*
 * Maps ChartItemSource's five serialized tap strings to the elements Tap1 through Tap5 and marks
 * each one with SecuredValue. Each override only forwards to the base property, so storage and any
 * parsing stay in the base class; only the attached attributes differ.
 */
using System.Xml.Serialization;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Shared.UIControls.ProgramConfigurationSpeedChart;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models
{
    public class MotorChartItemSource : ChartItemSource
    {
        [SecuredValue, XmlElement(ElementName = "Tap1")]
        public override string SerializedTap1 { get => base.SerializedTap1; set => base.SerializedTap1 = value; }
        [SecuredValue, XmlElement(ElementName = "Tap2")]
        public override string SerializedTap2 { get => base.SerializedTap2; set => base.SerializedTap2 = value; }
        [SecuredValue, XmlElement(ElementName = "Tap3")]
        public override string SerializedTap3 { get => base.SerializedTap3; set => base.SerializedTap3 = value; }
        [SecuredValue, XmlElement(ElementName = "Tap4")]
        public override string SerializedTap4 { get => base.SerializedTap4; set => base.SerializedTap4 = value; }
        [SecuredValue, XmlElement(ElementName = "Tap5")]
        public override string SerializedTap5 { get => base.SerializedTap5; set => base.SerializedTap5 = value; }
    }
}
