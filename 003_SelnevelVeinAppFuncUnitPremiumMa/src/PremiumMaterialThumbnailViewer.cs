/*
 * A WPF thumbnail list viewer that exposes its behaviour to bound view models through commands. A
 * left double click runs MouseDoubleClickCommand, a size change recomputes the scroll position,
 * and pressing the left button gives the viewer keyboard focus so its key bindings can fire.
 * Assigning KeyCommand rebuilds the input bindings so Ctrl+A, Delete and Enter all run that one
 * command with a string parameter naming the key. OnApplyTemplate creates the scroll commands,
 * which both refuse to run while the base class's CommonPanel is null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selnevel.VeinApp.CommonCustomControl.CommonControl;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    /// <summary>
    /// プレミアム素材のサムネイルビューア
    /// </summary>
    public class PremiumMaterialThumbnailViewer : CommonThumbnailListViewViewer
    {
        #region Constructing

        /// <summary>
        /// プレミアム素材のサムネイルビューアの初期化を行う
        /// </summary>
        public PremiumMaterialThumbnailViewer()
            : base()
        {
            // Handlers are attached once in the constructor and stay attached for the control's
            // lifetime.
            this.MouseDoubleClick += new MouseButtonEventHandler(PremiumMaterialThumbnailViewer_MouseDoubleClick);
            this.SizeChanged += new SizeChangedEventHandler(PremiumMaterialThumbnailViewer_SizeChanged);
            // Handling the tunneling event gives focus before child elements see the click, and
            // keyboard focus within the viewer is what lets the key bindings in InputBindings
            // receive keystrokes.
            this.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(PremiumMaterialThumbnailViewer_PreviewMouseLeftButtonDown);
        }

        // マウスのダブルクリック
        private void PremiumMaterialThumbnailViewer_MouseDoubleClick(Object sender, MouseButtonEventArgs e)
        {
            // WPF raises MouseDoubleClick for any mouse button, so this check limits the command
            // to double clicks with the left button still pressed.
            if (e == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            Common.CommonClasses.DelegateCommand.RaiseCommand(this.MouseDoubleClickCommand, null);
        }


        private void PremiumMaterialThumbnailViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // CommonPanel can be null before the template has produced it, so the guard skips
                // the update then; false is passed so the focused item is not forced into view
                // just because the size changed.
                if (this.CanExecuteUpdateScrollPositionCommand(null))
                {
                    this.ExecuteUpdateScrollPositionCommand(false);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void PremiumMaterialThumbnailViewer_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Focuses the whole viewer on every left press, including clicks on thumbnails.
            this.Focus();
        }

        #endregion

        #region Public_Property
        // マウスのダブルクリック
        public static readonly DependencyProperty MouseDoubleClickCommandProperty =
            DependencyProperty.Register(
                                        "MouseDoubleClickCommand",
                                        typeof(ICommand),
                                        typeof(PremiumMaterialThumbnailViewer));

        public ICommand MouseDoubleClickCommand
        {
            // Set by bindings from outside; this control only reads it when a double click occurs.
            get { return (ICommand)this.GetValue(MouseDoubleClickCommandProperty); }
            set { this.SetValue(MouseDoubleClickCommandProperty, value); }
        }


        /// <summary>
        /// The change callback means every new KeyCommand value, including null, replaces the key
        /// bindings.
        /// </summary>
        public static readonly DependencyProperty KeyCommandProperty =
            DependencyProperty.Register(
                                        "KeyCommand",
                                        typeof(ICommand),
                                        typeof(PremiumMaterialThumbnailViewer),
                                        new PropertyMetadata(null, new PropertyChangedCallback(KeyCommandPropertyChanged)));

        /// <summary>
        /// キーイベント用のコマンド
        /// </summary>
        public ICommand KeyCommand
        {
            get { return (ICommand)this.GetValue(KeyCommandProperty); }
            set { this.SetValue(KeyCommandProperty, value); }
        }

        // キーイベントのバインディングが変更されたとき
        private static void KeyCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PremiumMaterialThumbnailViewer viewer = d as PremiumMaterialThumbnailViewer;
            if (viewer == null)
            {
                return;
            }

            // Clear removes every input binding on this control, not only the three added here,
            // before the new command's bindings are registered.
            viewer.InputBindings.Clear();
            viewer.RegisterKeyBindings(e.NewValue as ICommand);
        }

        /// <summary>
        /// The control assigns this command itself in OnApplyTemplate, so code that reads it can
        /// ask the viewer to recompute its scroll position.
        /// </summary>
        public static readonly DependencyProperty UpdateScrollPositionCommandProperty =
            DependencyProperty.Register(
                                        "UpdateScrollPositionCommand",
                                        typeof(ICommand),
                                        typeof(PremiumMaterialThumbnailViewer));

        /// <summary>
        /// スクロールポジションを更新するコマンド
        /// </summary>
        public ICommand UpdateScrollPositionCommand
        {
            get { return (ICommand)this.GetValue(UpdateScrollPositionCommandProperty); }
            set { this.SetValue(UpdateScrollPositionCommandProperty, value); }
        }

        // スクロールポジションを更新するコマンドが実行可能かどうか
        private bool CanExecuteUpdateScrollPositionCommand(object param)
        {
            // A null CommonPanel disables this command, because its execution calls UpdateLayout
            // on the panel.
            return (CommonPanel != null);
        }

        // スクロールポジションを更新するコマンドが実行された時の処理
        private void ExecuteUpdateScrollPositionCommand(bool isBringIntoFocusItem)
        {
            // UpdateLayout runs pending measure and arrange first, so the base computes the scroll
            // position from current sizes rather than stale ones.
            CommonPanel.UpdateLayout();
            base.UpdateScrollPosition(isBringIntoFocusItem);
        }


        public static readonly DependencyProperty ScrollToTargetCommandProperty =
            DependencyProperty.Register(
                                        "ScrollToTargetCommand",
                                        typeof(ICommand),
                                        typeof(PremiumMaterialThumbnailViewer));

        /// <summary>
        /// 指定されたViewerの現在位置をスクロールポジション値（pixel）に変換するコマンド
        /// </summary>
        public ICommand ScrollToTargetCommand
        {
            // Like UpdateScrollPositionCommand, this is assigned by the control in OnApplyTemplate
            // and meant to be invoked from outside with a target object.
            get { return (ICommand)this.GetValue(ScrollToTargetCommandProperty); }
            set { this.SetValue(ScrollToTargetCommandProperty, value); }
        }

        // Viewerの現在位置をスクロールポジション値に変換するコマンドが実行可能かどうか
        private bool CanExecuteScrollToTargetCommand(object param)
        {
            return (CommonPanel != null);
        }

        // Viewerの現在位置をスクロールポジション値に変換するコマンドが実行された時の処理
        private void ExecuteScrollToTargetCommand(object target)
        {
            // Layout is brought up to date before scrolling so the target's position reflects
            // current sizes.
            CommonPanel.UpdateLayout();
            this.ScrollToTarget(target);
        }

        #endregion

        #region Protected_Method

        public override void OnApplyTemplate()
        {
            try
            {
                // Both commands are recreated each time a template is applied, replacing any value
                // previously set on these properties; the parameter of this one is a bool passed
                // on as isBringIntoFocusItem.
                this.UpdateScrollPositionCommand = new DelegateCommand<bool>(this.ExecuteUpdateScrollPositionCommand,
                                                                             this.CanExecuteUpdateScrollPositionCommand);

                this.ScrollToTargetCommand = new DelegateCommand<object>(this.ExecuteScrollToTargetCommand,
                                                                         this.CanExecuteScrollToTargetCommand);

                base.OnApplyTemplate();
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
        #region Private_Method

        /// <summary>
        /// キーイベントと入力処理をバインディングする
        /// </summary>
        /// <param name="command">バインディングに用いるコマンド</param>
        private void RegisterKeyBindings(ICommand command)
        {
            // A null command leaves no key bindings at all, since the callback has already cleared
            // them.
            if (command == null)
            {
                return;
            }

            //
            // CTRL + A
            // 
            KeyBinding keyBindingAll = new KeyBinding()
                                                {
                                                    Command = command,
                                                    CommandParameter = "SelectAll",
                                                    Key = Key.A,
                                                    Modifiers = ModifierKeys.Control
                                                };
            // The strings SelectAll, Delete and Enter are the only way the shared command can tell
            // which key fired, so its handler must recognise exactly these values.
            this.InputBindings.Add(keyBindingAll);

            //
            // Del
            // 
            KeyBinding keyBindingDelete = new KeyBinding()
                                                        {
                                                            Command = command,
                                                            CommandParameter = "Delete",
                                                            Key = Key.Delete,
                                                            Modifiers = ModifierKeys.None
                                                        };
            this.InputBindings.Add(keyBindingDelete);

            //
            // Enter
            // 
            KeyBinding keyBindingEnter = new KeyBinding()
                                                        {
                                                            Command = command,
                                                            CommandParameter = "Enter",
                                                            Key = Key.Return,
                                                            Modifiers = ModifierKeys.None
                                                        };
            // Key.Return is the same key as Key.Enter in WPF, so this binding covers the main
            // Enter key.
            this.InputBindings.Add(keyBindingEnter);
        }
        #endregion
    }
}
