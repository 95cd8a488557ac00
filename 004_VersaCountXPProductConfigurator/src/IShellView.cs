/*
 * The contract the shell window fulfils: showing itself and raising three events that
 * ShellPresenter forwards to the event aggregator.
 */
using System;
using Microsoft.Practices.Composite.Events;

namespace VersaCountXPProductConfigurator
{
    public interface IShellView
    {
        void ShowView();

        event EventHandler<EventArgs> CheckConfigurationSaved;

        event EventHandler<EventArgs> ValidatePresetPrescalerUserTimes;

        event EventHandler<DataEventArgs<string>> SaveConfigurationExecuted;
    }
}
