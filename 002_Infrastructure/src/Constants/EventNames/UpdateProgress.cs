/*
 * Composite WPF event type that carries an int payload.
 */
namespace Infrastructure.Constants.EventNames
{
    using Microsoft.Practices.Composite.Wpf.Events;

    public class UpdateProgress : CompositeWpfEvent<int> { }
}
