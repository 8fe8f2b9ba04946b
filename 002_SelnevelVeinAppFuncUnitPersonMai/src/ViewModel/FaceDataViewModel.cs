//------------------------------------------------------------------------------------
// 機　能：サムネイル表示するデータのビューモデルクラス
// ------------------------------------------------------------------------------------
using System;
using System.ComponentModel;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Selnevel.VeinApp.Common;
using Selnevel.VeinApp.Common.Exceptions;

using Selnevel.VeinApp.CommonCustomControl.ImageQueue;
using Selnevel.VeinApp.CommonCustomControl.DataModel;

using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonClasses;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;


using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Command;
using Selnevel.VeinApp.FuncUnit.Person.Main.Data;
using Selnevel.VeinApp.Common.Utilities;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel
{
    /// <summary>
    /// One face thumbnail inside a PersonDataViewModel, and its layout depends on the
    /// TargetViewType copied in the constructor.
    /// </summary>
    internal class FaceDataViewModel : ListBoxItemViewModel
    {
        /// <summary>人データのビューモデル</summary>
        public PersonDataViewModel PersonDataViewModel { get; set; }
        
        /// <summary>顔データ</summary>
        internal FaceData FaceData { get; set; }

        /// <summary>「人の編集」処理でのサムネイル名表示モード移行に対する、キャンセル時の復元フラグ</summary>
        private bool isEditTextCancel;
        /// <summary>
        /// テキスト編集がキャンセルされたかどうかのフラグ
        /// </summary>
        public bool IsEditTextCancel
        {
            get { return isEditTextCancel; }

            set
            {
                isEditTextCancel = value;
                // Raises a notification on every set, including when the value is unchanged.
                OnPropertyChanged("IsEditTextCancel");
            }
        }

        /// <summary>ファイルデータ</summary>
        internal FileData FileData { get; private set; }

        /// <summary>サムネイル表示領域にフォーカスをあてるかどうか</summary>
        public bool IsThumbnailFocused { get; set; }


        /// <summary>
        /// 対象ビューの種類
        /// </summary>
        private PersonViewType _TargetViewType;
        /// <summary>
        /// 対象ビューの種類を取得します
        /// </summary>
        public PersonViewType TargetViewType
        {
            get
            {
                return _TargetViewType;
            }
        }

        /// <summary>サムネイルのマージンを返す</summary>
        public override Thickness ThumbnailMargin
        {
            get
            {
                // Only the registered-person-group view uses the margin set in the constructor.
                if (TargetViewType != PersonViewType.RegisteredPersonGroupView)
                {
                    return base.ThumbnailMargin;
                }

                return _ThumbnailMargin;
            }
        }

        /// <summary>サムネイル枠のサイズを返す</summary>
        public override Size ThumbnailSize
        {
            get
            {
                if (TargetViewType != PersonViewType.RegisteredPersonGroupView)
                {
                    return base.ThumbnailSize;
                }

                // ThumbnailSelectBorder is added twice on each axis, once on each side of the
                // inner border, and only the height includes the text box.
                double height = ThumbnailImageSize + RegisterdPersonGroupThumbnailInnerMargin.Top + RegisterdPersonGroupThumbnailInnerMargin.Bottom + TextBoxSize.Height + ThumbnailSelectBorder.Top + ThumbnailSelectBorder.Bottom + ThumbnailSelectInnerBorder.Top + ThumbnailSelectInnerBorder.Bottom + ThumbnailSelectBorder.Top + ThumbnailSelectBorder.Bottom;
                double width = ThumbnailImageSize + RegisterdPersonGroupThumbnailInnerMargin.Left + RegisterdPersonGroupThumbnailInnerMargin.Right + ThumbnailSelectBorder.Left + ThumbnailSelectBorder.Right + ThumbnailSelectInnerBorder.Left + ThumbnailSelectInnerBorder.Right + ThumbnailSelectBorder.Left + ThumbnailSelectBorder.Right;

                return new Size(width, height);
            }
        }

        public Thickness RegisterdPersonGroupThumbnailInnerMargin { get; private set; }

        /// <summary>顔ID</summary>
        public int FaceId
        {
            get
            {
                return FaceData.FaceId;
            }
        }

        /// <summary>「人の編集」処理でのサムネイル名表示モード移行コマンド</summary>
        public ICommand ChangeTextEditableModeCommand { get; set; }

        /// <summary>コンストラクタ</summary>
        internal FaceDataViewModel(PersonDataViewModel personDataViewModel, FaceData faceData, FileData fileData)
        {
            if (faceData == null) { throw new ArgumentNullException("faceData"); }
            if (fileData == null) { throw new ArgumentNullException("fileData"); }

            // This must be set first, because ThumbnailSize at 398 reads it to choose the group
            // branch.
            _TargetViewType = personDataViewModel.TargetViewType;

            if (PersonViewType.RegisteredPersonGroupView == personDataViewModel.TargetViewType)
            {
                // The decoding border takes space on both sides, so twice its top is removed from
                // 72, for example a top of 2 gives 68.
                double offset = CommonEventDefine.DecodingThumbnailBorder.Top * 2;

                _ThumbnailSelectBorder = PersonConstants.RegisterdPersonGroupThumbnailSelectBorder;
                _ThumbnailSelectInnerBorder = PersonConstants.RegisterdPersonGroupThumbnailSelectInnerBorder;
                ThumbnailBorder = PersonConstants.RegisterdPersonGroupThumbnailSelectInnerBorder;

                _ThumbnailImageSize = 72 - offset;
                _ThumbnailMargin = new Thickness(PersonConstants.RegisterdPersonGroupThumbnailMarginLeft, PersonConstants.RegisterdPersonGroupThumbnailMarginTop, PersonConstants.RegisterdPersonGroupThumbnailMarginRight, PersonConstants.RegisterdPersonGroupThumbnailMarginBottom);

                _TextBoxMargin = new Thickness(PersonConstants.RegisterdPersonGroupTextBoxMarginLeft, PersonConstants.RegisterdPersonGroupTextBoxMarginTop, PersonConstants.RegisterdPersonGroupTextBoxMarginRight, PersonConstants.RegisterdPersonGroupTextBoxMarginBottom);

                RegisterdPersonGroupThumbnailInnerMargin = new Thickness(PersonConstants.RegisterdPersonGroupThumbnailInnerMarginLeft, PersonConstants.RegisterdPersonGroupThumbnailInnerMarginTop, PersonConstants.RegisterdPersonGroupThumbnailInnerMarginRight, PersonConstants.RegisterdPersonGroupThumbnailInnerMarginBottom);

                // This needs _ThumbnailImageSize, the inner margin and the borders assigned above.
                // Only the width of ThumbnailSize is read here, and the width does not include
                // TextBoxSize, so the value is not circular.
                _TextBoxSize = new Size(this.ThumbnailSize.Width - (TextBoxMargin.Left + TextBoxMargin.Right), PersonConstants.RegisterdPersonGroupTextBoxHeight);
                TextBoxVisibility = Visibility.Hidden;
            }
            else if (PersonViewType.PersonView == personDataViewModel.TargetViewType)
            {
                //人物詳細は以前の値を使用しているので、以前の値を設定
                _TextBoxSize = new Size(this.ThumbnailSize.Width - (TextBoxMargin.Left + TextBoxMargin.Right), 15);
                // In PersonView, ThumbnailSize comes from the base class because TargetViewType is
                // not the group view.
                TextBoxVisibility = Visibility.Hidden;
            }
            else if (PersonViewType.RegisteredPersonView == personDataViewModel.TargetViewType)
            {
                // 非表示にする
                TextBoxVisibility = Visibility.Collapsed;
            }

            this.IsEditTextCancel = false;
            this.PersonDataViewModel = personDataViewModel;
            FaceData = faceData;
            FileData = fileData;
            CheckCandidatePersonCommand = new CheckCandidatePersonCommand(this);             // 編集テキストボックス用

            // The handler is attached before Initialize runs.
            PropertyChanged +=  OnPropertyChanged;
            Initialize();
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == "ThumbnailViewMode")
                {
                    // Every mode other than Face shows the file data.
                    if (ThumbnailViewMode == ThumbnailViewMode.Face)
                    {
                        ThumbnailDataModel = FaceData;
                    }
                    else
                    {
                        ThumbnailDataModel = FileData;
                    }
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

        internal void UpdateViewModel(FaceData faceData, FileData fileData)
        {
            FaceData = faceData;
            FileData = fileData;
            // Raising ThumbnailViewMode runs the handler at 423, which chooses ThumbnailDataModel
            // again from the new objects.
            OnPropertyChanged("ThumbnailViewMode");
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            IsOpen = true;

            FaceData.PropertyChanged += new PropertyChangedEventHandler(FaceDataChanged);
            FileData.PropertyChanged += new PropertyChangedEventHandler(FileDataChanged);

            // Thumbnails start in face form until the mode changes.
            ThumbnailDataModel = FaceData;

            ThumbnailImageMinSize = (double)PersonAddOnMain.Settings.PersonSetting.MinSliderPosition;
            ThumbnailImageMaxSize = (double)PersonAddOnMain.Settings.PersonSetting.MaxSliderPosition;
        }

        protected override void ChangeThumbnailBorder()
        {
            if (PersonViewType.RegisteredPersonGroupView != TargetViewType)
            {
                base.ChangeThumbnailBorder();
                return;
            }

            // A decoded image has no border, while a pending one shows the decoding border.
            if (IsDecoded)
            {
                ThumbnailBorder = new Thickness(0);
            }
            else
            {
                ThumbnailBorder = CommonEventDefine.DecodingThumbnailBorder;
            }
        }

        /// <summary>
        /// サムネイルの画像サイズを更新する
        /// </summary>
        protected override void UpdateThumbnailImageSize()
        {
            if (TargetViewType != PersonViewType.RegisteredPersonGroupView)
            {
                base.UpdateThumbnailImageSize();
                return;
            }

            double min = ThumbnailImageMinSize;
            double max = ThumbnailImageMaxSize;
            if (IsDecoded == false)
            {
                double offset = CommonEventDefine.DecodingThumbnailBorder.Top * 2;

                // The decoding border's space is taken off both limits while the image is not yet
                // decoded.
                min -= offset;
                max -= offset;
            }

            // 最大サムネイル画像サイズと最小サムネイル画像サイズの変位幅からサムネイルのスケールにしたがった
            // 「実表示サムネイルのサイズ」を計算する（倍数の割り出し）
            double magnification = 2;
            double divisor = 2;
            // This reduces to ThumbnailImageRate/50 rounded to one decimal, for example a rate of
            // 25 gives 0.5.
            double y = Math.Round(magnification * (ThumbnailImageRate / 50.0) / divisor, 1);

            // Doubles per 50 points of rate, for example min 60 at rate 25 gives about 84.9 and at
            // rate 50 gives 120.
            double value = min * Math.Pow(2, y);

            // 最大サイズを超える場合は最大値を返す
            if (value > max)
            {
                // For example min 60 at rate 100 gives 240, which is capped to max.
                value = max;
            }

            ThumbnailImageSize = value;
        }

        protected override void OnUninitialize()
        {
            base.OnUninitialize();

            // Each null check skips data that is already cleared, so a second uninitialize leaves
            // the references null.
            if (FaceData != null)
            {
                // A new delegate built from the same method and target compares equal, so this
                // does remove the earlier subscription.
                FaceData.PropertyChanged -= new PropertyChangedEventHandler(FaceDataChanged);
                FaceData = null;
            }
            if (FileData != null)
            {
                FileData.PropertyChanged -= new PropertyChangedEventHandler(FileDataChanged);
                FileData = null;
            }

            PropertyChanged -= OnPropertyChanged;
            
            CheckCandidatePersonCommand = null;
            ChangeTextEditableModeCommand = null;
        }

        private void FaceDataChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                switch (e.PropertyName)
                {
                    case "PersonData":
                    case "FileData":
                    case "FaceObject":
                    case "ThumbnailVisibility":
                        break;
                    default:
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
        private void FileDataChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                switch (e.PropertyName)
                {
                    case "PersonData":
                    case "FaceData":
                    case "FileObject":
                    case "Rating":
                    case "ThumbnailVisibility":
                        break;
                    default:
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
        public void CheckCandidateperson(string name)
        {
            // The previous candidates are cleared and the popup closed before rebuilding the list.
            if (CandidatePerson.Count != 0)
            {
                this.IsOpen = false;
                CandidatePerson.Clear();
            }

            foreach (PersonDataViewModel person in Common.PersonViewControllerBase.allPerson)
            {

                // Names must match exactly with ordinal equality, and every person with that name
                // is added.
                if (person.PersonName == name)
                {
                    CandidatePerson.Add(person);
                }
            }

            // If the list was already empty and nothing matches, IsOpen keeps its previous value.
            if (CandidatePerson.Count != 0)
            {
                this.IsOpen = true;
            }
        }
    }
}
