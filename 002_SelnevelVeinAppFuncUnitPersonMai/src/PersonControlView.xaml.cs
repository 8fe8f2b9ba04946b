/*
 * Code-behind for a WPF user control that tears itself down once unloaded. It unhooks its own
 * Unloaded handler and then clears its data context, content and resource dictionaries. Failures
 * are passed on as the application's VA exception types.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.Common.Exceptions;

namespace Selnevel.VeinApp.FuncUnit.Person.Main
{
    /// <summary>
    /// PersonControlView.xaml の相互作用ロジック
    /// </summary>
    public partial class PersonControlView : UserControl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PersonControlView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 画面オブジェクトがツリーから削除されたとき、解放します。
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント</param>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //多重解放防止のため、先に削除する
                Unloaded -= OnUnloaded;
                ReleaseObjects();
            }
            catch (VAException)
            {
                // VA exceptions pass through unchanged. Out-of-memory and any other exception are
                // wrapped, keeping their message and the original exception as the inner
                // exception.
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
        /// 解放を行います。
        /// </summary>
        private void ReleaseObjects()
        {
            // Clearing DataContext and Content drops this control's references to its bound view
            // model and child elements.
            if (DataContext != null)
            {
                DataContext = null;
            }
            if (Content != null)
            {
                Content = null;
            }
            if (Resources != null)
            {
                // The null guard lets a second call, after Resources has been set to null, skip
                // this step.
                Resources.MergedDictionaries.Clear();
                Resources.Clear();
                Resources = null;
            }
        }
    }
}
