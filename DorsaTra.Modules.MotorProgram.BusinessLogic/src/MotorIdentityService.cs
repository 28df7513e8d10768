/*
 * Works out the type code of the connected motor when a DetermineConnectedMotorTypeEvent is
 * raised, and writes it back into the event arguments. With a serial box, or no interface setting,
 * it asks the comm manager, retrying once, and publishes an
 * UpdateConnectedMotorsAfterMotorChangeEvent. Otherwise it reads the NFC tag footer, and if the
 * footer lacks the expected marker it hands two more tag blocks to subscribers of
 * DiveInDetermineConnectedMotorTypeEvent. All services come from ServiceLocator.Current, which
 * must be set up before construction, and most are resolved lazily on first use and cached.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using MELVAVEL.Shared.Communication.Nfc.Base;
using DorsaTra.Shared.Interactivity;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Shared.Communication.SerialLog;
using DorsaTra.Common;
using DorsaTra.Shared.Licensing;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using Microsoft.Practices.ServiceLocation;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Events;

namespace DorsaTra.Modules.MotorProgram.BusinessLogic
{
    public class MotorIdentityService
    {
        private ICommManager _commManager;
        private INfcCommManager _nfcCommManager;
        private IAppLogger _appLogger;
        private ICommunicationService _commService;
        private const int FOOTER_MAGIC_NUMBER = 59195; // Decimal 59195 is Hex E73B
        private const int MAX_NFC_CHIP_SIZE = 2048;
        /// <summary>
        /// Size in bytes of the footer read from the end of the tag, so 2048 - 16 gives a start
        /// address of 2032.
        /// </summary>
        private const int NFC_FOOTER_SIZE = 16;

        public MotorIdentityService()
        {
            // The subscription goes through a locally resolved service, while later publishes go
            // through the lazily cached CommunicationService property.
            IServiceLocator serviceLocator = ServiceLocator.Current;
            ICommunicationService commService = serviceLocator.GetInstance<ICommunicationService>();
            commService.SubscribeToEvent<DetermineConnectedMotorTypeEvent, DetermineConnectedMotorTypeEventArgs>(DetermineConnectedMotorType);
        }

        private void DetermineConnectedMotorType(DetermineConnectedMotorTypeEventArgs args)
        {
            // The first handler to see the args claims them by setting Handled, so other
            // subscribers that check it leave the result alone.
            if (args.Handled)
            {
                return;
            }
            args.Handled = true;

            //Initialize
            args.MotorType = int.MaxValue;

            // A missing CommInterface setting is treated like the serial box, and any other
            // selected interface falls through to the NFC path.
            IApplicationSettingsServiceBase appSettings = ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>();
            if (appSettings.CommInterface == null || appSettings.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.SerialBoxInterface)
            {
                ProductTypes motorProductType = CommManager.GetMotorProductType(false);

                // There is one retry: the motor is given up on only if both calls return
                // MOTOR_NOT_CONNECTED.
                if (motorProductType == ProductTypes.MOTOR_NOT_CONNECTED)
                {
                    motorProductType = CommManager.GetMotorProductType(false);
                    if (motorProductType == ProductTypes.MOTOR_NOT_CONNECTED)
                    {
                        AppLogger.Log(LogTypes.Debug, LogLevels.Informational, "Motor Identity Service", "Could not determine the type of connected motor.");

                        // Subscribers are still told there is no motor, with SerialBoxPresent
                        // queried live, and args.MotorType stays int.MaxValue.
                        CommunicationService.PublishEvent<UpdateConnectedMotorsAfterMotorChangeEvent, ConnectedMotorChangedArgs>(new ConnectedMotorChangedArgs()
                        {
                            MotorFirmwareVersion = String.Empty,
                            SerialBoxPresent = CommManager.IsSerialBoxConnected(),
                            MotorProductType = (int)motorProductType
                        });

                        return;
                    }
                }
                String firmware;
                // Once a motor type is known, its firmware version is read and published with
                // SerialBoxPresent set to true.
                CommManager.GetMotorFirmwareVersion(out firmware, false);

                CommunicationService.PublishEvent<UpdateConnectedMotorsAfterMotorChangeEvent, ConnectedMotorChangedArgs>(new ConnectedMotorChangedArgs()
                {
                    MotorFirmwareVersion = firmware,
                    SerialBoxPresent = true,
                    MotorProductType = (int)motorProductType
                });

                args.MotorType = (int)motorProductType;
                return;
            }

            // NFC --------------------------------------------------------------------------------------
            NfcDataSectionEntry dataSection = new NfcDataSectionEntry
            {
                Address = 2048 - NFC_FOOTER_SIZE, //get the last 16 bytes of the 2048 nfc chip
                Data = new Byte[NFC_FOOTER_SIZE]
            };

            List<NfcDataSectionEntry> dataSections = new List<NfcDataSectionEntry>();
            dataSections.Add(dataSection);

            // If this read fails, nothing is published and MotorType stays int.MaxValue, and the
            // same holds if the second read below fails.
            if (NfcCommManager.ReadTagData(dataSections) == NfcCommManagerCodes.Success)
            {
                // Byte 12 is the low half and byte 13 the high half of FOOTER_MAGIC_NUMBER read
                // little-endian, so 0x3B and 0xE7 give 0xE73B.
                if ((dataSection.Data[12] == 0x3B) && (dataSection.Data[13] == 0xE7)) //Check to see if the footer has our magic number
                {
                    // Byte 2 of the footer holds the type code, and only the seven listed values are
                    // passed through. For example, 0x31 gives MotorType 0x31, and any other value
                    // gives -1.
                    if (dataSection.Data[2] == 0x22)
                    {
                        args.MotorType = 0x22;
                    }
                    else if (dataSection.Data[2] == 0x29)
                    {
                        args.MotorType = 0x29;
                    }
                    else if (dataSection.Data[2] == 0x31)
                    {
                        args.MotorType = 0x31;
                    }
                    else if (dataSection.Data[2] == 0x32)
                    {
                        args.MotorType = 0x32;
                    }
                    else if (dataSection.Data[2] == 0x34)
                    {
                        args.MotorType = 0x34;
                    }
                    else if (dataSection.Data[2] == 0x33)
                    {
                        args.MotorType = 0x33;
                    }
                    else if (dataSection.Data[2] == 0x28)
                    {
                        args.MotorType = 0x28;
                    }
                    else
                    {
                        args.MotorType = -1;
                    }

                    // With a valid footer the method stops here, even for an unknown code, so the
                    // wider read below runs only for tags without the marker.
                    return;
                }
                // Two 32-byte blocks at 1984 and 2016 cover addresses 1984 to 2047, the last 64
                // bytes of the tag, including the 16-byte footer read above.
                NfcDataSectionEntry dataSection2 = new NfcDataSectionEntry
                {
                    Address = 2016,
                    Data = new Byte[32]
                };
                NfcDataSectionEntry dataSection1 = new NfcDataSectionEntry
                {
                    Address = 1984,
                    Data = new Byte[32]
                };

                // The list is reused, so the footer entry is removed before the two new blocks are
                // added.
                dataSections.Clear();
                dataSections.Add(dataSection1);
                dataSections.Add(dataSection2);

                if (NfcCommManager.ReadTagData(dataSections) == NfcCommManagerCodes.Success)
                {
                    var diveInMsg = new DiveInDetermineConnectedMotorTypeEventArgs()
                    {
                        MotorData = new Dictionary<uint, Byte[]>
                        {
                            {dataSection1.Address, dataSection1.Data},
                            {dataSection2.Address, dataSection2.Data},
                        }
                    };

                    CommunicationService.PublishEvent<DiveInDetermineConnectedMotorTypeEvent, DiveInDetermineConnectedMotorTypeEventArgs>(diveInMsg);
                    // The type is read back from the args right after publishing, so only a value
                    // set by a subscriber before PublishEvent returns is used.
                    args.MotorType = diveInMsg.MotorType;
                }
            }
        }
        /// <summary>
        /// The service is resolved on first access and cached, and the properties below work the
        /// same way, so a lookup repeats only while the locator returns null.
        /// </summary>
        private ICommunicationService CommunicationService
        {
            get
            {
                if (_commService == null)
                {
                    _commService = ServiceLocator.Current.GetInstance<ICommunicationService>();
                }

                return _commService;
            }
        }
        private ICommManager CommManager
        {
            get
            {
                if (_commManager == null)
                {
                    _commManager = ServiceLocator.Current.GetInstance<ICommManager>();
                }

                return _commManager;
            }
        }
        private IAppLogger AppLogger
        {
            get
            {
                if (_appLogger == null)
                {
                    _appLogger = ServiceLocator.Current.GetInstance<IAppLogger>();
                }

                return _appLogger;
            }
        }
        private INfcCommManager NfcCommManager
        {
            get
            {
                if (_nfcCommManager == null)
                {
                    _nfcCommManager = ServiceLocator.Current.GetInstance<INfcCommManager>();
                }

                return _nfcCommManager;
            }
        }
    }
}
