/*
 * Holds a list of person entries for subclasses and lets a caller attach one collection-changed
 * delegate to it. The PersonDataList and PersonDataListCollectionChangedDelegate setters both
 * detach the delegate from the current list, store the new value and attach again, so the delegate
 * follows the list currently held. OnUninitialize detaches the delegate, uninitializes and clears
 * every entry, and drops the list. AddPersonDatas appends entries one at a time.
 */
namespace Selnevel.VeinApp.FuncUnit.Person.Main.Model
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using Selnevel.VeinApp.Common.CommonClasses;
    using Selnevel.VeinApp.Common.Exceptions;
    using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
    using Selnevel.VeinApp.FuncUnit.Person.Main.Data;

    /// <summary>
    /// 個人モデル
    /// </summary>
    internal abstract class PersonModel : DataModelBase
    {
        /// <summary>
        /// 個人情報リスト
        /// </summary>
        private ObservableCollection<PersonData> _PersonDataList;

        /// <summary>
        /// PersonDataListコレクション変更通知ハンドラ
        /// </summary>
        public PersonDataListCollectionChanged _PersonDataListCollectionChangedDelegate;

        /// <summary>
        /// PersonDataListコレクション変更通知ハンドラの型
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">コレクション変更時に発生するイベント引数</param>
        public delegate void PersonDataListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e);

        /// <summary>
        /// 個人情報リスト
        /// </summary>
        public ObservableCollection<PersonData> PersonDataList
        {
            get
            {
                return this._PersonDataList;
            }

            protected set
            {
                // The test compares references, so assigning the list already held does nothing.
                // Removal comes before the field changes because it reads PersonDataList, which is
                // still the old list. Adding after the change attaches to the new one. With a null
                // list both helper calls skip.
                if (this._PersonDataList != value)
                {
                    // コレクション変更通知ハンドラをリムーブ
                    this.RemovePersonDataListCollectionChangedDelegate();
                    this._PersonDataList = value;
                    // コレクション変更通知ハンドラをアドオンする
                    this.AddPersonDataListCollectionChangedDelegate();
                    this.OnPropertyChanged("PersonDataList");
                }
            }
        }

        /// <summary>
        /// Removes a Person data list collection changed delegate.
        /// </summary>
        private void RemovePersonDataListCollectionChangedDelegate()
        {
            if (this.PersonDataList != null)
            {
                if (this.PersonDataListCollectionChangedDelegate != null)
                {
                    // The wrapper around Invoke of the stored delegate compares equal to the one
                    // added earlier, because delegate equality checks target and method. Removal
                    // matches only while the stored delegate is the instance that was attached.
                    this.PersonDataList.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.PersonDataListCollectionChangedDelegate.Invoke);
                }
            }
        }

        /// <summary>
        /// Adds to the a Person data list collection changed delegate.
        /// </summary>
        private void AddPersonDataListCollectionChangedDelegate()
        {
            if (this.PersonDataList != null)
            {
                if (this.PersonDataListCollectionChangedDelegate != null)
                {
                    this.PersonDataList.CollectionChanged += new NotifyCollectionChangedEventHandler(this.PersonDataListCollectionChangedDelegate.Invoke);
                }
            }
        }

        /// <summary>
        /// PersonDataListコレクション変更通知ハンドラ
        /// </summary>
        public PersonDataListCollectionChanged PersonDataListCollectionChangedDelegate
        {
            get
            {
                return this._PersonDataListCollectionChangedDelegate;
            }
            set
            {
                // This follows the same order as the list setter: detach the old delegate, store
                // the new one, then attach it. Assigning null only detaches.
                if (this._PersonDataListCollectionChangedDelegate != value)
                {
                    // コレクション変更通知ハンドラをリムーブ
                    this.RemovePersonDataListCollectionChangedDelegate();
                    this._PersonDataListCollectionChangedDelegate = value;
                    // コレクション変更通知ハンドラをアドオンする
                    this.AddPersonDataListCollectionChangedDelegate();
                    this.OnPropertyChanged("PersonDataListCollectionChangedDelegate");
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PersonModel" /> class.
        /// </summary>
        public PersonModel()
        {
            // 個人リストインスタンス生成
            this._PersonDataList = new ObservableCollection<PersonData>();
            // プロパティ変更通知ハンドラを追加
            this.PropertyChanged += new PropertyChangedEventHandler(this.OnPropertyChanged);
        }

        /// <summary>
        /// プロパティ変更イベント通知メソッド
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">プロパティ変更時に発生するイベント引数</param>
        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Every case only breaks, so apart from mapping exceptions this handler does no
                // work. Subclasses can override it to react.
                switch (e.PropertyName)
                {
                    // 個人情報リスト
                    case "PersonDataList":
                        {
                            break;
                        }

                    // 個人情報リストコレクション変更通知ハンドラ
                    case "PersonDataListCollectionChangedDelegate":
                        {
                            break;
                        }

                    default:
                        {
                            break;
                        }
                }
            }
            catch (VAException)
            {
                // VAException passes unchanged. OutOfMemoryException becomes
                // VAOutOfMemoryException and any other exception becomes VAUnknownException, each
                // with the original message and inner exception.
                throw;
            }
            catch (OutOfMemoryException e1)
            {
                throw new VAOutOfMemoryException(e1.Message, e1);
            }
            catch (Exception e1)
            {
                throw new VAUnknownException(e1.Message, e1);
            }
        }

        /// <summary>
        /// ユーザーリストをクリア
        /// </summary>
        protected override void OnUninitialize()
        {
            // 個人リストのクリア
            if (this.PersonDataList != null)
            {
                // Detaching before Clear keeps the Reset notification that Clear raises from
                // reaching the attached delegate.
                if (this.PersonDataListCollectionChangedDelegate != null)
                {
                    this.PersonDataList.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.PersonDataListCollectionChangedDelegate.Invoke);
                }

                foreach (PersonData personData in this.PersonDataList)
                {
                    // Each entry is uninitialized while it is still in the list, before the list
                    // is cleared.
                    personData.Uninitialize();
                }

                this.PersonDataList.Clear();
                // The field is set directly, so no PropertyChanged is raised. From here on
                // PersonDataList is null, so AddPersonDatas must be called before
                // uninitialization.
                this._PersonDataList = null;
            }

            // プロパティ変更通知ハンドラを削除
            this.PropertyChanged -= new PropertyChangedEventHandler(this.OnPropertyChanged);
        }

        /// <summary>
        /// Adds the person datas.
        /// </summary>
        /// <param name="personDatas">The person datas.</param>
        public void AddPersonDatas(PersonData[] personDatas)
        {
            // A null array is ignored, and an empty array adds nothing.
            if (personDatas == null)
            {
                return;
            }

            foreach (PersonData personData in personDatas)
            {
                // Entries are added one by one, so the attached delegate gets one Add notification
                // per entry; an array of three raises three. Null elements and duplicates are
                // added as given.
                this.PersonDataList.Add(personData);
            }
        }
    }
}
