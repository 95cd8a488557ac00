// Stand-in for the Prism v1 Composite Application Library (CAL), written from this program's
// calls; it is not the real library. Only the members the program uses are here.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Practices.Composite.Regions
{
    /// <summary>A named place in the UI that holds views.</summary>
    public interface IRegion
    {
        /// <summary>Adds a view to the region without showing it.</summary>
        void Add(object view);

        /// <summary>Shows a view that was added.</summary>
        void Activate(object view);

        /// <summary>Removes a view; if it was shown, the region shows nothing.</summary>
        void Remove(object view);

        /// <summary>The views added and not yet removed, in the order they were added.</summary>
        IEnumerable<object> Views { get; }
    }

    /// <summary>Gives access to the regions by name.</summary>
    public interface IRegionManager
    {
        /// <summary>The regions by name; an unknown name throws <see cref="KeyNotFoundException"/>.</summary>
        IRegionCollection Regions { get; }
    }

    /// <summary>The regions of a region manager, looked up by name.</summary>
    public interface IRegionCollection
    {
        /// <summary>The region called <paramref name="regionName"/>.</summary>
        /// <exception cref="KeyNotFoundException">No region has that name.</exception>
        IRegion this[string regionName] { get; }
    }

    /// <summary>
    /// Default <see cref="IRegionManager"/>, and home of the <c>RegionName</c> attached property by
    /// which XAML declares a region:
    /// <c>&lt;ContentControl cal:RegionManager.RegionName="MainRegion"/&gt;</c> with
    /// <c>xmlns:cal="clr-namespace:Microsoft.Practices.Composite.Regions;assembly=Microsoft.Practices.Composite"</c>.
    /// </summary>
    /// <remarks>
    /// Design: the attached property's change callback registers the control, at once, into
    /// <see cref="Current"/>, the one region manager of the application (the bootstrapper creates it,
    /// sets it here and registers it in the container before it creates the shell). The region so
    /// exists as soon as the element's InitializeComponent has run, before it is loaded into a visual
    /// tree: the shell's MainRegion is there right after CreateShell, and a module view's BaseRegion
    /// right after the view is resolved. If a name is already registered, a later element declaring
    /// it is ignored (the first one wins).
    /// </remarks>
    public class RegionManager : IRegionManager
    {
        private readonly RegionCollection regions = new RegionCollection();

        /// <summary>The region manager that XAML region declarations go to; set by the bootstrapper.</summary>
        public static RegionManager Current { get; set; }

        /// <inheritdoc />
        public IRegionCollection Regions
        {
            get { return regions; }
        }

        /// <summary>Declares the element as the region of that name (ContentControl only).</summary>
        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager),
                new PropertyMetadata(null, OnRegionNameChanged));

        /// <summary>Sets the region name of <paramref name="element"/>.</summary>
        public static void SetRegionName(DependencyObject element, string value)
        {
            element.SetValue(RegionNameProperty, value);
        }

        /// <summary>Gets the region name of <paramref name="element"/>.</summary>
        public static string GetRegionName(DependencyObject element)
        {
            return (string)element.GetValue(RegionNameProperty);
        }

        private static void OnRegionNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            string name = e.NewValue as string;
            if (string.IsNullOrEmpty(name))
                return;
            ContentControl control = d as ContentControl;
            if (control == null)
                throw new InvalidOperationException("RegionManager.RegionName '" + name +
                    "' is set on a " + d.GetType().Name + "; only a ContentControl can be a region.");
            RegionManager manager = Current;
            if (manager == null)
                throw new InvalidOperationException("RegionManager.RegionName '" + name +
                    "' was set before a region manager existed; RegionManager.Current is set by UnityBootstrapper.Run.");
            manager.regions.AddIfAbsent(name, new ContentControlRegion(control));
        }

        private sealed class RegionCollection : IRegionCollection
        {
            private readonly Dictionary<string, IRegion> byName = new Dictionary<string, IRegion>();

            public IRegion this[string regionName]
            {
                get
                {
                    IRegion region;
                    if (regionName == null || !byName.TryGetValue(regionName, out region))
                        throw new KeyNotFoundException("No region named '" + regionName +
                            "' is registered. Declare it in XAML with RegionManager.RegionName.");
                    return region;
                }
            }

            public void AddIfAbsent(string name, IRegion region)
            {
                if (!byName.ContainsKey(name))
                    byName.Add(name, region);
            }
        }
    }

    /// <summary>A region backed by a <see cref="ContentControl"/>: it shows one view at a time.</summary>
    public class ContentControlRegion : IRegion
    {
        private readonly ContentControl control;
        private readonly List<object> views = new List<object>();

        /// <summary>Creates the region for <paramref name="control"/>.</summary>
        public ContentControlRegion(ContentControl control)
        {
            if (control == null) throw new ArgumentNullException("control");
            this.control = control;
        }

        /// <inheritdoc />
        public IEnumerable<object> Views
        {
            get { return views.AsReadOnly(); }
        }

        /// <inheritdoc />
        /// <exception cref="InvalidOperationException">The view is already in the region.</exception>
        public void Add(object view)
        {
            if (view == null) throw new ArgumentNullException("view");
            if (views.Contains(view))
                throw new InvalidOperationException("The view is already in the region.");
            views.Add(view);
        }

        /// <inheritdoc />
        /// <exception cref="ArgumentException">The view was not added to the region.</exception>
        public void Activate(object view)
        {
            if (!views.Contains(view))
                throw new ArgumentException("The view is not in the region; Add it first.", "view");
            control.Content = view;
        }

        /// <inheritdoc />
        /// <exception cref="ArgumentException">The view was not added to the region.</exception>
        public void Remove(object view)
        {
            if (!views.Remove(view))
                throw new ArgumentException("The view is not in the region.", "view");
            if (ReferenceEquals(control.Content, view))
                control.Content = null;
        }
    }
}
