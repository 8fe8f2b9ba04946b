/*
 * Holds an editable copy of a PersonObject's id, name, relationship, birthday and state as
 * notifying properties, together with a collection of faces whose changes are re-raised as a
 * FaceDataList property change. Each constructor puts a PersonObject in place before calling
 * Initialize, whose OnInitialize copies the values into the fields and creates FaceList;
 * OnUninitialize detaches the handler and drops the list. Setters notify only when the value
 * differs, and nothing here writes edited values back to PersonObject. GetFaceData searches
 * FaceList by face id and therefore needs the list to exist.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Exceptions;
using CASPERUtility;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.Data
{
    /// <summary>
    /// 人物のデータクラス。
    /// </summary>
    internal class PersonData : DataModelBase
    {
        /// <summary>
        /// _ID の実体。
        /// </summary>
        private int _ID;

        /// <summary>
        /// _Name の実体。
        /// </summary>
        private string _Name;

        /// <summary>
        /// _RelationshipType の実体。
        /// </summary>
        private int _RelationshipType;

        /// <summary>
        /// _Birthday の実体。
        /// </summary>
        private DateTime _Birthday;

        /// <summary>
        /// _PersonState の実体。
        /// </summary>
        private int _PersonState;

        /// <summary>
        /// _PrimaryFaceData の実体。
        /// </summary>
        private FaceData _PrimaryFaceData;

        /// <summary>
        /// _PersonObject の実体。
        /// </summary>
        private PersonObject _PersonObject;

        /// <summary>
        /// 人物IDを取得または設定します。
        /// </summary>
        public int ID
        {
            get
            {
                return _ID;
            }
            set
            {
                // Each setter of this class compares with != first, so assigning an equal value
                // raises no PropertyChanged.
                if (_ID != value)
                {
                    _ID = value;
                    OnPropertyChanged("ID");
                }
            }
        }

        /// <summary>
        /// 人物名を取得または設定します。
        /// </summary>
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// 続柄区分を取得または設定します。
        /// </summary>
        public int RelationshipType
        {
            get
            {
                return _RelationshipType;
            }
            set
            {
                if (_RelationshipType != value)
                {
                    _RelationshipType = value;
                    OnPropertyChanged("RelationshipType");
                }
            }
        }

        /// <summary>
        /// 誕生日を取得または設定します。
        /// </summary>
        public DateTime Birthday
        {
            get
            {
                return _Birthday;
            }
            set
            {
                if (_Birthday != value)
                {
                    _Birthday = value;
                    OnPropertyChanged("Birthday");
                }
            }
        }

        /// <summary>
        /// 人物の状態を取得または設定します。
        /// </summary>
        public int PersonState
        {
            get
            {
                return _PersonState;
            }
            set
            {
                if (_PersonState != value)
                {
                    _PersonState = value;
                    OnPropertyChanged("PersonState");
                }
            }
        }

        /// <summary>
        /// 主顔情報を取得または設定します。
        /// </summary>
        public FaceData PrimaryFaceData
        {
            get
            {
                return _PrimaryFaceData;
            }
            set
            {
                if (_PrimaryFaceData != value)
                {
                    _PrimaryFaceData = value;
                    OnPropertyChanged("PrimaryFaceData");
                }
            }
        }

        /// <summary>
        /// 顔データリストを取得します。
        /// </summary>
        public ObservableCollection<FaceData> FaceList { get; private set; }

        /// <summary>
        /// Nothing in this class assigns this list and its setter raises no notification, so it
        /// stays null until a caller sets it.
        /// </summary>
        public IList<string> FilePathList { get; set; }

        public PersonObject PersonObject
        {
            get
            {
                return _PersonObject;
            }
            set
            {
                if (_PersonObject != value)
                {
                    _PersonObject = value;
                    OnPropertyChanged("PersonObject");
                }
            }
        }

        /// <summary>
        /// 引数付きのコンストラクタ。
        /// </summary>
        /// <param name="personObject">人物オブジェクト</param>
        public PersonData(PersonObject personObject)
        {
            // Unlike the parameterless constructor, a null argument is rejected here rather than
            // replaced with an empty object.
            if (personObject == null)
            {
                throw new ArgumentNullException("personObject");
            }
            // The field is set before Initialize because OnInitialize reads every value from
            // PersonObject.
            _PersonObject = personObject;
            Initialize();
        }

        /// <summary>
        /// 引数なしのコンストラクタ。
        /// </summary>
        public PersonData()
        {
            // OnInitialize reads PersonObject, so an empty person object is set first.
            _PersonObject = new PersonObject();
            Initialize();
        }

        /// <summary>
        /// 初期化処理を行います。
        /// </summary>
        protected override void OnInitialize()
        {
            // Fields are written directly rather than through the setters, so initialization
            // raises no PropertyChanged.
            _ID = PersonObject.PersonId;
            // When the name is null the field is left unchanged, which is null for a freshly built
            // instance; String.Clone returns the same string instance.
            if (PersonObject.PersonName != null)
            {
                _Name = PersonObject.PersonName.Clone() as string;
            }
            // The relationship and the state are stored as their integer values through casts.
            _RelationshipType = (int)PersonObject.RelationshipType;
            // Birthday is nullable on the object; when it has no value the field keeps
            // default(DateTime).
            if (PersonObject.Birthday != null)
            {
                _Birthday = (DateTime)PersonObject.Birthday;
            }
            _PersonState = (int)PersonObject.PersonState;

            // A new collection is created on each initialization and subscribed, so any add,
            // remove, replace or clear raises the FaceDataList notification, not one named
            // FaceList.
            FaceList = new ObservableCollection<FaceData>();
            FaceList.CollectionChanged += FaceDataListCollectionChanged;
        }

        /// <summary>
        /// 終了処理を行います。
        /// </summary>
        protected override void OnUninitialize()
        {
            // The null check makes a repeated uninitialize do nothing; the handler is removed
            // before Clear so that clearing raises no FaceDataList notification.
            if (FaceList != null)
            {
                FaceList.CollectionChanged -= FaceDataListCollectionChanged;
                FaceList.Clear();
                FaceList = null;
            }
        }

        #region ◆イベント

        /// <summary>
        /// FaceDataList.CollectionChanged イベントのハンドラ。
        /// </summary>
        /// <param name="sender">イベント送信者</param>
        /// <param name="e">引数</param>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAOutOfMemoryException">OutOfMemoryException が発生した場合</exception>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAUnknownException">予期しない例外が発生場合</exception>
        public void FaceDataListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Catch order matters: VAException is rethrown as is so it is not wrapped twice,
            // OutOfMemoryException becomes VAOutOfMemoryException, and any other exception is
            // wrapped in VAUnknownException with the original kept as inner exception.
            try
            {
                OnPropertyChanged("FaceDataList");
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

        #endregion

        #region ◆internalメソッド

        /// <summary>
        /// 顔情報を取得します。
        /// </summary>
        /// <param name="faceId">顔ID</param>
        /// <returns>顔情報</returns>
        internal FaceData GetFaceData(int faceId)
        {
            // Linear search that returns the first face with a matching id, or null when none
            // matches; FaceList must not be null, so this must not be called after
            // uninitialization.
            FaceData faces = null;
            foreach (FaceData f in FaceList)
            {
                if (f.FaceId == faceId)
                {
                    faces = f;
                    break;
                }
            }
            return faces;
        }
        #endregion

    }
}
