/*
 * Serial box + motor jobs through CommManager against the device stand-in on COM7 (connection
 * test, user memory write and read and the vEE checksum check before it, cable test,
 * torque test and a ramp refused while it runs or with a zero slew, serial log), and
 * the connection test's failure on a port that does not exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DorsaTra.Common;
using DorsaTra.Shared.Communication.SerialBox;
using DorsaTra.Shared.Communication.SerialBox.Exceptions;
using DorsaTra.Shared.Communication.SerialLog.Enums;
using DorsaTra.Shared.Communication.SerialLog.Models;
using Xunit;

namespace Comm.Tests
{
    /// <summary>
    /// xUnit hands every test in this class the same SerialBoxHarness, while this class itself is
    /// constructed again for each test.
    /// </summary>
    public class SerialBoxTests : IClassFixture<SerialBoxHarness>
    {
        private readonly SerialBoxHarness _harness;

        public SerialBoxTests(SerialBoxHarness harness)
        {
            _harness = harness;
            // Set again before each test on the shared manager. The missing-port test below uses a
            // manager of its own, so its COM99 never reaches the other tests.
            _harness.CommManager.OpenPortName = "COM7";
        }

        [Fact]
        public void ConnectionTest_FindsBoxAndMotorOnCom7_ReadsProductTypeAndFirmware()
        {
            var cm = _harness.CommManager;

            // The sequence of ConnectedMotorsViewModel.TestConnection.
            Assert.True(cm.OpenCommunication());
            Assert.True(cm.IsSerialBoxConnected());
            Assert.Equal(25, cm.GetSerialBoxVersion());
            Assert.True(cm.GetMotorProductTypeAndFirmwareVersion(out _, out var mpt, out var firmware));
            cm.CloseCommunication();

            // 0x33 is SerialBoxHarness.MotorProductType ("0x0033") as the motor reports it back.
            Assert.Equal(0x33, mpt);
            // The simulator was given the firmware "010203", which CommManager returns split into
            // dotted pairs.
            Assert.Equal("01.02.03", firmware);
        }

        [Fact]
        public void UserMemory_WrittenThroughCommManager_ReadsBackTheSame()
        {
            var cm = _harness.CommManager;
            // Byte i holds (i*7+3) mod 256: for example 3 at i = 0, 10 at i = 1 and 444 - 256 =
            // 188 at i = 63. Neighbouring bytes therefore differ, so a shifted or truncated read
            // fails the comparison.
            var data = Enumerable.Range(0, 64).Select(i => (byte)(i * 7 + 3)).ToArray();
            var message = string.Empty;

            // The same address pair and length go to both the write and the read. Any text the
            // write puts in message is shown if the assertion fails.
            Assert.True(cm.WriteMotorFlash(data, 0x40, 0x28, (short)data.Length, ref message, out _), message);
            Assert.True(cm.ReadUserMemory(out var read, out var length, 0x40, 0x28, (short)data.Length));
            cm.CloseCommunication();

            Assert.Equal(data.Length, length);
            // The buffer returned may be longer than the request, so only the first data.Length
            // bytes are compared.
            Assert.Equal(data, read.Take(data.Length).ToArray());
        }

        [Fact]
        public void MemoryChecksumVerification_PassesGoodSections_AndReportsABadOne()
        {
            var cm = _harness.CommManager;

            var good = cm.RequestMotorMemoryChecksumVerification(new[] { MemorySectionNumber.MotorSettings, MemorySectionNumber.ApplicationSettings });
            // ProductionSettings is the section the harness tells the simulator to fail
            // (BadChecksumSection). The first request leaves it out and the second includes it.
            var bad = cm.RequestMotorMemoryChecksumVerification(new[] { MemorySectionNumber.MotorSettings, MemorySectionNumber.ProductionSettings }, out var failedSections);
            cm.CloseCommunication();

            // The names the motor program service compares with (MotorProgramService.ValidateBeforeRead).
            Assert.Equal(CommManagerCode.MotorInternalMemoryChecksumVerificationSuccess, good);
            Assert.Equal(CommManagerCode.MotorMemoryInvalidChecksums, bad);
            Assert.NotEmpty(failedSections);
        }

        [Fact]
        public void CableTest_BothDirections_PassesWithStatusFromTheBox()
        {
            var result = _harness.CommManager.RunCableTestBothDirections(out var positive, out var negative);

            Assert.Equal(CommManagerCode.Success, result);
            // The upper four bits of the positive status must all be set: for example 0xF3 passes
            // and 0xE0 fails.
            Assert.Equal(0xF0, positive & 0xF0);
            Assert.NotEqual(0xFF, negative);
        }

        [Fact]
        public void TorqueTest_Started_ReportsSpeed_AndStops()
        {
            var cm = _harness.CommManager;
            var failures = new List<string>();

            Assert.True(cm.RunTorqueTest(RotationDirection.CW, 50f, failures.Add));
            // LastSpeed is polled every 100 ms for up to 5 s. If it never leaves 0, speed stays 0
            // and the InRange check below fails.
            var deadline = DateTime.Now.AddSeconds(5);
            while (cm.LastSpeed == 0 && DateTime.Now < deadline) Thread.Sleep(100);
            var speed = cm.LastSpeed;
            // The test is stopped before the assertions, so a failed check does not leave the
            // motor running for the next test.
            Assert.True(cm.EndTorqueTest());

            Assert.InRange(speed, 1, 65533);
            Assert.Empty(failures);
            // Once the torque test has ended, the manager allows other operations again.
            Assert.True(cm.IsOperationAllowed(out _));
        }

        [Fact]
        public void TorqueTest_Running_RefusesARamp_AndKeepsRunning()
        {
            var cm = _harness.CommManager;
            var failures = new List<string>();

            Assert.True(cm.RunTorqueTest(RotationDirection.CW, 50f, failures.Add));
            // A ramp request, whether normal or express, made while the constant-speed test runs
            // must return false without calling the failure callback.
            var ramp = cm.RunTorqueTest(RotationDirection.CW, 10f, 60f, 5, (t, v) => { }, failures.Add);
            var rampExpress = cm.RunTorqueTestExpress(RotationDirection.CW, 10f, 60f, 5, (t, v) => { }, failures.Add);
            Thread.Sleep(1500);
            // After the pause, the first test must still be holding the motor, which shows the
            // refused ramps did not stop it.
            var running = !cm.IsOperationAllowed(out _);
            Assert.True(cm.EndTorqueTest());

            Assert.False(ramp);
            Assert.False(rampExpress);
            Assert.True(running);
            Assert.Empty(failures);
        }

        [Fact]
        public void TorqueRamp_WithZeroSlew_IsRefused()
        {
            var cm = _harness.CommManager;

            // A ramp from 0 to 50 with a slew of 0 must throw. The IsOperationAllowed check
            // afterwards shows that the refused ramp left nothing running.
            Assert.Throws<TorqueTestException>(() => cm.RunTorqueTest(RotationDirection.CW, 0f, 50f, 0, (t, v) => { }, _ => { }));
            Assert.True(cm.IsOperationAllowed(out _));
        }

        [Fact]
        public void SerialLog_ReceivesTheFramesSent()
        {
            var cm = _harness.CommManager;
            // Clearing under the lock drops frames logged by earlier tests without racing the
            // event callback.
            lock (_harness.SerialLog) _harness.SerialLog.Clear();

            Assert.True(cm.EnsurePasstruAndTestModeActive());
            cm.CloseCommunication();

            List<SerialLogEntity> log;
            // A copy taken under the lock, so the assertions run on a list that the callback can
            // no longer change.
            lock (_harness.SerialLog) log = _harness.SerialLog.ToList();
            // Test-mode request "method A" and stop motor as sent (TestModeProtocol), and the replies.
            Assert.Contains(log, e => e.SerialLogType == SerialLogType.Sent && e.Message.EndsWith("71,0A,02,00,A1,53,B8,30,A4,0D"));
            Assert.Contains(log, e => e.SerialLogType == SerialLogType.Sent && e.Message.EndsWith("51,04,04,A6"));
            Assert.Contains(log, e => e.SerialLogType == SerialLogType.Received);
        }

        [Fact]
        public void ConnectionTest_OnMissingPort_FailsToOpen()
        {
            var cm = _harness.NewCommManager();
            cm.OpenPortName = "COM99";

            Assert.False(cm.OpenCommunication());
            Assert.False(cm.IsMotorConnected());
        }
    }
}
