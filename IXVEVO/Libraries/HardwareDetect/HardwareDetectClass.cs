/*
 * Builds lists of Plug and Play devices on the machine, each entry a comma-joined string of an
 * identifier, a name and a description. DetectHardwareDevices walks a SetupAPI device information
 * set and reads three registry properties per device through GetDeviceProperty, while
 * DetectHardwareDevicesWMI gets similar strings from a WMI query. Both methods share the logger
 * given to the constructor, write routine entry and exit to it, and return null instead of
 * throwing when a failure is caught.
 */
using IXVEVO.Libraries.Win32Api;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Security;
using IXVEVO.Libraries.TextLog;

#pragma warning disable

namespace IXVEVO.Libraries.HardwareDetect {
    public class HardwareDetectClass {
        /// <summary>
        /// The logger is used outside the try blocks, so it must not be null or both public methods
        /// throw before doing any work.
        /// </summary>
        public HardwareDetectClass(LogClass logClass) {
            m_logClass = logClass;
        }

        /// <summary>
        /// Returns "hardwareID,friendlyName,description" strings, null if the device set can't be
        /// opened or an exception is caught, and an empty array when no device has a hardware ID.
        /// Handle is passed to SetupAPI as the parent window.
        /// </summary>
        public string[] DetectHardwareDevices(IntPtr Handle) {
            string routineName = "DetectHardwareDevices()";
            m_logClass.LogRoutineIn(routineName);
            List<string> devicesFound = new List<string>();

            string[] ReturnValue = null;

            try {
                IntPtr hDevInfo = IntPtr.Zero;

                // With the all-classes flag set, SetupAPI ignores the class GUID, so an empty one
                // is enough here.
                Guid pnpClassId = Guid.Empty;

                m_logClass.LogStatus("Calling SetupApi.SetupApiDll.SetupDiGetClassDevs()");
                hDevInfo = SetupApiDll.SetupDiGetClassDevs(
                   ref pnpClassId,
                    IntPtr.Zero,
                    Handle,
                    0x0000000E    // DIGCF_PRESENT | DIGCF_ALLCLASSES | DIGCF_PROFILE
                );

                if(hDevInfo != new IntPtr(-1)) {
                    SP_DEVINFO_DATA deviceInfoData = new SP_DEVINFO_DATA();
                    // SetupAPI rejects the structure unless cbSize holds its own size before the
                    // first enumeration call.
                    deviceInfoData.cbSize = (uint)Marshal.SizeOf(deviceInfoData);

                    bool end = false;

                    uint iDevice = 0;
                    while(!end) {
                        m_logClass.LogStatus("Calling SetupApi.SetupApiDll.SetupDiEnumDeviceInfo()");
                        // Devices are read by index from 0 upward, and the first failed call ends
                        // the loop, so for three devices the indexes 0, 1 and 2 succeed and index
                        // 3 stops it.
                        if(SetupApiDll.SetupDiEnumDeviceInfo(hDevInfo, iDevice, ref deviceInfoData)) {
                            string friendlyName = GetDeviceFriendlyName(hDevInfo, ref deviceInfoData);
                            string friendlyDescription = GetDeviceDescription(hDevInfo, ref deviceInfoData);
                            string friendlyHardwareID = GetDeviceHardwareID(hDevInfo, ref deviceInfoData);

                            string deviceDescription = string.Format("{0:s},{1:s},{2:s}", friendlyHardwareID, friendlyName, friendlyDescription);
                            m_logClass.LogStatus(string.Format("Found hardware: [{0:s]}]", deviceDescription));

                            // Every device is logged, but only those with a non-empty hardware ID
                            // go into the result.
                            if(!string.IsNullOrEmpty(friendlyHardwareID)) {
                                devicesFound.Add(deviceDescription);
                            }

                            iDevice++;
                        } else {
                            end = true;
                            // The error code is logged so the normal end of the list can be told
                            // apart from a real failure.
                            int iErrorCode = (int)(Kernel32Dll.GetLastError());
                            m_logClass.LogStatus(string.Format("GetLastError() returned from Setup.SetupApiDll.SetupDiEnumDeviceInfo(): [{0:d}]", iErrorCode));
                        }
                    }

                    ReturnValue = devicesFound.ToArray();
                } else {
                    m_logClass.LogError(string.Format("SetupApi.SetupApiDll.SetupDiGetClassDevs() returned INVALID_HANDLE_VALUE"));
                }

                m_logClass.LogStatus("Calling SetupApi.SetupApiDll.SetupDiDestroyDeviceInfoList()");
                SetupApiDll.SetupDiDestroyDeviceInfoList(hDevInfo);

            } catch(Exception ex) {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", routineName, ex.Message));
            }

            m_logClass.LogRoutineOut(routineName);
            return ReturnValue;
        }

        /// <summary>
        /// Lists the Plug and Play devices through WMI (Win32_PnPEntity) as "deviceID,name,description"
        /// strings. Returns null when WMI can't be queried.
        /// </summary>
        public string[] DetectHardwareDevicesWMI() {
            string routineName = "DetectHardwareDevicesWMI()";
            m_logClass.LogRoutineIn(routineName);
            string[] ReturnValue = null;

            try {
                List<string> devicesFound = new List<string>();
                using(System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("SELECT DeviceID, Name, Description FROM Win32_PnPEntity")) {
                    foreach(System.Management.ManagementBaseObject device in searcher.Get()) {
                        // A property that WMI returns as null formats as an empty field, and
                        // unlike the SetupAPI path no entry is filtered out.
                        devicesFound.Add(string.Format("{0},{1},{2}", device["DeviceID"], device["Name"], device["Description"]));
                    }
                }
                ReturnValue = devicesFound.ToArray();
            } catch(Exception ex) {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", routineName, ex.Message));
            }

            m_logClass.LogRoutineOut(routineName);
            return ReturnValue;
        }

        private string GetDeviceFriendlyName(IntPtr hDevInfo, ref SP_DEVINFO_DATA spDevInfoData) {
            return GetDeviceProperty(hDevInfo, ref spDevInfoData, 
                    (uint)(DiGetClassPropertiesEnum.FriendlyName));
        }
        
        private string GetDeviceDescription(IntPtr hDevInfo, ref SP_DEVINFO_DATA spDevInfoData) {
            return GetDeviceProperty(hDevInfo, ref spDevInfoData,
                    (uint)(DiGetClassPropertiesEnum.DeviceDescription));
        }

        private string GetDeviceHardwareID(IntPtr hDevInfo, ref SP_DEVINFO_DATA spDevInfoData) {
            return GetDeviceProperty(hDevInfo, ref spDevInfoData,
                (uint)(DiGetClassPropertiesEnum.DeviceHardwareIDs));
        }

        /// <summary>
        /// Uses the usual two-call pattern: the first call passes a buffer size of zero only to
        /// learn the required size, then the buffer capacity is set from that size and the property
        /// is read again.
        /// </summary>
        private string GetDeviceProperty(IntPtr hDevInfo, ref SP_DEVINFO_DATA spDevInfoData, uint iDeviceRegistryProperty) {
            StringBuilder sbPropertyData = new StringBuilder("");
            uint iPropertyRegDataType = 0;
            uint iRequiredSize = 0;

            SetupApiDll.SetupDiGetDeviceRegistryProperty(hDevInfo, ref spDevInfoData, iDeviceRegistryProperty,
                    ref iPropertyRegDataType, sbPropertyData, iRequiredSize, ref iRequiredSize);

            // A required size of zero means the property could not be read, so an empty string is
            // returned, which makes the caller skip the device when this is the hardware ID.
            if(iRequiredSize > 0) {
                sbPropertyData.Capacity = (int)iRequiredSize;

                SetupApiDll.SetupDiGetDeviceRegistryProperty(hDevInfo, ref spDevInfoData, iDeviceRegistryProperty,
                        ref iPropertyRegDataType, sbPropertyData, iRequiredSize, ref iRequiredSize);
            }

            return sbPropertyData.ToString();
        }

        private LogClass m_logClass;
    }
}
