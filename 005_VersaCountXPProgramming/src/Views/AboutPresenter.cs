namespace VersaCountXPProgramming.Views
{
    using Infrastructure.Services;

    /// <summary>
    /// Controller class of the <see cref="About"/> view.
    /// </summary>
    public class AboutPresenter
    {
        /// <summary>
        /// Gets or sets AboutView Property
        /// </summary>
        public IAbout View { get; set; }

        /// <summary>
        /// Constructor of the Controller class
        /// </summary>
        /// <param name="view">Reference to the View.</param>       
        public AboutPresenter(IAbout view)
        {
            // The presenter only keeps the view. Callers show it through View.ShowView, which
            // opens it modally.
            this.View = view;
        }        
    }
}
