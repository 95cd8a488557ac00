// Stand-in for the 2008 ribbon control library (RibbonControlsLibrary), written from the calls
// in 003_CybeLio's BaseView. It is not the real library: only the members BaseView uses are here.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Microsoft.Windows.Controls.Ribbon
{
    /// <summary>
    /// A routed command that carries the label and tooltip texts of the ribbon controls using it,
    /// and raises <see cref="Executed"/> when one of those controls executes it.
    /// </summary>
    public class RibbonCommand : RoutedUICommand, INotifyPropertyChanged
    {
        private string labelTitle;
        private string toolTipTitle;
        private string toolTipDescription;

        /// <summary>Raised when a ribbon control executes this command.</summary>
        public event ExecutedRoutedEventHandler Executed;

        /// <summary>Raised when one of the texts changes, so the controls showing it follow.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Text shown on the controls that use this command.</summary>
        public string LabelTitle
        {
            get { return labelTitle; }
            set { labelTitle = value; OnPropertyChanged("LabelTitle"); }
        }

        /// <summary>Title of the tooltip of the controls that use this command.</summary>
        public string ToolTipTitle
        {
            get { return toolTipTitle; }
            set { toolTipTitle = value; OnPropertyChanged("ToolTipTitle"); }
        }

        /// <summary>Description of the tooltip of the controls that use this command.</summary>
        public string ToolTipDescription
        {
            get { return toolTipDescription; }
            set { toolTipDescription = value; OnPropertyChanged("ToolTipDescription"); }
        }

        internal void RaiseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ExecutedRoutedEventHandler handler = Executed;
            if (handler != null) handler(sender, e);
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>
    /// Wiring shared by the ribbon controls: answers CanExecute and Executed for RibbonCommands,
    /// and gives a control its label and RibbonToolTip from its command.
    /// </summary>
    internal static class RibbonCommandSupport
    {
        /// <summary>
        /// Called once per control type from its static constructor. The class handlers catch the
        /// routed CanExecute and Executed events that WPF raises on the control itself when it
        /// uses a RoutedCommand, so no CommandBinding is needed anywhere.
        /// </summary>
        internal static void Register(Type controlType, DependencyProperty commandProperty, DependencyProperty labelProperty)
        {
            EventManager.RegisterClassHandler(controlType, CommandManager.CanExecuteEvent, new CanExecuteRoutedEventHandler(OnCanExecute));
            EventManager.RegisterClassHandler(controlType, CommandManager.ExecutedEvent, new ExecutedRoutedEventHandler(OnExecuted));
            // The base class's own change callback still runs first: WPF merges the two.
            commandProperty.OverrideMetadata(controlType, new FrameworkPropertyMetadata(
                (d, e) => Apply((Control)d, labelProperty, e.NewValue as RibbonCommand)));
        }

        // A RibbonCommand can always run; a control is disabled only through its own IsEnabled.
        private static void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Command is RibbonCommand)
            {
                e.CanExecute = true;
                e.Handled = true;
            }
        }

        private static void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            RibbonCommand command = e.Command as RibbonCommand;
            if (command != null)
            {
                e.Handled = true;
                command.RaiseExecuted(sender, e);
            }
        }

        private static void Apply(Control control, DependencyProperty labelProperty, RibbonCommand command)
        {
            BindLabel(control, labelProperty, command);
            // An explicit tooltip of another kind is left alone.
            if (control.ToolTip == null || control.ToolTip is RibbonToolTip)
            {
                RibbonToolTip toolTip = null;
                if (command != null)
                {
                    toolTip = new RibbonToolTip();
                    toolTip.SetBinding(RibbonToolTip.TitleProperty, new Binding("ToolTipTitle") { Source = command });
                    toolTip.SetBinding(RibbonToolTip.DescriptionProperty, new Binding("ToolTipDescription") { Source = command });
                }
                control.ToolTip = toolTip;
            }
        }

        /// <summary>
        /// Binds the label property to the command's LabelTitle, unless the property holds a value
        /// set by the caller (such as a Header written in XAML).
        /// </summary>
        internal static void BindLabel(FrameworkElement element, DependencyProperty property, RibbonCommand command)
        {
            object local = element.ReadLocalValue(property);
            BindingExpression expression = local as BindingExpression;
            bool ours = expression != null && expression.ParentBinding.Source is RibbonCommand;
            if (local != DependencyProperty.UnsetValue && !ours) return;
            if (command == null)
                element.ClearValue(property);
            else
                element.SetBinding(property, new Binding("LabelTitle") { Source = command });
        }
    }
}
