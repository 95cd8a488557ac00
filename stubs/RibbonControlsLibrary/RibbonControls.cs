// Stand-in for the 2008 ribbon control library (RibbonControlsLibrary), written from the calls
// in 003_CybeLio's BaseView. It is not the real library: only the members BaseView uses are here,
// built on WPF's own controls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;

namespace Microsoft.Windows.Controls.Ribbon
{
    /// <summary>
    /// The ribbon: a button opening the application menu and the quick access toolbar on top,
    /// and the tabs below.
    /// </summary>
    [ContentProperty("Tabs")]
    public class Ribbon : ContentControl
    {
        private readonly TabControl tabs = new TabControl();
        private readonly Button menuButton = new Button { Content = "\u2261", Padding = new Thickness(8, 0, 8, 0) };
        private readonly ContentControl toolBarHost = new ContentControl();
        private RibbonApplicationMenu applicationMenu;

        /// <summary>Creates an empty ribbon.</summary>
        public Ribbon()
        {
            menuButton.Click += (sender, e) =>
            {
                if (applicationMenu == null) return;
                applicationMenu.PlacementTarget = menuButton;
                applicationMenu.Placement = PlacementMode.Bottom;
                applicationMenu.IsOpen = true;
            };
            StackPanel top = new StackPanel { Orientation = Orientation.Horizontal };
            top.Children.Add(menuButton);
            top.Children.Add(toolBarHost);
            DockPanel.SetDock(top, Dock.Top);
            DockPanel root = new DockPanel();
            root.Children.Add(top);
            root.Children.Add(tabs);
            Content = root;
        }

        /// <summary>Title of the application. Kept, not shown: the window shows it.</summary>
        public string Title { get; set; }

        /// <summary>The RibbonTab children.</summary>
        public ItemCollection Tabs
        {
            get { return tabs.Items; }
        }

        /// <summary>Menu opened by the button at the top left.</summary>
        public RibbonApplicationMenu ApplicationMenu
        {
            get { return applicationMenu; }
            set { applicationMenu = value; menuButton.ContextMenu = value; }
        }

        /// <summary>Toolbar shown beside the application menu button.</summary>
        public RibbonQuickAccessToolBar QuickAccessToolBar
        {
            get { return (RibbonQuickAccessToolBar)toolBarHost.Content; }
            set { toolBarHost.Content = value; }
        }
    }

    /// <summary>A tab of the ribbon; its groups are laid out side by side.</summary>
    [ContentProperty("Groups")]
    public class RibbonTab : TabItem
    {
        private readonly StackPanel groups = new StackPanel { Orientation = Orientation.Horizontal };

        /// <summary>Creates an empty tab.</summary>
        public RibbonTab()
        {
            Content = groups;
        }

        /// <summary>Text of the tab header.</summary>
        public string Label
        {
            get { return Header as string; }
            set { Header = value; }
        }

        /// <summary>The RibbonGroup children.</summary>
        public UIElementCollection Groups
        {
            get { return groups.Children; }
        }
    }

    /// <summary>A box of ribbon controls, captioned with its command's LabelTitle.</summary>
    [ContentProperty("Items")]
    public class RibbonGroup : GroupBox
    {
        private readonly StackPanel items = new StackPanel { Orientation = Orientation.Horizontal };
        private ICommand command;

        /// <summary>Creates an empty group.</summary>
        public RibbonGroup()
        {
            Content = items;
        }

        /// <summary>The controls in the group.</summary>
        public UIElementCollection Items
        {
            get { return items.Children; }
        }

        /// <summary>Command whose LabelTitle captions the group. It is not executed.</summary>
        public ICommand Command
        {
            get { return command; }
            set
            {
                command = value;
                RibbonCommandSupport.BindLabel(this, HeaderProperty, value as RibbonCommand);
            }
        }
    }

    /// <summary>A button that shows its RibbonCommand's label and tooltip.</summary>
    public class RibbonButton : Button
    {
        static RibbonButton()
        {
            RibbonCommandSupport.Register(typeof(RibbonButton), CommandProperty, ContentProperty);
        }
    }

    /// <summary>
    /// A button that opens a menu of its RibbonMenuItem children below itself when clicked.
    /// </summary>
    [ContentProperty("Items")]
    public class RibbonDropDownButton : Button
    {
        private readonly ContextMenu menu = new ContextMenu();

        static RibbonDropDownButton()
        {
            RibbonCommandSupport.Register(typeof(RibbonDropDownButton), CommandProperty, ContentProperty);
        }

        /// <summary>Creates a drop-down button with an empty menu.</summary>
        public RibbonDropDownButton()
        {
            ContextMenu = menu;
        }

        /// <summary>The items of the drop-down menu.</summary>
        public ItemCollection Items
        {
            get { return menu.Items; }
        }

        /// <summary>Opens the menu, then executes the command as a button does.</summary>
        protected override void OnClick()
        {
            menu.PlacementTarget = this;
            menu.Placement = PlacementMode.Bottom;
            menu.IsOpen = true;
            base.OnClick();
        }
    }

    /// <summary>A menu item that shows its RibbonCommand's label and tooltip.</summary>
    public class RibbonMenuItem : MenuItem
    {
        static RibbonMenuItem()
        {
            RibbonCommandSupport.Register(typeof(RibbonMenuItem), CommandProperty, HeaderProperty);
        }
    }

    /// <summary>The application menu: a menu of RibbonApplicationMenuItems with a footer at the end.</summary>
    public class RibbonApplicationMenu : ContextMenu
    {
        private object footer;

        /// <summary>Content shown as the last entry of the menu.</summary>
        public object Footer
        {
            get { return footer; }
            set
            {
                if (footer != null) Items.Remove(footer);
                footer = value;
                if (value != null) Items.Add(value);
            }
        }
    }

    /// <summary>An entry of the application menu; its children form a submenu.</summary>
    public class RibbonApplicationMenuItem : MenuItem
    {
        static RibbonApplicationMenuItem()
        {
            RibbonCommandSupport.Register(typeof(RibbonApplicationMenuItem), CommandProperty, HeaderProperty);
        }
    }

    /// <summary>The toolbar of frequently used commands.</summary>
    public class RibbonQuickAccessToolBar : ToolBar
    {
    }

    /// <summary>A tooltip made of a bold title and a description; hidden while both are empty.</summary>
    public class RibbonToolTip : ToolTip
    {
        /// <summary>Identifies <see cref="Title"/>.</summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(RibbonToolTip), new PropertyMetadata(OnTextChanged));

        /// <summary>Identifies <see cref="Description"/>.</summary>
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(RibbonToolTip), new PropertyMetadata(OnTextChanged));

        /// <summary>Creates an empty tooltip.</summary>
        public RibbonToolTip()
        {
            TextBlock title = new TextBlock { FontWeight = FontWeights.Bold };
            title.SetBinding(TextBlock.TextProperty, new Binding("Title") { Source = this });
            TextBlock description = new TextBlock { TextWrapping = TextWrapping.Wrap, MaxWidth = 300 };
            description.SetBinding(TextBlock.TextProperty, new Binding("Description") { Source = this });
            StackPanel panel = new StackPanel();
            panel.Children.Add(title);
            panel.Children.Add(description);
            Content = panel;
            Visibility = Visibility.Collapsed;
        }

        /// <summary>Bold first line.</summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>Text under the title.</summary>
        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        // A collapsed tooltip opens as an empty, invisible popup (the Exit button has no texts).
        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RibbonToolTip toolTip = (RibbonToolTip)d;
            bool empty = string.IsNullOrEmpty(toolTip.Title) && string.IsNullOrEmpty(toolTip.Description);
            toolTip.Visibility = empty ? Visibility.Collapsed : Visibility.Visible;
        }
    }

    /// <summary>The Office 2007 skins. Here they are empty dictionaries: the stand-in has no styles.</summary>
    public static class PopularApplicationSkins
    {
        private static readonly ResourceDictionary blue = new ResourceDictionary();
        private static readonly ResourceDictionary silver = new ResourceDictionary();
        private static readonly ResourceDictionary black = new ResourceDictionary();

        /// <summary>The blue skin.</summary>
        public static ResourceDictionary Office2007Blue { get { return blue; } }

        /// <summary>The silver skin.</summary>
        public static ResourceDictionary Office2007Silver { get { return silver; } }

        /// <summary>The black skin.</summary>
        public static ResourceDictionary Office2007Black { get { return black; } }
    }
}
