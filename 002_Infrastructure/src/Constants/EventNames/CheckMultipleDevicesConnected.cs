/*
 * Composite WPF event type; subscribers receive the published EventArgs.
 */
namespace Infrastructure.Constants.EventNames
{
    using System;
    using Microsoft.Practices.Composite.Wpf.Events;

    public class CheckMultipleDevicesConnected : CompositeWpfEvent<EventArgs> { }
}
