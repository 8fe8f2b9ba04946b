/*
 * Code-behind for the unregistered-person view. On unload it tears down its bindings, content and
 * resources, and it reports each thumbnail image's rendered size to that image's face view model.
 * Unexpected exceptions in both handlers are translated into the application's own exception
 * types.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Common = Selnevel.VeinApp.Common;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;
using CommonEvent = Selnevel.VeinApp.FuncUnit.CommonEvent;
using Selnevel.VeinApp.CommonCustomControl.CommonCustomSlideWindow;
using Selnevel.VeinApp.DB.Tables;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.UnregisteredPerson
{
    public partial class UnregisteredPersonView : UserControl
    {
        public UnregisteredPersonView()
        {
            this.InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
        }
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // An already-wrapped VAException passes through unchanged. Out-of-memory and any other
            // exception are rewrapped with the original as the inner exception.
            try
            {
                ReleaseObjects();
            }
            catch (Common::Exceptions.VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new Common::Exceptions.VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new Common::Exceptions.VAUnknownException(ex.Message, ex);
            }
        }

        private void ReleaseObjects()
        {
            // Releasing DataContext, Content and resources removes this view's references to its
            // view model, visual tree and dictionaries.
            if( this.DataContext != null)
            {
                this.DataContext = null;
            }

            if( this.Content != null )
            {
                this.Content = null;
            }

            if (this.Resources != null)
            {
                // Merged dictionaries are cleared before the dictionary itself is cleared and
                // detached.
                this.Resources.MergedDictionaries.Clear();
                this.Resources.Clear();
                this.Resources = null;
            }
        }

        private void OnThumbnailImageSizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // These argument exceptions are caught by the general handler below and surface as
                // VAUnknownException.
                if (e == null)
                {
                    throw new ArgumentNullException( "e" );
                }

                Image senderElement = sender as Image;
                if (senderElement == null)
                {
                    throw new ArgumentException( "sender" );
                }

                FaceDataViewModel faceDataViewModel = senderElement.DataContext as FaceDataViewModel;
                if (faceDataViewModel == null)
                {
                    // Images bound to anything other than a FaceDataViewModel are ignored.
                    return;
                }

                // Stores the rendered size after layout, taken from NewSize, rather than any
                // requested size.
                faceDataViewModel.ThumbnailImageActualSize = new Size( e.NewSize.Width, e.NewSize.Height );
            }
            catch (OutOfMemoryException ex)
            {
                throw new Common::Exceptions.VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new Common::Exceptions.VAUnknownException(ex.Message, ex);
            }
        }
    }
}
