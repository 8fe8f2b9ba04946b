/*
 * Keeps the primary face thumbnails of registered persons as the item list of a thumbnail view.
 * Add, Remove and Update each take a PersonDataViewModel, act on its PrimaryFaceDataViewModel, and
 * return without doing anything when either of them is null. Update finds the existing entry by
 * person ID, removes it and adds the person's current primary face again, so the view redraws that
 * item.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel
{
    /// <summary>
    /// 人物代表顔サムネイルのViewModelリスト
    /// </summary>
    internal class PrimaryFaceDataViewModelList : ThumbnailViewViewModel<FaceDataViewModel>
    {
        #region フィールド
        /// <summary> アイテム表示用ViewModelリスト </summary>
        private ObservableCollection<FaceDataViewModel> thumbnailViewItemViewModels;
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal PrimaryFaceDataViewModelList()
        {
            this.Initialize();
        }

        #region プロパティ

        /// <summary>
        /// アイテム表示用ViewModelリスト
        /// </summary>
        public override ObservableCollection<FaceDataViewModel> ThumbnailViewItemViewModels
        {
            get
            {
                return this.thumbnailViewItemViewModels;
            }

            set
            {
                // Change notification is raised only when a different collection instance is
                // assigned. Changes inside the collection are reported by ObservableCollection
                // itself.
                if (this.thumbnailViewItemViewModels != value)
                {
                    this.thumbnailViewItemViewModels = value;
                    this.OnPropertyChanged("ThumbnailViewItemViewModels");
                }
            }
        }
        #endregion

        /// <summary>
        /// 人物データをこのコレクションに追加する
        /// </summary>
        /// <param name="viewModel">追加対象人物情報</param>
        public void Add(PersonDataViewModel viewModel)
        {
            if (viewModel == null || viewModel.PrimaryFaceDataViewModel == null)
            {
                return;
            }

            FaceDataViewModel primaryFaceViewModel = viewModel.PrimaryFaceDataViewModel;

            // 代表ファイルを取得出来るキーを追加する(キーが未設定の場合はプレフィックスを付けて設定する)
            string key = primaryFaceViewModel.UniqueKey; 
            // The key is written into the face view model itself, so it stays set after the face
            // is removed. Example: an empty key with FullPath a.jpg becomes "primary_a.jpg", while
            // an existing key is left unchanged.
            if(string.IsNullOrEmpty(key))
            {
                primaryFaceViewModel.UniqueKey = "primary_" + primaryFaceViewModel.FullPath;
            }

            // サムネイル表示用配下アイテムにより重複の確認機能があるので、そちらに任せる
            this.ThumbnailViewItemViewModels.Add(primaryFaceViewModel);
        }

        /// <summary>
        /// 人物データをこのコレクションから削除する
        /// </summary>
        /// <param name="viewModel">削除対象人物情報</param>
        public void Remove(PersonDataViewModel viewModel)
        {
            if (viewModel == null || viewModel.PrimaryFaceDataViewModel == null)
            {
                return;
            }

            this.ThumbnailViewItemViewModels.Remove(viewModel.PrimaryFaceDataViewModel);
        }

        /// <summary>
        /// 指定したデータ情報に関連するViewModelを更新する。
        /// </summary>
        /// <param name="viewModel">顔認識結果ViewModel</param>
        public void Update(PersonDataViewModel viewModel)
        {
            if (viewModel == null || viewModel.PrimaryFaceDataViewModel == null)
            {
                return;
            }

            // Matching uses the PersonId of each face's PersonDataViewModel rather than the
            // reference, so the old face is found even when the person's primary face object has
            // been replaced.
            int personId = viewModel.PersonId;
            FaceDataViewModel updateViewModel = null;

            // Person IDで削除対象を検索する
            foreach (FaceDataViewModel faceDataViewModel in this.ThumbnailViewItemViewModels)
            {
                if (faceDataViewModel.PersonDataViewModel != null && faceDataViewModel.PersonDataViewModel.PersonId == personId)
                {
                    updateViewModel = faceDataViewModel;
                    break;
                }
            }

            // 一旦削除し、Listの再描画を行う(アニメーション設定だけ行おうとすると、最後尾に移動してしまう)
            this.ThumbnailViewItemViewModels.Remove(updateViewModel);
            // When nothing matched, updateViewModel is null, Remove finds nothing, and Update
            // behaves like a plain Add.
            this.Add(viewModel);
            // Visibility is set after Add, on the primary face object that Add just passed to the
            // collection.
            viewModel.PrimaryFaceDataViewModel.ThumbnailVisibility = Visibility.Visible;
        }

        /// <summary>
        /// 画像情報を削除する
        /// </summary>
        public void Clear()
        {
            this.ThumbnailViewItemViewModels.Clear();
        }
    }
}
