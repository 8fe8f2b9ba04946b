using System.Windows;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants
{
    /// <summary>
    /// Person Const
    /// </summary>
    static class PersonConstants
    {
        #region アドオン名称
        /// <summary>
        /// アドオン名
        /// </summary>
        public const string AddOnName = "Person";
        #endregion

        #region 統合アクション名
        /// <summary>
        /// 現在のデータモデル取得
        /// </summary>
        public const string GetCurrentDataModelAction = "GetCurrentDataModel";
        /// <summary>
        /// アクションボタンアイテム一覧取得
        /// </summary>
        public const string GetButtonItemDictionariesAction = "GetButtonItemDictionaries";
        /// <summary>
        /// ツリーノードを生成
        /// </summary>
        public const string CreateTreeNodeAction = "CreateTreeNode";
        /// <summary>
        /// ツリーノードを更新
        /// </summary>
        public const string UpdateTreeNodeAction = "UpdateTreeNode";
        /// <summary>
        /// ビュー表示
        /// </summary>
        public const string DisplayViewAction = "DisplayView";
        /// <summary>
        /// ジェスチャ実行
        /// </summary>
        public const string ExecuteGestureAction = "ExecuteGesture";
        /// <summary>
        /// ジェスチャ判定
        /// </summary>
        public const string JudgeGestureAction = "JudgeGesture";
        /// <summary>
        /// 画像補修有効判定
        /// </summary>
        public const string CanExecuteImageFixAction = "CanExecuteImageFix";
        /// <summary>
        /// 画像補修実行
        /// </summary>
        public const string ExecuteImageFixAction = "ExecuteImageFix";
        /// <summary>
        /// PDF編集有効判定
        /// </summary>
        public const string CanExecutePdfEditAction = "CanExecutePdfEdit";
        /// <summary>
        /// PDF編集実行
        /// </summary>
        public const string ExecutePdfEditAction = "ExecutePdfEdit";
        /// <summary>
        /// ファイル表示実行
        /// </summary>
        public const string ShowFilesAction = "ShowFiles";
        /// <summary>
        /// アクションボタン有効判定
        /// </summary>
        public const string CanExecuteButtonActionAction = "CanExecuteButtonAction";
        /// <summary>
        /// アクションボタン実行
        /// </summary>
        public const string ExecuteButtonActionAction = "ExecuteButtonAction";
        /// <summary>
        /// 画像設定
        /// </summary>
        public const string SetImagesAction = "SetImages";
        /// <summary>
        /// 印刷実行
        /// </summary>
        public const string ShowFilePrintDialogAction = "ShowFilePrintDialog";
        /// <summary>
        /// 詳細ビュー切り替えアクション
        /// </summary>
        public const string ChangeDetailViewAction = "ChangeDetailView";
        /// <summary>
        /// 詳細ビューを戻すアクション
        /// </summary>
        public const string UndoDetailViewAction = "UndoDetailView";
        /// <summary>
        /// ダイアログ表示アクション
        /// </summary>
        public const string ShowDialogAction = "ShowDialog";
        /// <summary>
        /// MessageBox表示アクション
        /// </summary>
        public const string ShowMessageBoxAction = "ShowMessageBox";
        /// <summary>
        /// メインウィンドウ取得
        /// </summary>
        public const string GetCurrentMainWindowAction = "GetCurrentMainWindow";
        #endregion

        #region ImageFix連携
        /// <summary>
        /// 連携先アドオン名称
        /// </summary>
        public const string ImageFixTargetName = "ImageFix";
        #endregion

        #region PdfEdit連携
        /// <summary>
        /// 連携先アドオン名称
        /// </summary>
        public const string PdfEditTargetName = "PdfEdit";
        #endregion

        #region FolderViewUnit連携
        /// <summary>
        /// 連携先アドオン名称
        /// </summary>
        public const string FolderViewUnitTargetName = "FolderViewUnit";
        #endregion

        #region アクションボタン関連
        /// <summary>
        /// 人物の登録のアクションボタンのID
        /// </summary>
        public const string ActionButtonIdRegistPerson = "PersonDetailView";
        /// <summary>
        /// 画像編集のアクションボタンのID
        /// </summary>
        public const string ActionButtonIdEditAddOnView = "EditView";
        /// <summary>
        /// Image FixのアクションボタンのID
        /// </summary>
        public const string ActionButtonIdImageFix = "ImageFix";
        /// <summary>
        /// 色被り補正のアイテム
        /// </summary>
        public const string ActionButtonIdEffect = "Effect";
        /// <summary>
        /// PDF編集のアクションボタンのID
        /// </summary>
        public const string ActionButtonIdPdfEditAddOnView = "PdfEditAddOnView";
        #endregion

        #region WorkShopアドオンId
        /// <summary>
        /// コラージュのアドオンID
        /// </summary>
        public const string WorkShopAddonIdCollagePring = "CollagePrint";
        /// <summary>
        /// カレンダーのアドオンID
        /// </summary>
        public const string WorkShopAddonIdCalendarPring = "CalendarPrint";
        /// <summary>
        /// 名刺のアドオンID
        /// </summary>
        public const string WorkShopAddonIdCardPring = "CardPrint";
        /// <summary>
        /// フォトプリントフレームのアドオンID
        /// </summary>
        public const string WorkShopAddonIdPhotoLayoutPrint = "PhotoLayoutPrint";
        /// <summary>
        /// レーベル印刷フレームのアドオンID
        /// </summary>
        public const string WorkShopAddonIdDiscLabelPrint = "DiscLabelPrint";
        /// <summary>
        /// 動画プリントフレームのアドオンID
        /// </summary>
        public const string WorkShopAddonIdMovieLayoutPrint = "MovieLayoutPrint";
        /// <summary>
        /// シール印刷のアドオンID
        /// </summary>
        public const string WorkShopAddonIdStickerPrint = "StickerPrint";
        /// <summary>
        /// ペーパークラフトのアドオンID
        /// </summary>
        public const string WorkShopAddonIdPaperCraftPrint = "PaperCraftPrint";
        
        #endregion

        #region Profile設定ファイル内の、名称
        /// <summary>
        /// PROFILE設定ファイル内の、アドオンID
        /// </summary>
        public const string AddonIdProfile = "Person";

        #endregion

        #region Person設定ファイル内の、名称

        #region 単一名称

        /// <summary>
        /// Person設定値ファイル名
        /// </summary>
        public const string SettingFileName = "PersonSettings.xml";

        #endregion

        #region Element属性名称

        /// <summary>
        /// ControlType
        /// </summary>
        public const string ControlType = "ControlType";

        #endregion

        #region Button属性名称

        /// <summary>
        /// DisplayName
        /// </summary>
        public const string DisplayName = "DisplayName";

        /// <summary>
        /// NodeId
        /// </summary>
        public const string NodeId = "NodeId";

        /// <summary>
        /// ViewId
        /// </summary>
        public const string ViewId = "ViewId";

        /// <summary>
        /// Priority
        /// </summary>
        public const string Priority = "Priority";

        /// <summary>
        /// Group
        /// </summary>
        public const string Group = "Group";

        /// <summary>
        /// IconImage
        /// </summary>
        public const string IconImageName = "IconImage";

        /// <summary>
        /// MouseOverImage
        /// </summary>
        public const string MouseOverImageName = "MouseOverImage";

        /// <summary>
        /// ButtonDownImage
        /// </summary>
        public const string ButtonDownImageName = "ButtonDownImage";

        /// <summary>
        /// DisableImage
        /// </summary>
        public const string DisableImageName = "DisableImage";
        #endregion

        #region Treeノード属性名称
        /// <summary>
        /// PersonノードのノードID
        /// </summary>
        public const string PersonNodeId = "Person";
        #endregion

        #region Viewの属性名称
        /// <summary>
        /// 人物登録済みビューのビューID
        /// </summary>
        public const string RegisteredPersonViewId = "RegisteredPerson";

        /// <summary>
        /// 人物登録済みビューのビュー名称
        /// </summary>
        public const string RegisteredPersonViewName = "RegisteredPersonGroup";

        /// <summary>
        /// 人物ワークショップビューのビューID
        /// </summary>
        public const string WorkShopViewId = "WorkShop";
        #endregion

        #region アクションボタンの属性名称

        /// <summary>
        /// プロフィールボタンの優先度
        /// </summary>
        public const int ProfileButtonPriority = 2;

        #endregion
        #endregion

        #region DataFormat
        /// <summary>
        /// データ連携項目:データコンテキスト
        /// </summary>
        public const string DataFormatDataContext = "DataContext";
        /// <summary>
        /// データ連携項目:基準画像
        /// </summary>
        public const string DataFormatPrimaryImage = "PrimaryImage";
        /// <summary>
        /// データ連携項目:ドラッグドロップ共有データ
        /// </summary>
        public const string DataFormatDragDropData = "DragDropData";
        /// <summary>
        /// データ連携項目:顔IDリスト
        /// </summary>
        public const string DataFormatFaceIdList = "FaceIdList";
        /// <summary>
        /// データ連携項目:ドラッグドロップ結果
        /// </summary>
        public const string DataFormatDragDropResult = "DragDropResult";
        /// <summary>
        /// データ連携項目:マウスの画面位置
        /// </summary>
        public const string DataFormatMouseScreenPosition = "MouseScreenPosition";
        /// <summary>
        /// データ連携項目:ドロップ先への参照
        /// </summary>
        public const string DataFormatDropTarget = "DropTarget";
        #endregion
        #region プロフィール画面関連
        /// <summary>
        /// プロフィール画面のリソースのUri
        /// </summary>
        public const string ProfileDialogResourceUri = "pack://application:,,,/eltalia;Component/RegisteredPersonGroup/ProfileDialog/ProfileDialogResource.xaml";
        /// <summary>
        /// 人物関係情報のファイル名 
        /// </summary>
        public const string PersonRelationshipFileName = "PersonRelationship.xml";
        #endregion
        #region スタイル適用先のリソースのURI
        /// <summary>
        /// ファイルメニューリソースのUri
        /// </summary>
        public const string FileMenuResourceUri = "pack://application:,,,/eltalia;Component/ResourceDictionaries/PersonFileMenuResource.xaml";
        /// <summary>
        /// コンテキストメニューリソースのUri
        /// </summary>
        public const string ContextMenuResourceUri = "pack://application:,,,/eltalia;Component/ResourceDictionaries/PersonContextMenuResource.xaml";
        #endregion

        #region パラメータの既定値
        /// <summary>
        /// 人物定義のデフォルトの最大人数
        /// </summary>
        public const int DefaultMaxRate = 5;

        #endregion
        #region 人物除外ビュー
        /// <summary>
        /// 人物除外ビューの適用先のリソースのURI
        /// </summary>
        public const string ExclusionPersonViewResourceUri = "pack://application:,,,/eltalia;Component/ExclusionPerson/ResourceDictionaries/ExclusionPersonViewResources.xaml";
        #endregion
        #region 共通リソース関連
        /// <summary>
        /// Person共通リソースのUri
        /// </summary>
        public const string PersonCommonResourceUri = "pack://application:,,,/eltalia;Component/ResourceDictionaries/PersonCommonResource.xaml";
        #endregion

        #region その他文字格納用
        /// <summary>
        /// 選択中の顔
        /// </summary>
        public const string CurrentFaceKey = "CurrentFaceKey";
        #endregion

        #region レイアウトの設定値
        /// <summary>
        /// 未登録時の人物を表示するViewの高さ
        /// </summary>
        public const double UnregisterdPersonTextBoxHeight = 15;
        /// <summary>
        /// 登録済みの人物の枠と枠の間のMarginのLeftの値
        /// </summary>
        public const double RegisterdPersonGroupThumbnailMarginLeft = 0;
        /// <summary>
        /// 登録済みの人物の枠と枠の間のMarginのTopの値
        /// </summary>
        public const double RegisterdPersonGroupThumbnailMarginTop = 0;
        /// <summary>
        /// 登録済みの人物の枠と枠の間のMarginのRightの値
        /// </summary>
        public const double RegisterdPersonGroupThumbnailMarginRight = 10;
        /// <summary>
        /// 登録済みの人物の枠と枠の間のMarginのBottomの値
        /// </summary>
        public const double RegisterdPersonGroupThumbnailMarginBottom = 10;
        /// <summary>
        /// 登録済みの人物の枠の高さ
        /// </summary>
        public const double RegisterdPersonGroupTextBoxHeight = 30;
        /// <summary>
        /// 登録済みの人物のテキスト枠の枠外のMarginのLeftの値
        /// </summary>
        public const double RegisterdPersonGroupTextBoxMarginLeft = 5;
        /// <summary>
        /// 登録済みの人物のテキスト枠の枠外のMarginの上の値
        /// </summary>
        public const double RegisterdPersonGroupTextBoxMarginTop = 0;
        /// <summary>
        /// 登録済みの人物のテキスト枠の枠外のMarginの右の値
        /// </summary>
        public const double RegisterdPersonGroupTextBoxMarginRight = 6;
        /// <summary>
        /// 登録済みの人物のテキスト枠の枠外のMarginの下の値
        /// </summary>
        public const double RegisterdPersonGroupTextBoxMarginBottom = 0;
        /// <summary>
        /// 登録済みの人物のサムネイルリストボックスの枠外のMarginのLeftの値
        /// </summary>
        public const double RegisterdPersonGroupThumbnailListBoxMarginLeft = 0;
        /// <summary>
        /// 登録済みの人物のサムネイルリストボックスの枠外のMarginの上の値
        /// </summary>
        public const double RegisterdPersonGroupThumbnailListBoxMarginTop = 0;
        /// <summary>
        /// 登録済みの人物のサムネイルリストボックスの枠外のMarginの右の値
        /// </summary>
        public const double RegisterdPersonGroupThumbnailListBoxMarginRight = 0;
        /// <summary>
        /// 登録済みの人物のサムネイルリストボックスの枠外のMarginの下の値
        /// </summary>
        public const double RegisterdPersonGroupThumbnailListBoxMarginBottom = 0;

        /// <summary>
        /// 登録済みの人物のサムネイルリストボックスのPaddingのLeftの値
        /// </summary>
        public const double RegisterdPersonGroupThumbnailListBoxPaddingLeft = 6;
        /// <summary>
        /// 登録済みの人物のサムネイルリストボックスのPaddingの上の値
        /// </summary>
        public const double RegisterdPersonGroupThumbnailListBoxPaddingTop = 5;
        /// <summary>
        /// 登録済みの人物のサムネイルリストボックスのPaddingの右の値
        /// </summary>
        public const double RegisterdPersonGroupThumbnailListBoxPaddingRight = 0;
        /// <summary>
        /// 登録済みの人物のサムネイルリストボックスのPaddingの下の値
        /// </summary>
        public const double RegisterdPersonGroupThumbnailListBoxPaddingBottom = 0;

        /// <summary>
        /// 登録済みの人物のサムネイルリストボックスの枠内のMarginのLeftの値
        /// </summary>
        public const double RegisterdPersonGroupThumbnailInnerMarginLeft = 2;
        /// <summary>
        /// 登録済みの人物のサムネイルリストボックスの枠内のMarginの上の値
        /// </summary>
        public const double RegisterdPersonGroupThumbnailInnerMarginTop = 2;
        /// <summary>
        /// 登録済みの人物ののサムネイルリストボックスの枠内のMarginの右の値
        /// </summary>
        public const double RegisterdPersonGroupThumbnailInnerMarginRight = 2;
        /// <summary>
        /// 登録済みの人物のサムネイルリストボックスの枠内のMarginの下の値
        /// </summary>
        public const double RegisterdPersonGroupThumbnailInnerMarginBottom = 2;
        /// <summary>
        /// 選択される時の枠の設定値
        /// </summary>
        public static readonly Thickness RegisterdPersonGroupThumbnailSelectBorder = new Thickness(1);
        /// <summary>
        /// 選択される時の枠の内の設定値
        /// </summary>
        public static readonly Thickness RegisterdPersonGroupThumbnailSelectInnerBorder = new Thickness(1);
        /// <summary>
        /// 登録済みの人物のサムネイルリストボックスの枠外のMarginのLeftの値
        /// </summary>
        public const double RegisterdPersonThumbnailListBoxMarginLeft = 0;
        /// <summary>
        /// 登録済みの人物のサムネイルリストボックスの枠外のMarginの上の値
        /// </summary>
        public const double RegisterdPersonThumbnailListBoxMarginTop = 0;
        /// <summary>
        /// 登録済みの人物のサムネイルリストボックスの枠外のMarginの右の値
        /// </summary>
        public const double RegisterdPersonThumbnailListBoxMarginRight = 0;
        /// <summary>
        /// 登録済みの人物のサムネイルリストボックスの枠外のMarginの下の値
        /// </summary>
        public const double RegisterdPersonThumbnailListBoxMarginBottom = 0;

        #region 人物除外ビュー
        /// <summary>
        /// 人物除外ビューの人物名を表示する高さ
        /// </summary>
        public const double ExcusionPersonViewTextBoxHeight = 15;
        /// <summary>
        /// 人物除外ビューのサムネイルフレームの線幅
        /// </summary>
        public const double ExcusionPersonViewThumbnailFrameThicknessLength = 1;
        #endregion
        
        #endregion 
        #region ビューポート操作で使用するデータのキー

        /// <summary>
        /// ビューポートコンテンツ用ViewportVisibleItemData の顔データのキー
        /// </summary>
        public const string ViewportVisibleItemDataKeyFaceData = "FaceData";
        /// <summary>
        /// ビューポートコンテンツ用ViewportVisibleItemData の縦スクロールバーのポジションのキー
        /// </summary>
        public const string ViewportVisibleItemDataKeyVScrollbarPos = "VScrollbarPos";

        #endregion

        #region ICommand.Execute

        #region List<object> requestParameterList

        #region GetLeftTopItemIndexCommand

        #region 引数

        /// <summary>
        /// 左上のアイテムのID
        /// </summary>
        public const string GetLeftTopItemIndexCommandLeftTopItemViewModelIndex = "LeftTopItemViewModelIndex";

        /// <summary>
        /// 左上のアイテムの垂直方向の座標
        /// </summary>
        public const string GetLeftTopItemIndexCommandLeftTopItemVerticalPoint = "LeftTopItemVerticalPoint";

        /// <summary>
        /// サムネイルリストの垂直方向のスクロールのオフセット座標
        /// </summary>
        public const string GetLeftTopItemIndexCommandScrollVerticalOffset = "ScrollVerticalOffset";

        #endregion

        #endregion

        #region ScrollToItemViewModelCommand

        #region 引数

        /// <summary>
        /// スクロール先のアイテム
        /// </summary>
        public const string ScrollToItemViewModelCommandScrollTargetIndex = "ScrollTargetIndex";

        /// <summary>
        /// スクロールのオフセット座標
        /// </summary>
        public const string ScrollToItemViewModelCommandScrollOffset = "ScrollOffset";

        #endregion

        #endregion

        #endregion

        #endregion
    }
}
