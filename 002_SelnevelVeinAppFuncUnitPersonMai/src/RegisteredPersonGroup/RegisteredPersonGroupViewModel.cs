/*
 * Keeps two collections in step: PersonDataViewModelList of person view models and the inherited
 * ThumbnailViewItemViewModels of their primary face view models. Assigning the person list raises
 * PropertyChanged, whose handler rebuilds the thumbnails from it. After that, a CollectionChanged
 * handler copies a change in either collection to the other. Each handler unhooks the opposite
 * handler while it writes and rehooks it in finally, so a change is copied once and does not
 * bounce back. OnUninitialize unhooks every handler before clearing and dropping both collections.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Command;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPersonGroup
{/// <summary>
 /// 登録済み人物リストのViewModel
 /// </summary>
    internal class RegisteredPersonGroupViewModel : ListBoxViewModel
    {
        #region メンバ
        /// <summary>表示変更コマンド</summary>
        public RegisteredPersonViewChangeCommand RegisteredPersonViewChangeCommand { get; set; }
        /// <summary>人物データリスト</summary>
        private ObservableCollection<PersonDataViewModel> _PersonDataViewModelList;
        /// <summary>コントローラインスタンス</summary>
        private PersonViewControllerBase Controller;
        #endregion

        #region プロパティ
        /// <summary>
        /// 人物データリストプロパティ
        /// </summary>
        public ObservableCollection<PersonDataViewModel> PersonDataViewModelList
        {
            get
            {
                return this._PersonDataViewModelList;
            }

            set
            {
                // The handler is removed from the current list first and added again below to
                // whatever list is held afterwards, so assigning the same list again leaves one
                // subscription instead of two.
                if (this._PersonDataViewModelList != null)
                {
                    this._PersonDataViewModelList.CollectionChanged -= this.OnPersonDataViewModelListCollectionChanged;
                }

                if (this._PersonDataViewModelList != value)
                {
                    this._PersonDataViewModelList = value;

                    // This notification runs OnRegisteredPersonGroupViewModelPropertyChanged,
                    // which rebuilds the thumbnails from the new list; it is raised only when the
                    // reference changes.
                    this.OnPropertyChanged("PersonDataViewModelList");
                }

                if (this._PersonDataViewModelList != null)
                {
                    this._PersonDataViewModelList.CollectionChanged += this.OnPersonDataViewModelListCollectionChanged;
                }
            }
        }
        #endregion

        #region 公開メソッド
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="controller">コントローラのインスタンス</param>
        public RegisteredPersonGroupViewModel(PersonViewControllerBase controller)
        {
      		if (controller == null)
			{
       			throw new ArgumentNullException("controller");
			}
			// The controller stored here is the same one handed to the view change command at the
			// end of the constructor.
			this.Controller = controller;
			this.HeaderHeight = 0;

			this.PanelPadding = new Thickness(6, 5, 0, 0);

			this.ThumbnailListBoxMargin = new Thickness(0, 0, 0, 0);

            // Subscribed before any list is assigned, so the first assignment of
            // PersonDataViewModelList already fills the thumbnails.
            this.PropertyChanged += this.OnRegisteredPersonGroupViewModelPropertyChanged;
            this.RegisteredPersonViewChangeCommand = new RegisteredPersonViewChangeCommand(this.Controller);

        }
        #endregion

        #region 非公開メソッド
        /// <summary>
        /// プロパティ変更ハンドラ
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnRegisteredPersonGroupViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == "PersonDataViewModelList")
                {
                    // The reverse handler is detached during the rebuild; otherwise Clear and each
                    // Add would be copied back into the person list while the foreach below
                    // enumerates it.
                    this.ThumbnailViewItemViewModels.CollectionChanged -= this.OnPrimaryFaceDataViewModelListCollectionChanged;
                    this.ThumbnailViewItemViewModels.Clear();
                    // The thumbnails end in the same order as the persons, one primary face per
                    // person.
                    foreach (var personData in this.PersonDataViewModelList)
                    {
                        this.ThumbnailViewItemViewModels.Add(personData.PrimaryFaceDataViewModel);
                    }

                    this.ThumbnailViewItemViewModels.CollectionChanged += this.OnPrimaryFaceDataViewModelListCollectionChanged;
                }
            }
            catch (VAException)
            {
                // Application exceptions pass through unchanged, out-of-memory is wrapped in
                // VAOutOfMemoryException and any other exception in VAUnknownException, each
                // keeping the caught exception as inner exception.
                throw;
            }
            catch (OutOfMemoryException exp)
            {
                throw new VAOutOfMemoryException(exp.Message, exp);
            }
            catch (Exception exp)
            {
                throw new VAUnknownException(exp.Message, exp);
            }
        }

        /// <summary>
        /// 人物データコレクション変更ハンドラ
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnPersonDataViewModelListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // Items map one-to-one, person to PrimaryFaceDataViewModel, so adds and removes
                // mirror each other; the reverse handler is off while mirroring.
                this.ThumbnailViewItemViewModels.CollectionChanged -= this.OnPrimaryFaceDataViewModelListCollectionChanged;
                // Add and Remove copy only the changed items; e.g. adding person C to [A, B]
                // appends C's primary face to the thumbnails, and removing A removes A's face
                // wherever it sits.
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    foreach (PersonDataViewModel personData in e.NewItems)
                    {
                        this.ThumbnailViewItemViewModels.Add(personData.PrimaryFaceDataViewModel);
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    foreach (PersonDataViewModel personData in e.OldItems)
                    {
                        this.ThumbnailViewItemViewModels.Remove(personData.PrimaryFaceDataViewModel);
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Reset ||
                      e.Action == NotifyCollectionChangedAction.Move ||
                      e.Action == NotifyCollectionChangedAction.Replace)
                {
                    // Reset, Move and Replace refill the thumbnails from the whole person list.
                    this.ThumbnailViewItemViewModels.Clear();
                    // Rebuilding in person-list order keeps the two lists aligned index by index
                    // after a move or replacement.
                    foreach (PersonDataViewModel personData in this.PersonDataViewModelList)
                    {
                        this.ThumbnailViewItemViewModels.Add(personData.PrimaryFaceDataViewModel);
                    }
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exp)
            {
                throw new VAOutOfMemoryException(exp.Message, exp);
            }
            catch (Exception exp)
            {
                throw new VAUnknownException(exp.Message, exp);
            }
            finally
            {
                // Reattaching in finally restores the reverse sync even when the body throws.
                this.ThumbnailViewItemViewModels.CollectionChanged += this.OnPrimaryFaceDataViewModelListCollectionChanged;
            }
        }

        /// <summary>
        /// 代表顔データコレクション変更ハンドラ
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnPrimaryFaceDataViewModelListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // This handler mirrors the person-list handler: thumbnail changes reach the person
                // list through each face's PersonDataViewModel, with the forward handler detached
                // meanwhile.
                this.PersonDataViewModelList.CollectionChanged -= this.OnPersonDataViewModelListCollectionChanged;
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    foreach (FaceDataViewModel face in e.NewItems)
                    {
                        this.PersonDataViewModelList.Add(face.PersonDataViewModel);
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    foreach (FaceDataViewModel face in e.OldItems)
                    {
                        this.PersonDataViewModelList.Remove(face.PersonDataViewModel);
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Reset ||
                  e.Action == NotifyCollectionChangedAction.Move ||
                  e.Action == NotifyCollectionChangedAction.Replace)
                {
                    this.PersonDataViewModelList.Clear();
                    // After a reset, move or replace, the person list is rebuilt in thumbnail
                    // order.
                    foreach (FaceDataViewModel face in this.ThumbnailViewItemViewModels)
                    {
                        this.PersonDataViewModelList.Add(face.PersonDataViewModel);
                    }
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exp)
            {
                throw new VAOutOfMemoryException(exp.Message, exp);
            }
            catch (Exception exp)
            {
                throw new VAUnknownException(exp.Message, exp);
            }
            finally
            {
                this.PersonDataViewModelList.CollectionChanged += this.OnPersonDataViewModelListCollectionChanged;
            }
        }

        /// <summary>
        /// ViewModelの開放処理
        /// </summary>
        protected override void OnUninitialize()
        {
            // 表示変更コマンドの解放
            if (this.RegisteredPersonViewChangeCommand != null)
            {
                // The command is released first, independent of whether the collections still
                // exist.
                this.RegisteredPersonViewChangeCommand.Uninitialize();
                this.RegisteredPersonViewChangeCommand = null;
            }

            // The property handler is removed before PersonDataViewModelList is set to null below,
            // so that assignment does not run the rebuild over a null list.
            this.PropertyChanged -= this.OnRegisteredPersonGroupViewModelPropertyChanged;
            if (this._PersonDataViewModelList != null)
            {
                // With both collection handlers removed, the Clear below empties the person list
                // without touching the thumbnails, and the null assignment does not resubscribe
                // anything.
                this._PersonDataViewModelList.CollectionChanged -= this.OnPersonDataViewModelListCollectionChanged;
            }

            if (this.ThumbnailViewItemViewModels != null)
            {
                this.ThumbnailViewItemViewModels.CollectionChanged -= this.OnPrimaryFaceDataViewModelListCollectionChanged;
            }

            if (this.PersonDataViewModelList != null)
            {
                this.PersonDataViewModelList.Clear();
                this.PersonDataViewModelList = null;
            }

            if (this.ThumbnailViewItemViewModels != null)
            {
                // Base cleanup runs only while the thumbnail collection still exists, and that
                // collection is set to null afterwards.
                base.OnUninitialize();
                this.ThumbnailViewItemViewModels = null;
            }
        }
        #endregion
    }
}
