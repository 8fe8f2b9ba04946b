/*
 * Holds the add-on's connection settings (download folder, target URL and three timeouts) in a
 * form XmlSerializer can read and write. Each typed property is marked XmlIgnore and is paired
 * with a string property that the serializer maps to an XML element. The XML therefore carries
 * plain text, while callers work with Uri and UInt32 values.
 */
using Selnevel.VeinApp.Common.Utilities;
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
	/// <summary>
	/// 接続設定クラス
	/// </summary>
	[Serializable]
	public class ConnectSetting
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ConnectSetting()
		{
			// These defaults remain when an element is missing from the XML: 1800 for connect and
			// receive, and 0 for send. PremiumMaterialDefine documents these values in
			// milliseconds, with 0 meaning no send timeout.
			this.ConnectTimeout = PremiumMaterialDefine.BaseConnectTimeout;
			this.RecieveTimeout = PremiumMaterialDefine.BaseRecieveTimeout;
			this.SendTimeout    = PremiumMaterialDefine.BaseSendTimeout;
		}

		#region Xmlシリアライザ設定用
		/// <summary>
		/// 要素設定用：ダウンロードフォルダパス
		/// </summary>
		[XmlElement(ElementName = "download_path")]
		public String XmlDownloadFolderPath
		{
			get { return this.DownloadFolderPath;  }
			set { this.DownloadFolderPath = value; }
		}
		#endregion
		
		/// <summary>
		/// ダウンロードフォルダパス
		/// </summary>
		[XmlIgnore()]
		public String DownloadFolderPath { get; set; }

		#region Xmlシリアライザ設定用
		/// <summary>
		/// 要素設定用：接続先URL
		/// </summary>
		[XmlElement(ElementName = "url")]
		public String XmlWebAddress
		{
			// A null Url is written as an empty element rather than being left out. On reading,
			// the text is turned back into a Uri by UriUtilities.GetUri.
			get { return (this.Url == null) ? String.Empty : this.Url.ToString(); }
			set { this.Url = UriUtilities.GetUri(value); }
		}
		#endregion
		
		/// <summary>
		/// 接続先URL
		/// </summary>
		[XmlIgnore()]
		public Uri Url { get; set; }

		#region Xmlシリアライザ設定用
		/// <summary>
		/// 要素設定用：接続タイムアウト時間
		/// </summary>
		[XmlElement("connect_timeout")]
		public String XmlConnectTimeout
		{
			// Invariant culture keeps the number free of culture-specific formatting, so text
			// written on one machine reads back the same on another. The setter converts it back
			// through ConvertUtilities.ToUInt32, passing 0 as the second argument.
			get { return this.ConnectTimeout.ToString(CultureInfo.InvariantCulture); }
			set { this.ConnectTimeout = ConvertUtilities.ToUInt32(value, 0); }
		}
		#endregion

		/// <summary>
		/// 接続タイムアウト時間
		/// </summary>
		[XmlIgnore()]
		public UInt32 ConnectTimeout { get; set; }

		#region Xmlシリアライザ設定用
		/// <summary>
		/// 要素設定用：受信タイムアウト時間
		/// </summary>
		[XmlElement("receive_timeout")]
		public String XmlRecieveTimeout
		{
			get { return this.RecieveTimeout.ToString(CultureInfo.InvariantCulture); }
			set { this.RecieveTimeout = ConvertUtilities.ToUInt32(value, 0); }
		}
		#endregion

		/// <summary>
		/// 受信タイムアウト時間
		/// </summary>
		[XmlIgnore()]
		public UInt32 RecieveTimeout { get; set; }

		#region Xmlシリアライザ設定用
		/// <summary>
		/// 要素設定用：送信タイムアウト時間
		/// </summary>
		[XmlElement("send_timeout")]
		public String XmlSendTimeout
		{
			get { return this.SendTimeout.ToString(CultureInfo.InvariantCulture); }
			set { this.SendTimeout = ConvertUtilities.ToUInt32(value, 0); }
		}
		#endregion

		/// <summary>
		/// 送信タイムアウト時間
		/// </summary>
		[XmlIgnore()]
		public UInt32 SendTimeout { get; set; }
	}
}
