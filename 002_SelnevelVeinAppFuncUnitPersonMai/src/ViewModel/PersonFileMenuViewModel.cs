/*
 * Builds the person explorer's menu bar as a tree of FileMenuItemViewModel objects and keeps the
 * checked state of its option entries in step with the shared current data model. OnInitialize
 * creates the top-level list once, in the order File, Edit, View, Image. The navigation, help and
 * tool setters then append their own top-level items to that same list, so they can only run while
 * it exists. OnUninitialize calls Uninitialize on each top-level item and drops the list.
 * PersonFileMenuItemViewModel entries subscribe to
 * PersonAddOnMain.CurrentDataModel.PropertyChanged when constructed and recheck themselves when
 * the thumbnail mode, sort type, sort order or rating changes. ChangeFileMenuRate sets the rating
 * checks directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.Interface;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Command;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Person.Main.DataModel;
using Selnevel.VeinApp.FuncUnit.Person.Main.DataTemplateSelectors;
using Selnevel.VeinApp.FuncUnit.Person.Main.Properties;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel
{
    /// <summary>
    /// ファイルメニュー用ViewModelの生成を行うクラス
    /// </summary>
    public class PersonFileMenuViewModel : UIElementViewModel , IVAEndFileMenuItemProperty
    {
        #region フィールド
        /// <summary> 初期化済みフラグ </summary>
        private bool isInitialized;

        /// <summary> ナビゲーションウィンドウ表示制御のViewModel </summary>
        private FileMenuItemViewModel navigateWindowMenuItemViewModel;

        /// <summary> ヘルプウィンドウ表示制御のViewModel </summary>
        private FileMenuItemViewModel helpMenuItemViewModel;

        /// <summary> ツールウィンドウ表示制御のViewModel </summary>
        private FileMenuItemViewModel toolMenuItemViewModel;

        #endregion

        #region プロパティ
        /// <summary>
        /// PersonExplorerファイルメニュー用View制御ViewModel
        /// </summary>
        /// <value>
        /// The person file menu item view models.
        /// </value>
        public List<FileMenuItemViewModel> PersonFileMenuItemViewModels
        {
            // Null until OnInitialize has run, and null again after OnUninitialize. The three
            // window setters and ChangeFileMenuRate read it directly, so they must only be called
            // between those two points.
            get;
            protected set;
        }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PersonFileMenuViewModel()
        {
        }

        #region UIElementViewModel

        /// <summary>
        /// 初期化処理
        /// </summary>
        protected override void OnInitialize()
        {
            // A repeated OnInitialize returns here, so the menu tree is built only once and the
            // existing list, along with any items the window setters appended, is kept.
            if (this.isInitialized)
            {
                return;
            }

            // 初期化
            this.CreateFileMenuChildren();
            // The list is built before the base initialization, and the flag is set only after
            // both succeed. If either one throws, the object stays uninitialized and a later call
            // tries again.
            base.OnInitialize();
            this.isInitialized = true;
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        protected override void OnUninitialize()
        {
            // Without a successful OnInitialize the list is null, so returning here also keeps the
            // loop below from running on it.
            if (!this.isInitialized)
            {
                return;
            }

            // 終了処理
            foreach (FileMenuItemViewModel item in this.PersonFileMenuItemViewModels)
            {
                if (item != null)
                {
                    // Only the top-level entries are passed to Uninitialize here, including any
                    // items added through the navigation, help and tool setters.
                    item.Uninitialize();
                }
            }
            // The list is dropped after each item is uninitialized. The navigation, help and tool
            // fields are cleared with it, and the setters cannot run again until the list
            // is rebuilt.
            this.PersonFileMenuItemViewModels = null;
            this.navigateWindowMenuItemViewModel = null;
            this.helpMenuItemViewModel = null;
            this.toolMenuItemViewModel = null;

            // The base teardown runs after the list and fields are dropped. The flag is cleared
            // last, so a second call returns early at the guard above.
            base.OnUninitialize();
            this.isInitialized = false;
        }

        /// <summary>
        /// アクティブになる時に呼ばれ、Visibilityを変更する
        /// </summary>
        protected override void OnEnter()
        {
            base.OnEnter();
            // Visibility follows the active state: Visible on enter here, Collapsed on leave
            // below.
            this.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 非アクティブになる時に呼ばれ、Visibilityを変更する
        /// </summary>
        protected override void OnLeave()
        {
            base.OnLeave();
            this.Visibility = Visibility.Collapsed;
        }

        #endregion

        /// <summary>
        /// ファイルメニューの項目を作成する
        /// </summary>
        private void CreateFileMenuChildren()
        {
            // The top-level order matters: ChangeFileMenuRate finds the Image menu by its header
            // and takes its first child as the rating item. Most entries share
            // PersonViewRelayCommand and differ only in the PersonGestures value passed as
            // MenuCommandParameter. Exit is the one exception: it uses ApplicationCommands.Close
            // with no parameter. The FileMenuItemViewModel(true) entries are separators and carry
            // no header or command.
            this.PersonFileMenuItemViewModels = new List<FileMenuItemViewModel>
						{
							// 0.ファイルメニュー
							new FileMenuItemViewModel
							{
								Header = Resources.FileMenuFile,
								Children = new ObservableCollection<FileMenuItemViewModel>
										{
											// 0.開く
											new FileMenuItemViewModel
											{
												Header = Resources.FileMenuOpen,
												MenuCommand = PersonCommandManager.PersonViewRelayCommand,
												MenuCommandParameter = PersonGestures.Open
											},

											// 1.リネーム
											new FileMenuItemViewModel
											{
												Header = Resources.FileMenuRename,
												MenuCommand = PersonCommandManager.PersonViewRelayCommand,
												MenuCommandParameter = PersonGestures.Rename
											},

											// 2.削除
											new FileMenuItemViewModel
											{
												Header = Resources.FileMenuDelete,
												MenuCommand = PersonCommandManager.PersonViewRelayCommand,
												MenuCommandParameter = PersonGestures.Delete
											},

											// 3.セパレータ
											new FileMenuItemViewModel(true),

											// 4.印刷
											new FileMenuItemViewModel
											{
												Header = Resources.FileMenuPrint,
												MenuCommand = PersonCommandManager.PersonViewRelayCommand,
												MenuCommandParameter = PersonGestures.Print
											},

											// 5.セパレータ
											new FileMenuItemViewModel(true),

											// 6.アプリケーションを閉じるコマンド
											new FileMenuItemViewModel
											{
												Header = Resources.FileMenuExit,
												MenuCommand = ApplicationCommands.Close
											}
										}
							},

							// 1.編集メニュー
							new FileMenuItemViewModel
							{
								Header = Resources.FileMenuEdit,
								Children = new ObservableCollection<FileMenuItemViewModel>
										{
											// 0.すべて選択
											new FileMenuItemViewModel
											{
												Header = Resources.FileMenuSelectAll,
												MenuCommand = PersonCommandManager.PersonViewRelayCommand,
												MenuCommandParameter = PersonGestures.SelectAll
											}
										}
							},

							// 2.表示メニュー
							new FileMenuItemViewModel
							{
								Header = Resources.FileMenuView,
								Children = new ObservableCollection<FileMenuItemViewModel>
										{
											// 0.ファイル場所を開く
											new FileMenuItemViewModel
											{
												Header = Resources.FileMenuOpenFileLocation,
												MenuCommand = PersonCommandManager.PersonViewRelayCommand,
												MenuCommandParameter = PersonGestures.OpenFolder
											},

											// 1.サムネイル
											new FileMenuItemViewModel
											{
												Header = Resources.FileMenuPeople,
												MenuCommand = PersonCommandManager.PersonViewRelayCommand,
												MenuCommandParameter = PersonGestures.PersonThumbnailMode,
												Children = new ObservableCollection<FileMenuItemViewModel>
														{
															// 0.顔サムネイル
															new PersonFileMenuItemViewModel(
																Resources.FileMenuPeopleShowFaceAreaOnly,
																ThumbnailMode.Face,
																PersonFileMenuItemsHeaderDataTemplateSelector.FileMenuHeaderType.Text)
															{
																// Face and File are the two ThumbnailMode values
																// under this submenu. The constructor checks the
																// entry whose Value equals CurrentThumbnailMode, and
																// a later "PersonThumbnailMode" change rechecks
																// both. The parent item has its own gesture,
																// PersonThumbnailMode, as well.
																MenuCommand = PersonCommandManager.PersonViewRelayCommand,
																MenuCommandParameter = PersonGestures.PersonFaceThumbnailMode,
															},

															// 1.全体サムネイル
															new PersonFileMenuItemViewModel(
																Resources.FileMenuPeopleShowEntirePhoto,
																ThumbnailMode.File,
																PersonFileMenuItemsHeaderDataTemplateSelector.FileMenuHeaderType.Text)
															{
																MenuCommand = PersonCommandManager.PersonViewRelayCommand,
																MenuCommandParameter = PersonGestures.PersonFileThumbnailMode,
															}
														}
											},

											// 2.並びのオプション
											new FileMenuItemViewModel
											{
												Header = Resources.FileMenuSort,
												MenuCommand = PersonCommandManager.PersonViewRelayCommand,
												MenuCommandParameter = PersonGestures.SetSort,
												Children = new ObservableCollection<FileMenuItemViewModel>
														{
															// 0.撮影日時
															new PersonFileMenuItemViewModel(
																Resources.FileMenuSortDate,
																SortType.Date,
																PersonFileMenuItemsHeaderDataTemplateSelector.FileMenuHeaderType.Text)
															{
																// The sort-type and sort-order entries share one
																// Children list, but they react to different data
																// model properties. As a result, one type entry and
																// one order entry can both be checked at the same
																// time, for example Date and Ascending.
																MenuCommand = PersonCommandManager.PersonViewRelayCommand,
																MenuCommandParameter = PersonGestures.SortDate
															},

															// 1.ファイルの種類
															new PersonFileMenuItemViewModel(
																Resources.FileMenuSortType,
																SortType.Extension,
																PersonFileMenuItemsHeaderDataTemplateSelector.FileMenuHeaderType.Text)
															{
																MenuCommand = PersonCommandManager.PersonViewRelayCommand,
																MenuCommandParameter = PersonGestures.SortType
															},

															// 2.ファイル名
															new PersonFileMenuItemViewModel(
																Resources.FileMenuSortName,
																SortType.Name,
																PersonFileMenuItemsHeaderDataTemplateSelector.FileMenuHeaderType.Text)
															{
																MenuCommand = PersonCommandManager.PersonViewRelayCommand,
																MenuCommandParameter = PersonGestures.SortName
															},

															// 3.セパレータ
															new FileMenuItemViewModel(true),

															// 4.昇順
															new PersonFileMenuItemViewModel(
																Resources.FileMenuSortAscendingOrder,
																SortOrder.Ascending,
																PersonFileMenuItemsHeaderDataTemplateSelector.FileMenuHeaderType.Text)
															{
																MenuCommand = PersonCommandManager.PersonViewRelayCommand,
																MenuCommandParameter = PersonGestures.SortAscendingOrder
															},

															// 5.降順
															new PersonFileMenuItemViewModel(
																Resources.FileMenuSortDescendingOrder,
																SortOrder.Descending,
																PersonFileMenuItemsHeaderDataTemplateSelector.FileMenuHeaderType.Text)
															{
																MenuCommand = PersonCommandManager.PersonViewRelayCommand,
																MenuCommandParameter = PersonGestures.SortDescendingOrder
															}
														}
											},

											// 3.グループごとの並び
											new FileMenuItemViewModel
											{
												Header = Resources.FileMenuGroupSort,
												MenuCommand = PersonCommandManager.PersonViewRelayCommand,
												MenuCommandParameter = PersonGestures.GroupSort,
												Children = new ObservableCollection<FileMenuItemViewModel>
										{
											// 0.登録順
											new FileMenuItemViewModel
											{
												// The group sort entries are plain
												// FileMenuItemViewModel objects with no Value, so
												// nothing in this file marks the current group order
												// as checked.
												Header = Resources.FileMenuGroupSortRegistrationOrder,
												MenuCommand = PersonCommandManager.PersonViewRelayCommand,
												MenuCommandParameter = PersonGestures.GroupSortRegistrationOrder
											},

											// 1.写真の多い順
											new FileMenuItemViewModel
											{
												Header = Resources.FileMenuGroupSortMuchOrder,
												MenuCommand = PersonCommandManager.PersonViewRelayCommand,
												MenuCommandParameter = PersonGestures.GroupSortMuchOrder
											}
										}
											}
										}
							},

							// 3.画像メニュー
							new FileMenuItemViewModel
							{
								Header = Resources.FileMenuImage,
								Children = new ObservableCollection<FileMenuItemViewModel>
												{
													// 0.レーティング追加
													new FileMenuItemViewModel
													{
														// This rating item must remain the first child of
														// the Image menu. ChangeFileMenuRate reads
														// item.Children[0].Children and casts every child to
														// PersonFileMenuItemViewModel, so it relies on both
														// this position and the child type.
														Header = Resources.FileMenuFavorite,
														MenuCommand = PersonCommandManager.PersonViewRelayCommand,
														MenuCommandParameter = PersonGestures.SetFavorites,
														Children = new ObservableCollection<FileMenuItemViewModel>
																{
																	// 0.☆0
																	new PersonFileMenuItemViewModel(0)
																	{
																		// The int constructor supplies an empty header, the
																		// Level header type and
																		// PersonConstants.DefaultMaxRate. Values 0 to 5 are
																		// what the rating checks compare against the current
																		// rate.
																		MenuCommand = PersonCommandManager.PersonViewRelayCommand,
																		MenuCommandParameter = PersonGestures.SetRateZero
																	},

																	// 1.☆1
																	new PersonFileMenuItemViewModel(1)
																	{
																		MenuCommand = PersonCommandManager.PersonViewRelayCommand,
																		MenuCommandParameter = PersonGestures.SetRateOne
																	},

																	// 2.☆2
																	new PersonFileMenuItemViewModel(2)
																	{
																		MenuCommand = PersonCommandManager.PersonViewRelayCommand,
																		MenuCommandParameter = PersonGestures.SetRateTwo
																	},

																	// 3.☆3
																	new PersonFileMenuItemViewModel(3)
																	{
																		MenuCommand = PersonCommandManager.PersonViewRelayCommand,
																		MenuCommandParameter = PersonGestures.SetRateThree
																	},

																	// 4.☆4
																	new PersonFileMenuItemViewModel(4)
																	{
																		MenuCommand = PersonCommandManager.PersonViewRelayCommand,
																		MenuCommandParameter = PersonGestures.SetRateFour
																	},

																	// 5.☆5
																	new PersonFileMenuItemViewModel(5)
																	{
																		MenuCommand = PersonCommandManager.PersonViewRelayCommand,
																		MenuCommandParameter = PersonGestures.SetRateFive
																	}
																}
													}
												}
							}
						};
        }

        #region プロパティ
        /// <summary>
        /// ナビゲーションウィンドウ表示ViewModel
        /// </summary>
        public FileMenuItemViewModel NavigateWindowMenuItemViewModel
        {
            get
            {
                return this.navigateWindowMenuItemViewModel;
            }

            // The setter swaps the item inside the top-level list. The old item is removed if it
            // is present, and the new one is appended at the end. Example: setting A and then B
            // leaves the list as File, Edit, View, Image, B. Assigning the same reference does
            // nothing, and assigning null only removes.
            set
            {
                if (this.navigateWindowMenuItemViewModel == value)
                {
                    return;
                }

                if (this.navigateWindowMenuItemViewModel != null)
                {
                    if (this.PersonFileMenuItemViewModels.Contains(this.navigateWindowMenuItemViewModel))
                    {
                        this.PersonFileMenuItemViewModels.Remove(this.navigateWindowMenuItemViewModel);
                    }
                }

                this.navigateWindowMenuItemViewModel = value;
                if (this.navigateWindowMenuItemViewModel != null)
                {
                    this.PersonFileMenuItemViewModels.Add(this.navigateWindowMenuItemViewModel);
                }
            }
        }

        /// <summary>
        /// ヘルプウィンドウ表示ViewModel
        /// </summary>
        public FileMenuItemViewModel HelpMenuItemViewModel
        {
            get
            {
                return this.helpMenuItemViewModel;
            }

            // Same swap rule as NavigateWindowMenuItemViewModel. The position follows the order of
            // assignment, so a help item set after the navigation item is listed after it.
            set
            {
                if (this.helpMenuItemViewModel == value)
                {
                    return;
                }

                if (this.helpMenuItemViewModel != null)
                {
                    if (this.PersonFileMenuItemViewModels.Contains(this.helpMenuItemViewModel))
                    {
                        this.PersonFileMenuItemViewModels.Remove(this.helpMenuItemViewModel);
                    }
                }

                this.helpMenuItemViewModel = value;
                if (this.helpMenuItemViewModel != null)
                {
                    this.PersonFileMenuItemViewModels.Add(this.helpMenuItemViewModel);
                }
            }
        }

        /// <summary>
        /// ツールウィンドウ表示ViewModel
        /// </summary>
        public FileMenuItemViewModel ToolMenuItemViewModel
        {
            get
            {
                return this.toolMenuItemViewModel;
            }

            // Same swap rule as the other two setters. Replacing the tool item moves it to the end
            // of the list, after any navigation or help item already present.
            set
            {
                if (this.toolMenuItemViewModel == value)
                {
                    return;
                }

                if (this.toolMenuItemViewModel != null)
                {
                    if (this.PersonFileMenuItemViewModels.Contains(this.toolMenuItemViewModel))
                    {
                        this.PersonFileMenuItemViewModels.Remove(this.toolMenuItemViewModel);
                    }
                }

                this.toolMenuItemViewModel = value;
                if (this.toolMenuItemViewModel != null)
                {
                    this.PersonFileMenuItemViewModels.Add(this.toolMenuItemViewModel);
                }
            }
        }

        #endregion

        /// <summary>
        /// レーティングの選択状態を変更する
        /// </summary>
        /// <param name="rate">選択状態のレート</param>
        internal void ChangeFileMenuRate(int rate)
        {
            // The Image menu is found by comparing each top-level header with
            // Resources.FileMenuImage. Example: with rate 3, the ☆3 child is checked and ☆0, 1, 2,
            // 4 and 5 are cleared. With a rate outside 0 to 5, every rating child is cleared.
            // Unlike the constructor, a rate of 0 checks the ☆0 entry here.
            foreach (FileMenuItemViewModel item in this.PersonFileMenuItemViewModels)
            {
                if (item.Header != Resources.FileMenuImage)
                {
                    continue;
                }

                // The foreach cast and the (int) unboxing work because every child of the rating
                // item is built with the int constructor.
                foreach (PersonFileMenuItemViewModel level in item.Children[0].Children)
                {
                    if ((int)level.Value == rate)
                    {
                        level.IsChecked = true;
                    }
                    else
                    {
                        level.IsChecked = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// ファイルメニューを作成する際に使用するViewModelクラス
    /// </summary>
    internal class PersonFileMenuItemViewModel : FileMenuItemViewModel
    {
        /// <summary> 初期化済みフラグ </summary>
        private bool isInitialized;

        /// <summary>
        /// 表示データモデル
        /// </summary>
        private PersonCurrentDataModel CurrentDataModel
        {
            get
            {
                // Every instance reads the same PersonAddOnMain.CurrentDataModel, so all menu
                // entries observe and subscribe to a single shared data model.
                return PersonAddOnMain.CurrentDataModel;
            }
        }

        /// <summary>
        /// メニューアイテムのヘッダー描画方法のタイプ
        /// </summary>
        public PersonFileMenuItemsHeaderDataTemplateSelector.FileMenuHeaderType FileMenuItemHeaderType
        {
            // Assigned only by the constructors. In this file, rating entries get Level and every
            // other entry gets Text.
            get;
            private set;
        }

        /// <summary>
        /// 処理のパラメータ
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// ファイルメニューの レートの段数
        /// </summary>
        public int MaxRateValue { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="level"> 初期化するレート数</param>
        public PersonFileMenuItemViewModel(int level)
            : this(string.Empty, level , PersonFileMenuItemsHeaderDataTemplateSelector.FileMenuHeaderType.Level, PersonConstants.DefaultMaxRate)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="header">ヘッダーで表示される文字列</param>
        /// <param name="value">パラメータ</param>
        /// <param name="headerType">FileMenuHeaderType列挙型</param>
        public PersonFileMenuItemViewModel(string header, object value, PersonFileMenuItemsHeaderDataTemplateSelector.FileMenuHeaderType headerType)
            : this(header, value, headerType, PersonConstants.DefaultMaxRate)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="header">ヘッダーで表示される文字列</param>
        /// <param name="value">パラメータ</param>
        /// <param name="headerType">FileMenuHeaderType列挙型</param>
        /// <param name="maxRate">最大レート</param>
        public PersonFileMenuItemViewModel(string header, object value, PersonFileMenuItemsHeaderDataTemplateSelector.FileMenuHeaderType headerType, int maxRate)
        {
            // Both shorter constructors chain to this one and pass PersonConstants.DefaultMaxRate
            // as maxRate. The int constructor also passes an empty header and the Level header
            // type.
            this.Header = header;
            this.Value = value;
            this.FileMenuItemHeaderType = headerType;
            this.MaxRateValue = maxRate;
            // The subscription is made in the constructor, not in OnInitialize. OnUninitialize
            // removes it only if the item was initialized and its Value is not null.
            this.CurrentDataModel.PropertyChanged += this.CurrentDataModelPropertyChanged;

            // The runtime type of Value chooses which current-model property is compared. A match
            // sets IsChecked to true, while a mismatch leaves the check state as the base class
            // starts it.
            if (this.Value is ThumbnailMode)
            {
                // サムネイル表示の切り替え
                if ((ThumbnailMode)this.Value == this.CurrentDataModel.CurrentThumbnailMode)
                {
                    this.IsChecked = true;
                }
            }
            else if (this.Value is SortType)
            {
                // ソート種類の切り替え
                if ((SortType)this.Value == this.CurrentDataModel.CurrentSortType)
                {
                    this.IsChecked = true;
                }
            }
            else if (this.Value is SortOrder)
            {
                // ソート順の切り替え
                if ((SortOrder)this.Value == this.CurrentDataModel.CurrentSortOrder)
                {
                    this.IsChecked = true;
                }
            }
            else if (this.Value is int)
            {
                // お気に入りレーティングの切り替え
                if ((int)this.Value == this.CurrentDataModel.CurrentSelectedThumbnailsRate && this.CurrentDataModel.CurrentSelectedThumbnailsRate > 0)
                {
                    // The rate must also be above zero here, so the ☆0 entry is never checked at
                    // construction, even when the current rate is 0.
                    this.IsChecked = true;
                }
            }
        }

        #region ViewModelBase

        /// <summary>
        /// 初期化処理
        /// </summary>
        protected override void OnInitialize()
        {
            // This only sets the flag and calls the base. The data model subscription was made in
            // the constructor, so it is not renewed when the item is initialized again after
            // OnUninitialize.
            if (this.isInitialized)
            {
                return;
            }

            this.isInitialized = true;
            base.OnInitialize();
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        protected override void OnUninitialize()
        {
            if (!this.isInitialized)
            {
                return;
            }

            if (this.Value != null)
            {
                // After this, the entry no longer follows data model changes, even if it is
                // initialized again later.
                this.CurrentDataModel.PropertyChanged -= this.CurrentDataModelPropertyChanged;
            }

            base.OnUninitialize();
            this.isInitialized = false;
        }

        /// <summary>
        /// アクティブになる時に呼ばれ、Visibilityを変更する
        /// </summary>
        protected override void OnEnter()
        {
            base.OnEnter();
            // Visibility follows the active state, matching the pattern of the owning menu view
            // model.
            this.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 非アクティブになる時に呼ばれ、Visibilityを変更する
        /// </summary>
        protected override void OnLeave()
        {
            base.OnLeave();
            this.Visibility = Visibility.Collapsed;
        }
        #endregion

        /// <summary>
        /// データモデルのプロパティ変更時処理
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">変更プロパティ</param>
        private void CurrentDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A VAException is rethrown unchanged. An OutOfMemoryException is wrapped in
            // VAOutOfMemoryException and any other exception in VAUnknownException, each carrying
            // the original message and inner exception, so the data model's PropertyChanged raiser
            // receives them.
            try
            {
                // Property names are matched as literal strings, so a change to these names in the
                // data model would stop the rechecks without any error. Each case skips entries
                // whose Value has a different type, then checks only the entry equal to the
                // current value, so at most one entry per group stays checked.
                switch (e.PropertyName)
                {
                    // レーティングの切り替え
                    case "PersonSelectedThumbnailRate":

                        // Unlike construction, a current rate of 0 does check the ☆0 entry here.
                        if (!(this.Value is int))
                        {
                            break;
                        }

                        if ((int)this.Value == this.CurrentDataModel.CurrentSelectedThumbnailsRate)
                        {
                            this.IsChecked = true;
                        }
                        else
                        {
                            this.IsChecked = false;
                        }

                        break;

                    // ソート順の切り替え
                    case "PersonSortOrder":

                        if (!(this.Value is SortOrder))
                        {
                            break;
                        }

                        if ((SortOrder)this.Value == this.CurrentDataModel.CurrentSortOrder)
                        {
                            this.IsChecked = true;
                        }
                        else
                        {
                            this.IsChecked = false;
                        }

                        break;

                    // ソート種類の切り替え
                    case "PersonSortType":

                        if (!(this.Value is SortType))
                        {
                            break;
                        }

                        if ((SortType)this.Value == this.CurrentDataModel.CurrentSortType)
                        {
                            this.IsChecked = true;
                        }
                        else
                        {
                            this.IsChecked = false;
                        }

                        break;

                    // サムネイル表示の切り替え
                    case "PersonThumbnailMode":

                        if (!(this.Value is ThumbnailMode))
                        {
                            break;
                        }

                        if ((ThumbnailMode)this.Value == this.CurrentDataModel.CurrentThumbnailMode)
                        {
                            this.IsChecked = true;
                        }
                        else
                        {
                            this.IsChecked = false;
                        }

                        break;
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
    }
}
