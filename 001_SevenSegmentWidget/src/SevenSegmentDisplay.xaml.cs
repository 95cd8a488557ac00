using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SevenSegmentWidget
{
    public partial class SevenSegmentDisplay
    {
        private const string EmptyValue = "######";
        /// <summary>
        /// The value is static and shared; the brushes belong to each display, so a colour set on
        /// one display is used only for the digits that display creates afterwards.
        /// </summary>
        private static string displayValue;
        private Brush brshSegment = Brushes.Black;
        private Brush brshStroke = Brushes.Black;

        public static DependencyProperty DisplayValueProperty;
        public static DependencyProperty SegmentColorProperty;
        public static DependencyProperty StrokeColorProperty;

        public SevenSegmentDisplay()
        {
            InitializeComponent();
        }

        static SevenSegmentDisplay()
        {
            //Register the dependency properties of the Control in Static Constructor
            DisplayValueProperty=DependencyProperty.Register("DisplayValue", typeof(string),
                typeof(SevenSegmentDisplay), new PropertyMetadata(null, OnValueChanged));
            // The registered default is null, so the SegmentColor getter returns null until it is
            // set, even though digits draw in black.
            SegmentColorProperty=DependencyProperty.Register("SegmentColor", typeof(Brush),
                typeof(SevenSegmentDisplay), new PropertyMetadata(null, OnSegmentColorChanged));
            StrokeColorProperty=DependencyProperty.Register("StrokeColor", typeof(Brush),
                typeof(SevenSegmentDisplay), new PropertyMetadata(null, OnStrokeColorChanged));

            //Set the default value for the display value as Empty if no value is set
            displayValue=EmptyValue;
            
            //Override the isEnableProperty and set to 7-Segment display
            IsEnabledProperty.OverrideMetadata(typeof (SevenSegmentDisplay),
                new FrameworkPropertyMetadata(OnIsEnabledChanged));
        }

        //This is the clr wrapper for the DisplayValue Dependency property
        //This is used to get a string that will be displayed on the seven segment control
        //A default value will be set to "######" if no value is set. This property also accepts "." along with series of strings
        //Implementation is given to accept the "." and display it along with the preceding string
        public string DisplayValue
        {
            get { return (string) GetValue(DisplayValueProperty); }
            set { SetValue(DisplayValueProperty, value); }
        }

        //This is the clr wrapper for the SegmentColor Dependency property
        //This is used to set the color for the filled segment color for the control
        //A default black color will be applied for the displayed segment if no value is set
        public Brush SegmentColor
        {
            get { return (Brush) GetValue(SegmentColorProperty); }
            set { SetValue(SegmentColorProperty, value); }
        }

        //This is the clr wrapper for the StrokeColor Dependency property
        //This is used to set the color for stroke line color for the control
        //A default black color will be applied for the displayed segment stroke if no value is set
        public Brush StrokeColor
        {
            get { return (Brush) GetValue(StrokeColorProperty); }
            set { SetValue(StrokeColorProperty, value); }
        }

        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var display = (SevenSegmentDisplay)d;
            // The digits are regrouped from the same value they were built from, so child i
            // matches array slot i. The null slots lie only past the last child.
            var newDisplayValue = GroupDecimalPoint(display.DisplayValue ?? EmptyValue);
            if (e.NewValue != null)
            {
                for (int i = 0; i < display.stackpanelContainer.Children.Count; i++)
                {
                    SevenSegmentCharacter item = (SevenSegmentCharacter)display.stackpanelContainer.Children[i];
                    if (!(Boolean) e.NewValue)
                    {
                        item.Enable = false;
                    }
                    else
                    {
                        
                        item.Enable = true;
                        
                    }
                    // The character is set again after Enable so that each digit picks up the new
                    // enabled state together with its text.
                    item.Character = newDisplayValue.GetValue(i).ToString();
                }
            }
        }
        //OnValueChanged event will be triggered when we update the dependecy property "DisplayValue" from user control on UI or through code
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var display = (SevenSegmentDisplay) d;
           
            //check for the new value
            if (e.NewValue != null)
            {
                // A non-null value is stored as text. An empty string gives a zero-length array
                // and so shows no digits.
                displayValue = e.NewValue.ToString() ; //update the display value
            }
            else
            {
                // A null value shows the "######" placeholder, which is six digits.
                displayValue= EmptyValue; //If the value is empty set the empty value to display by default
            }

            SevenSegmentCharacter ctrl;
            Array arr = GroupDecimalPoint(displayValue);
            // The digits are rebuilt from scratch on every value change. New digits take the
            // brushes last set on this display.
            display.stackpanelContainer.Children.Clear(); //clear the existing child items or segments
            for (int i = 0; i < arr.Length; i++)
            {
                // Null slots at the end of the array are skipped, so there is one child per group.
                if (arr.GetValue(i) != null)
                {
                    ctrl = new SevenSegmentCharacter
                    {
                        Character = arr.GetValue(i).ToString(),
                        SegmentColor = display.brshSegment,
                        StrokeColor = display.brshStroke
                    };
                    // The character is set again after Enable, so a digit made while the display
                    // is disabled is dimmed like the others.
                    ctrl.Enable = display.IsEnabled;
                    ctrl.Character = arr.GetValue(i).ToString();

                    display.stackpanelContainer.Children.Add(ctrl); //Add the new filled segment
                }
            }
        }

        //OnSegmentColorChanged event will be triggered when we update the dependecy property "SegmentColor" from user control on UI or through code
        private static void OnSegmentColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var display = (SevenSegmentDisplay)d;
            //check for the new value
            if (e.NewValue != null)
            {
                // A null brush is ignored, so the existing digits and the display's brush keep
                // their previous colour.
                display.brshSegment = (Brush) e.NewValue;
                for (int i = 0; i < display.stackpanelContainer.Children.Count; i++)
                {
                    if (display.stackpanelContainer.Children[i] != null)
                    {
                        SevenSegmentCharacter item = (SevenSegmentCharacter)display.stackpanelContainer.Children[i];
                        item.SegmentColor = display.brshSegment;
                    }
                }
            }
        }

        //OnStrokeColorChanged event will be triggered when we update the dependecy property "StrokeColor" from user control on UI or through code
        private static void OnStrokeColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var display = (SevenSegmentDisplay)d;
            //check for the new value
            if (e.NewValue != null)
            {
                // A null brush is ignored, so the existing digits and the display's brush keep
                // their previous colour.
                display.brshStroke = (Brush) e.NewValue;
                for (int i = 0; i < display.stackpanelContainer.Children.Count; i++)
                {
                    if (display.stackpanelContainer.Children[i] != null)
                    {
                        SevenSegmentCharacter item = (SevenSegmentCharacter)display.stackpanelContainer.Children[i];
                        item.StrokeColor = display.brshStroke;
                    }
                }
            }
        }

        public static Array GroupDecimalPoint(string value)//This is the method to decimal "." and split it from the orig string
        {
            
           
            // Every character gets a slot, but a point merges into the digit before it, so slots
            // past the last group stay null. For example, "1.5" gives ["1.", "5", null].
            Array arr=Array.CreateInstance(typeof(string), value.Length);

            int counter = 0;
            for (int i = 0; i < value.Length; i++)
            {
                if (i<value.Length-1)
                {
                    // The point sits second in the two-character window, so the current character
                    // and its point become one group. A second point straight after it is folded
                    // in as well: ".." becomes one group.
                    if (value.Substring(i,2).LastIndexOf(".", StringComparison.Ordinal) == 1)
                    {
                        arr.SetValue(value.Substring(i, 2), counter);
                        counter = counter + 1;
                    }
                    else if ((value.Substring(i, 1) != "."))
                    {
                        arr.SetValue(value.Substring(i, 1), counter);
                        counter = counter + 1;
                    }

                }
                else
                {
                    // The last character is stored without moving the counter on, because the loop
                    // ends here. A point after another character was already merged into its group.
                    if (i == 0 || value.Substring(i, 1) != ".")
                    {
                        arr.SetValue(value.Substring(i, 1),counter);
                    }
                }
            }
            return arr;
        }
    }
}
