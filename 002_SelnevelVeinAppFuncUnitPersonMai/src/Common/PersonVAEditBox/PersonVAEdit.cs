/*
 * Provides an inline name editor for person and face items. A TextBlock shows the name, and when
 * IsEditing turns true an adorner holding a formatted TextBox is laid over it. IsEditingChanged
 * decides what leaving edit mode means: cancel (keeping or restoring text per CancelModeAction),
 * rename through the rename command and reload the shared named-person list, or, when
 * isCandidatePersonChecked is set, only drop the adorner because a candidate registration already
 * ran. While typing, each text change runs the candidate-search command whose results fill a popup
 * ListBox that arrow keys, Enter and clicks act on. Enter, Escape, focus loss, wheel, resize and
 * clicks outside end or cancel the edit through handlers hooked in OnApplyTemplate and unhooked in
 * OnUnloaded or on a null DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Selnevel.VeinApp.Common.CommonControl;
using Selnevel.VeinApp.Common.Conversion;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.TextFormattingControl;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.Person.Main.Data;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;
using Selnevel.VeinApp.Helper.DBHelper;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.PersonVAEditBox
{
    /// <summary>
    /// 人物画面で使用するインライン編集コントロールです。
    /// </summary>
    public class PersonVAEdit : VAEditBox
    {

        /// <summary>
        /// 静的コンストラクタです。
        /// </summary>
        static PersonVAEdit()
        {
            // Overriding the default style key makes WPF look up a style keyed by PersonVAEdit
            // instead of the base control's one, so that template must supply the TextViewElement,
            // StackPanelElement, CandidatePersonsListbox and CandidatePersonsPopup parts that
            // OnApplyTemplate and the key handlers look up by name.
            DefaultStyleKeyProperty.OverrideMetadata
                (typeof(PersonVAEdit),
                 new FrameworkPropertyMetadata(typeof(PersonVAEdit)));
        }

        public PersonVAEdit()
        {
            // Both flags start false, so a first mouse-up on the text does not run
            // ChangeTextEditableModeCommand until MouseEnter or a mouse-up on a selected parent
            // item has set one of them.
            this.canEdit = false;
            this.mouseWithinScope = false;
        }

        #region Property

        /// <summary>
        /// Set by textViewElement_MouseEnter when the DataContext is a PersonDataViewModel, or when
        /// not editing and the parent list item is selected; cleared by MouseLeave. Either this or
        /// mouseWithinScope lets a left mouse-up start editing.
        /// </summary>
        private bool canEdit;

        /// <summary>
        /// Static, so one value is shared by every instance; OnApplyTemplate overwrites it, so it
        /// holds the view type of the instance whose template was applied most recently.
        /// IsEditingChanged and textViewElement_PreviewMouseUp read it to choose layout and click
        /// handling.
        /// </summary>
        private static PersonViewType currentViewType;

        /// <summary>
        /// Set by MouseEnter for person items and by a mouse-up while the parent list item is
        /// selected; cleared by MouseLeave. Works with canEdit so a second click on an already
        /// selected item starts editing.
        /// </summary>
        private bool mouseWithinScope;

        /// <summary>
        /// 編集時に表示するアドナーです。
        /// </summary>
        private VAEditBoxAdorner vaEditBoxAdorner;
        
        #region クリック解除プロパティ

        /// <summary>
        /// Default KeyPressCancel leaves the displayed text as it is when an edit is cancelled;
        /// KeyReleaseCancel puts back DefualtText, the text captured when edit mode was entered.
        /// </summary>
        private static readonly DependencyProperty CancelModeActionProperty
            = DependencyProperty.Register(
                "CancelModeAction",
                typeof(CancelMode),
                typeof(PersonVAEdit),
                new FrameworkPropertyMetadata(CancelMode.KeyPressCancel));

        /// <summary>
        /// クリック解除時のイベントの種類を取得または設定します。
        /// </summary>
        public CancelMode CancelModeAction
        {
            get
            {
                return (CancelMode)GetValue(CancelModeActionProperty);
            }
            set
            {
                SetValue(CancelModeActionProperty, value);
            }
        }
        #endregion
        
        #region 編集キャンセルコマンド

        /// <summary>
        /// CancelEdit runs this command with DataContext as its parameter, and only while editing
        /// and when CanExecute returns true; a null command makes CancelEdit do nothing.
        /// </summary>
        private static readonly DependencyProperty TextEditCancelCommandProperty
            = DependencyProperty.Register(
                "TextEditCancelCommand",
                typeof(ICommand),
                typeof(PersonVAEdit),
                new FrameworkPropertyMetadata(null));
        
        /// <summary>
        /// テキスト編集をキャンセルするコマンドを取得または設定します。
        /// </summary>
        public ICommand TextEditCancelCommand
        {
            get
            {
                return (ICommand)GetValue(TextEditCancelCommandProperty);
            }
            set
            {
                SetValue(TextEditCancelCommandProperty, value);
            }
        }
        #endregion
        
        #region Editboxのスタイル

        /// <summary>
        /// Se:Method Name  :PersonVAEditBox.ForPersonRegistration<br />
        /// 　Detail　 :Editboxのスタイルプロパティ<br />
        /// 　Argument :なし<br />
        ///  Return    :なし<br />
        /// </summary>
        private static readonly DependencyProperty EditBoxStyleProperty
            = DependencyProperty.Register(
                "EditBoxStyle",
                typeof(Style),
                typeof(PersonVAEdit),
                new PropertyMetadata(null));

        /// <summary>
        ///[Method_LanguageEn] Editboxのスタイルを表して、取得または設定します。
        ///         EN_Attention  :None.<br />
        /// [Method_LanguageCn] Editboxのスタイルを表して、取得または設定します。
        ///         CN_Attention  :None.<br />
        /// [Method_LanguageJp] PersonVAEditBox編集グループチャイスクリルする順性を表して、取得または設定します。
        ///         JP_Attention  :なし。<br />
        /// </summary>
        public Style EditBoxStyle
        {
            // When this is null at template time, OnApplyTemplate falls back to the resource named
            // "TextBoxStyle" for the edit box; the value is read only then, so a later change does
            // not restyle an already built edit box.
            get
            {
                return (Style)GetValue(EditBoxStyleProperty);
            }
            set
            {
                SetValue(EditBoxStyleProperty, value);
            }
        }
                
        #endregion

        #region 編集中止プロパティ

        /// <summary>
        ///  Se:プロパティ名 :IsEditTextCancel<br />
        /// 　Detail　:編集中止DespendencyProperty<br />
        /// 　Return    :なし<br />
        /// </summary>
        public static readonly DependencyProperty IsEditTextCancelProperty
           = DependencyProperty.Register(
               "IsEditTextCancel",
               typeof(bool),
               typeof(PersonVAEdit),
               new PropertyMetadata(IsEditTextCancelChanged));

        /// <summary>
        /// Se:Method Name :IsEditTextCancelChanged<br />
        /// 　Detail　:編集中止DespendencyProperty<br />
        /// 　Argument :DependencyObject obj<br />
        ///                DependencyPropertyChangedEventArgs e<br />
        ///  Return    :なし<br />
        /// </summary>
        protected static void IsEditTextCancelChanged(
            DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Mirrors the new value into IsCanceled, which IsCancelTextEdit checks first; setting
            // IsEditTextCancel to true before IsEditing turns false therefore forces the cancel
            // path regardless of the typed text.
            try
            {
                var personEditBox = obj as PersonVAEdit;
                // 変更後の値:bool
                personEditBox.IsCanceled = (bool)e.NewValue;
            }
            #region catch句
            catch (VAException)
            {
                // VAException passes through unchanged, OutOfMemoryException is wrapped in
                // VAOutOfMemoryException and any other exception in VAUnknownException; the same
                // three-way pattern is used by the other handlers in this class so callers only
                // see VA exception types.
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
            #endregion
        }

        /// <summary>
        /// 編集中止プロパティを取得または設定します。<br/>
        /// </summary>
        public bool IsEditTextCancel
        {
            get
            {
                return (bool)GetValue(IsEditTextCancelProperty);
            }
            set
            {
                SetValue(IsEditTextCancelProperty, value);
            }
        }
        #endregion

        #region 編集中プロパティ

        /// <summary>
        ///  Se:プロパティ名 :IsEditing<br />
        /// 　Detail　:編集中　DespendencyProperty<br />
        /// 　Return    :なし<br />
        /// </summary>
        private static DependencyProperty IsEditingProperty
            = DependencyProperty.Register(
                "IsEditing",
                typeof(bool),
                typeof(PersonVAEdit),
                new FrameworkPropertyMetadata(
                    false,
                    new PropertyChangedCallback(IsEditingChanged)));

        /// <summary>
        ///  Se:Method Name :IsEditingChanged<br />
        /// 　Detail　:編集中　DespendencyProperty<br />
        /// 　Argument :DependencyObject d<br />
        ///                DependencyPropertyChangedEventArgs e<br />
        ///  Return    :なし<br />
        /// </summary>
        private static void IsEditingChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                var vaEditControl = d as PersonVAEdit;

                // The ArgumentException thrown here is caught by the general catch below and
                // surfaces as VAUnknownException.
                if (vaEditControl == null)
                {
                    throw new ArgumentException(
                        "DependencyObject is not PersonVAEditBox.");
                }

                // While a candidate is being picked (isCandidatePersonChecked), the next edit-state
                // change runs neither the cancel path nor the rename path, so the candidate
                // registration alone decides the outcome; the flag is then cleared and, when edit
                // mode is left, the adorner is removed.
                if (vaEditControl.isCandidatePersonChecked)
                {
                    vaEditControl.isCandidatePersonChecked = false;
                    if (!(bool)e.NewValue)
                    {
                        vaEditControl.UnInitializeAdorner();
                    }
                    return;
                }

                // isEditing is the new value of the property: true when edit mode is being
                // entered, false when it is being left.
                var isEditing = (bool)e.NewValue;

                // In temporary and exclusion person views the name text is pinned to the top while
                // the adorner is shown and returned to vertical center afterwards; other views
                // keep their alignment.
                if ((currentViewType == PersonViewType.TemporaryPersonView) ||
                    (currentViewType == PersonViewType.ExclusionPersonView))
                {
                    var textViewElement =
                        vaEditControl.GetTemplateChild("TextViewElement") as TextBlock;

                    if (isEditing)
                    {
                        textViewElement.VerticalAlignment =
                            VerticalAlignment.Top;
                    }
                    else
                    {
                        textViewElement.VerticalAlignment =
                            VerticalAlignment.Center;
                    }
                }

                // 編集キャンセル処理
                if (IsCancelTextEdit(vaEditControl))
                {
                    // Both flags are reset so the next edit session starts uncancelled; writing
                    // IsEditTextCancel also runs IsEditTextCancelChanged, which writes IsCanceled
                    // again with the same false value.
                    vaEditControl.IsCanceled = false;
                    vaEditControl.IsEditTextCancel = false;

                    // Example: the name was "Ann", the user typed "Bo" and cancelled.
                    // KeyPressCancel leaves the shown text untouched, while KeyReleaseCancel sets
                    // it back to "Ann" from DefualtText.
                    switch (vaEditControl.CancelModeAction)
                    {
                        case CancelMode.KeyPressCancel:
                            //テキストを変更しない
                            break;
                        case CancelMode.KeyReleaseCancel:
                            //テキストを編集前のひとに変更する
                            vaEditControl.textViewElement.Text =
                                vaEditControl.DefualtText;
                            break;
                    }


                    // SetFocus re-asserts the focus flag on a ThumbnailViewItemViewModel
                    // DataContext and does nothing for other DataContext types.
                    vaEditControl.SetFocus(true);

                    // Only when edit mode is actually being left is the edit box reloaded from the
                    // shown text, so the next session starts from the visible name, and the
                    // adorner is removed; a cancel seen while entering edit mode leaves the
                    // adorner in place.
                    if (!isEditing)
                    {
                        vaEditControl.textEditElement.Text =
                            vaEditControl.textViewElement.Text;
                        vaEditControl.UnInitializeAdorner();
                    }
                }
                else
                {
                    // The adorner is built first because every later step in this branch uses
                    // vaEditBoxAdorner, and InitializeAdorner is what assigns it.
                    if (isEditing)
                    {
                        vaEditControl.InitializeAdorner();

                        // Sets default text.
                        vaEditControl.DefualtText =
                            vaEditControl.textViewElement.Text;

                        // Blank empties the shown text before typing starts; Default selects all
                        // text in the edit box so typing replaces it; any other
                        // EditModeInitializeAction value does neither.
                        if (vaEditControl.EditModeInitializeAction ==
                            EditModeInitialize.Blank)
                        {
                            vaEditControl.textViewElement.Text = "";
                        }
                        else if (vaEditControl.EditModeInitializeAction ==
                            EditModeInitialize.Default)
                        {
                            vaEditControl.DoTextBoxSelectAll();
                        }

                        // The adorner width follows the control's MaxWidth and its height is fixed
                        // at 20 regardless of view type.
                        vaEditControl.vaEditBoxAdorner.UpdateWidth(
                            vaEditControl.MaxWidth);
                        vaEditControl.vaEditBoxAdorner.Height = 20;

                        // Only in the registered group view does the adorner get a top margin of 5
                        // and vertical centering, offsetting the top-aligned name text set up in
                        // OnApplyTemplate.
                        if (currentViewType ==
                            PersonViewType.RegisteredPersonGroupView)
                        {
                            vaEditControl.vaEditBoxAdorner.Margin =
                                new Thickness(0, 5, 0, 0);
                            vaEditControl.vaEditBoxAdorner.VerticalAlignment =
                                VerticalAlignment.Center;
                        }
                        // Visibility is switched on last, after size, margin and alignment are
                        // set.
                        vaEditControl.vaEditBoxAdorner.UpdateVisibilty(true);
                    }
                    else
                    {
                        // Leaving edit mode without cancel: the trimmed name is written back into
                        // the edit box first, so the rename command below receives the trimmed
                        // text, and TextBoxTextChanged does not search because IsEditing is
                        // already false.
                        vaEditControl.textEditElement.Text =
                           CommonBusinessProcess.TrimAddOnCommonName(
                               vaEditControl.textEditElement.Text);

                        vaEditControl.SetFocus(true);

                        // Registers.
                        var renameEditCompleteCommand =
                            vaEditControl.GetRenameEditCompleteCommand();
                        // The rename runs only when a command is found and the DataContext is an
                        // IVAEditViewModel; the candidate popup is closed before the command
                        // executes.
                        if (renameEditCompleteCommand != null &&
                            vaEditControl != null)
                        {
                            var ancestor = vaEditControl.DataContext as IVAEditViewModel;
                            if (ancestor != null)
                            {
                                ancestor.IsOpen = false;

                                // The command parameter is a pair of the item's DataContext and
                                // the trimmed new name.
                                var tuple =
                                    new Tuple<object, string>(
                                    vaEditControl.DataContext,
                                    vaEditControl.textEditElement.Text);
                                renameEditCompleteCommand.Execute(tuple);

                                //allPerson更新
                                PersonViewControllerBase.allPerson.Clear();
                                foreach (var personViewModel
                                            in PersonController.GetPersonDatas(DBDefines.PersonStateNamed))
                                {
                                    var person =
                                        new PersonDataViewModel(
                                            personViewModel);
                                    PersonViewControllerBase.allPerson.Add(
                                        person);
                                }
                            }

                        }

                        // The adorner is removed whether or not a rename command ran, so leaving
                        // edit mode always restores the normal text display on this path.
                        if (vaEditControl != null)
                        {
                            vaEditControl.UnInitializeAdorner();
                        }
                    }
                }
            }
            #region catch句
            catch (VAException)
            {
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
            #endregion
        }

        /// <summary>
        /// Checks run in a fixed order: an explicit cancel wins; while the control is still (or
        /// newly) editing nothing else can cancel; then the name must pass validation; finally an
        /// unchanged name cancels, but only for face items in the registered group view.
        /// </summary>
        private static bool IsCancelTextEdit(PersonVAEdit vaEditBox)
        {
            if (vaEditBox.IsCanceled)
            {
                return true;
            }

            // On entry into edit mode IsEditing is already true, so entering can only be cancelled
            // through IsCanceled.
            if (vaEditBox.IsEditing)
            {
                return false;
            }

            // Validate.
            var resultCode =
                CommonBusinessProcess.ValidateAddOnCommonName(
                vaEditBox.textEditElement.Text);

            // Is must cancel.
            if (!VAResultCode.IsSuccess(resultCode))
            {
                return true;
            }

            // Is same as before.
            var faceDataViewModel = vaEditBox.DataContext as FaceDataViewModel;
            // Only face items are compared with the old name. Example: DefualtText is "Ann" and
            // the trimmed new text is "Ann" in RegisteredPersonGroupView, so the edit is treated
            // as a cancel and no rename command runs.
            if (faceDataViewModel != null) //登録済みタブのとき
            {
                var targetViewType =
                    faceDataViewModel.PersonDataViewModel.TargetViewType;
                var newText =
                    CommonBusinessProcess.TrimAddOnCommonName(
                        vaEditBox.textEditElement.Text);

                if (targetViewType.Equals(
                        PersonViewType.RegisteredPersonGroupView) &&
                    newText.Equals(vaEditBox.DefualtText))
                {
                    return true;
                }
            }
            // Every other case, including a changed name on person items or other views, continues
            // to the rename path.
            return false;
        }

        /// <summary>
        /// 編集中(同時編集禁止)を表して、取得または設定します。<br/>
        /// [Method_LanguageEn] Sets/Gets a value that indicates whether an element is the single edit or not.
        ///            EN_Attention  :None.<br />
        /// [Method_LanguageCn] 設定元素是单编辑或不对应读取属性值。
        ///            CN_Attention  :None.<br />
        /// [Method_LanguageJp] 編集中(同時編集禁止)を表して、取得または設定します。
        ///            JP_Attention  :なし。<br />
        /// </summary>
        public bool IsEditing
        {
            get
            {
                return (bool)GetValue(IsEditingProperty);
            }
            set
            {
                SetValue(IsEditingProperty, value);
            }
        }
        #endregion

        #region 候補者リストコマンド

        /// <summary>
        /// A locally set command takes precedence; when it is null, GetCheckCandidatePersonCommand
        /// falls back to the command on the view models.
        /// </summary>
        public static readonly DependencyProperty CheckCandidatePersonCommandProperty
            = DependencyProperty.Register(
                "CheckCandidatePersonCommand",
                typeof(ICommand),
                typeof(PersonVAEdit),
                new PropertyMetadata(null));

        /// <summary>
        /// As with the search command, a local value wins and GetUpdateCandidatePersonCommand
        /// otherwise looks through the view models.
        /// </summary>
        public static readonly DependencyProperty UpdateCandidatePersonCommandProperty
            = DependencyProperty.Register(
                "UpdateCandidatePersonCommand",
                typeof(ICommand),
                typeof(PersonVAEdit),
                new PropertyMetadata(null));

        /// <summary>
        /// 候補者を検索するコマンドを取得または設定します。
        /// </summary>
        public ICommand CheckCandidatePersonCommand
        {
            get
            {
                return (ICommand)GetValue(CheckCandidatePersonCommandProperty);
            }
            set
            {
                SetValue(CheckCandidatePersonCommandProperty, value);
            }
        }

        /// <summary>
        /// 候補者を登録するコマンドを取得または設定します。
        /// </summary>
        public ICommand UpdateCandidatePersonCommand
        {
            get
            {
                return (ICommand)GetValue(UpdateCandidatePersonCommandProperty);
            }
            set
            {
                SetValue(UpdateCandidatePersonCommandProperty, value);
            }
        }

        /// <summary>
        ///  Se:Method Name :GetRenameEditCompleteCommand<br />
        /// 　Detail　  :<br />
        /// 　Return    :ICommand コマンド<br />
        /// </summary>
        private ICommand GetRenameEditCompleteCommand()
        {
            // Lookup order: the control's own RenameEditCompleteCommand, then the DataContext view
            // model, then textViewElement's DataContext view model, then a FaceDataViewModel's
            // PersonDataViewModel. The first non-null result ends the search.
            if (RenameEditCompleteCommand != null)
            {
                return RenameEditCompleteCommand;
            }

            var vaEdittViewModel =
                DataContext as IVAEditViewModel;

            // A view model is picked here only when its UpdateCandidatePersonCommand is non-null,
            // and it is its RenameEditCompleteCommand that is returned.
            if (vaEdittViewModel != null &&
                vaEdittViewModel.UpdateCandidatePersonCommand != null)
            {
                return vaEdittViewModel.RenameEditCompleteCommand;
            }

            vaEdittViewModel =
               this.textViewElement.DataContext as IVAEditViewModel;

            if (vaEdittViewModel != null &&
                vaEdittViewModel.UpdateCandidatePersonCommand != null)
            {
                return vaEdittViewModel.RenameEditCompleteCommand;
            }

            // Reached only when textViewElement's DataContext gave no match; a FaceDataViewModel
            // then defers to the command on its owning PersonDataViewModel.
            if (vaEdittViewModel as FaceDataViewModel != null)
            {
                var faceDataViewModel = vaEdittViewModel as FaceDataViewModel;

                if(faceDataViewModel.PersonDataViewModel.RenameEditCompleteCommand != null)
                {
                    return faceDataViewModel.PersonDataViewModel.RenameEditCompleteCommand;
                }
            }

            return null;
        }

        /// <summary>
        ///  Se:Method Name :GetCheckCandidatePersonCommand<br />
        /// 　Detail　:コマンド<br />
        /// 　Return    :ICommand コマンド<br />
        /// </summary>
        private ICommand GetCheckCandidatePersonCommand()
        {
            // Unlike the other two lookups, a DataContext that is an IVAEditViewModel ends the
            // search even when its command is null, so textViewElement's DataContext is consulted
            // only when DataContext is not an IVAEditViewModel.
            if (CheckCandidatePersonCommand != null)
            {
                return CheckCandidatePersonCommand;
            }

            var VAEditViewModel =
                DataContext as IVAEditViewModel;

            if (VAEditViewModel != null)
            {
                return VAEditViewModel.CheckCandidatePersonCommand;
            }

            VAEditViewModel =
                this.textViewElement.DataContext as IVAEditViewModel;

            if (VAEditViewModel != null)
            {
                return VAEditViewModel.CheckCandidatePersonCommand;
            }

            return null;
        }

        /// <summary>
        ///  Se:Method Name :GetUpdateCandidatePersonCommand<br />
        /// 　Detail　:コマンド<br />
        /// 　Return    :ICommand コマンド<br />
        /// </summary>
        private ICommand GetUpdateCandidatePersonCommand()
        {
            // Lookup order: the local property, the DataContext view model, textViewElement's
            // DataContext view model, and finally a FaceDataViewModel's PersonDataViewModel; a
            // view model is used only when its command is non-null.
            if (UpdateCandidatePersonCommand != null)
            {
                return UpdateCandidatePersonCommand;
            }

            var VAEditViewModel =
                DataContext as IVAEditViewModel;

            if (VAEditViewModel != null &&
                VAEditViewModel.UpdateCandidatePersonCommand != null)
            {
                return VAEditViewModel.UpdateCandidatePersonCommand;
            }

            VAEditViewModel =
                this.textViewElement.DataContext as IVAEditViewModel;

            if (VAEditViewModel != null &&
                VAEditViewModel.UpdateCandidatePersonCommand != null)
            {
                return VAEditViewModel.UpdateCandidatePersonCommand;
            }

            if (VAEditViewModel as FaceDataViewModel != null)
            {
                var faceDataViewModel = VAEditViewModel as FaceDataViewModel;

                if (faceDataViewModel.PersonDataViewModel.UpdateCandidatePersonCommand != null)
                {
                    return faceDataViewModel.PersonDataViewModel.UpdateCandidatePersonCommand;
                }
            }
            return null;

        }

        #endregion

        /// <summary>
        /// False when no containing list item is known; otherwise it reports that item's
        /// IsSelected. It gates canEdit on MouseEnter and mouseWithinScope on mouse-up.
        /// </summary>
        protected virtual bool IsParentSelected
        {
            get
            {
                if (this.targetListViewItem == null)
                {
                    return false;
                }
                return this.targetListViewItem.IsSelected;
            }
        }

        #region 編集モード変更コマンド

        /// <summary>
        /// textViewElement_PreviewMouseUp runs this with DataContext as its parameter, and only
        /// when CanExecute allows it, to put the item into edit mode.
        /// </summary>
        public static readonly DependencyProperty ChangeTextEditableModeCommandProperty
            = DependencyProperty.Register(
                "ChangeTextEditableModeCommand",
                typeof(ICommand),
                typeof(PersonVAEdit),
                new PropertyMetadata(null));

        /// <summary>
        /// テキストを編集中状態にするコマンドを取得または設定します。
        /// </summary>
        public ICommand ChangeTextEditableModeCommand
        {
            get
            {
                return (ICommand)GetValue(ChangeTextEditableModeCommandProperty);
            }
            set
            {
                SetValue(ChangeTextEditableModeCommandProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// Set when a candidate is chosen with Enter or the mouse; while it is true,
        /// IsEditingChanged and focus-loss commits do nothing, so the candidate registration is not
        /// overwritten by a plain rename. The next IsEditing change sets it back to false.
        /// </summary>
        bool isCandidatePersonChecked;

        /// <summary>
        /// Taken from the template part CandidatePersonsListbox; OnUnloaded sets it to null.
        /// </summary>
        ListBox CandidateList;
        /// <summary>
        /// Static, so shared by every instance. When true, the next keyboard-focus loss of any
        /// instance's edit box is ignored and the flag flips back to false.
        /// </summary>
        private static bool isMouseEnter = false;
        /// <summary>
        /// Static and shared: true only while OnTextBoxPreviewKeyDown handles a key with the popup
        /// open, so focus changes caused by moving through the list do not commit or cancel the
        /// edit.
        /// </summary>
        private static bool isUpDownKey = false;

        #region Variables

        #region TextViewElement

        /// <summary>
        ///  Se:プロパティ名 :テキスト表示要素<br />
        /// 　Detail　  :テスト表示要素が設定する<br />
        /// 　Return    :なし<br />
        /// </summary>
        private TextBlock TextViewElement;


        /// <summary>
        ///  Se:プロパティ名 :テキスト表示要素<br />
        /// 　Detail　  :テスト表示要素が設定する<br />
        /// 　Return    :なし<br />
        /// </summary>
        private StackPanel StackPanelElement;


        #endregion

        /// <summary>
        ///  Se:プロパティ名 :ancestorScrollViewerの設定、読み取りの属性値<br />
        /// 　Detail　  :ancestorScrollViewerの設定、読み取りの属性値<br />
        /// 　Return    :なし<br />
        /// </summary>
        private ScrollViewer ancestorScrollViewer;



        /// <summary>
        ///  Se:プロパティ名 :ancestorContentControlの設定、読み取りの属性値<br />
        /// 　Detail　  :ancestorContentControlの設定、読み取りの属性値<br />
        /// 　Return    :なし<br />
        /// </summary>
        private ContentControl ancestorContentControl;

        #endregion

        #endregion

        #region Method:Template

        /// <summary>
        /// テンプレート適用時に表示要素、編集要素、候補者リストを初期化します。
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Without the TextViewElement part nothing is initialized, leaving the fields and
            // handlers of this control unset.
            var textBlock = this.GetTemplateChild("TextViewElement") as TextBlock;
            if (textBlock == null)
            {
                return;
            }

            // The view type comes from a PersonDataViewModel (which also left-aligns the text at
            // size 13.333333), else from a FaceDataViewModel's person, and falls back to
            // ExclusionPersonView for any other DataContext.
            var viewType = PersonViewType.None;
            var personDataViewModel = textBlock.DataContext as PersonDataViewModel;
            if (personDataViewModel != null)
            {
                viewType = personDataViewModel.TargetViewType;
                textBlock.TextAlignment = TextAlignment.Left;
                textBlock.FontSize = 13.333333;
            }
            else
            {
                var faceDataViewModel = textBlock.DataContext as FaceDataViewModel;
                if (faceDataViewModel != null)
                {
                    viewType = faceDataViewModel.PersonDataViewModel.TargetViewType;
                }
                else
                {
                    viewType = PersonViewType.ExclusionPersonView;
                }
            }
            // Writing the static field changes the view type seen by every instance, not only this
            // one.
            currentViewType = viewType;

            // textViewElement must be assigned before InitializeTextViewElement, and before
            // InitializeTextEditElement, which reads its DataContext.
            this.PreviewMouseWheel += this.OnPreviewMouseWheel;
            this.textViewElement = textBlock;
            this.InitializeTextViewElement(currentViewType);
            this.InitializeCandidateList();

            // The nearest ScrollViewer and ContentControl ancestors are found by walking up the
            // tree; either may be null, in which case its Initialize method returns without
            // hooking anything.
            this.ancestorScrollViewer =
                ElementTreeUtilities.FindAncestor<ScrollViewer>(this);
            this.InitializeAncestorScrollViewer(this.ancestorScrollViewer);
            this.ancestorContentControl =
                ElementTreeUtilities.FindAncestor<ContentControl>(this);
            this.InitializeAncestorContentControl(this.ancestorContentControl);
            this.InitializeTextEditElement(currentViewType);

            // TextViewElement refers to the same TextBlock as textViewElement; StackPanelElement
            // is hidden and shown around the adorner.
            TextViewElement = this.GetTemplateChild("TextViewElement") as TextBlock;
            StackPanelElement = this.GetTemplateChild("StackPanelElement") as StackPanel;

            // 親要素の背景色を引き継ぐ
            Brush parentBackground = null;
            // Only a Grid or StackPanel parent passes on its background; if both checks fail or
            // the background is null, the panel keeps its template background.
            if (this.Parent is Grid)
            {
                var parentGrid = this.Parent as Grid;
                parentBackground = parentGrid.Background;
            }
            if (this.Parent is StackPanel)
            {
                var parentStackPanel = this.Parent as StackPanel;
                parentBackground = parentStackPanel.Background;
            }
            if (parentBackground != null)
            {
                // When a background is inherited, the panel also forwards its bubbling mouse
                // events to the text handlers, so clicks on the panel around the text act like
                // clicks on the text.
                StackPanelElement.Background = parentBackground;
                StackPanelElement.MouseDown +=
                    this.textViewElement_PreviewMouseDown;
                StackPanelElement.MouseUp +=
                    this.textViewElement_PreviewMouseUp;
                StackPanelElement.MouseEnter +=
                    this.textViewElement_MouseEnter;
                StackPanelElement.MouseLeave +=
                    this.textViewElement_MouseLeave;
            }

            // The registered group view places the name at the top; InitializeTextViewElement adds
            // top padding of 7.5 for the same view.
            if (viewType == PersonViewType.RegisteredPersonGroupView)
            {
                TextViewElement.VerticalAlignment = VerticalAlignment.Top;
            }

            // The edit box created in InitializeTextEditElement gets EditBoxStyle when set, or the
            // "TextBoxStyle" resource otherwise.
            if (this.EditBoxStyle == null)
            {
                this.textEditElement.Style =
                    ResourceUtilities.TryFindResource<Style>("TextBoxStyle");
            }
            else
            {
                this.textEditElement.Style = this.EditBoxStyle;
            }

            // The candidate popup is placed relative to the edit box so the list appears next to
            // where the user types.
            var popup = this.GetTemplateChild("CandidatePersonsPopup") as Popup;
            if (popup != null)
            {
                popup.PlacementTarget = this.textEditElement;
            }

            // These base hooks are undone in RemoveEventHandler.
            base.HookTemplateParentResizeEvent();
            base.HookContentControlEvents();
            base.HookListViewItemEvents();

            (this.DataContext as IVAEditViewModel).IsOpen = false;
        }

        /// <summary>
        /// テキスト表示要素を初期化します。
        /// </summary>
        /// <param name="viewType">画面の種類</param>
        private void InitializeTextViewElement(PersonViewType viewType)
        {
            // The displayed text is seeded from Text once here; later changes are made directly on
            // textViewElement by the edit logic.
            this.textViewElement.Text = this.Text;
            if (viewType == PersonViewType.RegisteredPersonGroupView)
            {
                this.textViewElement.TextAlignment = TextAlignment.Center;
                this.textViewElement.Padding = new Thickness(0, 7.5, 0, 0);
            }
            // These mouse handlers drive selection on press and entry into edit mode on release,
            // using canEdit and mouseWithinScope.
            this.textViewElement.PreviewMouseDown +=
                this.textViewElement_PreviewMouseDown;
            this.textViewElement.PreviewMouseUp +=
                this.textViewElement_PreviewMouseUp;
            this.textViewElement.MouseEnter +=
                this.textViewElement_MouseEnter;
            this.textViewElement.MouseLeave +=
                this.textViewElement_MouseLeave;
        }

        /// <summary>
        /// 候補者リストを初期化します。
        /// </summary>
        private void InitializeCandidateList()
        {
            // Assumes the template defines CandidatePersonsListbox; the wheel handler stops the
            // list from handling wheel itself, and the press and release handlers pick a candidate
            // by mouse.
            CandidateList = this.GetTemplateChild("CandidatePersonsListbox") as ListBox;
            CandidateList.PreviewMouseWheel += Candidate_PreviewMouseWheel;
            CandidateList.PreviewMouseDown += Candidate_PreviewMouseDown;
            CandidateList.PreviewMouseUp += Candidate_PreviewMouseUp;
        }

        /// <summary>
        /// テキスト編集要素を初期化します。
        /// </summary>
        /// <param name="viewType">画面の種類</param>
        private void InitializeTextEditElement(PersonViewType viewType)
        {
            // A new TextFormattingTextBox is created on each template application, replacing the
            // previous one. Face items and unknown contexts get centered text; person items get
            // size 13.333333.
            this.textEditElement = new TextFormattingTextBox();
            if (this.textViewElement.DataContext is FaceDataViewModel)
            {
                this.textEditElement.TextAlignment = TextAlignment.Center;
            }
            else if (this.textViewElement.DataContext is PersonDataViewModel)
            {
                this.textEditElement.FontSize = 13.333333;
            }
            else
            {
                this.textEditElement.TextAlignment = TextAlignment.Center;
            }
            // The box starts disabled, so it does not take input before edit mode begins.
            this.textEditElement.IsEnabled = false;

            // The registered group view overrides the choice above with centered text and size
            // 13.333333; every view centers the content vertically.
            if (viewType == PersonViewType.RegisteredPersonGroupView)
            {
                this.textEditElement.TextAlignment = TextAlignment.Center;
                this.textEditElement.VerticalContentAlignment =
                    VerticalAlignment.Center;
                this.textEditElement.FontSize = 13.333333;
            }
            else
            {
                this.textEditElement.VerticalContentAlignment =
                    VerticalAlignment.Center;
            }

            // DataContextChanged is hooked here so that a null DataContext unhooks all handlers
            // through RemoveEventHandler.
            this.DataContextChanged += this.OnDataContextChanged;
            this.textEditElement.KeyDown += this.OnTextBoxKeyDown;
            this.textEditElement.PreviewKeyDown += this.OnTextBoxPreviewKeyDown;
            this.textEditElement.TextChanged += this.TextBoxTextChanged;
            this.textEditElement.LostKeyboardFocus +=
                this.OnTextEditElementLostKeyboardFocus;
        }

        #endregion

        #region Method:ScrollViewer

        /// <summary>
        /// Subscribes this control to its scroll ancestor so scrolling, clicks outside and wheel
        /// can commit or complete an edit; a null ancestor skips everything.
        /// </summary>
        protected virtual void InitializeAncestorScrollViewer(ScrollViewer ancestor)
        {
            try
            {
                if (ancestor == null)
                {
                    return;
                }
                ancestor.ScrollChanged += ScrollViewer_ScrollChanged;
                ancestor.PreviewMouseDown += ScrollViewer_PreviewMouseDown; ;
                ancestor.PreviewMouseUp += ScrollViewer_PreviewMouseUp;
                ancestor.PreviewMouseWheel += ScrollViewer_PreviewMouseWheel;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Mirrors InitializeAncestorScrollViewer; called from OnUnloaded before the field is
        /// cleared.
        /// </summary>
        protected virtual void UnInitializeAncestorScrollViewer(ScrollViewer ancestor)
        {
            try
            {
                if (ancestor == null)
                {
                    return;
                }
                ancestor.ScrollChanged -= ScrollViewer_ScrollChanged;
                ancestor.PreviewMouseDown -= ScrollViewer_PreviewMouseDown;
                ancestor.PreviewMouseUp -= ScrollViewer_PreviewMouseUp;
                ancestor.PreviewMouseWheel -= ScrollViewer_PreviewMouseWheel;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Forwards to the virtual hook so subclasses can react to scrolling.
        /// </summary>
        private void ScrollViewer_ScrollChanged(
                    object sender, RoutedEventArgs e)
        {
            try
            {
                OnScrollViewerScrollChanged(sender, e);

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Empty here; scrolling alone does not end an edit unless a subclass overrides this.
        /// </summary>
        protected virtual void OnScrollViewerScrollChanged(
                                        object sender, RoutedEventArgs e)
        {

        }

        private void ScrollViewer_PreviewMouseDown(
                object sender, MouseButtonEventArgs e)
        {
            try
            {
                OnScrollViewerPreviewMouseDown(sender, e);

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// While editing, a press anywhere in the scroll ancestor commits the edit when it lands
        /// outside this control, except right-button presses and presses on the candidate list
        /// while its popup is open.
        /// </summary>
        protected virtual void OnScrollViewerPreviewMouseDown(
            object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!IsEditing)
                {
                    return;
                }

                if (e.RightButton == MouseButtonState.Pressed)
                {
                    return;
                }

                // HitTest on the candidate list returns null when the point is outside it, so only
                // a press on the list with the popup open is left alone.
                HitTestResult hitTestResult =
                    VisualTreeHelper.HitTest(this.CandidateList,
                                                e.GetPosition(this.CandidateList));
                if (hitTestResult != null)
                {
                    var ancestor = this.DataContext as IVAEditViewModel;
                    if (ancestor != null && ancestor.IsOpen)
                    {
                        return;
                    }
                }

                // A null hit test against this control means the press was outside it, which
                // commits the edit through CommitEdit.
                hitTestResult = VisualTreeHelper.HitTest(this,
                                                e.GetPosition(this));
                if (hitTestResult == null)
                {
                    CommitEdit();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Completes a mouse pick of a candidate: acts only when the view model is editing with its
        /// popup open, Candidate_PreviewMouseDown has already set isCandidatePersonChecked, and a
        /// CandidatePersonViewModel is selected.
        /// </summary>
        private void ScrollViewer_PreviewMouseUp(
                    object sender, MouseButtonEventArgs e)
        {
            try
            {
                var ancestor =
                    this.DataContext as IVAEditViewModel;

                if (ancestor == null)
                {
                    return;
                }

                if ((!ancestor.IsEditing) || (!ancestor.IsOpen))
                {
                    return;
                }

                if (!isCandidatePersonChecked)
                {
                    return;
                }

                if (CandidateList == null || CandidateList.SelectedItem == null)
                {
                    return;
                }

                var candidatePerson = this.CandidateList.SelectedItem as
                                    CandidatePersonViewModel;
                if (candidatePerson == null)
                {
                    return;
                }

                // The pair (view model, candidate) is what the update command receives; candidates
                // are cleared and the popup closed before registering.
                var tuple = new Tuple<object, object>(ancestor, candidatePerson);
                ancestor.CandidatePerson.Clear();
                ancestor.IsOpen = false;
                this.SetFocus(true);

                //select face
                this.RegisterCandidate(tuple);

                // isCandidatePersonChecked is still true here, so if ending edit mode changes
                // IsEditing, IsEditingChanged only clears the flag and removes the adorner instead
                // of also running a rename.
                this.OnEditModeEnd(sender);
                // Marking the release handled keeps it from reaching other handlers after the
                // candidate was taken.
                e.Handled = true;
            }
            #region catch句
            catch (VAException)
            {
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
            #endregion
        }

        private void ScrollViewer_PreviewMouseWheel(
                                object sender, MouseWheelEventArgs e)
        {
            try
            {
                OnScrollViewerPreviewMouseWheel(sender, e);

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Any wheel turn over the scroll ancestor commits the current edit; CommitEdit itself
        /// returns when not editing.
        /// </summary>
        protected virtual void OnScrollViewerPreviewMouseWheel(
                                        object sender, MouseWheelEventArgs e)
        {
            try
            {
                CommitEdit();

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The single entry point for committing: a no-op when not editing, otherwise OnEditModeEnd
        /// with a null sender.
        /// </summary>
        protected void CommitEdit()
        {
            try
            {
                if (!IsEditing)
                {
                    return;
                }
                OnEditModeEnd(null);

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns without action when not editing, when no cancel command is bound, or when
        /// CanExecute refuses the DataContext.
        /// </summary>
        protected void CancelEdit()
        {
            try
            {
                if (!IsEditing)
                {
                    return;
                }

                if (TextEditCancelCommand == null)
                {
                    return;
                }
                if (!TextEditCancelCommand.CanExecute(DataContext))
                {
                    return;
                }
                TextEditCancelCommand.Execute(DataContext);

            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region Method:ContentControl

        /// <summary>
        /// The wheel handler is added with handledEventsToo set, so it still runs when an inner
        /// element, such as the candidate list, has already marked the wheel event handled.
        /// </summary>
        protected virtual void InitializeAncestorContentControl(
                                    ContentControl ancestorContentControl)
        {
            try
            {
                if (ancestorContentControl == null)
                {
                    return;
                }
                ancestorContentControl.SizeChanged +=
                    ContentControl_SizeChanged;
                ancestorContentControl.MouseUp +=
                    ContentControl_MouseUp;
                ancestorContentControl.KeyDown +=
                    ContentControl_KeyDown;
                ancestorContentControl.AddHandler(ScrollViewer.ScrollChangedEvent,
                                     new RoutedEventHandler(ContentControl_ScrollChanged));
                ancestorContentControl.AddHandler(UIElement.MouseWheelEvent,
                                     new RoutedEventHandler(ContentControl_MouseWheelEvent), true);

            }
            catch (Exception)
            {
                throw;
            }
        }

        protected virtual void UnInitializeAncestorContentControl(
                                                ContentControl ancestorContentControl)
        {
            try
            {
                if (ancestorContentControl == null)
                {
                    return;
                }
                ancestorContentControl.SizeChanged -=
                    ContentControl_SizeChanged;
                ancestorContentControl.MouseUp -=
                    ContentControl_MouseUp;
                ancestorContentControl.KeyDown -=
                    ContentControl_KeyDown;
                // A new delegate built over the same instance and method compares equal to the one
                // added, so these calls remove the handlers added in
                // InitializeAncestorContentControl.
                ancestorContentControl.RemoveHandler(ScrollViewer.ScrollChangedEvent,
                                     new RoutedEventHandler(ContentControl_ScrollChanged));
                ancestorContentControl.RemoveHandler(UIElement.MouseWheelEvent,
                                     new RoutedEventHandler(ContentControl_MouseWheelEvent));

            }
            catch (Exception)
            {
                throw;
            }
        }

        private void ContentControl_SizeChanged(
                                        object sender, RoutedEventArgs e)
        {
            try
            {
                OnContentControlSizeChanged(sender, e);

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// A size change of the content ancestor commits the edit, so the adorner does not stay on
        /// a layout that has moved.
        /// </summary>
        protected virtual void OnContentControlSizeChanged(
                                            object sender, RoutedEventArgs e)
        {
            try
            {
                CommitEdit();

            }
            catch (Exception)
            {
                throw;
            }
        }

        private void ContentControl_MouseUp(
                                    object sender, RoutedEventArgs e)
        {
            try
            {
                OnContentControlMouseUp(sender, e);
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Commits only while editing, and only when the right button is still pressed at release
        /// or the args are not mouse-button args. Example: a plain left click released with the
        /// right button up returns without committing.
        /// </summary>
        protected virtual void OnContentControlMouseUp(
            object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsEditing)
                {
                    return;
                }

                MouseButtonEventArgs me = e as MouseButtonEventArgs;
                if (me != null)
                {
                    if (me.RightButton == MouseButtonState.Released)
                    {
                        return;
                    }
                }

                CommitEdit();

            }
            catch (Exception)
            {
                throw;
            }
        }

        private void ContentControl_KeyDown(
                                object sender, KeyEventArgs e)
        {
            try
            {
                OnContentControlKeyDown(sender, e);

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Empty here; kept as an override point for subclasses.
        /// </summary>
        protected virtual void OnContentControlKeyDown(
                                object sender, KeyEventArgs e)
        {

        }

        private void ContentControl_ScrollChanged(
            object sender, RoutedEventArgs e)
        {
            try
            {
                OnContentControlScrollChanged(sender, e);

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Empty here; scroll changes seen by the content ancestor do nothing unless a subclass
        /// overrides this.
        /// </summary>
        protected virtual void OnContentControlScrollChanged(
                                    object sender, RoutedEventArgs e)
        {

        }

        private void ContentControl_MouseWheelEvent(
                                    object sender, RoutedEventArgs e)
        {
            try
            {
                OnContentControlMouseWheelEvent(sender, e);

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Wheel events reaching the content ancestor, handled or not, commit an edit in progress.
        /// </summary>
        protected virtual void OnContentControlMouseWheelEvent(
                                    object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsEditing)
                {
                    return;
                }
                CommitEdit();

            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        /// <summary>
        /// A null DataContext unhooks every handler, so a control without an item stops reacting to
        /// input.
        /// </summary>
        private void OnDataContextChanged(
            object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                RemoveEventHandler();
            }
        }

        /// <summary>
        /// 
        /// 必要なリソースを解放します。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント発生時のデータ。</param>
        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Teardown order: remove and detach the adorner, unhook both ancestors, remove
            // remaining handlers, then drop references to the edit box, candidate list and text
            // block.
            try
            {
                if(vaEditBoxAdorner != null)
                {
                    var adornerlayer = vaEditBoxAdorner.Parent as AdornerLayer;
                    if(adornerlayer != null)
                    {
                        adornerlayer.Remove(vaEditBoxAdorner);
                    }
                    vaEditBoxAdorner.DataContext = null;
                }
                vaEditBoxAdorner = null;

                this.UnInitializeAncestorContentControl(
                                    this.ancestorContentControl);
                this.ancestorContentControl = null;
                this.UnInitializeAncestorScrollViewer(
                                    this.ancestorScrollViewer);
                this.ancestorScrollViewer = null;

                this.RemoveEventHandler();

                if (this.textEditElement != null)
                {
                    this.textEditElement.DataContext = null;
                    this.textEditElement = null;
                }
                if (CandidateList != null)
                {
                    CandidateList.DataContext = null;
                    CandidateList = null;
                }
                if (this.textViewElement != null)
                {
                    this.textViewElement.Text = null;
                    this.textViewElement.DataContext = null;
                    this.textViewElement = null;
                }

                // DataContextChanged is unhooked before DataContext is cleared, so clearing it
                // does not run RemoveEventHandler a second time.
                this.DataContextChanged -=
                    this.OnDataContextChanged;

                this.DataContext = null;

                this.Loaded -= this.OnLoaded;
                this.Unloaded -= this.OnUnloaded;

                base.OnUnloaded(); //基底クラスのOnUnloaded呼出し
            }
            #region catch句
            catch (VAException)
            {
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
            #endregion

        }

        /// <summary>
        /// マウスホイール操作時に候補者一覧を閉じます。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント発生時のデータ。</param>
        private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Closes the candidate popup on any wheel turn over the control; the event is not
            // marked handled, so the ancestor wheel handlers still commit.
            try
            {
                var popup = this.GetTemplateChild("CandidatePersonsPopup") as Popup;
                if (popup == null)
                {
                    return;
                }
                if (popup.IsOpen)
                {
                    popup.IsOpen = false;
                }
            }
            #region catch句
            catch (VAException)
            {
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
            #endregion
        }



        /// <summary>
        /// Escape unwinds one step at a time: a selected candidate clears the list, an open popup
        /// just closes, and only then is an active edit cancelled, with focus re-asserted and the
        /// person deselected.
        /// </summary>
        public override void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    return;
                }

                if (e.Key == Key.Escape)
                {
                    // SelectedIndex is -1 when no candidate is selected.
                    if (this.CandidateList.SelectedIndex != -1)
                    {
                        //候補選択状態で　エスケープを押下したらキャンセルする
                        (this.DataContext as IVAEditViewModel).CandidatePerson.Clear();
                        (this.DataContext as IVAEditViewModel).IsOpen = false;
                        return;
                    }
                    else if ((this.DataContext as IVAEditViewModel).IsOpen)
                    {
                        //候補者一覧が表示されているとき(品質不足で使用不可のときも同様)、エスケープを押下したら一覧を閉じる。
                        (this.DataContext as IVAEditViewModel).IsOpen = false;
                        return;
                    }

                    // Not editing means there is nothing to cancel, so Escape is left unhandled.
                    var isEditing = IsEditing;
                    if (!isEditing)
                    {
                        return;
                    }
                    this.OnEditModeCanceled(sender);

                    (this.DataContext as IVAEditViewModel).IsOpen = false;
                    this.SetFocus(true);

                    this.DeselectPerson();
                    e.Handled = true;
                }
                else if (e.Key == Key.Return)
                {
                    //同じ人物が入力されていた場合は編集を終了したとしても変更はない。
                    //候補者の人物候補の人物名が選択されているとき
                    if (this.CandidateList.SelectedIndex != -1)
                    {
                        isCandidatePersonChecked = true;
                        var tuple = new Tuple<object, object>(
                                     this.CandidateList.DataContext,
                                     this.CandidateList.SelectedItem as CandidatePersonViewModel);
                        (this.DataContext as IVAEditViewModel).CandidatePerson.Clear();
                        (this.DataContext as IVAEditViewModel).IsOpen = false;

                        this.RegisterCandidate(tuple);
                        e.Handled = true;
                        return;
                    }

                    // Validate.
                    var resultCode =
                        CommonBusinessProcess.ValidateAddOnCommonName(
                        textEditElement.Text);

                    // Must be canceled.
                    if (!VAResultCode.IsSuccess(resultCode))
                    {
                        // Cancel both renaming and registering.
                        this.OnEditModeCanceled(sender);

                        (this.DataContext as IVAEditViewModel).CandidatePerson.Clear();
                        (this.DataContext as IVAEditViewModel).IsOpen = false;
                        this.DeselectPerson();
                        e.Handled = true;
                    }
                    else
                    {
                        this.OnEditModeEnd(sender);
                        e.Handled = true;
                    }

                    this.SetFocus(true);

                    // If the call above left IsEditing true, OnEditModeEnd is called a second
                    // time.
                    var isEditing = IsEditing;
                    if (!isEditing)
                    {
                        return;
                    }
                    this.OnEditModeEnd(sender);

                    e.Handled = true;
                }
            }
            #region catch句
            catch (VAException)
            {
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
            #endregion
        }

        /// <summary>
        /// Runs before KeyDown and acts only while the candidate popup is open, handling arrow
        /// navigation and Enter on a selected candidate; keys it leaves unhandled still reach
        /// OnTextBoxKeyDown.
        /// </summary>
        public void OnTextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    return;
                }

                var popup = this.GetTemplateChild("CandidatePersonsPopup") as Popup;
                if (popup == null)
                {
                    return;
                }
                if (popup.IsOpen)
                {
                    try
                    {
                        //TextBox.Selectionのアドレスが解放されてしまうため適当に回避
                        isUpDownKey = true;

                        ItemContainerGenerator generator =
                                            CandidateList.ItemContainerGenerator;
                        // With nothing selected, Up or Down selects the first candidate; if its
                        // container has not been generated, ScrollTopCandidateList brings it into
                        // view instead. Other keys fall through.
                        if (CandidateList.SelectedItem == null)
                        {
                            if (e.Key == Key.Down ||
                                e.Key == Key.Up)
                            {
                                var item = generator.ContainerFromIndex(0) as ListBoxItem;
                                if (item != null)
                                {
                                    item.IsSelected = true;
                                }
                                else
                                {
                                    this.ScrollTopCandidateList();
                                }
                                return;
                            }
                        }
                        else
                        {
                            // Enter handled here marks the event handled, so the Return branch of
                            // OnTextBoxKeyDown does not also run for the same key press.
                            if (IsEditing)
                            {
                                if (e.Key == Key.Return)
                                {
                                    // Validate.
                                    var resultCode =
                                        CommonBusinessProcess.ValidateAddOnCommonName(
                                        textEditElement.Text);

                                    // Must be canceled.
                                    if (!VAResultCode.IsSuccess(resultCode))
                                    {
                                        // Cancel both renaming and registering.
                                        textViewElement.Text = "";
                                        // Invalid text clears the shown name and cancels, closing
                                        // the list and deselecting the person.
                                        this.OnEditModeCanceled(sender);

                                        (this.DataContext as IVAEditViewModel).CandidatePerson.Clear();
                                        (this.DataContext as IVAEditViewModel).IsOpen = false;
                                        this.DeselectPerson();
                                        e.Handled = true;
                                    }
                                    else if (this.CandidateList.SelectedIndex != -1)
                                    {
                                        //候補者の人物候補の人物名が選択されているとき
                                        isCandidatePersonChecked = true;

                                        var tuple =
                                            new Tuple<object, object>(
                                                this.CandidateList.DataContext,
                                                this.CandidateList.SelectedItem as
                                                    CandidatePersonViewModel);
                                        (this.DataContext as IVAEditViewModel).CandidatePerson.Clear();
                                        (this.DataContext as IVAEditViewModel).IsOpen = false;
                                        this.SetFocus(true);

                                        this.RegisterCandidate(tuple);
                                        e.Handled = true;
                                    }
                                    else
                                    {
                                        this.OnEditModeEnd(sender);

                                        e.Handled = true;
                                    }
                                }
                            }

                            // Down moves to the next container; if there is none, as at the end of
                            // the list or when it is not generated, nothing changes. Example:
                            // three candidates with index 2 selected gives no container at 3, so
                            // the key is ignored.
                            if (e.Key == Key.Down)
                            {
                                if (generator.ContainerFromIndex(this.CandidateList.SelectedIndex + 1) == null)
                                {
                                    return;
                                }

                                var item =
                                generator.ContainerFromIndex(this.CandidateList.SelectedIndex + 1)
                                    as ListBoxItem;
                                if (item != null)
                                {
                                    item.IsSelected = true;
                                    CandidateList.ScrollIntoView(CandidateList.SelectedItem);
                                }
                                return;
                            }

                            // Up stops at the first entry. Example: index 1 selected moves to
                            // index 0; index 0 stays.
                            if (e.Key == Key.Up)
                            {
                                if (this.CandidateList.SelectedIndex == 0)
                                {
                                    return;
                                }

                                var item =
                                generator.ContainerFromIndex(this.CandidateList.SelectedIndex - 1)
                                    as ListBoxItem;
                                if (item != null)
                                {
                                    item.IsSelected = true;
                                    CandidateList.ScrollIntoView(CandidateList.SelectedItem);
                                }
                                return;
                            }
                        }
                    }
                    finally
                    {
                        isUpDownKey = false;
                    }
                }
            }
            #region catch句
            catch (VAException)
            {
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
            #endregion
        }

        /// <summary>
        /// Selects the first candidate when its container exists; otherwise it scrolls that item
        /// into view so the container is generated and a later arrow key can select it.
        /// </summary>
        private void ScrollTopCandidateList()
        {
            if (this.CandidateList == null
                || this.CandidateList.ItemContainerGenerator == null)
            {
                return;
            }

            var generator = this.CandidateList.ItemContainerGenerator;
            var ancestor = this.DataContext as IVAEditViewModel;
            if (ancestor != null &&
                ancestor.CandidatePerson != null &&
                ancestor.CandidatePerson.Count > 0)
            {
                var candidatePerson =
                    ancestor.CandidatePerson[0]
                    as CandidatePersonViewModel;
                if (candidatePerson != null)
                {
                    var item =
                        generator.ContainerFromItem(candidatePerson)
                        as ListBoxItem;
                    if (item != null)
                    {
                        item.IsSelected = true;
                    }
                    else
                    {
                        CandidateList.ScrollIntoView(candidatePerson);
                    }
                }
            }
        }

        /// <summary>
        /// Each text change while editing runs the candidate-search command with (DataContext,
        /// current text); changes made while not editing, such as text written back when editing
        /// ends, do not search.
        /// </summary>
        private void TextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!IsEditing)
                {
                    return;
                }

                var command = this.GetCheckCandidatePersonCommand();
                if (command != null)
                {
                    if (DataContext == null || sender == null ||
                        (sender as TextBox).Text == null)
                    {
                        return;
                    }
                    var tuple =
                        new Tuple<object, string>(
                           DataContext, (sender as TextBox).Text);

                    command.Execute(tuple);
                }
            }
            #region catch句
            catch (VAException)
            {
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
            #endregion

        }

        /// <summary>
        /// Ends the edit when the edit box loses keyboard focus, unless a pending isMouseEnter flag
        /// or arrow navigation suppresses it or editing has already stopped.
        /// </summary>
        public override void OnTextEditElementLostKeyboardFocus(
            object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    return;
                }

                if (isMouseEnter)
                {
                    isMouseEnter = !isMouseEnter;
                    return;
                }

                //TextBox.Selectionのアドレスが解放されてしまうため適当に回避
                if (isUpDownKey)
                {
                    return;
                }

                if (!IsEditing)
                {
                    return;
                }

                // Validate.
                var resultCode =
                    CommonBusinessProcess.ValidateAddOnCommonName(
                    textEditElement.Text);

                // Must be canceled.
                if (!VAResultCode.IsSuccess(resultCode))
                {
                    // Cancel both renaming and registering.
                    textViewElement.Text = "";
                    this.OnEditModeCanceled(sender);

                    (this.DataContext as IVAEditViewModel).CandidatePerson.Clear();
                    (this.DataContext as IVAEditViewModel).IsOpen = false;
                    this.DeselectPerson();
                    e.Handled = true;
                }
                else if (!isCandidatePersonChecked)
                {
                    this.OnEditModeEnd(sender);
                    e.Handled = true;
                }
                else
                {
                    e.Handled = true;
                }
            }
            #region catch句
            catch (VAException)
            {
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
            #endregion
        }


        /// <summary>
        /// A press on a border named "Thumb" is ignored so clicking a thumbnail does not pick a
        /// name; a press on a tooltip text block, image or other border marks a candidate as picked
        /// and selects its row.
        /// </summary>
        private void Candidate_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {

                //サムネイルを選択したときに人物名の変更候補が表示されてしまうためこちらで処理
                if (e.Device.Target is Border)
                {
                    var target = e.Device.Target as Border;
                    if (target.Name == "Thumb")
                    {
                        return;
                    }
                }

                if ((e.Device.Target is DisplayToolTipTextBlock)
                    || (e.Device.Target is Image)
                    || (e.Device.Target is Border))
                {
                    // The flag is set before the row is found, so ScrollViewer_PreviewMouseUp and
                    // focus loss treat this press as a candidate pick.
                    isCandidatePersonChecked = true;
                    var element = e.Device.Target as FrameworkElement;
                    if (element == null)
                    {
                        return;
                    }
                    var listBoxItem =
                        element.FindParentFrameworkElement<ListBoxItem>();
                    if (listBoxItem == null)
                    {
                        return;
                    }
                    listBoxItem.IsSelected = true;
                    var candidatePerson = listBoxItem.DataContext as CandidatePersonViewModel;
                    if (candidatePerson == null)
                    {
                        return;
                    }
                    CandidateList.SelectedItem = listBoxItem;

                    // Handled stops the list's own press handling after the row was selected here.
                    e.Handled = true;
                }
            }
            catch (VAException)
            {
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
        /// Finishes a mouse pick on release: builds (list DataContext, candidate), clears the
        /// candidates, closes the popup, registers the candidate and ends edit mode.
        /// </summary>
        private void Candidate_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if ((e.Device.Target is DisplayToolTipTextBlock)
                    || (e.Device.Target is Image)
                    || (e.Device.Target is Border))
                {
                    isCandidatePersonChecked = true;
                    var element = e.Device.Target as FrameworkElement;
                    if (element == null)
                    {
                        return;
                    }
                    var listboxItem =
                        element.FindParentFrameworkElement<ListBoxItem>();
                    if (listboxItem == null)
                    {
                        return;
                    }
                    var listBox = sender as ListBox;
                    var candidatePerson = listboxItem.DataContext as CandidatePersonViewModel;
                    if (listBox == null || candidatePerson == null)
                    {
                        return;
                    }
                    var tuple = new Tuple<object, object>(
                                listBox.DataContext, candidatePerson);

                    // A list DataContext that is not an IVAEditViewModel ends the handler before
                    // anything is cleared or registered.
                    var ancestor = listBox.DataContext as IVAEditViewModel;
                    if (ancestor == null)
                    {
                        return;
                    }

                    ancestor.CandidatePerson.Clear();
                    ancestor.IsOpen = false;
                    this.SetFocus(true);

                    //select face
                    this.RegisterCandidate(tuple);

                    this.OnEditModeEnd(sender);
                    e.Handled = true;
                }
            }
            catch (VAException)
            {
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

        private void Candidate_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                // Marking the tunnelling wheel event handled keeps the bubbling MouseWheel from
                // reaching handlers that skip handled events.
                e.Handled = true;
            }
            catch (VAException)
            {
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
        /// A press on the name selects its person item if not already selected; face items are not
        /// affected.
        /// </summary>
        protected override void textViewElement_PreviewMouseDown(
            object sender, MouseButtonEventArgs e)
        {
            try
            {
                var personDataViewModel =
                    DataContext as PersonDataViewModel;

                if (personDataViewModel != null)
                {
                    if (!personDataViewModel.IsSelected)
                    {
                        personDataViewModel.IsSelected = true;
                    }
                }

            }
            #region catch句
            catch (VAException)
            {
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
            #endregion
        }

        /// <summary>
        /// Only a left-button release while not editing can start editing: it runs
        /// ChangeTextEditableModeCommand when canEdit or mouseWithinScope is set, and outside the
        /// registered group view otherwise marks the release handled.
        /// </summary>
        protected override void textViewElement_PreviewMouseUp(
            object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    return;
                }

                if (e.ChangedButton == MouseButton.Right
                    || e.ChangedButton == MouseButton.Middle)
                {
                    return;
                }

                if (IsEditing)
                {
                    return;
                }

                if (this.mouseWithinScope ||
                    this.canEdit)
                {
                    if (
                        this.ChangeTextEditableModeCommand != null &&
                        this.ChangeTextEditableModeCommand.CanExecute(this.DataContext))
                    {
                        this.ChangeTextEditableModeCommand.Execute(this.DataContext);
                    }
                }
                else if (currentViewType !=
                        PersonViewType.RegisteredPersonGroupView)
                {
                    e.Handled = true;
                }
                // Example: the first click on an unselected item does not start editing, but once
                // its parent row is selected mouseWithinScope becomes true, so the next click
                // does.
                if (this.IsParentSelected)
                {
                    this.mouseWithinScope = true;
                }
            }
            #region catch句
            catch (VAException)
            {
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
            #endregion
        }

        /// <summary>
        /// Person items become editable on the next click as soon as the pointer enters; other
        /// items only when not editing and their parent row is already selected.
        /// </summary>
        protected virtual void textViewElement_MouseEnter(
            object sender, MouseEventArgs e)
        {
            try
            {
                var personDataViewModel =
                    DataContext as PersonDataViewModel;

                if (personDataViewModel != null)
                {
                    this.canEdit = true;
                    this.mouseWithinScope = true;
                    return;
                }

                if (!IsEditing && IsParentSelected)
                {
                    this.canEdit = true;
                }
            }
            #region catch句
            catch (VAException)
            {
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
            #endregion
        }

        /// <summary>
        /// Leaving the text drops both flags, so a later click starts editing only after the
        /// pointer enters again.
        /// </summary>
        protected void textViewElement_MouseLeave(
            object sender, MouseEventArgs e)
        {
            try
            {
                this.canEdit = false;
                this.mouseWithinScope = false;
            }
            #region catch句
            catch (VAException)
            {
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
            #endregion
        }

        /// <summary>
        /// With no update command found, nothing is registered and allPerson is left as it is;
        /// otherwise the shared list is rebuilt from PersonController as on rename.
        /// </summary>
        private void RegisterCandidate(Tuple<object, object> tuple)
        {
            var command = this.GetUpdateCandidatePersonCommand();
            if (command != null)
            {
                command.Execute(tuple);

                //allPerson更新
                PersonViewControllerBase.allPerson.Clear();
                foreach (var personViewModel in
                        PersonController.GetPersonDatas(DBDefines.PersonStateNamed))
                {
                    var person =
                        new PersonDataViewModel(personViewModel);
                    PersonViewControllerBase.allPerson.Add(person);
                }
            }
        }

        /// <summary>
        /// Writes IsEditing on the view model rather than on this control's dependency property; a
        /// DataContext that is not an IVAEditViewModel is ignored.
        /// </summary>
        protected void SetIsEditing(bool value)
        {
            var vAEditBoxViewModel = this.DataContext as IVAEditViewModel;
            if (vAEditBoxViewModel != null)
            {
                vAEditBoxViewModel.IsEditing = value;
            }
        }

        /// <summary>
        /// Clears selection only for person items that are selected; other DataContext types are
        /// left untouched.
        /// </summary>
        private void DeselectPerson()
        {
            var personDataViewModel =
                this.DataContext as PersonDataViewModel;
            if (personDataViewModel != null)
            {
                if (personDataViewModel.IsSelected)
                {
                    personDataViewModel.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Reverses the subscriptions made in OnApplyTemplate and its helpers; each -= on a handler
        /// that is not attached does nothing, so the method can run more than once.
        /// </summary>
        private void RemoveEventHandler()
        {
            base.UnHookListViewItemEvents();
            base.UnHookTemplateParentResizeEvent();
            base.UnHookContentControlEvents();
            if (this.textEditElement != null)
            {
                this.textEditElement.KeyDown -= this.OnTextBoxKeyDown;
                this.textEditElement.PreviewKeyDown -= this.OnTextBoxPreviewKeyDown;
                this.textEditElement.TextChanged -= TextBoxTextChanged;
                this.textEditElement.LostKeyboardFocus -=
                   this.OnTextEditElementLostKeyboardFocus;
                this.textEditElement.TextChanged -=
                    this.TextBoxTextChanged;
            }
            if (CandidateList != null)
            {
                CandidateList.PreviewMouseWheel -= Candidate_PreviewMouseWheel;
                CandidateList.PreviewMouseDown -= Candidate_PreviewMouseDown;
                CandidateList.PreviewMouseUp -= Candidate_PreviewMouseUp;
            }
            if (this.textViewElement != null)
            {
                this.textViewElement.PreviewMouseDown -=
                    this.textViewElement_PreviewMouseDown;
                this.textViewElement.PreviewMouseUp -=
                    this.textViewElement_PreviewMouseUp;
                this.textViewElement.MouseEnter -=
                    this.textViewElement_MouseEnter;
                this.textViewElement.MouseLeave -=
                    this.textViewElement_MouseLeave;
            }

            if (StackPanelElement != null)
            {
                StackPanelElement.PreviewMouseDown -=
                    this.textViewElement_PreviewMouseDown;
                StackPanelElement.PreviewMouseUp -=
                    this.textViewElement_PreviewMouseUp;
                StackPanelElement.MouseEnter -=
                    this.textViewElement_MouseEnter;
                StackPanelElement.MouseLeave -=
                    this.textViewElement_MouseLeave;
            }

            this.PreviewMouseWheel -=
                    this.OnPreviewMouseWheel;
        }

        /// <summary>
        /// Needs both elements; the adorner goes onto the adorner layer of textViewElement, and if
        /// there is no layer it is created but not added.
        /// </summary>
        private void InitializeAdorner()
        {
            if (this.textViewElement == null || this.textEditElement == null)
            {
                return;
            }

            this.vaEditBoxAdorner =
                new VAEditBoxAdorner(this, this.textViewElement,
                                this.textEditElement);

            (this.DataContext as IVAEditViewModel).IsOpen = false;

            var adornerLayer = AdornerLayer.GetAdornerLayer(this.textViewElement);
            if (adornerLayer != null)
            {
                adornerLayer.Add(this.vaEditBoxAdorner);
            }
            // Hidden, unlike Collapsed, keeps the panel's layout space, so the adorner covers the
            // name without shifting surrounding items.
            StackPanelElement.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The popup is closed on every call, even when no adorner exists; the panel is shown again
        /// only when an adorner was present.
        /// </summary>
        private void UnInitializeAdorner()
        {
            var ancestor = this.DataContext as IVAEditViewModel;
            if (ancestor != null)
            {
                ancestor.IsOpen = false;
            }

            if (this.vaEditBoxAdorner == null)
            {
                return;
            }
            StackPanelElement.Visibility = Visibility.Visible;

            this.vaEditBoxAdorner.UpdateVisibilty(false);

            // Without a text block there is no adorner layer to remove from, so only the reference
            // is dropped.
            if (this.textViewElement == null)
            {
                this.vaEditBoxAdorner = null;
                return;
            }
            this.vaEditBoxAdorner.UnInitialize();
            var adornerLayer = AdornerLayer.GetAdornerLayer(this.textViewElement);
            if (adornerLayer != null)
            {
                adornerLayer.Remove(this.vaEditBoxAdorner);
            }
            this.vaEditBoxAdorner = null;
        }

        private void SetFocus(bool isFocused)
        {
            var thumbnailViewItem =
                this.DataContext as ThumbnailViewItemViewModel;
            if (thumbnailViewItem != null)
            {
                // When IsFocused already equals the requested value it is flipped first, so the
                // final assignment always changes it. Example: IsFocused true and SetFocus(true)
                // sets false, then true.
                if (thumbnailViewItem.IsFocused == isFocused)
                {
                    thumbnailViewItem.IsFocused = !thumbnailViewItem.IsFocused;
                }
                thumbnailViewItem.IsFocused = isFocused;
            }
        }
    }
}
