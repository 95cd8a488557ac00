using System;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Globalization;
using System.Windows.Media;

namespace SevenSegmentWidget
{
    /// <summary>
    /// Interaction logic for SevenSegmentCharacter.xaml
    /// </summary>
    /// 
    public partial class SevenSegmentCharacter : UserControl
    {
        /* UserControl object represents a single character of a seven Segment display with decimal point.
         * Display of characters can be operaed by assigning Bit string to Character property.
         * 8 bit input changes the opacity of path objects that represents the segments and decimal point.
         * Users can also enter character values instead of 8 bit input to display the characters programatically.
         * SevenSegmentCharacter object reads default character set from the embaded Xml and keeps is in memory.
         * This set can also be modified by passing a custom Xml with updated character set. The schema is validated and represented by CharacterSet.xsd.
         * A Character lookup function takes in path objects opacity and returns a desired character from from the Xml character set maintined in the memory. */

        #region Members

        //emptyCharacter and emptyCharacterVal are constants for checking whather the charactor value
        //is empty (==#) or (==0000000)
        private const string EmptyCharacter = "#";
        /// <summary>
        /// One digit per path in the order A to H, H being the decimal point; all zeros leaves
        /// every path at the dim level.
        /// </summary>
        private const string EmptyCharacterValue = "00000000";

        //Stores disable factor for character control segments
        private double disablefactor;

        /// <summary>
        /// After a set this holds the eight-digit pattern, or 00000000, not the text that was
        /// assigned.
        /// </summary>
        private string displayCharacter;

        //Stores opacity factor for charactor control segment.
        private double opacityfactor;

        //Stores the character set loaded in memory from Xml data.
        private static XElement xElementCharacterSet;

        #endregion

        #region Properties

        /// <summary>
        /// Segment Colour Property. Allows you to modify the
        /// colour of the segments.
        /// </summary>
        public Brush SegmentColor { get; set; }

        /// <summary>
        /// Stroke Colour Property. Allows you to modify the
        /// colour of the lines.
        /// </summary>
        public Brush StrokeColor { get; set; }

        /// <summary>
        /// Enable Property. Allows you to disable or enable the
        /// control
        /// </summary>
        public bool Enable { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor for the SevenSegmentCharacter Class.
        /// </summary>
        public SevenSegmentCharacter()
        {
            this.InitializeComponent();
            this.SetDefaults();
        }

        static SevenSegmentCharacter()
        {
            // Runs once per AppDomain, so every instance shares one set. A null set leaves every
            // character unlit, and a load exception surfaces as TypeInitializationException on
            // first use.
            xElementCharacterSet = XmlHandler.LoadCharacterXmlData();
        }

        #endregion

        #region Character Property

        /// <summary>
        /// Character Property.Takes in the Bit string to assign required opacity for the path objects so required
        /// characters can be displayed.For each Bit a corresponding path object opacity value will be modified.
        /// If character value is entered then corresponding bit string value is fetched from XML and opacity of
        /// corresponding path object will be modified so that the desired character can be displayed.
        /// </summary>
        public string Character
        {
            get { return displayCharacter; }
            set
            {
                try
                {
                    displayCharacter = value;

                    //validates the entered character ex: "A."
                    ValidateCharacter(displayCharacter);


                    //Fetches the Bit string for the entered character ex:"A." returns 10001001
                    displayCharacter = LookUpCharacterSet(displayCharacter);

                    // Empty comes from no match, a null set, or a stored value not eight
                    // characters long.
                    if (string.IsNullOrEmpty(displayCharacter))
                    {
                        //if input character is empty ex:"#" then all the segment paths opacity modified to 0.0
                        //which indicates no opacity so nothing is displayed on the character control
                        displayCharacter = EmptyCharacterValue;
                    }

                    // While disabled the new pattern is not shown. A path at exactly 0.05 keeps
                    // it, and any other opacity, such as a lit 1.0, becomes 0.3, so the previous
                    // character stays visible but dimmed.
                    if (!Enable)
                    {
                        //if Control is disabled then control unlit
                        PathA.Opacity = PathA.Opacity == this.opacityfactor ? this.opacityfactor : this.disablefactor;
                        PathB.Opacity = PathB.Opacity == this.opacityfactor ? this.opacityfactor : this.disablefactor;
                        PathC.Opacity = PathC.Opacity == this.opacityfactor ? this.opacityfactor : this.disablefactor;
                        PathD.Opacity = PathD.Opacity == this.opacityfactor ? this.opacityfactor : this.disablefactor;
                        PathE.Opacity = PathE.Opacity == this.opacityfactor ? this.opacityfactor : this.disablefactor;
                        PathF.Opacity = PathF.Opacity == this.opacityfactor ? this.opacityfactor : this.disablefactor;
                        PathG.Opacity = PathG.Opacity == this.opacityfactor ? this.opacityfactor : this.disablefactor;
                        PathH.Opacity = PathH.Opacity == this.opacityfactor ? this.opacityfactor : this.disablefactor;
                    }
                    else
                    {
                        //if Control is enabled then opacities set so that required charcter is illuminated.
                        PathA.Opacity = Convert.ToDouble(displayCharacter.Substring(0, 1), CultureInfo.InvariantCulture) == 0 ? this.opacityfactor : Convert.ToDouble(displayCharacter.Substring(0, 1), CultureInfo.InvariantCulture);
                        // As with PathA, digit i drives path i: "0" gives the dim 0.05 and any
                        // other digit is used as the opacity itself, so "10001001" lights A, E and
                        // H at 1.0. A non-digit throws FormatException.
                        PathB.Opacity = Convert.ToDouble(displayCharacter.Substring(1, 1), CultureInfo.InvariantCulture) == 0 ? this.opacityfactor : Convert.ToDouble(displayCharacter.Substring(1, 1), CultureInfo.InvariantCulture);
                        PathC.Opacity = Convert.ToDouble(displayCharacter.Substring(2, 1), CultureInfo.InvariantCulture) == 0 ? this.opacityfactor : Convert.ToDouble(displayCharacter.Substring(2, 1), CultureInfo.InvariantCulture);
                        PathD.Opacity = Convert.ToDouble(displayCharacter.Substring(3, 1), CultureInfo.InvariantCulture) == 0 ? this.opacityfactor : Convert.ToDouble(displayCharacter.Substring(3, 1), CultureInfo.InvariantCulture);
                        PathE.Opacity = Convert.ToDouble(displayCharacter.Substring(4, 1), CultureInfo.InvariantCulture) == 0 ? this.opacityfactor : Convert.ToDouble(displayCharacter.Substring(4, 1), CultureInfo.InvariantCulture);
                        PathF.Opacity = Convert.ToDouble(displayCharacter.Substring(5, 1), CultureInfo.InvariantCulture) == 0 ? this.opacityfactor : Convert.ToDouble(displayCharacter.Substring(5, 1), CultureInfo.InvariantCulture);
                        PathG.Opacity = Convert.ToDouble(displayCharacter.Substring(6, 1), CultureInfo.InvariantCulture) == 0 ? this.opacityfactor : Convert.ToDouble(displayCharacter.Substring(6, 1), CultureInfo.InvariantCulture);
                        PathH.Opacity = Convert.ToDouble(displayCharacter.Substring(7, 1), CultureInfo.InvariantCulture) == 0 ? this.opacityfactor : Convert.ToDouble(displayCharacter.Substring(7, 1), CultureInfo.InvariantCulture);
                    }

                    this.DataContext = this;
                }
                catch
                {
                    throw;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the Default values for the control
        /// </summary>
        private void SetDefaults()
        {
            this.SegmentColor = Brushes.Black;
            this.StrokeColor = Brushes.Black;
            this.Enable = true;
            // Marks an unlit path; the disabled branch compares opacities for exact equality with
            // this value to tell unlit from lit.
            opacityfactor = 0.05;
            disablefactor = 0.3;
            this.DataContext = this;
        }

        /// <summary>
        /// Loads character set from Xml to a List and compares the characters with charcter entered.
        /// If the character in the Xml matches with entered character the corresponding 8 bit value
        /// in the xml string is fetched.
        /// </summary>
        /// <param name="strinput">Character entered by user</param>
        /// <returns>8bit value of corresponding character from XML character set or empty if character is not found</returns>
        private string LookUpCharacterSet(string strinput)
        {
            try
            {
                // A rejected set makes every lookup empty, which the setter turns into 00000000.
                if (xElementCharacterSet == null)
                {
                    return string.Empty;
                }

                // Names match case-sensitively, and an element lacking a Name or Value attribute
                // throws. The query is deferred and runs again for Count and for each ElementAt.
                var characterValues = from character in xElementCharacterSet.Elements("Character")
                                      where (character.Attribute("Name").Value == strinput)
                                      select character.Attribute("Value").Value;


                // With duplicate names the first matching entry wins; a value whose length is not
                // exactly 8 counts as no match.
                if (characterValues == null || characterValues.Count() == 0)
                {
                    return string.Empty;
                }
                else if (characterValues.ElementAt(0).Length == 8)
                {
                    return characterValues.ElementAt(0);
                }
                else if (characterValues.ElementAt(0).Length != 8)
                {
                    return string.Empty;
                }
                else
                {
                    return string.Empty;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Character entered by user is validated.It should be either empty (#) or
        /// should be of length 1 or if the length of character entered is 2 character
        /// at index 1 should be "."
        /// </summary>
        /// <param name="character"></param>
        private void ValidateCharacter(string character)
        {
            // A null value throws here. Inputs longer than two characters pass unchecked and only
            // find a pattern if the set names them.
            if (character.Length == 2 && character.Substring(1, 1) != ".")
            {
                // This nested set runs the whole setter for "#" and overwrites displayCharacter,
                // so the caller's lookup then runs on that result instead of the rejected input.
                Character = "#";
            }
        }

        #endregion
    }
}
