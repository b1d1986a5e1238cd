/*
 * Drives the band's connection screens as states of a shared view model, where each state reads
 * Model's state instances and switches between them when Bluetooth or messaging callbacks fire.
 * The status state listens for disconnect and update messages. An update leads through a
 * confirmation state to the upgrade state, which writes the firmware over Bluetooth as a chain of
 * requests, each started by the band's reply to the one before, and uses the static helper for the
 * image CRC. The not-connected state scans, lists matching bands and, once one connects, moves to
 * pairing or, for a band already in boot mode, to the upgrade. Whoever switches to the upgrade
 * state must set its UpgradeMode first, since StateStarted branches on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Miberio.Interfaces;
using Autofac;
using Miberio.Model.Entities;
using System.Net.Http;
using Xamarin.Forms;

namespace Miberio.Core.ViewModels
{
    public static class BuddyBand2Util
    {
        /// <summary>
        /// Computes a 16-bit CRC over every byte, starting from 0xFFFF: each step swaps the two
        /// bytes of the running value, XORs in the data byte and mixes it with three shift-and-XOR
        /// steps. An empty array returns 0xFFFF. SendInitPacket writes this value, low byte first,
        /// into the init packet.
        /// </summary>
        public static int GetCRC(byte[] p_data)
        {  /* Calculate CRC */
            int i;
            int x16;
            int crc = 0xffff;

            for (i = 0; i < p_data.Length; i++)
            {
                // Bits above bit 15 can build up in the int, but every step only shifts left or
                // reads the low byte, so they never reach the low 16 bits that the final mask
                // keeps.
                x16 = (crc >> 8 & 0xff) | (crc << 8);
                x16 ^= p_data[i];

                x16 ^= (x16 & 0xff) >> 4;
                x16 ^= x16 << 8 << 4;
                x16 ^= (x16 & 0xff) << 4 << 1;

                crc = x16;
            }
            crc &= 0xffff;
            return crc;
        }
    }

    /// <summary>
    /// Shown while a band is connected; it reacts to band status changes and to the disconnect and
    /// update messages by switching the model to another state.
    /// </summary>
    public class BuddyBand2UIState_Status : DeviceState, IBuddyBand2UIState
    {
        public BuddyBand2UIState_Status(BuddyBand2UIViewModel model) : base(model, "Status")
        {
            BottomText = string.Empty;
            Slide = typeof(Miberio.Buddy2SettingsSlide);
            SetNoBinding = true;
            Image = null;

            /* Listen for disconnects */
            MessagingCenter.Subscribe<IBuddyBand2>(this, Messages.BuddyBand2Disconnect, (sender) =>
            {
                // The handler calls ConnectToBand with an empty Guid before checking IsConnected;
                // it moves to NotConnected only if the band is still disconnected and that state
                // is not already current.
                Model.BuddyBand2Service.ConnectToBand(Guid.Empty);
                if (!Model.BuddyBand2Service.IsConnected())
                {
                    if (State != Model.State_NotConnected)
                        State = Model.State_NotConnected;
                }
            }, null);

            /* Listen for upgrade */
            MessagingCenter.Subscribe<IBuddyBand2>(this, Messages.BuddyBand2Update, (sender) => {
                // An update request is acted on only while connected: the upgrade state is told it
                // starts from the running app, so it will first switch the band to upgrade mode,
                // and the UI moves to the confirmation state.
                if (Model.BuddyBand2Service.IsConnected())
                {
                    Model.State_Upgrade.UpgradeMode = UpgradeMode.UPGRADE_FROM_APP;
                    State = Model.State_OnlineUpgrade;
                }
            }, null);
        }

        public BuddyBand2UIViewModel Model { get { return (BuddyBand2UIViewModel)RawModel; } }

        public override void StateEnded()
        {
            base.StateEnded();
        }

        public override void StateStarted()
        {
            base.StateStarted();
            TopText = getStatus();
        }

        /// <summary>
        /// A NOT_CONNECTED status leaves this state; any other status only refreshes the top text
        /// with the status's enum member name.
        /// </summary>
        public void BuddyBand2StatusChanged()
        {
            if (Model.BuddyBand2Service.GetStatus() == BuddyBand2Status.NOT_CONNECTED)
                State = Model.State_NotConnected;
            else
                TopText = getStatus();
        }
        private string getStatus()
        {
            // Enum.GetName returns null for a value with no named member, which would leave
            // TopText null.
            return Enum.GetName(typeof(BuddyBand2Status), Model.BuddyBand2Service.GetStatus());
        }

    }

    /// <summary>
    /// Confirmation step before a firmware upgrade: the user either starts it with DoUpgrade or
    /// leaves with DoAbort.
    /// </summary>
    public class BuddyBand2UIState_OnlineUpgrade : DeviceState, IBuddyBand2UIState
    {
        public BuddyBand2UIState_OnlineUpgrade(BuddyBand2UIViewModel model) : base(model, "Status")
        {
            Slide = typeof(Miberio.Buddy2FirmwareSlide);
            SlideEnd = null;
        }

        public BuddyBand2UIViewModel Model { get { return (BuddyBand2UIViewModel)RawModel; } }

        public override void StateEnded()
        {
            base.StateEnded();
        }

        public IBuddyBand2 BuddyBand { get { return Model.BuddyBand2Service; } }

        /// <summary>
        /// UpgradeMode on State_Upgrade is not set here; it keeps what the update message handler
        /// or the discovery state last stored.
        /// </summary>
        public void DoUpgrade()
        {
            State = Model.State_Upgrade;
        }

        /// <summary>
        /// Falls back to NotConnected when the band has dropped, otherwise to the Status state.
        /// </summary>
        public void DoAbort()
        {
            if (Model.BuddyBand2Service.GetStatus() == BuddyBand2Status.NOT_CONNECTED)
                State = Model.State_NotConnected;
            else
                State = Model.State_Status;
        }

        public override void StateStarted()
        {
            base.StateStarted();
        }

        public void BuddyBand2StatusChanged()
        {
            if (Model.BuddyBand2Service.GetStatus() == BuddyBand2Status.NOT_CONNECTED)
                State = Model.State_NotConnected;
            else
                TopText = getStatus();
        }
        private string getStatus()
        {
            return Enum.GetName(typeof(BuddyBand2Status), Model.BuddyBand2Service.GetStatus());
        }
    }


    /// <summary>
    /// Runs the firmware transfer as a small state machine: UpgradeState records which Bluetooth
    /// event is awaited, and each response notification from the band triggers the next request.
    /// </summary>
    public class BuddyBand2UIState_Upgrade : BuddyBand2UIState_Base
    {
        /// <summary>
        /// offset is the index of the next firmware byte to send; percent is the last progress
        /// value shown, reset to -1 so the first batch always reports.
        /// </summary>
        private int offset;
        private int percent;

        /// <summary>
        /// Number of data packets written per batch; the same count goes into the packet
        /// notification request, and each 0x11 notification from the band starts the next batch.
        /// </summary>
        const int BATCH_SIZE = 10;

        public BuddyBand2UIState_Upgrade(BuddyBand2UIViewModel model) : base(model, "Upgrade")
        {
            TopText = "Upgrading your BuddyBand2";

            Image = "buddyband2_connecting.png";
        }

        private Guid Device { get; set; }

        private byte[] Firmware { get; set; }

        private UpgradeState UpgradeState { get; set; }

        public UpgradeMode UpgradeMode { get; set; }

        private void SetStatus(string text)
        {
            this.BottomText = text;

            Logger.Log("Bootloader: {0}", text);
        }

        public override void StateStarted()
        {
            base.StateStarted();

            SetStatus("Changing to upgrade mode");

            // The image is fetched once per start; every later size, CRC and packet is computed
            // from this array.
            Firmware = Model.BuddyBand2Service.GetFirmware();

            // From the app the band must first leave its running firmware: the service link is
            // dropped, the device Guid is kept for reconnecting, and a one-byte command is
            // written; progress resumes in OnBluetoothDeviceDisconnected.
            if (UpgradeMode == UpgradeMode.UPGRADE_FROM_APP)
            {
                Model.BuddyBand2Service.DisconnectFromBand(Model.Bluetooth);

                Device = Model.Bluetooth.getConnectedDevice();

                byte[] bootloader_mode_data = new byte[1];
                bootloader_mode_data[0] = 0x84;

                Model.Bluetooth.writeCharacteristic(BuddyBand2UUIDs.write_char, bootloader_mode_data);


                //Set flag
                this.UpgradeState = UpgradeState.WAIT_FOR_APP_DISCONNECT;

                SetStatus("Waiting for disconnect");
            }
            else
            {
                // From boot the device is already connected in upgrade mode, so the transfer
                // starts at once.
                this.UpgradeState = UpgradeState.RUNNING_BOOT;

                Device = Model.Bluetooth.getConnectedDevice();

                StartUpgrade();

            }

        }

        /// <summary>
        /// Only two awaited states react to a disconnect; in any other state the event is ignored.
        /// </summary>
        public override void OnBluetoothDeviceDisconnected()
        {
            if (this.UpgradeState == UpgradeState.WAIT_FOR_APP_DISCONNECT)
            {
                base.OnBluetoothDeviceDisconnected();

                SetStatus("Reconnecting");

                this.UpgradeState = UpgradeState.WAIT_FOR_BOOT_CONNECT;

                // Reconnects to the same Guid; the matching connect event moves on to
                // StartUpgrade.
                Model.Bluetooth.connectDevice(Device, BuddyBand2UUIDs.svc1, null);

            }
            else if (this.UpgradeState == UpgradeState.WAIT_FOR_BOOT_DISCONNECT)
            {
                // After activation, from the app the service reconnects to the band and the UI
                // returns to Status; from boot the Bluetooth link is reopened and the user is sent
                // to pairing once it connects.
                if (UpgradeMode == UpgradeMode.UPGRADE_FROM_APP)
                {
                    Model.BuddyBand2Service.ConnectToBand(Device);

                    State = Model.State_Status;
                }
                else
                {
                    SetStatus("Reconnecting to BuddyBand2");

                    this.UpgradeState = UpgradeState.WAIT_FOR_BOOT_RECONNECT;

                    Model.Bluetooth.connectDevice(Device, BuddyBand2UUIDs.svc1, null);
                }
            }
        }

        public override void OnBluetoothDeviceConnected()
        {
            base.OnBluetoothDeviceConnected();

            if (this.UpgradeState == UpgradeState.WAIT_FOR_BOOT_CONNECT)
            {
                SetStatus("Reconnected");

                this.UpgradeState = UpgradeState.RUNNING_BOOT;

                StartUpgrade();
            }
            else if (this.UpgradeState == UpgradeState.WAIT_FOR_BOOT_RECONNECT)
            {
                SetStatus("Reconnected");

                State = Model.State_Pair1;
            }
        }

        /// <summary>
        /// Notifications must be on before the first write so the band's responses reach
        /// OnBluetoothDataReceived; Start and the sizes go out back to back, and the band's reply
        /// to Start drives the rest.
        /// </summary>
        private void StartUpgrade()
        {
            // Enable notifications
            Model.Bluetooth.startNotifying(BuddyBand2UUIDs.read_char);

            SendStart();
            SendSizes();

        }

        //
        // Send an Start DFU packet
        //
        private void SendStart()
        {
            byte[] start_data = new byte[2];
            start_data[0] = 0x01;
            start_data[1] = 0x04;

            Model.Bluetooth.writeCharacteristic(BuddyBand2UUIDs.write_char, start_data);

            SetStatus("Sent Start packet");
        }

        //
        // Send the total sizes (incl SD, BL, .. )
        //
        private void SendSizes()
        {
            int firwmareLength = Firmware.Length;

            // Byte 0 is the opcode, bytes 1 to 8 stay zero and bytes 9 to 12 hold the firmware
            // length little-endian; e.g. a length of 0x00012345 is written as 45 23 01 00.
            byte[] size_data = new byte[13];
            size_data[0] = 0x12;
            size_data[9] = (byte)(firwmareLength >> 0);
            size_data[10] = (byte)(firwmareLength >> 8);
            size_data[11] = (byte)(firwmareLength >> 16);
            size_data[12] = (byte)(firwmareLength >> 24);

            Model.Bluetooth.writeCharacteristic(BuddyBand2UUIDs.write_char, size_data);

            SetStatus("Send sizes");
        }

        private void SendInitStart()
        {

            byte[] init_data = new byte[2];
            init_data[0] = 0x02;
            init_data[1] = 0x00;

            Model.Bluetooth.writeCharacteristic(BuddyBand2UUIDs.write_char, init_data);

            SetStatus("Sent Init Start packet");
        }

        //
        // Alright, so what's this?
        // SDK12.3 assumes the firmware is all one single piece
        // so it checks that the CRC, the size, etc all match what the
        // init packet contains.  And it probably does.
        //
        private void SendInitPacket()
        {
            int firwmareLength = Firmware.Length;

            byte[] init_data = new byte[15];


            // The CRC covers the whole image and is stored low byte first in bytes 13 and 14; e.g.
            // a CRC of 0xABCD is written as CD AB.
            int crc = BuddyBand2Util.GetCRC(Firmware);

            init_data[0] = 0x12;
            init_data[1] = 0xFF;
            init_data[2] = 0xFF;
            init_data[3] = 0xFF;
            init_data[4] = 0xFF;
            init_data[5] = 0xFF;
            init_data[6] = 0xFF;

            init_data[7] = 0x00;
            init_data[8] = 0x00;

            init_data[9] = 0x01;
            init_data[10] = 0x00;

            init_data[11] = 0x64;
            init_data[12] = 0x00;

            init_data[13] = (byte)(crc >> 0);
            init_data[14] = (byte)(crc >> 8);


            Model.Bluetooth.writeCharacteristic(BuddyBand2UUIDs.write_char, init_data);

            SetStatus("Send Init Packet");
        }

        private void SendInitEnd()
        {

            byte[] init_data = new byte[2];
            init_data[0] = 0x02;
            init_data[1] = 0x01;

            Model.Bluetooth.writeCharacteristic(BuddyBand2UUIDs.write_char, init_data);

            SetStatus("Sent Init End packet");
        }

        /// <summary>
        /// Start, packet and end are written in this order with no wait for a reply between them.
        /// </summary>
        private void SendInit()
        {
            SendInitStart();
            SendInitPacket();
            SendInitEnd();
        }

        private void SendEnablePacketNotificationRequest()
        {
            byte[] data = new byte[3];
            data[0] = 0x08;
            data[1] = BATCH_SIZE;
            data[2] = 0x00;

            Model.Bluetooth.writeCharacteristic(BuddyBand2UUIDs.write_char, data);

            SetStatus("Sent Packet Notification Request");

        }

        private void SendReceiveFirmwareImageCommand()
        {

            byte[] fw_data = new byte[1];
            fw_data[0] = 0x03;

            Model.Bluetooth.writeCharacteristic(BuddyBand2UUIDs.write_char, fw_data);

            SetStatus("Sent Receive Firmware Request");
        }

        /// <summary>
        /// Writes at most 16 firmware bytes after a 0x12 prefix and advances offset; once offset
        /// reaches the end it returns without writing. E.g. a 40-byte image goes out as 16, 16 and
        /// 8 bytes, and later calls do nothing.
        /// </summary>
        private void SendPacket()
        {
            int firmwareLength = Firmware.Length;

            int packetLen = firmwareLength - offset;
            if (packetLen > 16)
                packetLen = 16;

            if (packetLen == 0)
                return;  // End of firmware

            byte[] fw_packet = new byte[packetLen + 1];
            fw_packet[0] = 0x12;

            for (int i = 0; i < packetLen; i++)
            {
                fw_packet[1 + i] = Firmware[offset + i];
            }

            Model.Bluetooth.writeCharacteristic(BuddyBand2UUIDs.write_char, fw_packet);

            offset += packetLen;
        }

        private void SendPackets()
        {
            for (int i = 0; i < BATCH_SIZE; i++)
            {
                SendPacket();
            }

            // Progress is rounded down to an even percent and reported only when it changes; e.g.
            // offset 250 of 1000 gives 25, shown as 24%.
            int pct = (100 * offset) / Firmware.Count();
            pct = (pct / 2) * 2;  // Round down to even 2%

            if (pct != percent)
            {
                percent = pct;

                SetStatus(string.Format("Sent Data {0}/{1} {2}%", offset, Firmware.Count(), percent));
            }

        }

        /// <summary>
        /// Resets progress, then the notification request and receive command precede the first
        /// BATCH_SIZE packets; the remaining packets follow from 0x11 notifications.
        /// </summary>
        private void SendFirmware()
        {
            offset = 0;
            percent = -1;

            SendEnablePacketNotificationRequest();
            SendReceiveFirmwareImageCommand();
            SendPackets();
        }

        private void Validate()
        {
            byte[] fw_verify = new byte[1];
            fw_verify[0] = 0x04;
            Model.Bluetooth.writeCharacteristic(BuddyBand2UUIDs.write_char, fw_verify);

            SetStatus("Sent Validate Request");
        }

        private void Activate()
        {
            byte[] fw_activate = new byte[1];
            fw_activate[0] = 0x05;

            Model.Bluetooth.writeCharacteristic(BuddyBand2UUIDs.write_char, fw_activate);

            SetStatus("Sent Activate Request");
        }

        public override void OnBluetoothDataReceived(Guid characteristic, byte[] data)
        {
            base.OnBluetoothDataReceived(characteristic, data);

            Logger.Log("Received data len={0}", data.Length);

            // A 3-byte notification starting 0x10 answers a request: byte 2 must be 0x01 or the
            // upgrade stops at "Failed", and byte 1 picks the next step, pairing with the first
            // byte of the request sent before it: Start (0x01) leads to Init, Init (0x02) to
            // firmware, receive (0x03) to Validate and Validate (0x04) to Activate.
            if (data.Length == 3 && data[0] == 0x10)
            {
                Logger.Log("Received Response {0} {1}", data[1], data[2]);

                if (data[2] != 0x01)
                {
                    SetStatus("Failed");
                    return;
                }

                if (data[1] == 0x01)
                {
                    SendInit();
                }
                else if (data[1] == 0x02)
                {
                    SendFirmware();
                }
                else if (data[1] == 0x03)
                {
                    Validate();
                }
                else if (data[1] == 0x04)
                {
                    Activate();

                    SetStatus("Activated Firmware");

                    // From here the next disconnect ends the upgrade in
                    // OnBluetoothDeviceDisconnected.
                    UpgradeState = UpgradeState.WAIT_FOR_BOOT_DISCONNECT;
                }
            }
            else if (data.Length == 5 && data[0] == 0x11)
            {
                // The notification is not checked against offset, so SendPacket's end check is
                // what stops writes once the whole image is sent.
                SendPackets();
            }
        }
    }

    /// <summary>
    /// One scan result shown in the device list; Mode holds the raw fourth manufacturer byte, whose
    /// high bit the discovery state reads as boot mode.
    /// </summary>
    public class DiscoveredBuddyBand2
    {
        public DiscoveredBuddyBand2()
        {
        }

        public string Identifier { get; set; }

        public int Rssi { get; set; }

        public Guid Guid { get; set; }

        public int Mode { get; set; }
    }

    /// <summary>
    /// Scans for bands, lists matching advertisements and connects to the one the user picks; the
    /// connect event then chooses pairing or a boot-mode upgrade.
    /// </summary>
    public class BuddyBand2UIState_NotConnected : BuddyBand2UIState_Base
    {
        bool WasClicked;

        public BuddyBand2UIState_NotConnected(BuddyBand2UIViewModel model) : base(model, "Wait for Press") {
            TopText = "Looking for a BuddyBand2";
            BottomText = "Press the Pairing Help button below for instructions.\n\nPlease put your BuddyBand2 into pairing mode and then push its button.";
            Image = "buddyband2_identify_screen.png";
            Button1Label = "Pairing Help";

            Devices = new List<DiscoveredBuddyBand2>();

            DevicesVisible = false;
            Slide = typeof(Miberio.Buddy2DiscoverySlide);

        }

        public List<DiscoveredBuddyBand2> Devices { get; set; }

        public bool DevicesVisible { get; set; }

        public DiscoveredBuddyBand2 Device { get; set; }


        public override void OnButton1()
        {
            MessagingCenter.Send<BuddyBand2UIState_Base>(this, Messages.BuddyBand2PairingHelp);
        }

        /// <summary>
        /// The list is emptied before base.StateStarted runs, so results from an earlier visit are
        /// gone before scanning restarts.
        /// </summary>
        public override void StateStarted()
        {
            Devices.Clear();

            base.StateStarted();

            WasClicked = false;

            Model.Bluetooth.startScanning();
        }


        /// <summary>
        /// The getter always returns null; the setter starts the connection and records the pick in
        /// Device, which OnBluetoothDeviceConnected needs for its Mode check.
        /// </summary>
        public DiscoveredBuddyBand2 DeviceSelected { get { return null; } set
            {
                TopText = "Connecting...";
                Button1Label = null;
                BottomText = string.Empty;

                Model.Bluetooth.connectDevice(value.Guid, BuddyBand2UUIDs.svc1, null);

                Device = value;
                DevicesVisible = false;
                Image = "buddyband2_connecting.png";

                OnPropertyChanged("DevicesVisible");
                OnPropertyChanged("Button1Label");
                OnPropertyChanged("Button1Visible");
            } }

        public override void OnBluetoothDeviceConnected()
        {
            base.OnBluetoothDeviceConnected();

            // Relies on Device having been set by DeviceSelected; e.g. Mode 0x85 has the high bit
            // set and goes to the upgrade state in boot mode.
            if ((Device.Mode & 0x80) != 0)  // If already in boot, we're upgrading
            {
                Model.State_Upgrade.UpgradeMode = UpgradeMode.UPGRADE_FROM_BOOT;
                State = Model.State_Upgrade;
            }
            else
                State = Model.State_Pair1;
        }


        /// <summary>
        /// Advertisements are dropped unless the name contains BuddyBand2, the Guid is not in
        /// Model.RejectedDevices, the manufacturer data is exactly four bytes with the expected
        /// first three, and the fourth byte is not zero.
        /// </summary>
        public override void OnBluetoothDiscovered(Guid uuid, string name, Guid[] services, byte[] manufacturer, int rssi)
        {
            if (!name.Contains("BuddyBand2"))
                return;  // Not the device

            // If we have already got this device and it stopped responding to connect requests, don't
            //  report it again
            if (Model.RejectedDevices.Contains(uuid))
            {
                Logger.Log("Previously rejected {0}", uuid);
                return;
            }

            // Make sure this device was made by this company
            if (manufacturer.Length != 4 ||
                manufacturer[0] != 0x34 ||
                manufacturer[1] != 0x12 ||
                manufacturer[2] != 0x01)
            {
                Logger.Log("Not a Buddyband (manufacturer)");
                return;
            }

            if (manufacturer[3] == 0)
            {
                Logger.Log("Already Paired with someone");
                return;
            }

            TopText = "Select your BuddyBand2";
            BottomText = "Choose the BuddyBand2 displaying the number below";
            Image = "buddyband2_identify_screen.png";

            DevicesVisible = true;
            Button1Label = null;

            string identifier;

            // The identifier is the low seven bits of the fourth byte in either mode; e.g. 0x85
            // and 0x05 both show as 5.
            if ((manufacturer[3] & 0x80) != 0)  // In boot mode
                identifier = (manufacturer[3] & 0x7F).ToString();
            else
                identifier = (manufacturer[3] & 0x7F).ToString();

            // Removing an existing entry with the same Guid first keeps one row per device and
            // refreshes its Rssi and Mode.
            Devices = Devices.Where(d => d.Guid != uuid).ToList();

            Devices.Add(new DiscoveredBuddyBand2()
            {
                Identifier = identifier,
                Rssi = rssi,
                Guid = uuid,
                Mode = manufacturer[3]
            });

            // Sorted by ascending Rssi, so -80 comes before -50; each step builds a new list, and
            // the change notifications below make the UI pick it up.
            Devices = Devices.OrderBy(n => n.Rssi).ToList();

            OnPropertyChanged(nameof(Devices));
            OnPropertyChanged(nameof(DevicesVisible));
            OnPropertyChanged(nameof(Button1Label));
            OnPropertyChanged(nameof(Button1Visible));

        }
    }
}
