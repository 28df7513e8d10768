/*
 * Fills each lab-editor parameter's default from the memory-map column for the selected
 * horsepower. It marks a parameter as overridden when the motor's user memory holds a different
 * value. The horsepower id picks the column in GetParameterValue, and the parameter's type picks
 * word, long-word or byte parsing. The base class runs afterwards, with the defaults already set.
 * After the base fills the parameter list, the _nvFeatureSet3 parameter is locked read-only.
 */
using DorsaTra.Common;
using DorsaTra.Motors.Outdoor460.Models;
using DorsaTra.Modules.MotorProgram.Enums;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;
using System.Collections.Generic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using System.Linq;

namespace DorsaTra.Motors.Outdoor460.ViewModels
{
    public class Outdoor460LabEditorViewModel : LabEditorViewModel
    {
        /// <summary>
        /// PopulateData compares this name case-insensitively with each parameter's name, so any
        /// casing of it matches.
        /// </summary>
        private const string PARAMETER_NVFEATURESET3 = "_nvFeatureSet3";

        #region ctor

        public Outdoor460LabEditorViewModel(IAppLogger logger, IInteractivityService interactivityService)
            : base(logger, interactivityService)
        {
        }

        #endregion

        #region overrides

        protected override void Intialize()
        {
            base.Intialize();
        }

        protected override void SetHorsePowerDefaults()
        {
            // Without a parameter list nothing is filled or compared, and the base defaults step
            // is also skipped.
            if (Parameters == null) return;

            MotorHorsepowers horsePower = (MotorHorsepowers)SelectedHorsePower.Id;
            string parameterDefaultStringValue = null;
            string parameterDefaultAsHex = null;
            string parameterDefaultAsAscii = null;
            foreach (LabEditorParameterViewModel labEditorParameterViewModel in Parameters)
            {
                string defaultValue = GetParameterValue(horsePower, labEditorParameterViewModel.Offset_Dec);

                // A missing default is treated as zero, whether there is no map entry or the
                // column is empty. Such a parameter then shows as overridden whenever its memory
                // value is nonzero.
                if (string.IsNullOrEmpty(defaultValue))
                    defaultValue = "0";

                switch (labEditorParameterViewModel.ParameterType)
                {
                    case MemoryDataType.MemWord:
                        // The text is parsed as an int and then cast, so values above the short
                        // range wrap: "65535" becomes -1, which equals a word read back as -1 from
                        // memory.
                        var int16DefaultValue = (short)int.Parse(defaultValue);
                        GetParameterStringValues(int16DefaultValue, out parameterDefaultStringValue, out parameterDefaultAsHex, out parameterDefaultAsAscii);
                        labEditorParameterViewModel.Parameter_Default = parameterDefaultStringValue;
                        labEditorParameterViewModel.Parameter_Default_Hex = parameterDefaultAsHex;
                        labEditorParameterViewModel.Parameter_Default_Ascii = parameterDefaultAsAscii;
                        int currentValue = UserMemory.GetWordValueAt(labEditorParameterViewModel.Offset_Dec);
                        // SlmValue flags a memory value that differs from the horsepower default,
                        // and an equal value is marked Static.
                        labEditorParameterViewModel.Overridden = currentValue != int16DefaultValue
                            ? LabParameterOverrides.SlmValue
                            : LabParameterOverrides.Static;
                        break;

                    case MemoryDataType.MemLongWord:
                        var int32DefaultValue = long.Parse(defaultValue);
                        GetParameterStringValues(int32DefaultValue, out parameterDefaultStringValue, out parameterDefaultAsHex, out parameterDefaultAsAscii);
                        labEditorParameterViewModel.Parameter_Default = parameterDefaultStringValue;
                        labEditorParameterViewModel.Parameter_Default_Hex = parameterDefaultAsHex;
                        labEditorParameterViewModel.Parameter_Default_Ascii = parameterDefaultAsAscii;
                        long longValue = UserMemory.GetLongWordValueAt(labEditorParameterViewModel.Offset_Dec);
                        labEditorParameterViewModel.Overridden = longValue != int32DefaultValue
                            ? LabParameterOverrides.SlmValue
                            : LabParameterOverrides.Static;
                        break;

                    default:
                        // Only the low byte is kept: "300" parses as 300, and 300 & 0xFF gives 44,
                        // which is then compared with the byte stored at the offset.
                        var uint8DefaultValue = (byte)(short.Parse(defaultValue) & 0xFF);
                        GetParameterStringValues(uint8DefaultValue, out parameterDefaultStringValue, out parameterDefaultAsHex, out parameterDefaultAsAscii);
                        labEditorParameterViewModel.Parameter_Default = parameterDefaultStringValue;
                        labEditorParameterViewModel.Parameter_Default_Hex = parameterDefaultAsHex;
                        labEditorParameterViewModel.Parameter_Default_Ascii = parameterDefaultAsAscii;
                        int current = UserMemory.GetByteValueAt(labEditorParameterViewModel.Offset_Dec);
                        labEditorParameterViewModel.Overridden = current != uint8DefaultValue
                            ? LabParameterOverrides.SlmValue
                            : LabParameterOverrides.Static;
                        break;
                }
            }

            // Runs last so the base logic sees the defaults and override flags set above.
            base.SetHorsePowerDefaults();
        }

        protected override void PopulateData(IEnumerable<ProgramConfigurationOverrideModel> overrides)
        {
            // The base call must come first because it builds Parameters, which the lookup below
            // searches.
            base.PopulateData(overrides);
            LabEditorParameterViewModel featurset3 = Parameters.FirstOrDefault(item => item.Parameter.ToLower() == PARAMETER_NVFEATURESET3.ToLower());
            if (featurset3 != null)
            {
                featurset3.IsReadOnly = true;
            }
        }

        /// <summary>
        /// Returns the raw default text for the offset from the column that matches the horsepower.
        /// One and any unlisted horsepower use Parameter_Default. It returns null when the offset's
        /// entry is not a MemoryMapDefinitionEntry.
        /// </summary>
        private string GetParameterValue(MotorHorsepowers selectedHorsePower, short parameterOffset)
        {
            switch (selectedHorsePower)
            {
                case MotorHorsepowers.Onethird:
                    return (UserMemory.Map.ParameterAtOffset(parameterOffset) as 
                        MemoryMapDefinitionEntry)?.Parameter_Default_1_3;

                case MotorHorsepowers.OneHalf:
                    return (UserMemory.Map.ParameterAtOffset(parameterOffset) as 
                        MemoryMapDefinitionEntry)?.Parameter_Default_1_2;

                case MotorHorsepowers.ThreeQuarter:
                    return (UserMemory.Map.ParameterAtOffset(parameterOffset) as 
                        MemoryMapDefinitionEntry)?.Parameter_Default_3_4;

                case MotorHorsepowers.One:
                default:
                    return (UserMemory.Map.ParameterAtOffset(parameterOffset) as
                        MemoryMapDefinitionEntry)?.Parameter_Default;
            }
        }
        #endregion
    }
}
