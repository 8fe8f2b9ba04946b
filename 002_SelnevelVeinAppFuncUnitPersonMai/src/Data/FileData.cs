/*
 * Wraps one FileObject as a list item, copying its full path, file name and rating into bindable
 * properties and raising change notifications when the file, face or rating is replaced. The
 * constructor stores the object before Initialize runs, because OnInitialize reads
 * FileObject.Rating. UpdateFileData later refreshes path, name, object and rating from a newer
 * FileObject. Assigning FaceData rebuilds UniqueKey from the face id and the FullPath current at
 * that moment.
 */
using System;
using System.IO;

using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using CASPERUtility;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.Data
{
    /// <summary>
    /// ファイルのデータクラス。
    /// </summary>
    internal class FileData : ListBoxItemDataModel
    {
        /// <summary>
        /// _FileObject の実体。
        /// </summary>
        private FileObject _FileObject;

        /// <summary>
        /// _FaceData の実体。
        /// </summary>
        private FaceData _FaceData;

        /// <summary>
        /// _Rating の実体。
        /// </summary>
        private int _Rating;

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="fileObject">ファイルオブジェクト。</param>
        public FileData(FileObject fileObject)
        {
            if (fileObject == null)
            {
                throw new ArgumentNullException("fileObject");
            }

            // The field must be set before Initialize, because OnInitialize reads
            // FileObject.Rating through the property and would dereference null otherwise.
            _FileObject = fileObject;
            Initialize();

            // FullPath joins folder and name with Path.Combine, e.g. folder Pics and name a.jpg
            // give Pics\a.jpg; it must be set before FaceData is assigned, since the UniqueKey
            // built there includes it.
            FullPath = Path.Combine(FileObject.FolderPath, FileObject.FileName);
            FileName = FileObject.FileName;
        }

        /// <summary>
        /// 派生クラスにおける初期化処理をオーバーライドします。
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            _Rating = FileObject.Rating;
        }

        /// <summary>
        /// ファイルオブジェクトを取得または設定します。
        /// </summary>
        public FileObject FileObject
        {
            get
            {
                return _FileObject;
            }
            set
            {
                // Notification is raised only when the new value differs by !=, so reassigning the
                // same object raises nothing.
                if (_FileObject != value)
                {
                    _FileObject = value;
                    OnPropertyChanged("FileObject");
                }
            }
        }

        /// <summary>
        /// 関連する顔情報を取得または設定します。
        /// </summary>
        public FaceData FaceData
        {
            get
            {
                return _FaceData;
            }
            set
            {
                if (_FaceData != value)
                {
                    _FaceData = value;
                    if (_FaceData != null)
                    {
                        // The key is the face id in invariant culture, an underscore and FullPath,
                        // e.g. face 12 on Pics\a.jpg gives 12_Pics\a.jpg; it uses FullPath as it
                        // is now, and UpdateFileData does not rebuild it.
                        UniqueKey = _FaceData.FaceObject.FaceId.ToString(System.Globalization.CultureInfo.InvariantCulture) + "_" + FullPath;
                    }
                    else
                    {
                        // Removing the face clears the key instead of keeping the previous one.
                        UniqueKey = null;
                    }
                    OnPropertyChanged("FaceData");
                }
            }
        }

        /// <summary>
        /// 評価値を取得または設定します。
        /// </summary>
        public int Rating
        {
            get
            {
                return _Rating;
            }
            set
            {
                if (_Rating != value)
                {
                    _Rating = value;
                    OnPropertyChanged("Rating");
                }
            }
        }

        /// <summary>
        /// 撮影日時を取得します。
        /// </summary>
        public DateTime TakenDateTime
        {
            get
            {
                // Reads through to FileObject, so it follows UpdateFileData but raises no change
                // notification of its own.
                return FileObject.TakenDateTime;
            }
        }

        /// <summary>
        /// フォルダパスを取得します。
        /// </summary>
        public string FolderPath
        {
            get
            {
                return FileObject.FolderPath;
            }
        }

        /// <summary>
        /// ファイルIDを取得します。
        /// </summary>
        public int FileId
        {
            get
            {
                return FileObject.FileId;
            }
        }

        /// <summary>
        /// ファイルデータを更新します。
        /// </summary>
        /// <param name="fileObject">ファイルオブジェクト</param>
        internal void UpdateFileData(FileObject fileObject)
        {
            // A null object is ignored here, unlike the constructor, which throws.
            if (fileObject == null)
            {
                return;
            }

            FullPath = Path.Combine(fileObject.FolderPath, fileObject.FileName);
            FileName = fileObject.FileName;
            // Path and name are set first; the object and rating setters then notify only if their
            // values actually change.
            this.FileObject = fileObject;
            Rating = fileObject.Rating;
        }
    }
}
