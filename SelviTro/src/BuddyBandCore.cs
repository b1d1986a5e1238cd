using System;
using Newtonsoft.Json;
using SQLite;

namespace SelviTro
{
 /* These interface indirect bluetooth here, so that Xcode, Microsoft and Android versions 
    can all talk to the 'same' BuddyBand2 which really sits on top of underlying Bluetooth stuff.
  */
 public interface IBluetoothManager
 {
  IBluetoothCore openBluetooth(string module_name, IBluetoothDelegate user, bool lockout);
  bool isBluetoothSupported();
 }

 public interface IBluetoothCore
 {
  void closeBluetooth();

  /* user moves us to these states */
  void startScanning();
  /// <summary>
  /// Services are given up front so the platform can discover them on connect.
  /// </summary>
  void connectDevice(Guid identifier, ServiceDescriptor svc1, ServiceDescriptor svc2, ServiceDescriptor svc3);
  void resetToIdle();
  
  void startNotifying(Guid characteristic);
  void readCharacteristic(Guid characteristic);
  void writeCharacteristic(Guid characteristic, byte[] data);

  Guid getConnectedDevice();
  
  /// <summary>
  /// Any of these three blocks Bluetooth use until fixed by the user.
  /// </summary>
  bool notAuthorized();
  bool notPowered();
  bool locationRequiredAndNotEnabled();
  void reInitialise();
 }

 public interface IBluetoothDelegate
 {
  void deviceDiscovered(Guid identifier, string name, Guid[] services, byte[] manufacturer, int rssi);
  void discoveryFailed();

  void deviceConnected();
  void deviceNotConnected();
  void deviceDisconnected();
  
  void dataReceived(Guid characteristic, byte[] data);
  void dataSent(Guid characteristic);
  void descriptorWriteCompleted(Guid characteristic);
 }
 
 public interface IState
 {
  BuddyBand2PublicState PublicState { get; }
 }

 public interface IStateMachineDelegate
 {
  void StateEntered(DeviceState new_state);
  void Done();
 }

}
