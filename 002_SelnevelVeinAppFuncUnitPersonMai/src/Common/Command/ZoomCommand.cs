/*
 * Implements a WPF ICommand that applies a new thumbnail zoom level taken from the slider. It
 * forwards every PropertyChanged of its PersonViewControllerBase as CanExecuteChanged and detaches
 * that handler in Uninitialize. Execute first stores the slider value in the shared
 * PersonAddOnMain.Settings.PersonSetting, then asks the controller to resize the thumbnails. This
 * keeps the stored position and the displayed size in step.
 */
using System;
using System.Windows;
using System.Windows.Input;

using Selnevel.VeinApp.Common.Exceptions;

using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.Command
{
    /// <summary>
    /// 拡大率を変更するコマンド
    /// </summary>
    internal class ZoomCommand : ICommand
    {
        #region メンバ変数

        /// <summary>
        /// PersonView用のViewController
        /// </summary>
        private PersonViewControllerBase Controller;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="controller">ViewController</param>
        public ZoomCommand( PersonViewControllerBase controller )
        {
            // A null controller is rejected because the next lines subscribe to its event and
            // Execute calls it.
            if( ( null == controller ) )
            {
                throw new ArgumentNullException("controller");
            }
            
            this.Controller = controller;
            this.Controller.PropertyChanged +=new System.ComponentModel.PropertyChangedEventHandler(ControllerPropertyChanged);
        }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// コマンドの終了処理を行います。
        /// </summary>
        public void Uninitialize()
        {
            // After this call Controller is null, so Execute must not be called again. A second
            // Uninitialize does nothing.
            if( null != this.Controller )
            {
                this.Controller.PropertyChanged -= ControllerPropertyChanged;
                this.Controller = null;
            }
        }

        #endregion

        #region 非公開メソッド

        /// <summary>
        /// Controllerのプロパティが変更された時
        /// </summary>
        /// <param name="sender">Controller</param>
        /// <param name="e">イベントパラメータ</param>
        private void ControllerPropertyChanged( object sender , System.ComponentModel.PropertyChangedEventArgs e )
        {
            try
            {
                if( null != this.CanExecuteChanged )
                {
                    this.CanExecuteChanged.Invoke( sender , e );
                }
            }
            catch( VAException )
            {
                // Handler exceptions are treated as in the view mode command: VAException is
                // rethrown as is, out-of-memory becomes VAOutOfMemoryException, and any other
                // exception becomes VAUnknownException.
                throw;
            }
            catch( OutOfMemoryException ex )
            {
                throw new VAOutOfMemoryException( ex.Message, ex );
            }
            catch (Exception ex)
            {
                throw new VAUnknownException( ex.Message,ex );
            }
        }

        #endregion

        #region ICommand メンバ

        /// <summary>
        /// 実行可能か
        /// </summary>
        /// <param name="parameter">必要に応じて渡すデータ</param>
        /// <returns>実行可能の場合はtrue, そうでない場合はfalse</returns>
        public bool CanExecute( object parameter )
        {
            return ( true );
        }

        /// <summary>
        /// 実行可能か変更されたときのイベント
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// 実行
        /// </summary>
        /// <param name="parameter">必要に応じて渡すデータ</param>
        public void Execute( object parameter )
        {
            // CanExecute returns true for every parameter, so execution always continues past this
            // check.
            if( false == this.CanExecute( parameter ) )
            {
                return;
            }

            // The parameter must be a boxed double. A boxed int such as 50 throws
            // InvalidCastException, because unboxing needs the exact type.
            double param = ( double )parameter;
            // Stored before UpdateThumbnailSize so that PersonAddOnHelper.CalculateThumbnailSize,
            // which reads this setting, yields the new size. SliderPosition is a serialized
            // property, so a later SavePersonSettings writes it to the user file.
            PersonAddOnMain.Settings.PersonSetting.SliderPosition = param;
            this.Controller.UpdateThumbnailSize( param );
        }

        #endregion
    }
}
