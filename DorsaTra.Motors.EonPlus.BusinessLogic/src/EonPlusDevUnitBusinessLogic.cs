/*
 * Supplies the fixed development-unit command sequences this motor needs when a variable-speed
 * test starts or stops and when the duty cycle changes, by overriding three list properties of
 * DevelopmentUnitDescriptorBase. Each property returns a static list built once per process, so
 * every instance hands out the very same list objects.
 */
using System.Collections.Generic;
using DorsaTra.Shared.DevelopmentUnitDescriptor;

namespace DorsaTra.Motors.EonPlus.BusinessLogic
{
    public class EonPlusDevUnitBusinessLogic : DevelopmentUnitDescriptorBase
    {
        public EonPlusDevUnitBusinessLogic()
        {
        }

        public override IList<PDIMCommandEntry> VariableSpeedTestStartCommandsRequired
        {
            get
            {
                return _variableSpeedTestStartCommandsRequired;
            }
        }

        public override IList<PDIMCommandEntry> VariableSpeedTestStopCommandsRequired
        {
            get
            {
                return _variableSpeedTestStopCommandsRequired;
            }
        }

        public override IList<PDIMCommandEntry> DutyCycleChangedCommandsRequired
        {
            get
            {
                return _dutyCycleChangedCommandsRequired;
            }
        }

        /// <summary>
        /// Because this list is static and returned directly by its property, a caller that adds or
        /// removes entries changes the start sequence for every instance for the rest of the
        /// process.
        /// </summary>
        private static IList<PDIMCommandEntry> _variableSpeedTestStartCommandsRequired = new List<PDIMCommandEntry>
        {
            new PDIMCommandEntry(PDIMCommands.PDIMPWMOutputMode, 0),
            new PDIMCommandEntry(PDIMCommands.PDIMTachOutputMode, 200),
            new PDIMCommandEntry(PDIMCommands.PDIMCurrentLimitMode, 200),
            new PDIMCommandEntry(PDIMCommands.PDIMClockForwardMode, 200),
            new PDIMCommandEntry(PDIMCommands.PDIMClockReverseMode, 200),
            new PDIMCommandEntry(PDIMCommands.PDIMDisabledMode, 200)
        };

        /// <summary>
        /// Stopping needs a single entry, the same PDIMPWMOutputMode with argument 0 that opens the
        /// start sequence.
        /// </summary>
        private static IList<PDIMCommandEntry> _variableSpeedTestStopCommandsRequired = new List<PDIMCommandEntry>
        {
            new PDIMCommandEntry(PDIMCommands.PDIMPWMOutputMode, 0)
        };

        /// <summary>
        /// A duty-cycle change resends only the clock-reverse mode entry, with the same 200
        /// argument it carries in the start sequence.
        /// </summary>
        private static IList<PDIMCommandEntry> _dutyCycleChangedCommandsRequired = new List<PDIMCommandEntry>
        {           
            new PDIMCommandEntry(PDIMCommands.PDIMClockReverseMode, 200)
        };
    }
}
