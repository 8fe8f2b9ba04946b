/*
 * Entry point the host calls for the movie capture unit. Initialize and Uninitialize check
 * IsInitialized, then hand the work to the shared MovieCaptureController, which holds the session
 * state. CreateView can only run after Initialize: it asks the host for its selected images, uses
 * the first path as the movie, and returns the menu, control view and main view keyed by view
 * type. Leave can refuse a switch away while frames are unsaved; otherwise it pauses playback.
 * Each method returns a VAResultCode for the AddOn module.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;

namespace Selnevel.VeinApp.FuncUnit.MovieCapture.Main
{
    /// <summary>
    /// The add-on main class of movie capture. The host hands in the movie as its selected file.
    /// </summary>
    public class AddOnMain : AddOnViewBase
    {
        /// <summary>
        /// The host controller.
        /// </summary>
        private IBaseUnitController controller;

        /// <summary>
        /// Starts the session.
        /// </summary>
        public override uint Initialize(IBaseUnitController controller)
        {
            if (this.IsInitialized)
            {
                return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.DoTwiceInit);
            }
            // Kept for CreateView, which sends its host request through this controller.
            this.controller = controller;
            // If this throws, IsInitialized stays false, so Initialize can be called again.
            MovieCaptureController.Instance.Initialize(controller);
            this.IsInitialized = true;
            return VAResultCode.Success(VAResultCode.Module.AddOn);
        }

        /// <summary>
        /// Ends the session.
        /// </summary>
        public override uint Uninitialize()
        {
            if (!this.IsInitialized)
            {
                return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.DoNotInit);
            }
            MovieCaptureController.Instance.Uninitialize();
            this.IsInitialized = false;
            return VAResultCode.Success(VAResultCode.Module.AddOn);
        }

        /// <summary>
        /// Creates the menu, the control bar and the main view on the host's selected movie.
        /// </summary>
        public override uint CreateView(Window owner, string viewName, out Dictionary<AddOnViewType, object> viewDictionary)
        {
            viewDictionary = null;
            if (!this.IsInitialized)
            {
                return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.DoNotInit);
            }
            RequestProcessWk request = new RequestProcessWk(this.controller, "GetSelectedImages");
            // A failed request gives null, and an OutParam that is not an IList<string> gives an
            // empty array and so null. With two paths selected, only the first is used.
            string moviePath = VAResultCode.IsSuccess(request.Execute()) ? (request.OutParam as IList<string> ?? new string[0]).FirstOrDefault() : null;
            if (moviePath == null)
            {
                // viewDictionary stays null on this path.
                return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.PrmError);
            }
            // Must run before the dictionary is built, because ControlView and OwnerView are only
            // set here.
            MovieCaptureController.Instance.CreateViews(owner, moviePath);
            viewDictionary = new Dictionary<AddOnViewType, object>
            {
                { AddOnViewType.Menu, new MovieCaptureMenu() },
                { AddOnViewType.ControlView, MovieCaptureController.Instance.ControlView },
                { AddOnViewType.MainView, MovieCaptureController.Instance.OwnerView },
            };
            return VAResultCode.Success(VAResultCode.Module.AddOn);
        }

        /// <summary>
        /// Asks before unsaved frames are left behind; No keeps the view, else the movie pauses.
        /// </summary>
        public override uint Leave(string viewName, string currentAddOnName, string currentViewName)
        {
            MovieCaptureController movie = MovieCaptureController.Instance;
            // The prompt only appears when frames exist and are unsaved. The null check covers
            // Leave being called before CreateView. Any answer but Yes returns NoComplete and
            // keeps the view.
            if (!movie.IsSaved && movie.OwnerView != null && movie.OwnerView.ThumbnailListBox.Items.Count > 0
                && MessageBox.Show(movie.OwnerWindow, Properties.Resources.UnsavedFramesMessage, movie.OwnerWindow.Title, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.NoComplete);
            }
            // ControlWindow stays null until CreateViews has run.
            if (movie.ControlWindow != null)
            {
                movie.ControlWindow.ExecutePause();
            }
            return VAResultCode.Success(VAResultCode.Module.AddOn);
        }
    }
}
