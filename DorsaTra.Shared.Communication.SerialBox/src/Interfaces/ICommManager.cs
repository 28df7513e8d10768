/*
 * Declares the contract a communication manager implements, extending ICommManagerBase and
 * IDisposable so callers dispose it when finished. Most operations return a Boolean or a
 * CommManagerCode and deliver their data through out parameters rather than return values. Several
 * calls take a Boolean test-mode flag that defaults to false when omitted. Long-running tests
 * report back through caller-supplied Action delegates, one for failure text and, in ramped torque
 * tests, one for progress.
 */
namespace DorsaTra.Shared.Communication.SerialBox.Interfaces
{
	using System;
	using Common;
	using Shared.DevelopmentUnitDescriptor.Interfaces;
	using MELVAVEL.Shared.Communication.Base;

	public interface ICommManager : IDisposable, ICommManagerBase
	{
		/// <summary>
		/// Readable and writable by callers; being UInt16 it holds 0 to 65535.
		/// </summary>
		UInt16 LastSpeed { get; set; }

		/// <summary>
		/// exitTestMode has no default, so every caller must state whether closing also leaves test
		/// mode.
		/// </summary>
		Boolean CloseCommunication( Boolean exitTestMode );

		Boolean IsSerialBoxConnected();

		Boolean IsMotorConnected();

		Int32 GetSerialBoxVersion();

		Boolean ExitTestMode();


		/// <summary>
		/// Get Motor Product Type as BYTE
		/// </summary>
		/// <param name="rev"></param>
		/// <param name="mpt"></param>
		Boolean GetMotorProductType( out Byte rev, out Byte mpt );


		/// <summary>
		/// Express counterpart that yields only the product type byte, with no revision out
		/// parameter.
		/// </summary>
		Boolean GetExpressMotorProductType( out Byte mpt );


		/// <summary>
		/// Overload returning ProductTypes instead of raw bytes; testModeActive defaults to false.
		/// </summary>
		ProductTypes GetMotorProductType( Boolean testModeActive = false );

		/// <summary>
		/// The revision arrives as separate low and high bytes; for example eeRevH 0x01 and eeRevL
		/// 0x05 combine high-first to 0x0105.
		/// </summary>
		Boolean GetControlTypeAndvEEMapRev( out Byte controlType, out Byte eeRevL, out Byte eeRevH);

		/// <summary>
		/// Get the Firmware version string.
		/// </summary>
		Boolean GetMotorFirmwareVersion( out String version, Boolean testModeActive = false );

		/// <summary>
		/// Get Motor Product Type as Byte
		/// </summary>
		/// <param name="rev"></param>
		/// <param name="mpt"></param>
		/// <param name="version"></param>
		Boolean GetMotorProductTypeAndFirmwareVersion( out Byte rev, out Byte mpt, out String version );

		Boolean EnsurePasstruAndTestModeActive();

		/// <summary>
		/// Takes an array so several sections are checked in one request, and reports a
		/// CommManagerCode rather than a Boolean.
		/// </summary>
		CommManagerCode RequestMotorMemoryChecksumVerification( MemorySectionNumber[] memorySections, Boolean testModeActive = false );

		/// <summary>
		/// Same request, additionally naming failing sections through a single String out
		/// parameter.
		/// </summary>
		CommManagerCode RequestMotorMemoryChecksumVerification( MemorySectionNumber[] memorySections, out String failedSections, Boolean testModeActive = false );

		CommManagerCode RequestExpressMotorMemoryChecksumVerification( MemorySectionNumber[] memorySections );

		/// <summary>
		/// With all defaults the offset bytes are 0x00 low and 0x28 high, 0x2800 when combined
		/// high-first, and numBytesToWrite is 0x0280, which is 640; Int16 lengths cap at 32767.
		/// </summary>
		Boolean ReadUserMemory( out Byte[] readBytes, out Int16 readBytesLength, Byte offSetLow = 0x00, Byte offSetHigh = 0x28, Int16 numBytesToWrite = 0x0280 );

		/// <summary>
		/// errorMessage is passed by ref, so the caller's variable must be assigned before the call
		/// and may come back changed.
		/// </summary>
		Boolean ReadSecondaryUserMemory( Byte offsetLow, Byte offsetHigh, Int16 bytesToRead, out Byte[] readBytes, out String firmwareVersion, out Int16 startingCount, ref String errorMessage );

		Boolean ReadSecondaryUserMemory( Byte offsetLow, Byte offsetHigh, Int16 bytesToRead, out Byte[] readBytes );

		/// <summary>
		/// Both arguments are ref, so callers must initialize them and read either back afterwards.
		/// </summary>
		Boolean RequestMemoryMapType( ref Int32 intMemoryMapType, ref Byte bbType );

		/// <summary>
		/// forced defaults to false when omitted.
		/// </summary>
		Boolean EnsurePasstruActive( Boolean forced = false );

		/// <summary>
		/// writeUserMemoryErrorCode is an out parameter, so it is assigned on every normal return,
		/// success included; its values name stages such as erasing data flash, writing and
		/// entering data flash mode.
		/// </summary>
		Boolean WriteMotorFlash( Byte[] bytesToWrite, Byte offsetLow, Byte offsetHigh, Int16 byteToReadWriteLength, ref String writeErrMessage, out WriteUserMemoryErrorCode writeUserMemoryErrorCode );

		Boolean WriteExpressMotorFlash( Byte[] bytesToWrite, Byte offsetLow, Byte offsetHigh, Int16 byteToReadWriteLength, ref String writeErrMessage, out WriteUserMemoryErrorCode writeUserMemoryErrorCode );

		/// <summary>
		/// Unlike WriteMotorFlash, the count precedes the data array and there is no error message
		/// or code, only the Boolean.
		/// </summary>
		Boolean WriteSecondaryUserMemory( Byte offsetLow, Byte offsetHigh, Int16 bytesToWrite, Byte[] writeBytes );

		Boolean CopyvEETosEENfc();

		void ClearErrors();

		/// <summary>
		/// message is an out string and so is assigned on every normal return, whichever Boolean
		/// results.
		/// </summary>
		Boolean IsOperationAllowed( out String message );

		Boolean IsConnectedMotorChanged( out Int32 connectedMotorType );

		/// <summary>
		/// enterTestMode defaults to false when omitted.
		/// </summary>
		Boolean RefreshRAMFromvEE( Boolean enterTestMode = false );


		// ********************************
		// Torque 
		// ********************************

		Tuple< Boolean, UInt16 > ReadRamWord( Byte blockID );

		/// <summary>
		/// Uses the same Byte block ID as ReadRamWord; value is unsigned 16-bit.
		/// </summary>
		Boolean WriteRamWord( Byte blockID, UInt16 value );

		/// <summary>
		/// Run's a Torque Test at the given direction and torque
		/// </summary>
		/// <param name="direction">The rotation direction</param>
		/// <param name="torquePercentage">The target torque percentage</param>
		/// <param name="failureDelegate">Callback for any error messages from the test</param>
		/// <returns>True if successful, false otherwise</returns>
		Boolean RunTorqueTest( RotationDirection direction, Single torquePercentage, Int32 cutbackSpeed, Double cutbackSlope, Action<String> failureDelegate );

		/// <summary>
		/// Run's a Torque Test at the given direction and torque
		/// </summary>
		/// <param name="direction">The rotation direction</param>
		/// <param name="torquePercentage">The target torque percentage</param>
		/// <param name="failureDelegate">Callback for any error messages from the test</param>
		/// <returns>True if successful, false otherwise</returns>
		Boolean RunTorqueTest( RotationDirection direction, Single torquePercentage, Action<String> failureDelegate );

		/// <summary>
		/// Ramp overload taking start and end torque percentages and timeSlew; progressDelegate
		/// receives two Single values and failureDelegate receives error text.
		/// </summary>
		Boolean RunTorqueTest( RotationDirection direction, Single startTorquePercentage, Single endTorquePercentage, Int32 timeSlew, Action<Single, Single> progressDelegate, Action<String> failureDelegate );

		/// <summary>
		/// Express counterpart with the same parameters as the ramped RunTorqueTest.
		/// </summary>
		Boolean RunTorqueTestExpress( RotationDirection direction, Single startTorquePercentage, Single endTorquePercentage, Int32 timeSlew, Action<Single, Single> progressDelegate, Action<String> failureDelegate );

		/// <summary>
		/// Express counterpart of the fixed-torque overload that has no cutback parameters.
		/// </summary>
		Boolean RunTorqueTestExpress( RotationDirection direction, Single torquePercentage, Action<String> failureDelegate );

		/// <summary>
		/// dutyCycle is a Byte, limiting it to 0 to 255, whereas ApplyDutyCycle takes an Int16.
		/// </summary>
		Boolean RunMotorPWM( Byte dutyCycle );

		Boolean RunMotor();

		Boolean RunMotorV2();

		Boolean RunMotorDSI( Boolean invertComm );

		/// <summary>
		/// Takes invertComm like RunMotorDSI and RunOptoTest.
		/// </summary>
		Boolean StopMotorFromRunning( Boolean invertComm );

		/// <summary>
		/// Pause, resume and end take no test handle, so any state they act on is held by the
		/// implementation.
		/// </summary>
		Boolean PauseTorqueTest();

		Boolean ResumeTorqueTest();

		Boolean EndTorqueTest();


		/// <summary>
		/// Full overload with seven Single coefficients a0 to a6 plus the product type; the shorter
		/// overload below takes only a1 to a4.
		/// </summary>
		Boolean RunAirflowTest( RotationDirection direction, Int32 airflowDemand, Int32 maxAirflow, Single a0, Single a1, Single a2, Single a3, Single a4, Single a5, Single a6, ProductTypes mpt, Action<String> failureDelegate );

		Boolean RunAirflowTest( RotationDirection direction, Int32 airflowDemand, Int32 maxAirflow, Single a1, Single a2, Single a3, Single a4, Action<String> failureDelegate );

		/// <summary>
		/// requestSpeedAndCFM defaults to false; Start and Stop both take the descriptor.
		/// </summary>
		Boolean StartDiscreteSpeedsTest( IDevUnitDescriptor devUnitDescriptor, Boolean requestSpeedAndCFM = false );

		Boolean StopDiscreteSpeedsTest( IDevUnitDescriptor devUnitDescriptor );

		/// <summary>
		/// requestSpeed defaults to false; StopVariableSpeedTest takes the same descriptor type.
		/// </summary>
		Boolean StartVariableSpeedTest( IDevUnitDescriptor devUnitDescriptor, Boolean requestSpeed = false );

		Boolean StopVariableSpeedTest( IDevUnitDescriptor devUnitDescriptor );

		/// <summary>
		/// Contains the code for running Opto Test
		/// </summary>
		/// <param name="optoPositiveData"></param>
		/// <param name="optoNegativeData"></param>
		CommManagerCode RunOptoTest( out Byte optoPositiveData, out Byte optoNegativeData, Boolean invertComm );

		/// <summary>
		/// Drops the invertComm parameter but keeps both out bytes and the CommManagerCode result.
		/// </summary>
		CommManagerCode RunOptoTestV2( out Byte optoPositiveData, out Byte optoNegativeData );

		/// <summary>
		/// Run Cable Test to check positive direction and negative direction.
		/// </summary>
		/// <param name="posDirectionData"></param>
		/// <param name="negDirectionData"></param>
		CommManagerCode RunCableTestBothDirections(out Byte posDirectionData, out Byte negDirectionData);
		/// <summary>
		/// Run Cable Test to check positive direction and negative direction.
		/// </summary>
		/// <param name="posDirectionData"></param>
		/// <param name="negDirectionData"></param>
		CommManagerCode RunExpressCableTestBothDirections(out Byte posDirectionData, out Byte negDirectionData);

		/// <summary>
		/// Run Cable Test to check positive direction only.
		/// </summary>
		/// <param name="posDirectionData"></param>
		CommManagerCode RunCableTestPositiveDirection( out Byte posDirectionData );
		/// <summary>
		/// Run Cable Test to check positive direction only.
		/// </summary>
		/// <param name="posDirectionData"></param>
		CommManagerCode RunCableTestPositiveDirectionExpress(out Byte posDirectionData);

		/// <summary>
		/// Run Cable Test for unknown motor
		/// </summary>
		CommManagerCode RunProductAgnosticCableTest();

		Boolean SendPwmRunCommand();

		/// <summary>
		/// Takes an Int16, a wider signed range than the Byte accepted by RunMotorPWM.
		/// </summary>
		Boolean ApplyDutyCycle( Int16 dutyCycleValue );

		/// <summary>
		/// Returns both readings through UInt32 out parameters alongside a Boolean result.
		/// </summary>
		Boolean GetMotorRPMAndCFM( out UInt32 rbm, out UInt32 cmf );
	}
}
