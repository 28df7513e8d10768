/*
 * Holds the composite commands the motor-program views share for save, save-as, reading from and
 * writing to the motor, loading and printing. Save is created lazily on first read and cannot be
 * replaced, while the others are created in the constructor and remain settable.
 */
using DorsaTra.Shared.MVVM.Commands;

namespace DorsaTra.Modules.MotorProgram.Commands
{
    public class CommandsProxy
    {
        private CompositeCommandBase _Save;

        public CommandsProxy()

        {

            SaveAs = new CompositeCommandBase();
            ReadFromMotor = new CompositeCommandBase();
            WriteToMotor = new CompositeCommandBase();
            LoadAldazaCommand = new CompositeCommandBase();
            Print = new CompositeCommandBase();


        }



        public CompositeCommandBase Save
        {

            // The ?? assignment creates the command on the first get and returns that same
            // instance afterwards.
            get { return _Save = _Save ?? new CompositeCommandBase(); }

        }


        public CompositeCommandBase SaveAs { get; set; }

        public CompositeCommandBase ReadFromMotor { get; set; }

        public CompositeCommandBase WriteToMotor { get; set; }

        public CompositeCommandBase LoadAldazaCommand { get; set; }

        public CompositeCommandBase Print { get; set; }

    }
}
