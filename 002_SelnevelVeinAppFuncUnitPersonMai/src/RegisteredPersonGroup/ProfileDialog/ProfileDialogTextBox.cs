/*
 * A text box for the profile dialog that accepts typed characters only one at a time, and only if
 * they parse as a number, and reports its state through KeyDownCommand. Each notification is a
 * DataObject with a "key" entry and a "textValue" entry holding the current Text. The key tells
 * the receiver which event fired: Key.Return for Enter, Key.Escape for losing focus, and
 * Key.Delete for any text change. Paste, the context menu and the space key are all blocked, so
 * user text arrives only by typing through the OnTextInput filter.
 */
using System.Windows;
using System.Windows.Input;
using Selnevel.VeinApp.Common.CommonClasses;
using System.Windows.Controls;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPersonGroup.ProfileDialog
{
    /// <summary>
    /// DataEntryTextBox
    /// </summary>
    public class ProfileDialogTextBox : TextBox
    {
        #region DP

        /// <summary>
        /// KeyDownCommand 用依存プロパティ
        /// </summary>
        public static readonly DependencyProperty KeyDownCommandProperty =
            DependencyProperty.Register(
                                        "KeyDownCommand", 
                                        typeof(ICommand), 
                                        typeof(ProfileDialogTextBox), 
                                        new PropertyMetadata(null));

        /// <summary>
        /// KeyDownCommand 命令文字列（Enter押下時に実行）
        /// </summary>
        public ICommand KeyDownCommand
        {
            get { return (ICommand)GetValue(KeyDownCommandProperty); }
            set { SetValue(KeyDownCommandProperty, value); }
        }

        #endregion

        /// <summary>
        /// OnKeyDown 
        /// </summary>
        /// <param name="e">入力イベントデータ</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (e == null)
            {
                return;
            }

            // Only Enter raises the command from a key press. Other keys reach the receiver only
            // through the text-change notification.
            if (e.Key == Key.Return)
            {
                var dataObject = new DataObject();
                dataObject.SetData("key", e.Key);
                dataObject.SetData("textValue", this.Text);
                DelegateCommand.RaiseExecuteCommand(KeyDownCommand, dataObject);
            }
        }

        /// <summary>
        /// OnLostFocus
        /// </summary>
        /// <param name="e">RoutedEventArgs</param>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            //Textboxがフォーカスを失った場合は、フォーカスを失った時点の値は採用しない
            base.OnLostFocus(e);

            // Key.Escape marks a focus loss, so the receiver can tell it apart from Enter
            // (Key.Return) and from edits (Key.Delete).
            var dataObject = new DataObject();
            dataObject.SetData("key", Key.Escape);
            dataObject.SetData("textValue", this.Text);

            DelegateCommand.RaiseExecuteCommand(KeyDownCommand, dataObject);
        }

        /// <summary>
        /// OnTextInput
        /// </summary>
        /// <param name="e">TextCompositionEventArgs</param>
        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // A multi-character composition, such as two digits committed at once, fails the
            // length check and is dropped whole.
            if (!typeCheckChar(e.Text))
            {
                //入力された文字が数値以外だったら入力させない
                e.Handled = true;

                return;
            }

            base.OnTextInput(e);
        }

        /// <summary>
        /// OnTextChanged 
        /// </summary>
        /// <param name="e">TextChangedEventArgs</param>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

            // Raised for every change, including deletions and assignments to Text from code. Each
            // is tagged Key.Delete regardless of which key, if any, caused it.
            var dataObject = new DataObject();
            dataObject.SetData("key", Key.Delete);
            dataObject.SetData("textValue", this.Text);

            DelegateCommand.RaiseExecuteCommand(KeyDownCommand, dataObject);
        }

        /// <summary>
        /// OnContextMenuOpening
        /// </summary>
        /// <param name="e">ContextMenuEventArgs</param>
        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            //コンテキストメニューを表示しない
            e.Handled = true;

        }

        /// <summary>
        /// Template適用後に行われる処理
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Marks the Paste command as handled, so clipboard text never reaches the box.
            var cmdBinding = new CommandBinding(ApplicationCommands.Paste, pasteCmdExecuted);

            this.CommandBindings.Add(cmdBinding);
        }

        /// <summary>
        /// OnPreviewKeyDown
        /// </summary>
        /// <param name="e">KeyEventArgs</param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            //スペースの入力を抑止
            if (e.Key == Key.Space)
            {
                // Space is stopped at the preview stage, before the text box processes the key
                // itself.
                e.Handled = true;

                return;
            }

        }

        #region 入力された文字をチェック

        /// <summary>
        /// 入力された文字をチェック
        /// </summary>
        /// <param name="checkString">文字</param>
        /// <returns>True:入力OK / False:入力NG</returns>
        private static bool typeCheckChar(string checkString)
        {
            bool ret = false;

            //数値の入力のみ可能
            double checkValue;
            // Accepts exactly one character that double.TryParse reads under the current culture:
            // "7" passes, while "a" and "77" fail.
            if ((checkString.Length == 1) && double.TryParse(checkString, out checkValue))
            {
                ret = true;
            }
                                
            return ret;
        }
        #endregion 

        /// <summary>
        /// 貼り付けコマンド実施イベント
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">ExecutedRoutedEventArgs</param>
        private void pasteCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            //貼り付けコマンドは無効にする
            e.Handled = true;
        }
    }
}
