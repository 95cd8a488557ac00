/*
 * Composite WPF event type that carries a string payload.
 */
namespace Infrastructure.Constants.EventNames
{
    using Microsoft.Practices.Composite.Wpf.Events;

    public class SkinChange : CompositeWpfEvent<string> { }
}
