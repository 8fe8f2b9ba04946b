/*
 * Wraps one FaceData as a thumbnail item in the exclusion person view. PersonData, FileData,
 * FaceId, PersonName and PersonId are all read through the current FaceData, so when
 * UpdateFaceData swaps in a new FaceData, every one of them follows it. ChangeThumbnailMode
 * switches the displayed model between the face and the whole file. The item also holds
 * name-editing state: IsEditing, the cancel command, the candidate person list and the popup
 * flags. OnInitialize sets sizes, selects face mode and creates CheckCandidatePersonCommand, and
 * OnUninitialize drops the commands again.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Input;

using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Entities.Person;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.CommonCustomControl.DataModel;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Command;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Person.Main.Data;


namespace Selnevel.VeinApp.FuncUnit.Person.Main.ExclusionPerson.ViewModels
{
	/// <summary>
	/// ExclusionPersonViewのサムネイルアイテムのビューモデル クラスです。
	/// </summary>
	/// <seealso cref="ThumbnailViewItemViewModel"/>
	internal class ExclusionPersonViewThumbnailItemViewModel : ThumbnailViewItemViewModel, IVAEditViewModel
	{

		/// <summary>
		/// Assigned only by the constructor, which rejects null, and by UpdateFaceData, which
		/// ignores null, so it is never null after construction.
		/// </summary>
		public FaceData FaceData
		{
			get;
			private set;
		}

		/// <summary>
		/// 人物データを取得する。
		/// </summary>
		/// <remarks>人物データはデータベースに保存はされません。</remarks>
		public PersonData PersonData
		{
			get
			{
				return this.FaceData.PersonData;
			}
		}

		/// <summary>
		/// ファイルデータを取得する。
		/// </summary>
		/// <remarks>ファイルデータはデータベースに保存はされません。</remarks>
		public FileData FileData
		{
			get
			{
				return this.FaceData.FileData;
			}
		}


		/// <summary>
		/// 編集キャンセルしたかどうかを示す値を取得または設定する。
		/// </summary>
		public bool IsEditTextCancel
		{
			get
			{
				return this.isEditTextCancel;
			}
			set
			{
				this.isEditTextCancel = value;

				// A change notification is raised on every assignment, even when the value is
				// unchanged.
				this.OnPropertyChanged("IsEditTextCancel");
			}
		}

		/// <summary>
		/// サムネイルの枠線を取得または設定する。
		/// </summary>
		public Thickness ThumbnailEdge
		{
			get;
			set;
		}

		/// <summary>
		/// 名前編集用テキストボックスの高さを取得または設定する。
		/// </summary>
		public double TextBoxHeight
		{
			get;
			set;
		}

		/// <summary>
		/// テキストボックスの境界線を取得または設定する。
		/// </summary>
		public Thickness TextBoxBorder
		{
			get;
			set;
		}



		/// <summary>
		/// 名前編集しキャンセルしたかどうか
		/// </summary>
		private bool isEditTextCancel;


		/// <summary>
		/// 顔IDを取得する。
		/// </summary>
		public int FaceId
		{
			get
			{
				return this.FaceData.FaceId;
			}
		}

		/// <summary>
		///名前を取得または設定する。
		/// </summary>
		/// <remarks>PersonDataの名前を返します。</remarks>
		public string PersonName
		{
			get
			{
				return this.PersonData.Name;
			}
			set
			{
				this.PersonData.Name = value;
			}
		}

		/// <summary>
		/// 人物ID。
		/// </summary>
		/// <remarks>PersonDataのIDを返します。</remarks>
		public int PersonId
		{
			get
			{
				return this.PersonData.ID;
			}
			set
			{
				this.PersonData.ID = value;
			}
		}

		/// <summary>
		///撮影日時を取得する。
		/// </summary>
		/// <remarks>FileDataの撮影日時を返します。</remarks>
		public DateTime TakenDate
		{
			get
			{
				try
				{
					if (this.FileData == null)
					{
						// A missing FileData, or an exception from its getter, both yield
						// DateTime.MinValue, so callers cannot tell these cases apart from a real
						// minimum date.
						return DateTime.MinValue;
					}

					return this.FileData.TakenDateTime;
				}
				catch (System.Exception)
				{
					return DateTime.MinValue;
				}
			}
		}

		/// <summary>
		/// 拡張子を取得する。
		/// </summary>
		/// <remarks>ファイル名から取得して返します。</remarks>
		public string Extension
		{
			get
			{

				// For example, a FileName of "photo.jpg" gives ".JPG", including the dot, and
				// "photo" gives an empty string.
				if (Path.HasExtension(this.FileName))
				{
					return Path.GetExtension(this.FileName).ToUpperInvariant();
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// サムネイルの右方向のマージンを取得する
		/// </summary>
		public override double RightMargin
		{
			get
			{
				// Both margins are derived in two steps: first the image-area side is computed
				// from the item's base size, then the margin is computed from that side.
				double imgAreaWidth = ThumbnailUtilities.GetThumbnailImageAreaSideFromThumbnailAreaSide(base.Width);

				return ThumbnailUtilities.CalculateThumbnailRightMargin(imgAreaWidth);
			}
		}

		/// <summary>
		/// サムネイルの下方向のマージンを取得する
		/// </summary>
		public override double BottomMargin
		{
			get
			{
				double imgAreaHeight = ThumbnailUtilities.GetThumbnailImageAreaSideFromThumbnailAreaSide(base.Height);

				return ThumbnailUtilities.CalculateThumbnailBottomMargin(imgAreaHeight);
			}
		}

		/// <summary>
		/// 名前編集用テキストボックスの高さを加えた 表示領域の高さを取得または設定する。
		/// </summary>
		public override double Height
		{
			get
			{
				// The getter adds the edit-box margin and TextBoxHeight, but the setter stores the
				// raw value. For example, with TextBoxHeight 20, setting 100 and reading back
				// gives 120 plus ThumbnailEditBoxMargin.
				return base.Height + ThumbnailUtilities.ThumbnailEditBoxMargin + this.TextBoxHeight;
			}
			set
			{
				base.Height = value;
			}
		}

		/// <summary>
		/// 名前編集中かどうかを取得または設定する。
		/// </summary>
		public override bool IsEditing
		{
			get { return base.IsEditing; }
			set
			{
				try
				{
					// Assigning an unchanged value returns early without raising a notification;
					// otherwise the thread-safe notification variant is used.
					if (base.IsEditing == value)
					{
						return;
					}

					base.IsEditing = value;

					this.OnPropertyChangedForThreadSafe("IsEditing");
				}
				catch (System.Exception)
				{
					throw;
				}
			}

		}

		/// <summary>
		///	名前を変更するコマンドを取得または設定する。
		/// </summary>
		public ICommand ChangeTextEditableModeCommand
		{
			get;
			set;
		}


		/// <summary>
		/// 名前編集をキャンセルするコマンドを取得する。
		/// </summary>
		public ICommand TextEditCancelCommand
		{
			get
			{
				try
				{
					// The command is created lazily on first access and then reused on every later
					// access.
					if (this.textEditCancelCommand == null)
					{
						this.textEditCancelCommand =
							new DelegateCommand(this.ExecuteTextEditCancelCommand, this.CanExecuteTextEditCancelCommand);
					}

					return this.textEditCancelCommand;
				}
				catch (System.Exception)
				{

					// If creating the command throws, this access returns null, and the next
					// access tries again.
					return null;
				}
			}
		}

		/// <summary>
		/// 名前編集をキャンセルする。
		/// </summary>
		internal void ExecuteTextEditCancelCommand()
		{
			// Cancelling closes the candidate popup, empties the candidate list in place, sets
			// IsEditTextCancel to true and leaves edit mode.
			this.IsOpen = false;
			this.CandidatePerson.Clear();
			this.IsEditTextCancel = true;
			this.IsEditing = false;
		}
		/// <summary>
		/// 名前編集のキャンセルが実行可能かどうかを判定する。
		/// </summary>
		internal bool CanExecuteTextEditCancelCommand(object parameter)
		{
			// The parameter may be any item of this type, but only this item's IsEditing state is
			// checked. A null parameter, or one of another type, disables the command.
			ExclusionPersonViewThumbnailItemViewModel thumbnailItem = parameter as ExclusionPersonViewThumbnailItemViewModel;

			if (thumbnailItem == null)
			{
				return false;
			}

			if (!this.IsEditing)
			{
				return false;
			}


			return true;
		}

		/// <summary>
		/// 名前編集をキャンセルするコマンド。
		/// </summary>
		private ICommand textEditCancelCommand;

		/// <summary>
		/// ファイルデータのフルパスを取得する
		/// </summary>
		public string FileDataFullPath
		{
			// Throws NullReferenceException if FileData is null.
			get { return this.FileData.FullPath; }
		}

		/// <summary>
		/// サムネイルモードを取得または設定する。
		/// </summary>
		public ThumbnailMode ThumbnailMode
		{
			get;
			set;
		}

		/// <summary>
		/// ファイルデータのファイル名を取得する
		/// </summary>
		public string FileDataFileName
		{
			get { return this.FileData.FileName; }
		}

		/// <summary>
		/// ファイルデータの拡張子を取得する。
		/// </summary>
		/// <remarks>FileDataのファイル名取得して返します。</remarks>
		public string FileDataExtension
		{
			get
			{

				// This reads FileData.FileName, whereas Extension reads the item's own FileName,
				// so the two can differ. There is also no null check on FileData here.
				if (Path.HasExtension(this.FileData.FileName))
				{
					return Path.GetExtension(this.FileData.FileName).ToUpperInvariant();
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// ホバー時Popupで開いているかを示す値を取得または設定する。
		/// </summary>
		private bool _HasFocus;

		/// <summary>
		/// 候補者リストを開いているかを示す値を取得または設定する。
		/// </summary>
		private bool _IsOpen;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="faceData">顔データ。</param>
		public ExclusionPersonViewThumbnailItemViewModel(FaceData faceData)
		{
			// Rejecting null here means FaceData, and every property that reads through it, has a
			// value from construction on.
			if (faceData == null)
			{
				throw new System.ArgumentNullException("faceData");
			}

			this.FaceData = faceData;
		}

		/// <summary>
		/// 初期化完了通知
		/// </summary>
		protected override void OnInitialize()
		{
			base.OnInitialize();

			// ボタン、テキストボックスの高さを設定
			this.TextBoxHeight = PersonConstants.ExcusionPersonViewTextBoxHeight;
			// The single-value Thickness constructor applies the same length to all four sides of
			// the frame.
			this.ThumbnailEdge = new System.Windows.Thickness(PersonConstants.ExcusionPersonViewThumbnailFrameThicknessLength);
			// サムネイル画像を顔画像に切り替える
			this.ChangeThumbnailMode(ThumbnailMode.Face);

			// The command receives this item so it can act on this item's state.
			this.CheckCandidatePersonCommand = new CheckCandidatePersonCommand(this);


		}

		/// <summary>
		/// サムネイル項目終了時のイベントです。
		/// </summary>
		protected override void OnUninitialize()
		{
			base.OnUninitialize();
			// RenameEditCompleteCommand and UpdateCandidatePersonCommand are not cleared here.
			this.CheckCandidatePersonCommand = null;
			this.ChangeTextEditableModeCommand = null;
		}

		/// <summary>
		/// サムネイルの表示を切り替える。
		/// </summary>
		/// <param name="mode">表示する画像の識別値。</param>
		public void ChangeThumbnailMode(ThumbnailMode mode)
		{
			// Any mode other than Face shows FileData.
			if (mode == ThumbnailMode.Face)
			{
				// 顔画像を出力する。
				this.ThumbnailDataModel = this.FaceData;
			}
			else
			{
				// ファイル全体を出力する。
				this.ThumbnailDataModel = this.FileData;
			}

			// The mode is recorded after the model switch; UpdateFaceData reads it to decide
			// whether to refresh the displayed image.
			this.ThumbnailMode = mode;
		}

		/// <summary>
		/// 顔データを更新する。
		/// </summary>
		/// <param name="newFace">新しい顔データ</param>
		internal void UpdateFaceData(FaceData newFace)
		{
			// A null argument keeps the current face unchanged.
			if (newFace == null)
			{
				return;
			}

			this.FaceData = newFace;

			// In file mode only FaceData is replaced, and the displayed model keeps showing the
			// file. In face mode, Collapsed is set on the model still shown, which is the previous
			// face, before newFace is passed to the inherited update.
			if (this.ThumbnailMode == ThumbnailMode.Face)
			{
				// 顔枠を表示しない。
				ThumbnailDataModel.ThumbnailVisibility = Visibility.Collapsed;

				this.UpdateThumbnailItemDataModel(newFace);
			}
		}

		/// <summary>
		/// ホバー時Popupで開いているかを示す値を取得または設定する。
		/// </summary>
		public bool HasFocus
		{
			get
			{
				return this._HasFocus;
			}
			set
			{
				// A notification is raised only when the value actually changes; IsOpen below
				// raises one on every assignment.
				if (this._HasFocus != value)
				{
					this._HasFocus = value;
					this.OnPropertyChanged("HasFocus");
				}
			}
		}

		/// <summary>
		/// 編集完了コマンドを取得または設定する。
		/// </summary>
		public ICommand RenameEditCompleteCommand
		{
			get;
			set;
		}

		/// <summary>
		/// 候補者を検索するかどうかを取得または設定する。
		/// </summary>
		public ICommand CheckCandidatePersonCommand
		{
			get;
			set;
		}

		/// <summary>
		/// 名前テキストボックスに入力されたキーに対応する人物検索し、登録する コマンドを取得する。
		/// </summary>
		public ICommand UpdateCandidatePersonCommand
		{
			get;
			set;
		}
		/// <summary>
		/// ホバー時popupを開いている場合は true、それ以外の場合は false を取得または設定する。
		/// </summary>
		public bool IsOpen
		{
			get
			{
				return this._IsOpen;
			}
			set
			{
				this._IsOpen = value;
				this.OnPropertyChanged("IsOpen");
			}
		}

		/// <summary>
		///IvaCandidatePersonでの候補者の名前を取得または設定する
		/// </summary>
		private ObservableCollection<object> _CandidatePerson = new ObservableCollection<object>();
		/// <summary>
		/// 候補者の顔画像と名前を取得または設定する。
		/// </summary>
		public ObservableCollection<object> CandidatePerson
		{
			get
			{
				return this._CandidatePerson;
			}
			set
			{
				// Assignment takes effect only while the field is null. Because the field starts
				// as an empty collection, setting the property has no effect, and callers change
				// the existing collection in place, as the cancel path does with Clear.
				if (this._CandidatePerson == null)
				{
					this._CandidatePerson = value;
				}
			}
		}

		#region インターフェース
		/// <summary>
		/// 項目が選択されているかどうかを取得、設定する
		/// </summary>
		bool IVAEditViewModel.IsSelected
		{
			get
			{
				// This explicit implementation is reached only through an IVAEditViewModel
				// reference, and it reads and writes base.IsSelected directly.
				return base.IsSelected;
			}
			set
			{
				base.IsSelected = value;
			}
		}
		#endregion
	}
}
