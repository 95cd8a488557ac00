/*
 * Keeps the about view it is given at construction and adds no behaviour of its own.
 */
using CybeLio.Services;

namespace CybeLio.Views
{
    public class AboutPresenter
    {
        #region Declaration

        public IAbout View
        {
            get;
            set;
        }

        #endregion

        #region Constructor
        public AboutPresenter(IAbout view)
        {
            View = view;
           
        }
        #endregion
    }

}
