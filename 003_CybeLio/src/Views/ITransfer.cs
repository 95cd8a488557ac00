/*
 * Declares the transfer dialog's contract. The presenter loads the communication modes, COM ports
 * and baud rates as string arrays, then handles the transfer, read, log, menu and device check
 * events. The device check carries the settings as a string array. Progress and status are pushed
 * back in, and the communication information is returned as XML.
 */
using System;
using System.Xml.Linq;
using Microsoft.Practices.Composite.Events;

namespace CybeLio.Views
{
    /// <summary>
    /// The transfer dialog: device check, transfer, read and log.
    /// </summary>
    public interface ITransfer
    {
        event EventHandler<EventArgs> TransferConfigurationExecuted;
        event EventHandler<EventArgs> TransferLogExecuted;
        event EventHandler<EventArgs> ReadConfigurationExecuted;
        event EventHandler<EventArgs> EnableBaseviewMenus;
        event EventHandler<DataEventArgs<string[]>> CheckDeviceStatusExecuted;
        void LoadCommunicationMode(string[] communicationModes);
        void LoadComports(string[] comPorts);
        void LoadBaudRates(string[] baudRates);
        void LoadDefaultOptions();
        void ShowView();
        XElement CommunicationInformation();
        void UpdateProgress(int progress);
        void UpdateStatus(string status);
    }
}
