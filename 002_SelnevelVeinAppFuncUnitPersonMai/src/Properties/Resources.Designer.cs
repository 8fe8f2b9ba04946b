namespace Selnevel.VeinApp.FuncUnit.Person.Main.Properties {
    using System;
    
    
    /// <summary>
    ///   強くラーイされたリソース クラス。文字列などを検索するためなどです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        /// <summary>
        ///   このクラスによって使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Selnevel.VeinApp.FuncUnit.Person.Main.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、
        ///   現在のスレッドの CurrentUICulture プロパティをすべてのリソース検索に対してオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   PhotoRetouch に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ApplicationName {
            get {
                return ResourceManager.GetString("ApplicationName", resourceCulture);
            }
        }

        public static string ContextMenuCorrectEnhance {
            get {
                return ResourceManager.GetString("ContextMenuCorrectEnhance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   削除 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ContextMenuDelete {
            get {
                return ResourceManager.GetString("ContextMenuDelete", resourceCulture);
            }
        }

        public static string ContextMenuFavorite {
            get {
                return ResourceManager.GetString("ContextMenuFavorite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   グループ をソート に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ContextMenuGroupSort {
            get {
                return ResourceManager.GetString("ContextMenuGroupSort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   データベースの順 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ContextMenuGroupSortMuchOrder {
            get {
                return ResourceManager.GetString("ContextMenuGroupSortMuchOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   登録順 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ContextMenuGroupSortRegistrationOrder {
            get {
                return ResourceManager.GetString("ContextMenuGroupSortRegistrationOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイル を開く に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ContextMenuOpen {
            get {
                return ResourceManager.GetString("ContextMenuOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイルの場所を開く に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ContextMenuOpenFileLocation {
            get {
                return ResourceManager.GetString("ContextMenuOpenFileLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   登録済みの人物 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ContextMenuPeople {
            get {
                return ResourceManager.GetString("ContextMenuPeople", resourceCulture);
            }
        }

        public static string ContextMenuPrint {
            get {
                return ResourceManager.GetString("ContextMenuPrint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   プロファイルの登録 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ContextMenuRegisterProfile {
            get {
                return ResourceManager.GetString("ContextMenuRegisterProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   名前を変更 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ContextMenuRename {
            get {
                return ResourceManager.GetString("ContextMenuRename", resourceCulture);
            }
        }

        public static string ContextMenuSelectAll {
            get {
                return ResourceManager.GetString("ContextMenuSelectAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   画像全体を表示 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ContextMenuShowEntirePhoto {
            get {
                return ResourceManager.GetString("ContextMenuShowEntirePhoto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   顔領域のみ表示 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ContextMenuShowFaceAreaOnly {
            get {
                return ResourceManager.GetString("ContextMenuShowFaceAreaOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   並び替え に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ContextMenuSort {
            get {
                return ResourceManager.GetString("ContextMenuSort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   昇順 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ContextMenuSortAscending {
            get {
                return ResourceManager.GetString("ContextMenuSortAscending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   日付順 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ContextMenuSortDate {
            get {
                return ResourceManager.GetString("ContextMenuSortDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   降順 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ContextMenuSortDescending {
            get {
                return ResourceManager.GetString("ContextMenuSortDescending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   名前順 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ContextMenuSortName {
            get {
                return ResourceManager.GetString("ContextMenuSortName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイル形式順 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ContextMenuSortType {
            get {
                return ResourceManager.GetString("ContextMenuSortType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   特殊効果 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ContextMenuSpecialFilters {
            get {
                return ResourceManager.GetString("ContextMenuSpecialFilters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   削除 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMenuDelete {
            get {
                return ResourceManager.GetString("FileMenuDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   編集 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMenuEdit {
            get {
                return ResourceManager.GetString("FileMenuEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   終了 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMenuExit {
            get {
                return ResourceManager.GetString("FileMenuExit", resourceCulture);
            }
        }

        public static string FileMenuFavorite {
            get {
                return ResourceManager.GetString("FileMenuFavorite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイル に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMenuFile {
            get {
                return ResourceManager.GetString("FileMenuFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   グループの並び替え に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMenuGroupSort {
            get {
                return ResourceManager.GetString("FileMenuGroupSort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   データベースの順 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMenuGroupSortMuchOrder {
            get {
                return ResourceManager.GetString("FileMenuGroupSortMuchOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   登録順 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMenuGroupSortRegistrationOrder {
            get {
                return ResourceManager.GetString("FileMenuGroupSortRegistrationOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   画像 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMenuImage {
            get {
                return ResourceManager.GetString("FileMenuImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイルを開く に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMenuOpen {
            get {
                return ResourceManager.GetString("FileMenuOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイルの場所を開く に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMenuOpenFileLocation {
            get {
                return ResourceManager.GetString("FileMenuOpenFileLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   登録済みの人物 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMenuPeople {
            get {
                return ResourceManager.GetString("FileMenuPeople", resourceCulture);
            }
        }
        
        /// <summary>
        ///   画像全体を表示 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMenuPeopleShowEntirePhoto {
            get {
                return ResourceManager.GetString("FileMenuPeopleShowEntirePhoto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   顔領域のみ表示 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMenuPeopleShowFaceAreaOnly {
            get {
                return ResourceManager.GetString("FileMenuPeopleShowFaceAreaOnly", resourceCulture);
            }
        }

        public static string FileMenuPrint {
            get {
                return ResourceManager.GetString("FileMenuPrint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   名前の変更 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMenuRename {
            get {
                return ResourceManager.GetString("FileMenuRename", resourceCulture);
            }
        }

        public static string FileMenuSelectAll {
            get {
                return ResourceManager.GetString("FileMenuSelectAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   並び替え に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMenuSort {
            get {
                return ResourceManager.GetString("FileMenuSort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   昇順 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMenuSortAscendingOrder {
            get {
                return ResourceManager.GetString("FileMenuSortAscendingOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   日付順 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMenuSortDate {
            get {
                return ResourceManager.GetString("FileMenuSortDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   降順 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMenuSortDescendingOrder {
            get {
                return ResourceManager.GetString("FileMenuSortDescendingOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   名前順 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMenuSortName {
            get {
                return ResourceManager.GetString("FileMenuSortName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイル形式順 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMenuSortType {
            get {
                return ResourceManager.GetString("FileMenuSortType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表示 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMenuView {
            get {
                return ResourceManager.GetString("FileMenuView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   お客様のコンピュータの空き容量が足りないため、電子アルバムを削除することができません。 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string OperationOfDelete {
            get {
                return ResourceManager.GetString("OperationOfDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   兄弟 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonAddOn_Relationship_Brother {
            get {
                return ResourceManager.GetString("PersonAddOn_Relationship_Brother", resourceCulture);
            }
        }
        
        /// <summary>
        ///   子供の友達 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonAddOn_Relationship_ChildFriend {
            get {
                return ResourceManager.GetString("PersonAddOn_Relationship_ChildFriend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   娘 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonAddOn_Relationship_Daughter {
            get {
                return ResourceManager.GetString("PersonAddOn_Relationship_Daughter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   父 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonAddOn_Relationship_Father {
            get {
                return ResourceManager.GetString("PersonAddOn_Relationship_Father", resourceCulture);
            }
        }
        
        /// <summary>
        ///   友達 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonAddOn_Relationship_Friend {
            get {
                return ResourceManager.GetString("PersonAddOn_Relationship_Friend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   孫 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonAddOn_Relationship_Granddaughter {
            get {
                return ResourceManager.GetString("PersonAddOn_Relationship_Granddaughter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   祖父 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonAddOn_Relationship_Grandfather {
            get {
                return ResourceManager.GetString("PersonAddOn_Relationship_Grandfather", resourceCulture);
            }
        }
        
        /// <summary>
        ///   祖母 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonAddOn_Relationship_Grandmother {
            get {
                return ResourceManager.GetString("PersonAddOn_Relationship_Grandmother", resourceCulture);
            }
        }
        
        /// <summary>
        ///   孫 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonAddOn_Relationship_Grandson {
            get {
                return ResourceManager.GetString("PersonAddOn_Relationship_Grandson", resourceCulture);
            }
        }
        
        /// <summary>
        ///   夫 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonAddOn_Relationship_Husband {
            get {
                return ResourceManager.GetString("PersonAddOn_Relationship_Husband", resourceCulture);
            }
        }
        
        /// <summary>
        ///   母 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonAddOn_Relationship_Mother {
            get {
                return ResourceManager.GetString("PersonAddOn_Relationship_Mother", resourceCulture);
            }
        }
        
        /// <summary>
        ///   未設定 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonAddOn_Relationship_NotSet {
            get {
                return ResourceManager.GetString("PersonAddOn_Relationship_NotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   その他 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonAddOn_Relationship_Other {
            get {
                return ResourceManager.GetString("PersonAddOn_Relationship_Other", resourceCulture);
            }
        }
        
        /// <summary>
        ///   親戚 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonAddOn_Relationship_Relative {
            get {
                return ResourceManager.GetString("PersonAddOn_Relationship_Relative", resourceCulture);
            }
        }
        
        /// <summary>
        ///   自身 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonAddOn_Relationship_Self {
            get {
                return ResourceManager.GetString("PersonAddOn_Relationship_Self", resourceCulture);
            }
        }
        
        /// <summary>
        ///   息子 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonAddOn_Relationship_Son {
            get {
                return ResourceManager.GetString("PersonAddOn_Relationship_Son", resourceCulture);
            }
        }
        
        /// <summary>
        ///   妻 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonAddOn_Relationship_Wife {
            get {
                return ResourceManager.GetString("PersonAddOn_Relationship_Wife", resourceCulture);
            }
        }
        
        /// <summary>
        ///   名前を変更 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonDetailViewInputName {
            get {
                return ResourceManager.GetString("PersonDetailViewInputName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   (デバッグ用)処理中... に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonDialogStatusInProcessing {
            get {
                return ResourceManager.GetString("PersonDialogStatusInProcessing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   撮影日時: に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonInfoDate {
            get {
                return ResourceManager.GetString("PersonInfoDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   イベント(テスト用) に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonInfoEvent {
            get {
                return ResourceManager.GetString("PersonInfoEvent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   お気に入り に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonInfoFavorite {
            get {
                return ResourceManager.GetString("PersonInfoFavorite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイル名: に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonInfoFileName {
            get {
                return ResourceManager.GetString("PersonInfoFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   画像の枚数: に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonInfoNoOfImages {
            get {
                return ResourceManager.GetString("PersonInfoNoOfImages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   登録済みの人物: に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonInfoPeople {
            get {
                return ResourceManager.GetString("PersonInfoPeople", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サイズ: に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonInfoSize {
            get {
                return ResourceManager.GetString("PersonInfoSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   更新日時: に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonInfoTime {
            get {
                return ResourceManager.GetString("PersonInfoTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   名前を変更 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string PersonViewInputName {
            get {
                return ResourceManager.GetString("PersonViewInputName", resourceCulture);
            }
        }

        public static string PrintButton {
            get {
                return ResourceManager.GetString("PrintButton", resourceCulture);
            }
        }

        public static string PrintButtonToolTip {
            get {
                return ResourceManager.GetString("PrintButtonToolTip", resourceCulture);
            }
        }

        /// <summary>
        ///   誕生日（日） に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ProfileDialogBirthdayDayLabel {
            get {
                return ResourceManager.GetString("ProfileDialogBirthdayDayLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   誕生日 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ProfileDialogBirthdayLabel {
            get {
                return ResourceManager.GetString("ProfileDialogBirthdayLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   誕生日（月） に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ProfileDialogBirthdayMonthLabel {
            get {
                return ResourceManager.GetString("ProfileDialogBirthdayMonthLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   誕生日（年） に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ProfileDialogBirthdayYearLabel {
            get {
                return ResourceManager.GetString("ProfileDialogBirthdayYearLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   キャンセル に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ProfileDialogCancelButton {
            get {
                return ResourceManager.GetString("ProfileDialogCancelButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   名前 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ProfileDialogNameLabel {
            get {
                return ResourceManager.GetString("ProfileDialogNameLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OK に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ProfileDialogOkButton {
            get {
                return ResourceManager.GetString("ProfileDialogOkButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   関係タイプ に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ProfileDialogRelationshipTypeLabel {
            get {
                return ResourceManager.GetString("ProfileDialogRelationshipTypeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   プロフィール に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ProfileDialogTitle {
            get {
                return ResourceManager.GetString("ProfileDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   登録済み に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string RegisteredProfile {
            get {
                return ResourceManager.GetString("RegisteredProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   拡大して表示 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string TooltipDisplayEnlarge {
            get {
                return ResourceManager.GetString("TooltipDisplayEnlarge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   倍率表示 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string TooltipDisplaySpecifiedSize {
            get {
                return ResourceManager.GetString("TooltipDisplaySpecifiedSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サムネール一覧表示 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string TooltipDisplayThumbnail {
            get {
                return ResourceManager.GetString("TooltipDisplayThumbnail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ズームイン に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string TooltipEnlargeView {
            get {
                return ResourceManager.GetString("TooltipEnlargeView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サイズ調整 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string TooltipFit {
            get {
                return ResourceManager.GetString("TooltipFit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ズームアウト に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string TooltipReduceView {
            get {
                return ResourceManager.GetString("TooltipReduceView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   十分な容量の空き容量を作成した後、再起動して操作を行ってください。 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string WarningExitInsufficientDisk {
            get {
                return ResourceManager.GetString("WarningExitInsufficientDisk", resourceCulture);
            }
        }
        
        public static string WarningExitInsufficientMemory {
            get {
                return ResourceManager.GetString("WarningExitInsufficientMemory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アプリケーションは終了します。お客様のコンピュータの空き容量が足りないため、電子アルバムの更新を行うことができませんでした。並び順は正常に保存されません。 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string WarningExitInternalError {
            get {
                return ResourceManager.GetString("WarningExitInternalError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   示されたファイルには、対応できない画像形式のファイルを含んでいます。当該ファイル以外を表示しました。 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string WarningFileFormatIncorrect {
            get {
                return ResourceManager.GetString("WarningFileFormatIncorrect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アプリケーションは終了します。 十分な空きディスク容量を確保した後、再起動して操作を行ってください。 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string WarningInsufficientDisk {
            get {
                return ResourceManager.GetString("WarningInsufficientDisk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アプリケーションは終了します。お客様のコンピュータのメモリが不足しているため、起動できません。 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string WarningInsufficientMemory {
            get {
                return ResourceManager.GetString("WarningInsufficientMemory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アプリケーションは終了します。お客様のコンピュータの空き容量が足りないため、電子アルバムを移動することができません。 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string WarningInternalError {
            get {
                return ResourceManager.GetString("WarningInternalError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   オペレーション中に必要なファイルが削除されているか、または破損しています。 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string WarningRequiredFileDeleteOrDamage {
            get {
                return ResourceManager.GetString("WarningRequiredFileDeleteOrDamage", resourceCulture);
            }
        }
    }
}
