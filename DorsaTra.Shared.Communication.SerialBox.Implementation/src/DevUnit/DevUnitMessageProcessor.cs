/*
 * Runs development-unit commands one at a time on a single background task that drains a
 * lock-guarded queue. Callers and two auto-reset timers only enqueue. RpmCfmRead and
 * CurrentInputsRead store the descriptor and start a timer, and each tick enqueues a ReadRpm or
 * ReadCurrentInputs message with a 200 ms post delay. Results go back through the descriptor's
 * Trigger methods. Start must come first because it supplies the serial box, port, cancellation
 * source and logger; Stop disables the timers and enqueues StopThread. The task ends on
 * StopThread, cancellation, ten consecutive failures or an exception, and every exit except
 * StopThread raises the test-aborted event.
 */
using MELVAVEL.Shared.Communication.Base;
using DorsaTra.Shared.Communication.SerialBox.Implementation.Interfaces;
using DorsaTra.Shared.DevelopmentUnitDescriptor;
using DorsaTra.Shared.DevelopmentUnitDescriptor.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;

namespace DorsaTra.Shared.Communication.SerialBox.Implementation.DevUnit
{
    internal class DevUnitMessageProcessor
    {
        #region Private Locals

        /// <summary>
        /// Guards every enqueue and dequeue, because timer callbacks run on pool threads while the
        /// task consumes the queue.
        /// </summary>
        private readonly object _syncObject = new object();

        private ICommSerialBox _serialBox;
        private ICommSerialPort _serialPort;
        private IAppLogger _appLogger;
        private CancellationTokenSource _cancellationToken;

        private Queue<DevUnitMessage> _queue;
        /// <summary>
        /// Set just before the task is scheduled and cleared in its finally block; Start reads it so that
        /// a second task is never launched.
        /// </summary>
        private bool _isProcessorRunning;
        private readonly Timer _rpmTmr;
        private readonly Timer _currentInputsTimer;

        //The descriptor will never null b/c it's the first cmd that's queued up 
        // and is required before transmitting any of the other cmds
        private IDevUnitDescriptor _devUnitDescriptor;

        //After several attempts to retrieve a value the message processor task will stop trying and self terminate.
        private const int MAX_FAILURES_BEFORE_ABORT = 10;
        #endregion

        #region Constructors & Destructors

        internal DevUnitMessageProcessor()
        {
            _queue = new Queue<DevUnitMessage>();

            // Created disabled and with no interval set; a timer only runs after its setup message
            // has been processed.
            _rpmTmr = new Timer
            {
                AutoReset = true,
                Enabled = false
            };

            _rpmTmr.Elapsed += RpmTmrElapsed;

            _currentInputsTimer = new Timer
            {
                AutoReset = true,
                Enabled = false
            };

            _currentInputsTimer.Elapsed += CurrentInputsTimerElapsed;
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// The fields are overwritten on every call, so a task that is still running picks up the
        /// new box, port and token on its next command. Returns true when a task was already
        /// running or has just been scheduled.
        /// </summary>
        internal bool Start(ICommSerialBox serialBox, ICommSerialPort serialPort, CancellationTokenSource cancellationToken)
        {
            _serialBox = serialBox;
            _serialPort = serialPort;
            _cancellationToken = cancellationToken;
            _appLogger = ServiceLocator.Current.GetInstance<IAppLogger>();

            lock (_syncObject)
            {
                // Messages left from a previous run are dropped before the task starts or resumes.
                _queue.Clear();
            }

            return _isProcessorRunning || ProcessMessagesAsynch();
        }

        internal void Stop()
        {
            try
            {
                //Stop the timers to ensure they don't fire while we are stopping the processor.
                _rpmTmr.Enabled = false;
                _currentInputsTimer.Enabled = false;

                // With no running task, nothing would consume StopThread, so it is queued only in
                // that case. The queue is cleared first so StopThread runs next instead of waiting
                // behind pending reads.
                if (_isProcessorRunning)
                {
                    lock (_syncObject)
                    {
                        _queue.Clear();
                    }

                    QueueRequest(new DevUnitMessage(PDIMCommands.StopThread));
                }

                // Gives the task, which checks the queue every 200 ms, time to reach StopThread
                // before Stop returns.
                Thread.Sleep(500);
            }
            catch (Exception e)
            {
                _appLogger.Error(LogTypes.All, Resources.DEV_UNIT_COMM_LOG_MODULE, "Exception", e);
            }
        }

        internal bool QueueRequest(DevUnitMessage devUnitMsg)
        {
            lock (_syncObject)
            {
                _queue.Enqueue(devUnitMsg);
            }

            return true;
        }
        #endregion

        #region Private Methods

        private bool ProcessMessagesAsynch()
        {
            try
            {
                _isProcessorRunning = true;
                Task.Run(() =>
                {
                    try
                    {
                        DevUnitMessage dum;
                        var failures = 0;

                        while (true)
                        {
                            // Waits by polling every 200 ms instead of blocking, and leaves the
                            // wait early once cancellation is requested.
                            while (_queue.Count == 0 && !_cancellationToken.IsCancellationRequested)
                            {
                                Thread.Sleep(200);
                            }

                            // Cancellation takes priority over any queued messages and ends the
                            // task after raising the aborted event.
                            if (_cancellationToken.IsCancellationRequested)
                            {
                                _appLogger.Log(LogTypes.FlatFile, LogLevels.Info, Resources.DEV_UNIT_COMM_LOG_MODULE, "Development Unit test aborted because the connection with the device was interrupted.");
                                _devUnitDescriptor.TriggerDevUnitTestAborted(this, new DevUnitTestAbortedEventArgs("The dev unit test was aborted b/c the connection w/ the device was interrupted."));

                                return;
                            }

                            lock (_syncObject)
                            {
                                dum = _queue.Dequeue();
                            }

                            switch (dum.CmdId)
                            {
                                case PDIMCommands.ReadRpm:
                                    var isReadSuccessful = _serialBox.ReadRPMAndCFM(_serialPort, out var rpm, out var cfm);
                                    // failures counts consecutive failed commands: a success
                                    // resets it to 0 and a failure adds one. Example: nine
                                    // failures followed by a success leave 0, while ten failures
                                    // in a row trigger the break below.
                                    failures = isReadSuccessful ? 0 : failures + 1;
                                    if (isReadSuccessful)
                                    {
                                        dum.Descriptor.TriggerRPMAndCFMValuesReadChanged(this,
                                            new DevUnitRpmAndCfmEventArgs(rpm, cfm));
                                    }

                                    break;
                                case PDIMCommands.ReadCurrentInputs:
                                    var currentInputValues = new List<byte>();
                                    // ReadCurrentInputs fills the list, and on success its first
                                    // three entries become the event values.
                                    var currentInputsRead = _serialBox.ReadCurrentInputs(_serialPort, currentInputValues);
                                    failures = currentInputsRead ? 0 : failures + 1;
                                    if (currentInputsRead)
                                    {
                                        dum.Descriptor.TriggerCurrentValuesReadChanged(this, new DevUnitCurrentInputsReadEventArgs(
                                            currentInputValues[0], currentInputValues[1],
                                            currentInputValues[2]));
                                    }

                                    break;
                                case PDIMCommands.ResetDevUnit:
                                    failures = _serialBox.ResetBox(_serialPort) ? 0 : failures + 1;
                                    break;
                                case PDIMCommands.StopThread:
                                    // Ends the task without raising the aborted event; the finally
                                    // block still disables both timers.
                                    return;
                                case PDIMCommands.RpmCfmRead:
                                    // Setup message: the stored descriptor serves the
                                    // timer-generated reads and the abort events. MessageFrequency
                                    // becomes the interval in ms, so a value of 1000 queues a
                                    // ReadRpm every second.
                                    _devUnitDescriptor = dum.Descriptor;
                                    _rpmTmr.Interval = dum.MessageFrequency;
                                    _rpmTmr.Enabled = true;
                                    break;
                                case PDIMCommands.CurrentInputsRead:
                                    _devUnitDescriptor = dum.Descriptor;
                                    _currentInputsTimer.Interval = dum.MessageFrequency;
                                    _currentInputsTimer.Enabled = true;
                                    break;
                                case PDIMCommands.SetFreqDutyCycle:
                                    // Indexes three input lines from the descriptor; fewer entries
                                    // would throw, which ends the test through the catch below.
                                    failures = _serialBox.SetFrequencyAndDutyCycle(_serialPort, dum.Descriptor.SignalFrequency,
                                        dum.Descriptor.InputLines[0],
                                        dum.Descriptor.InputLines[1], dum.Descriptor.InputLines[2]) ? 0 : failures + 1;
                                    break;
                                case PDIMCommands.SetFreqAmplitude:
                                    failures = _serialBox.SetFrequencyAndAmplitude(_serialPort, dum.Descriptor.SignalFrequency) ? 0 : failures + 1;
                                    break;
                                case PDIMCommands.SetOptoGroups:
                                    failures = _serialBox.SetOptoGroups(_serialPort, dum.Descriptor.OptoGroups[0],
                                        dum.Descriptor.OptoGroups[1]) ? 0 : failures + 1;
                                    break;
                                case PDIMCommands.Power24VOn:
                                    failures = _serialBox.Set24VOn(_serialPort) ? 0 : failures + 1;
                                    break;
                                case PDIMCommands.Power24VOff:
                                    failures = _serialBox.Set24VOff(_serialPort) ? 0 : failures + 1;
                                    break;
                                case PDIMCommands.ConfigureTachs:
                                    failures = _serialBox.SetPositivePolarityAndMaxVolts(_serialPort) ? 0 : failures + 1;
                                    break;
                                case PDIMCommands.SetAutoPWM:
                                    failures = _serialBox.SetAutoPWM(_serialPort, dum.Descriptor.DutyCycle) ? 0 : failures + 1;
                                    break;
                                case PDIMCommands.SetUnifiedDACValue:
                                    // Uses the SetFrequencyAndAmplitude overload that also passes
                                    // the descriptor's amplitude, unlike SetFreqAmplitude.
                                    failures = _serialBox.SetFrequencyAndAmplitude(_serialPort, dum.Descriptor.SignalFrequency, dum.Descriptor.Amplitude) ? 0 : failures + 1;
                                    break;
                                // An unknown command is logged and leaves the failure count
                                // unchanged.
                                default:
                                    _appLogger.Warn(LogTypes.FlatFile, Resources.DEV_UNIT_COMM_LOG_MODULE,
                                        "Dev Unit & Analyzer: unknown command encountered. Cmd: " + dum.CmdId.ToString());
                                    break;
                            }

                            // Setup commands never change the counter, so only device reads and
                            // writes can reach the limit.
                            if (failures >= MAX_FAILURES_BEFORE_ABORT)
                            {
                                break;
                            }

                            // Timer-generated reads carry a 200 ms delay, so each periodic read is
                            // followed by a 200 ms pause before the next message.
                            if (dum.PostCommandDelay > 0)
                            {
                                Thread.Sleep(dum.PostCommandDelay);
                            }
                        }

                        // Reached only through the failure-limit break.
                        _appLogger.Log(LogTypes.FlatFile, LogLevels.Info, Resources.DEV_UNIT_COMM_LOG_MODULE, "Development Unit test aborted because of several consecutive failures (or timeouts) while attempting to communicate with the device.");
                        _devUnitDescriptor.TriggerDevUnitTestAborted(this, new DevUnitTestAbortedEventArgs("Dev unit test aborted because of several consecutive failures (or timeouts) while attempting to communicate with the device."));
                    }
                    catch (Exception e)
                    {
                        _appLogger.Log(LogTypes.FlatFile, LogLevels.Info,
                            Resources.DEV_UNIT_COMM_LOG_MODULE,
                            "Exception encountered during the Development Unit test. See log file for additional details.");
                        _appLogger.Error(LogTypes.All, Resources.DEV_UNIT_COMM_LOG_MODULE, "Dev Unit exception", e);
                        _devUnitDescriptor?.TriggerDevUnitTestAborted(this,
                            new DevUnitTestAbortedEventArgs(
                                "The dev unit test was aborted b/c an exception was encountered while communicating with the device."));
                    }
                    finally
                    {
                        // Clearing the flag lets a later Start launch a new task, and disabling
                        // the timers stops reads from piling up with no consumer.
                        _isProcessorRunning = false;
                        _currentInputsTimer.Enabled = false;
                        _rpmTmr.Enabled = false;
                    }
                });
            }
            catch (Exception)
            {
                // Only a failure to schedule the task lands here; errors inside the task are
                // handled by its own catch.
                _isProcessorRunning = false;
                return false;
            }

            return true;
        }

        private void CurrentInputsTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread at each interval and only enqueues, so within this
            // class the serial port is used by the task alone.
            QueueRequest(new DevUnitMessage(PDIMCommands.ReadCurrentInputs, 200, _devUnitDescriptor));
        }

        private void RpmTmrElapsed(object sender, ElapsedEventArgs e)
        {
            QueueRequest(new DevUnitMessage(PDIMCommands.ReadRpm, 200, _devUnitDescriptor));
        }
        #endregion
    }
}
