/*
 * Code-behind for a WPF user control that lists registered person groups and passes rendered
 * thumbnail sizes to their face view models. On unload it drops its data context, its content and
 * its resource dictionaries. Failures there are wrapped: a VAException is rethrown as is,
 * out-of-memory becomes VAOutOfMemoryException, and anything else becomes VAUnknownException. The
 * thumbnail handler uses the same wrapping but has no VAException passthrough.
 */
using System;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Controls;
using System.Windows.Threading;

using Selnevel.VeinApp.Common;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.Business.Dto;
using Selnevel.VeinApp.Common.Helpers;
using Selnevel.VeinApp.DbHelper;
using Selnevel.VeinApp.EventAgg;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;
using Selnevel.VeinApp.Common.Wrapper.Dto.Device;
using Selnevel.VeinApp.Imaging.Public;



namespace Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPersonGroup
{
    /// <summary>
    /// RegisteredPersonGroupView UI
    /// </summary>
    public partial class RegisteredPersonGroupView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RegisteredPersonGroupView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// OnLoaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
           
        }

        /// <summary>
        /// 画面破棄
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ReleaseObjects();
            }
            catch (VAException)
            {
                // This catch must come before the general Exception catch, or VA exceptions would
                // be wrapped again as unknown.
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// リソースの解放
        /// </summary>
        private void ReleaseObjects()
        {
            if (null != DataContext)
            {
                // Setting DataContext to null detaches this control's bindings from the view
                // model.
                DataContext = null;
            }

            if (null != this.Content)
            {
                this.Content = null;
            }

            // ResourceDictioary中に持ったValueConvert情報を開放する
            if (this.Resources != null)
            {
                // Merged dictionaries are cleared before the dictionary itself, and the reference
                // is then nulled, so any converters held there are released.
                this.Resources.MergedDictionaries.Clear();
                this.Resources.Clear();
                this.Resources = null;
            }
        }

        #region ThumbnailView
        /// <summary>
        /// サムネイル画像のサイズ変更イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnThumbnailImageSizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            try
            {
                if (null == e)
                {
                    // This and the sender check below are caught by the general handler and
                    // surface as VAUnknownException.
                    throw new ArgumentNullException("e");
                }

                Image sourceImg = sender as Image;
                if (null == sourceImg)
                {
                    throw new ArgumentException("sender");
                }

                FaceDataViewModel vm = sourceImg.DataContext as FaceDataViewModel;
                if (null == vm)
                {
                    // An image bound to null or to any other type is skipped without error.
                    return;
                }

                // NewSize is the rendered size, so a thumbnail laid out at 120×90 stores Size(120,
                // 90), whatever the source bitmap's pixel size.
                vm.ThumbnailImageActualSize = new Size(e.NewSize.Width, e.NewSize.Height);
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                // An exception thrown by the view-model setter is also wrapped here.
                throw new VAUnknownException(ex.Message, ex);
            }
        }
        #endregion
    }
}
