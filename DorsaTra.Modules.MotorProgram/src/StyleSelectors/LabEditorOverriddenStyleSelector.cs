/*
 * Chooses a grid cell style from a LabEditorParameterViewModel's Overridden state. In-memory and
 * saved overrides each get their own style, and any other state gets the read-only left style. A
 * different item type or an absent state returns null, so the grid's own style applies. Styles are
 * fetched from application resources by key on first use and then cached.
 */
using DorsaTra.Modules.MotorProgram.Enums;
using DorsaTra.Modules.MotorProgram.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace DorsaTra.Modules.MotorProgram.StyleSelectors
{
    public class LabEditorOverriddenStyleSelector : StyleSelector
    {
        private const string MEMORY_OVERRIDDEN_RESOURCE_KEY = "LabEditorGridMemoryOverriddenCellStyle";
        private const string SAVED_OVERRIDDEN_RESOURCE_KEY = "LabEditorGridSavedOverriddenCellStyle";
        private const string NOT_OVERRIDDEN_RESOURCE_KEY = "LabEditorGridReadOnlyLeftCellStyle";

        /// <summary>
        /// Cached after the first successful lookup. A missing resource leaves the field null, so
        /// the lookup repeats on the next call.
        /// </summary>
        private Style _memoryOverridden;
        private Style _savedOverridden;
        private Style _notOverridden;

        public override Style SelectStyle(object item, DependencyObject container)
        {
            LabParameterOverrides? overridden = (item as LabEditorParameterViewModel)?.Overridden;
            if (!overridden.HasValue)
            {
                return null;
            }

            switch (overridden.Value)
            {
                case LabParameterOverrides.InMemoryOverridden:
                    return MemoryOverridden;
                case LabParameterOverrides.SavedOverridden:
                    return SavedOverridden;
                // Every other LabParameterOverrides value maps to the not-overridden style.
                default:
                    return NotOverridden;
            }
        }

        public Style MemoryOverridden
        {
            // The ?? assigns the looked-up resource on first read. Application.Current must exist
            // by the time a cell is styled.
            get { return _memoryOverridden ?? (_memoryOverridden = Application.Current.Resources[MEMORY_OVERRIDDEN_RESOURCE_KEY] as Style); }
        }

        public Style SavedOverridden
        {
            get { return _savedOverridden ?? (_savedOverridden = Application.Current.Resources[SAVED_OVERRIDDEN_RESOURCE_KEY] as Style); }
        }

        public Style NotOverridden
        {
            get { return _notOverridden ?? (_notOverridden = Application.Current.Resources[NOT_OVERRIDDEN_RESOURCE_KEY] as Style); }
        }
    }
}
