using System;
using System.Windows.Controls;

namespace DorsaTra.Shared.UIControls.ProgramConfigurationSpeedChart
{
    /// <summary>Enum for Direction Properties Names in Cartesian Chart.</summary>
    public enum DirectionPropertiesNames
    {
        /// <summary>Horizontal Values</summary>
        HorizontalValue = 0,

        /// <summary>Vertical Values</summary>
        VerticalValue = 1

    }

    /// <summary>Enum for Items Source Properties Names in Cartesian Chart.</summary>
    public enum ItemSourcePropertiesNames
    {
        /// <summary>Source Zero Name Value</summary>
        Tap1 = 0,

        /// <summary>Source One Name Value</summary>
        Tap2 = 1,

        /// <summary>Source Two Name Value</summary>
        Tap3 = 2,

        /// <summary>Source Three Name Value</summary>
        Tap4 = 3,

        /// <summary>Source Four Name Value</summary>
        Tap5 = 4
    }

    /// <summary>The direction of the resize.</summary>
    public enum ResizeDirection
    {
        /// <summary>The None Direction.</summary>
        None = 0,

        /// <summary>The Vertical Direction.</summary>
        Vertical = 1,

        /// <summary>The Horizontal Direction.</summary>
        Horizontal = 2
    }
}
