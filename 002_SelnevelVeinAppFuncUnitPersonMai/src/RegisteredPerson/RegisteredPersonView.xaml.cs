/*
 * User control whose code-behind releases its bindings and resources on unload and reports
 * thumbnail sizes to face view models. OnUnloaded runs ReleaseObjects, rethrowing VAException
 * unchanged and wrapping out-of-memory and any other exception in the application's own VA
 * exception types. ReleaseObjects drops the data context, the content and the resource
 * dictionaries, so after unloading the control holds none of them. OnThumbnailImageSizeChanged
 * copies the new rendered size of an Image into the FaceDataViewModel bound to it, and ignores
 * images bound to anything else.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPerson
{
    /// <summary>
    /// Registered person view class.
    /// </summary>
    public partial class RegisteredPersonView : UserControl
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public RegisteredPersonView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Occurs when the view is loaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Occurs when the view is unloaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Wrapping keeps every failure leaving the unload handler inside the VAException
            // family; a VAException passes through as it is, so it is not wrapped twice.
            try
            {
                // Release objects
                ReleaseObjects();
            }
            catch (VAException)
            {
                throw;
            }
            catch (System.OutOfMemoryException outOfMemoryEx)
            {
                throw new VAOutOfMemoryException(outOfMemoryEx.Message, outOfMemoryEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Release objects
        /// </summary>
        private void ReleaseObjects()
        {
            // Nulling the data context drops this control's reference to its view model, which
            // inherited bindings also resolve through.
            if (this.DataContext != null)
            {
                this.DataContext = null;
            }

            if (this.Content != null)
            {
                this.Content = null;
            }

            if (this.Resources != null)
            {
                // Merged and local resources are both emptied before the reference is dropped, so
                // the dictionary instance holds no entries even if something else still refers to
                // it.
                this.Resources.MergedDictionaries.Clear();
                this.Resources.Clear();
                this.Resources = null;
            }
        }

        private void OnThumbnailImageSizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // These argument checks throw inside the try, so the general catch below rethrows
                // them as VAUnknownException.
                if (e == null)
                {
                    throw new System.ArgumentNullException("e");
                }

                var image = sender as Image;
                if (image == null)
                {
                    throw new System.ArgumentException("sender");
                }

                // An image whose data context is not a FaceDataViewModel is skipped silently,
                // unlike a sender that is not an Image.
                var faceDataViewModel = image.DataContext as FaceDataViewModel;
                if (faceDataViewModel == null)
                {
                    return;
                }
                // The width and height are copied into a new Size; for example, a thumbnail laid
                // out at 120 by 90 sets ThumbnailImageActualSize to 120x90.
                faceDataViewModel.ThumbnailImageActualSize = new System.Windows.Size(e.NewSize.Width, e.NewSize.Height);
            }
            catch (System.OutOfMemoryException outOfMemoryEx)
            {
                throw new VAOutOfMemoryException(outOfMemoryEx.Message, outOfMemoryEx);
            }
            catch (System.Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }
    }
}
