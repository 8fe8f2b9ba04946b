/*
 * Builds two menus for the exclusion person view: a main context menu, stored in the inherited
 * ContextMenuItemViewModels, and a shorter detail-view menu, stored in
 * DetailViewContextMenuItemViewModels. OnInitialize builds both lists and calls Initialize on each
 * top-level item. OnUninitialize calls Uninitialize on each item and sets both lists to null. The
 * isInitialized flag makes repeated calls to either method do nothing until the other one has run.
 * Every item uses the same PersonCommandManager.PersonViewRelayCommand and differs only by the
 * PersonGestures value passed as its command parameter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Command;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Person.Main.Data;
using Selnevel.VeinApp.FuncUnit.Person.Main.DataTemplateSelectors;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.ExclusionPerson.ViewModels
{
    /// <summary>
    /// ExclusionPersonViewのコンテキストメニューのビューモデル クラスです。
    /// </summary>
    /// <see cref="PersonContextMenuViewModel"/>
    internal class ExclusionPersonViewContextMenuViewModel : PersonContextMenuViewModel
    {
        #region フィールド
        /// <summary>
        /// 初期化済みかどうか。
        /// </summary>
        private bool isInitialized;
        #endregion

        #region プロパティ
        /// <summary>
        /// 詳細表示画面のコンテキストメニュービューモデルのコレクションを取得する。
        /// </summary>
        public IList<ContextMenuItemViewModel> DetailViewContextMenuItemViewModels
        {
            // Null before OnInitialize runs and after OnUninitialize runs; in between it holds the
            // list built by CreateDetailViewContextMenuItems.
            get;
            private set;
        }
        #endregion

        #region 構築
        /// <summary>
        /// <see cref="ExclusionPersonViewContextMenuViewModel"/>の新しいインスタンスを初期化する。
        /// </summary>
        public ExclusionPersonViewContextMenuViewModel()
        {
            // Starting at false lets the first OnInitialize build the menus and lets
            // OnUninitialize do nothing if it is called first.
            isInitialized = false;
        }
        #endregion

        #region メソッド


        #region Initialize/Uninitialize
        /// <summary>
        /// 初期化を行う
        /// </summary>
        /// <remarks>System.Exceptionが発生した場合はスローする</remarks>
        protected override void OnInitialize()
        {
            // The catch only rethrows with throw;, so any exception from building or initializing
            // items reaches the caller with its stack intact. Because isInitialized is set to true
            // only at the end, a failed attempt leaves it false, and the next call rebuilds both
            // lists from scratch.
            try
            {
                // A second OnInitialize returns here, so the existing item instances are kept
                // rather than replaced.
                if (isInitialized)
                {
                    return;
                }


                // This must run before the loop below, which reads the list this call assigns.
                CreateContextMenuChildren();

                // Initialize is called on top-level entries only; the
                // ExclusionPersonViewContextMenuItemViewModel entries inside each Children
                // collection are not visited by this loop.
                if (ContextMenuItemViewModels != null)
                {
                    // 各ViewModelにひもづくViewの表示とデータを初期化する
                    foreach (var item in ContextMenuItemViewModels)
                    {
                        item.Initialize();
                    }
                }

                // The detail list is built only after every main-list item has initialized; if one
                // of those throws, the detail list is never created.
                CreateDetailViewContextMenuItems();

                if (DetailViewContextMenuItemViewModels != null)
                {
                    // 各ViewModelにひもづくViewの表示とデータを初期化する
                    foreach (var item in DetailViewContextMenuItemViewModels)
                    {
                        item.Initialize();
                    }
                }

                // The flag is set only once both lists exist and all their top-level items have
                // initialized.
                isInitialized = true;


            }
            catch (Exception)
            {

                throw;
            }

        }



        /// <summary>
        /// 終了処理を行う。
        /// </summary>
        /// <remarks>System.Exceptionが発生した場合はスローする</remarks>
        protected override void OnUninitialize()
        {
            // The catch only rethrows. If an item's Uninitialize throws, the lists are not set to
            // null and isInitialized stays true, so a later OnUninitialize tries again from the
            // start.
            try
            {
                // Calling this before OnInitialize, or twice in a row, does nothing.
                if (!isInitialized)
                {
                    return;
                }

                if (ContextMenuItemViewModels != null)
                {
                    // 各ViewModelにひもづくViewのデータを終了する
                    foreach (var item in ContextMenuItemViewModels)
                    {
                        item.Uninitialize();
                    }
                }

                // Dropping the list means the next OnInitialize creates new item instances instead
                // of reusing these.
                ContextMenuItemViewModels = null;

                if (DetailViewContextMenuItemViewModels != null)
                {
                    // 各ViewModelにひもづくViewのデータを終了する
                    foreach (var item in DetailViewContextMenuItemViewModels)
                    {
                        item.Uninitialize();
                    }
                }

                // After this line, DetailViewContextMenuItemViewModels is null again, as it was
                // before initialization.
                DetailViewContextMenuItemViewModels = null;

                // Resetting the flag lets a later OnInitialize rebuild both menus.
                isInitialized = false;
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// コンテキストメニュー <see cref="MenuItem"/> の子項目ビューモデルのコレクションを作成する。
        /// </summary>
        /// <remarks>
        /// 子項目を持つコンテキストメニュー項目には、<see cref="ContextMenuItemViewModel"/> のコレクションをバインドさせる。
        /// その<see cref="ContextMenuItemViewModel"/> の <see cref="ContextMenuItemViewModel.Children"/> の値を <see cref="ContextMenuItemViewModel"/> のコレクションで設定する。
        /// </remarks>
        protected override void CreateContextMenuChildren()
        {
            // Entries appear in the order they are added: Open, Print, Select All, Open File
            // Location, People, Sort, Favorite, Correct/Enhance and Special Filters. The
            // true-constructed entries fall between some of them, giving 13 top-level entries in
            // all.
            var menuItemViewModels = new List<ContextMenuItemViewModel>();

            menuItemViewModels.Add(new ContextMenuItemViewModel()
            {
                Header = FuncUnit.Person.Main.Properties.Resources.ContextMenuOpen,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.Open
            });
            // Built with true and given no header or command, unlike the command entries around
            // it; it sits between groups of commands.
            menuItemViewModels.Add(new ContextMenuItemViewModel(true));

            // 印刷
            menuItemViewModels.Add(new ContextMenuItemViewModel()
            {
                Header = FuncUnit.Person.Main.Properties.Resources.ContextMenuPrint,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.Print
            });

            menuItemViewModels.Add(new ContextMenuItemViewModel(true));

            // 全て選択
            menuItemViewModels.Add(new ContextMenuItemViewModel()
            {
                Header = FuncUnit.Person.Main.Properties.Resources.ContextMenuSelectAll,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.ContextMenuSelectAll
            });

            menuItemViewModels.Add(new ContextMenuItemViewModel(true));

            // ファイルの場所を開く
            menuItemViewModels.Add(new ContextMenuItemViewModel()
            {
                Header = FuncUnit.Person.Main.Properties.Resources.ContextMenuOpenFileLocation,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.OpenFolder
            });

            // 人物サムネイルモード
            menuItemViewModels.Add(new ContextMenuItemViewModel()
            {
                Header = FuncUnit.Person.Main.Properties.Resources.ContextMenuPeople,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.PersonThumbnailMode,
                Children = new System.Collections.ObjectModel.ObservableCollection<ContextMenuItemViewModel>()
                {
                    new ExclusionPersonViewContextMenuItemViewModel(                            // 顔領域のみ
                        FuncUnit.Person.Main.Properties.Resources.ContextMenuShowFaceAreaOnly,
                        ThumbnailMode.Face,
                        ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text)
                        {
                            // Each child passes its ThumbnailMode value to the constructor and has
                            // its own gesture (face-only or whole-file). The parent entry carries
                            // a separate PersonThumbnailMode gesture.
                            MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                            MenuCommandParameter = PersonGestures.PersonFaceThumbnailMode
                        },
                    new ExclusionPersonViewContextMenuItemViewModel(                            // ファイル全体
                        FuncUnit.Person.Main.Properties.Resources.ContextMenuShowEntirePhoto,
                        ThumbnailMode.File,
                        ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text)
                        {
                            MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                            MenuCommandParameter = PersonGestures.PersonFileThumbnailMode
                        }
                }
            });

            // ソート
            menuItemViewModels.Add(new ContextMenuItemViewModel()
            {
                Header = FuncUnit.Person.Main.Properties.Resources.ContextMenuSort,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.ContextMenuSetSort,
                Children = new System.Collections.ObjectModel.ObservableCollection<ContextMenuItemViewModel>()
                {
                    // 更新日時
                    new ExclusionPersonViewContextMenuItemViewModel(
                        FuncUnit.Person.Main.Properties.Resources.ContextMenuSortDate,
                        SortType.Date,
                        ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text)
                    {
                        // The Sort submenu has six children: three SortType entries (Date,
                        // Extension, Name), a true-constructed entry, then Ascending and
                        // Descending SortOrder entries. The entry labeled as type uses
                        // SortType.Extension.
                        MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                        MenuCommandParameter = PersonGestures.ContextMenuSortDate
                    },

                    // 種類
                    new ExclusionPersonViewContextMenuItemViewModel(
                        FuncUnit.Person.Main.Properties.Resources.ContextMenuSortType,
                         SortType.Extension,
                        ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text)
                    {
                        MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                        MenuCommandParameter = PersonGestures.ContextMenuSortType
                    },

                    // 名前
                    new ExclusionPersonViewContextMenuItemViewModel(
                        FuncUnit.Person.Main.Properties.Resources.ContextMenuSortName,
                         SortType.Name,
                        ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text)
                    {
                        MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                        MenuCommandParameter = PersonGestures.ContextMenuSortName
                    },

                    new ContextMenuItemViewModel(true),

                    // 昇順で並べ替えるコンテキストメニュー項目を作成する。
                    new ExclusionPersonViewContextMenuItemViewModel(
                        FuncUnit.Person.Main.Properties.Resources.ContextMenuSortAscending,
                         SortOrder.Ascending,
                        ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text)
                    {
                        MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                        MenuCommandParameter = PersonGestures.ContextMenuSortAscendingOrder
                    },
                    // 降順で並べ替えるコンテキストメニュー項目を作成する。
                    new ExclusionPersonViewContextMenuItemViewModel(
                        FuncUnit.Person.Main.Properties.Resources.ContextMenuSortDescending,
                         SortOrder.Descending,
                        ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text)
                    {
                        MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                        MenuCommandParameter = PersonGestures.ContextMenuSortDescendingOrder
                    }
                }
            });

            // This entry separates the Sort group from the Favorite group.
            menuItemViewModels.Add(new ContextMenuItemViewModel(true));

            // お気に入り
            menuItemViewModels.Add(new ContextMenuItemViewModel()
            {
                Header = FuncUnit.Person.Main.Properties.Resources.ContextMenuFavorite,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.SetFavorites,
                Children = new System.Collections.ObjectModel.ObservableCollection<ContextMenuItemViewModel>()
                {
                    new ExclusionPersonViewContextMenuItemViewModel(
                        // 0 レーティング
                            0)
                            {
                                // The Favorite submenu has six rating children. The constructor
                                // takes a rating from 0 to 5, and each child pairs it with the
                                // matching SetRate gesture, for example 3 with SetRateThree.
                                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                                MenuCommandParameter = PersonGestures.SetRateZero
                            },

                    new ExclusionPersonViewContextMenuItemViewModel(
                        // 1 レーティング
                            1)
                            {
                                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                                MenuCommandParameter = PersonGestures.SetRateOne
                            },

                    new ExclusionPersonViewContextMenuItemViewModel(
                        // 2 レーティング
                             2)
                            {
                                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                                MenuCommandParameter = PersonGestures.SetRateTwo
                            },

                    new ExclusionPersonViewContextMenuItemViewModel(
                        // 3 レーティング
                             3)
                            {
                                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                                MenuCommandParameter = PersonGestures.SetRateThree
                            },

                    new ExclusionPersonViewContextMenuItemViewModel(
                        // 4 レーティング
                             4)
                            {
                                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                                MenuCommandParameter = PersonGestures.SetRateFour
                            },

                    new ExclusionPersonViewContextMenuItemViewModel(
                        // 5 レーティング
                             5)
                            {
                                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                                MenuCommandParameter = PersonGestures.SetRateFive
                            },
                }
            });

            // イメージ補正
            menuItemViewModels.Add(new ContextMenuItemViewModel()
            {
                Header = FuncUnit.Person.Main.Properties.Resources.ContextMenuCorrectEnhance,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.ImageFix
            });

            // 特殊フィルター
            menuItemViewModels.Add(new ContextMenuItemViewModel()
            {
                Header = FuncUnit.Person.Main.Properties.Resources.ContextMenuSpecialFilters,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.Effect
            });


            // The list is assigned only after every entry is added, so an exception partway
            // through leaves the property with its previous value.
            ContextMenuItemViewModels = menuItemViewModels;
        }

        /// <summary>
        /// 詳細表示画面のコンテキストメニューの項目ビューモデルのコレクションを作成する。
        /// </summary>
        /// <remarks>
        /// 子項目を持つコンテキストメニュー項目には、<see cref="ContextMenuItemViewModel"/> のコレクションをバインドさせる。
        /// その<see cref="ContextMenuItemViewModel"/> の <see cref="ContextMenuItemViewModel.Children"/> の値を <see cref="ContextMenuItemViewModel"/> のコレクションで設定する。
        /// </remarks>
        private void CreateDetailViewContextMenuItems()
        {
            // Compared with the main menu, this list starts with Delete instead of Open and has no
            // Select All, People or Sort entries. It has 9 top-level entries: Delete, Print, Open
            // File Location and Favorite, Correct/Enhance and Special Filters, with three
            // true-constructed entries between the first four.
            var menuItemViewModels = new List<ContextMenuItemViewModel>();

            // 削除
            menuItemViewModels.Add(new ContextMenuItemViewModel()
            {
                Header = FuncUnit.Person.Main.Properties.Resources.ContextMenuDelete,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.Delete
            });

            // Each true-constructed entry here follows Delete, Print and Open File Location, so
            // each of those three commands stands in its own group.
            menuItemViewModels.Add(new ContextMenuItemViewModel(true));

            // 印刷
            menuItemViewModels.Add(new ContextMenuItemViewModel()
            {
                Header = FuncUnit.Person.Main.Properties.Resources.ContextMenuPrint,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.Print
            });

            menuItemViewModels.Add(new ContextMenuItemViewModel(true));

            // ファイルの場所を開く
            menuItemViewModels.Add(new ContextMenuItemViewModel()
            {
                Header = FuncUnit.Person.Main.Properties.Resources.ContextMenuOpenFileLocation,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.OpenFolder
            });

            menuItemViewModels.Add(new ContextMenuItemViewModel(true));

            // お気に入り
            menuItemViewModels.Add(new ContextMenuItemViewModel()
            {
                Header = FuncUnit.Person.Main.Properties.Resources.ContextMenuFavorite,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.SetFavorites,
                Children = new System.Collections.ObjectModel.ObservableCollection<ContextMenuItemViewModel>()
                {
                    new ExclusionPersonViewContextMenuItemViewModel(
                        // 0 レーティング
                            0)
                            {
                                // These rating children are new instances, separate from the main
                                // menu's Favorite submenu, so initializing or uninitializing one
                                // list does not touch the other's items.
                                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                                MenuCommandParameter = PersonGestures.SetRateZero
                            },

                    new ExclusionPersonViewContextMenuItemViewModel(
                        // 1 レーティング
                            1)
                            {
                                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                                MenuCommandParameter = PersonGestures.SetRateOne
                            },

                    new ExclusionPersonViewContextMenuItemViewModel(
                        // 2 レーティング
                             2)
                            {
                                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                                MenuCommandParameter = PersonGestures.SetRateTwo
                            },

                    new ExclusionPersonViewContextMenuItemViewModel(
                        // 3 レーティング
                             3)
                            {
                                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                                MenuCommandParameter = PersonGestures.SetRateThree
                            },

                    new ExclusionPersonViewContextMenuItemViewModel(
                        // 4 レーティング
                             4)
                            {
                                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                                MenuCommandParameter = PersonGestures.SetRateFour
                            },

                    new ExclusionPersonViewContextMenuItemViewModel(
                        // 5 レーティング
                             5)
                            {
                                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                                MenuCommandParameter = PersonGestures.SetRateFive
                            },
                }
            });

            // イメージ補正
            menuItemViewModels.Add(new ContextMenuItemViewModel()
            {
                Header = FuncUnit.Person.Main.Properties.Resources.ContextMenuCorrectEnhance,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.ImageFix
            });

            // 特殊フィルター
            menuItemViewModels.Add(new ContextMenuItemViewModel()
            {
                Header = FuncUnit.Person.Main.Properties.Resources.ContextMenuSpecialFilters,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.Effect
            });

            // As in the main menu, the list is published only after it is complete.
            DetailViewContextMenuItemViewModels = menuItemViewModels;
        }
        #endregion

        #endregion
    }
}
