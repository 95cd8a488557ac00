/*
 * Declares the configuration and device service. Opening a configuration by name and reading one
 * by counter id both return XML sections keyed by name. The device calls take the function code,
 * preset and prescaler XML, or the communication settings as a string array. Two events carry an
 * int progress value and a string status to listeners.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Microsoft.Practices.Composite.Events;

namespace CybeLio.Services
{
    /// <summary>
    /// Configuration files and the communication with the device.
    /// </summary>
    public interface IConfigurationService
    {
        event EventHandler<DataEventArgs<int>> UpdateProgressExecuted;
        event EventHandler<DataEventArgs<string>> UpdateStatusExecuted;
        Dictionary<string, XElement> OpenConfiguration(string configurationName);
        Dictionary<string, XElement> ReadConfiguration(int counterId);
        bool ReadConfigurationFromDevice(XElement functionCodePresetPrescaler);
        string ReadDeviceSerialNumber(string[] communication);
        void WriteToGlobalFile(XElement functionCodePresetPrescaler);
        bool CheckDeviceStatus(string[] communication);
        void TransferConfigurationToDevice(XElement functionCodePresetPrescaler);
        void ReadCounterTypeFromDevice(XElement functionCodePresetPrescaler);
    }
}
