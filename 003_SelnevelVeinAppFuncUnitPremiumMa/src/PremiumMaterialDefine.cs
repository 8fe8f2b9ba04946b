/*
 * Gathers the add-on's fixed values in one internal class: folder and file names, command-line
 * keys, registry names, paper-type strings, and the timeouts ConnectSetting starts with.
 * BaseUrlQuery is a format string with five slots: {0} for the base address, then the LNG, RES,
 * ARA and OSV query values, with FNC fixed. Each registry path array is built once from
 * RegistryAppName with invariant formatting, pairing a plain path with its Wow6432Node
 * counterpart. LcidLanguageDictionary maps lowercase four-digit hex locale IDs to upper-case
 * codes. Its default comparer is case-sensitive, so "040C" misses the "040c" entry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
	/// <summary>
	/// PremiumMaterialDefineクラス
	/// </summary>
	internal static class PremiumMaterialDefine
	{
		/// <summary>テーマアドオンデータフォルダパス</summary>
		public const String AddOnDataFolderPath            = "Cpp";
		/// <summary>テーマアドオン一時処理フォルダ</summary>
		public const String AddOnTemporaryFolderPath       = @"Temp\AddOn\Cpp";
		/// <summary>テーマアドオンテンプレートフォルダ名</summary>
		public const String AddOnTemplateFolderName        = "template";
		/// <summary>テーマID付与文字列</summary>
		public const String ThemeIdAddName                 = ".mig";
		/// <summary>テーマアドオンテンプレートフォルダ名</summary>
		public const String ThemeTemplateFolderName        = "template";
		/// <summary>PremiumMaterialアドオン設定ファイル名</summary>
		public const String SettingFileName                = "PremiumMaterialSetting.xml";
		/// <summary>テーマ拡張情報ファイル名</summary>
		public const String ThemeExInfoFileName            = "ThemeExInfo.xml";
		/// <summary>サムネイルファイル名</summary>
		public const String ThumbnailFileName              = "thumbnail.jpg";
		/// <summary>ダウンロード一時処理ファイル名</summary>
		public const String TemporaryWorkFileName          = "dl.tic";
		/// <summary>接続情報設定ファイルパス</summary>
		public const String ConnectSettingFilePath         = @"AddOn\PremiumMaterial\ConnectSetting.xml";
		/// <summary>テーマ拡張情報Xmlネームスペース</summary>
		public const String ThemeExInfoXmlNameSpace        = "http://selnevel.co.jp/inkjet/2012/theme/exinfo";
		/// <summary>スレッド利用スタックサイズ</summary>
		public const Int32 ThreadStackSize                 = 128 * 1024;
		
		/// <summary>コマンドライン引数キー：パス</summary>
		public const String CommandLineKeyPath             = "-d";
		/// <summary>コマンドライン引数値：トップ画面</summary>
		public const String CommandLineValueTop            = "SM_CPP";
		/// <summary>コマンドライン引数値：コンテンツ画面</summary>
		public const String CommandLineValueContents       = "SM_DispCPPContents";
		/// <summary>アンケートダイアログファイル名</summary>
		public const String SurveyFileName                 = "PremiumMaterial.srv";
		
		/// <summary>送信情報取得同意レジストリキー名</summary>
		public const String SendInfoAgreeRegistryKeys      = "SEND_INFO_AGREE";
		/// <summary>配信日時文字列フォーマット</summary>
		public const String DateTimeFormat                 = "yyyy/%M/%d";
		
		/// <summary>ソートキー用分割文字：カテゴリ</summary>
		public const String SplitCharCategory              = "c";
		/// <summary>ソートキー用分割文字：種類</summary>
		public const String SplitCharType                  = "t";
		/// <summary>ソートキー用分割文字：詳細</summary>
		public const String SplitCharDetail                = "d";
		
		/// <summary>用紙サイズ地域名称：日本</summary>
		public const String PaperSizeRegionNameJp          = "JP";
		/// <summary>用紙サイズ地域文字列：日本</summary>
		public const String PaperSizeRegionJp              = "jp";
		/// <summary>用紙サイズ地域名称：その他</summary>
		public const String PaperSizeRegionNameOther       = "Other";

		/// <summary>用紙種類(グロッシーペーパー)</summary>
		public const String PaperTypeGlossy                = "Glossy";
		/// <summary>用紙種類(マットペーパー)</summary>
		public const String PaperTypeMatte                 = "Matte";
		/// <summary>用紙種類(普通紙)</summary>
		public const String PaperTypePlain                 = "Plain";
		/// <summary>用紙種類(Tシャツ転写紙)</summary>
		public const String PaperTypeTshirt                = "Tshirt";
		/// <summary>用紙種類(用紙情報なし)</summary>
		public const String PaperTypeNone                  = "";


		/// <summary>AddOn名</summary>
		public const String AddOnName                      = "PremiumMaterial";
		/// <summary>BrowserView</summary>
		public const String BrowserView                    = "MaterialBrowserView";
		/// <summary>ManagerView</summary>
		public const String ManagerView                    = "MaterialManagerView";
		
		/// <summary>通信タイムアウト時間(ms)(接続タイムアウト)</summary>
		public const UInt32 BaseConnectTimeout             = 1800;
		/// <summary>通信タイムアウト時間(ms)(受信タイムアウト)</summary>
		public const UInt32 BaseRecieveTimeout             = 1800;
		/// <summary>通信タイムアウト時間(ms)(0はタイムアウトなし / 送信タイムアウト)</summary>
		public const UInt32 BaseSendTimeout                = 0;
		/// <summary>必須プロパティ"User Agent"</summary>
		public const String UserAgent                      = "IJMIG";
		/// <summary>連携拡張機能コマンド名(=プレミアム素材用ファイルダウンロード要求)</summary>
		public const String DownloadCommand                = "ExecuteDownload";
		/// <summary>画面連携拡張機能コマンドパラメータの区切り文字</summary>
		public const Char CommandParamSplitChar            = ',';
		/// <summary>ブラウザ遷移Url</summary>
		public const String BaseUrlQuery                   = "{0}?LNG={1}&" + "RES={2}&" + "ARA={3}&" + "FNC=MIG_CPP&" + "OSV={4}";
		/// <summary>レジストリアプリケーション名</summary>
		public const String RegistryAppName                = "My Image Garden";
		/// <summary>レジストリ項目名：言語</summary>
		public const String LanguageRegistryName           = "Language";
		/// <summary>レジストリ項目名：地域</summary>
		public const String ResidenceRegistryName          = "RESIDENCE";
		/// <summary>レジストリ項目名：都道府県</summary>
		public const String AreaRegistryName               = "AREA";

		/// <summary>
		/// The two bounds are square and four times apart, since 72 × 4 = 288 on each side. They
		/// are static readonly rather than const because Size is a struct, and C# allows const only
		/// for built-in types such as the strings and numbers above.
		/// </summary>
		public static readonly Size   ThumbMinSize         = new Size(72, 72);
		/// <summary>
		/// Because these are readonly struct fields, callers cannot alter them. For example,
		/// assigning ThumbMaxSize.Width is a compile-time error.
		/// </summary>
		public static readonly Size   ThumbMaxSize         = new Size(288, 288);
		/// <summary>
		/// With DefaultRadix of 2, raising it to MaxPower gives 2² = 4, the same factor that
		/// separates ThumbMinSize from ThumbMaxSize.
		/// </summary>
		public static readonly Double MaxPower             = 2;
		/// <summary>
		/// This field and the readonly fields below are set once by the static initializer when the
		/// class is first used. The contents of the arrays and the dictionary can still be changed
		/// at run time, because readonly fixes only the reference.
		/// </summary>
		public static readonly Double DefaultRadix         = 2;
		/// <summary>ブラウザに渡すURL</summary>
		public static readonly Uri BaseUrl = new Uri("http://portal.example/rd.cgi");
		/// <summary>言語切替用CurrentUser レジストリパス</summary>
		public static readonly String[] CurrentUserRegistryKeys =
		{
			String.Format(CultureInfo.InvariantCulture, @"SOFTWARE\Selnevel\{0}", RegistryAppName),		//for Sys 32bit
			String.Format(CultureInfo.InvariantCulture, @"SOFTWARE\Wow6432Node\Selnevel\{0}", RegistryAppName)	//for Sys 64bit
		};

		/// <summary>言語切替用LOCAL_MACHINE レジストリパス</summary>
		public static readonly String[] LocalMachineRegistryKeys =
		{
			String.Format(CultureInfo.InvariantCulture, @"SOFTWARE\Selnevel\{0}", RegistryAppName),	//for Sys 32bit
			String.Format(CultureInfo.InvariantCulture, @"SOFTWARE\Wow6432Node\Selnevel\{0}", RegistryAppName)	//64bitは "Wow6432Node\" を足す
		};

		/// <summary>言語コードに対するロケール言語列挙値</summary>
		public static readonly Dictionary<String, String> LcidLanguageDictionary = new Dictionary<String, String>()
		{
			//1021 : 言語・地域ID OS 言語選択
			{ "0411", PaperSizeRegionNameJp},     /* 日本 */
			{ "0409", "EN"},      /* 英語 */
			{ "0407", "DE"},      /* ドイツ語 */
			{ "040c", "FR"},      /* フランス語 */
			{ "0410", "IT"},      /* イタリア語 */
			{ "0c0a", "ES"},      /* スペイン語 */
			{ "0413", "NL"},      /* オランダ語 */
			{ "0416", "PT"},      /* ブラジルポルトガル語 */
			{ "0415", "PL"},      /* ポーランド語 */
			{ "0419", "RU"},      /* ロシア語 */
			{ "0406", "DA"},      /* デンマーク語 */
			{ "0414", "NO"},      /* ノルウェー語 */
			{ "041d", "SV"},      /* スウエーデン語 */
			{ "040b", "FI"},      /* フィンランド語 */
			{ "0408", "EL"},      /* ギリシャ語 */
			{ "0405", "CS"},      /* チェコ語 */
			{ "040e", "HU"},      /* ハンガリー語 */
			{ "041f", "TR"},      /* トルコ語 */
			{ "0804", "SC"},      /* 簡体中国語 */
			{ "0404", "TC"},      /* 繁体中国語 */
			{ "0412", "KO"},      /* 韓国語 */
			{ "041e", "TH"},      /* タイ語 */
			{ "0421", "ID"},      /* インドネシア語 */
			{ "0425", "ET"},      /* エストニア語 */
			{ "0426", "LV"},      /* ラトビア語 */
			{ "0427", "LT"},      /* リトアニア語 */
			{ "0424", "SL"},      /* スロベニア語 */
			{ "0422", "UK"},      /* ウクライナ語 */
			{ "041b", "SK"},      /* スロバキア語 */
			{ "0402", "BG"},      /* ブルガリア語 */
			{ "0418", "RO"},      /* ルーマニア語 */
		};
	}
}
