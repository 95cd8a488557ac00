/*
 * Presents the quick-start view by wiring two of its help events to handlers and, on request,
 * filling its language list before showing it. The constructor stores the view and Unity container
 * and subscribes the handlers. Each method resolves its service from the container only when it
 * runs. Each method logs its start, logs its end only on success, and logs any failure as fatal.
 */
using System;
using System.Reflection;
using Infrastructure.Services;
using Unity;
using CybeLio.Controller;
using CybeLio.Services;

namespace CybeLio.Views
{
   public class QuickStartPresenter
   {
      #region Constructors
      public QuickStartPresenter(IUnityContainer unityContainer, IQuickStartView view)
      {
         View = view;
         Container = unityContainer;

         // The sender and event args are ignored, and the anonymous delegates cannot be
         // unsubscribed later.
         View.GeneralCodingHelp += delegate(object sender, EventArgs e) { ShowGeneralCodingHelp(); };

         View.GeneralApplicationHelp +=
            delegate(object sender, EventArgs e) { ShowGeneralApplicationHelp(); };
      }
      #endregion

      #region Private Methods

      private void ShowGeneralApplicationHelp()
      {
         Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);

         try
         {
            // Resolving inside the try means a container resolution failure is caught and logged
            // like any other error.
            var programmingController = Container.Resolve<IProgrammingController>();
            programmingController.ShowGeneralApplications();

            Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);

         }
         catch (MelvadexException melvadexException)
         {
            // Here a MelvadexException is logged and swallowed, whereas coding help and loading
            // rethrow it.
            Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Fatal);
         }
         catch (Exception ex)
         {
            Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Fatal);
         }
      }

      private void ShowGeneralCodingHelp()
      {
         Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);

         try
         {
            var commonService = Container.Resolve<ICommonService>();
            commonService.ShowGeneralInformation();

            Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
         }
         catch (MelvadexException melvadexException)
         {
            Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Fatal);
            // Rethrowing passes the error up to whatever raised the view event, unlike the general
            // catch below, which only logs.
            throw;
         }
         catch (Exception ex)
         {
            Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Fatal);
         }
      }
      #endregion

      #region Internal Methods
      /// <summary>
      /// Languages are loaded into the view before ShowView so it appears already filled. If any
      /// step throws an exception other than MelvadexException, the view is never shown and the
      /// method still returns normally.
      /// </summary>
      internal void LoadQuickStartOptions()
      {
         Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);

         try
         {
            var commonService = Container.Resolve<ICommonService>();
            var dictionary = commonService.LoadLanguages();
            View.LoadLanguages(dictionary);

            View.ShowView();

            Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);

         }
         catch (MelvadexException melvadexException)
         {
            Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Fatal);
            throw;
         }
         catch (Exception ex)
         {
            Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Fatal);
         }
      }
      #endregion

      #region Public Properties

      /// <summary>
      /// Assigning a new View later does not move the event subscriptions, which stay on the view
      /// passed to the constructor.
      /// </summary>
      public IQuickStartView View { get; set; }
      public IUnityContainer Container { get; set; }
      #endregion
   }
}
