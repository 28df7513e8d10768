/*
 * Positions of the tool and utility buttons in the toolbox panels, following the order of
 * ToolsMenu and UtilitiesMenu (first button 1).
 */
namespace DorsaTra.Common
{
    public static class ButtonsOrder
    {
        public static class Tools
        {
            public const float DevUnit = (float)ToolsMenu.DevelopmentUnitAndAnalyzer + 1;
            public const float TorqueController = (float)ToolsMenu.TorqueController + 1;
            public const float FileUpload = (float)ToolsMenu.FileUpload + 1;
        }

        public static class Utilities
        {
            public const float SoftwareUpdates = (float)UtilitiesMenu.CheckSoftwareUpdate + 1;
            public const float SerialLog = (float)UtilitiesMenu.SerialLog + 1;
            public const float LinkToLog = (float)UtilitiesMenu.LinkToLog + 1;
            public const float SoftwareRollback = (float)UtilitiesMenu.ToolboxDowngrade + 1;
            public const float MemoryOutput = (float)UtilitiesMenu.OutputMemory + 1;
        }
    }
}
