/*
 * Composite WPF event class; publishers pass an EventArgs payload.
 */
namespace Infrastructure.Constants.EventNames
{
    using System;
    using Microsoft.Practices.Composite.Wpf.Events;

    public class SaveGlobalFile : CompositeWpfEvent<EventArgs> { }
}
