/*
 * Wraps a Windows Forms web browser in a WPF user control so views can drive it through bindable
 * dependency properties and commands. Setting Url navigates, setting ObjectForScripting hands an
 * object to page script, and DocumentCompletedCommand runs after each page load. RefreshCommand
 * and InvokeScriptCommand are created on the first Loaded event and call back into the browser.
 * The browser is disposed on Unloaded, after which each member that null-checks it does nothing.
 * Most browser calls swallow ObjectDisposedException and InvalidOperationException, so a failure
 * shows up only as no effect or a null result.
 */
using Selnevel.VeinApp.Common.CommonClasses;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FormsWebBrowser = System.Windows.Forms.WebBrowser;
using FormsWebBrowserDocumentCompleted = System.Windows.Forms.WebBrowserDocumentCompletedEventArgs;
using FormsWebBrowserDocumentCompletedHandler = System.Windows.Forms.WebBrowserDocumentCompletedEventHandler;
using FormsWebBrowserRefreshOption = System.Windows.Forms.WebBrowserRefreshOption;
using HtmlDocument = System.Windows.Forms.HtmlDocument;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
	public partial class CustomWebBrowser : UserControl
	{
		/// <summary>
		/// Set on the first Loaded so that the commands are created only once; cleared again on
		/// Unloaded.
		/// </summary>
		private bool isLoaded;
		/// <summary>
		/// True means WebBrowser_NewWindow is not attached to the browser's NewWindow event, which
		/// is the state the constructor starts in.
		/// </summary>
		private bool isNewWindow;
		
		#region コンストラクタ & コピーコンストラクタ
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CustomWebBrowser()
		{
			InitializeComponent();

			this.isLoaded = false;
			this.isNewWindow = true;
			this.Loaded += this.CustomWebBrowser_Loaded;
			this.Unloaded += this.CustomWebBrowser_UnLoaded;
		}
		#endregion
		
		/// <summary>
		/// Loadedハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CustomWebBrowser_Loaded(Object sender, RoutedEventArgs e)
		{
			if (this.isLoaded)
				return;
			this.isLoaded = true;
			// The flag check plus this unsubscribe keep later Loaded events, which WPF can raise
			// again when the control is re-parented, from replacing the command objects.
			this.Loaded -= this.CustomWebBrowser_Loaded;
			// Until this point both command properties are null, so anything bound to them before
			// Loaded sees no command.
			this.RefreshCommand = new DelegateCommand(this.ExecuteRefresh);
			this.InvokeScriptCommand = new DelegateCommand<Tuple<String, Object[]>,Object>(this.ExecuteInvokeScript);
		}
		
		/// <summary>
		/// UnLoadedハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CustomWebBrowser_UnLoaded(Object sender, RoutedEventArgs e)
		{
			if (this.webBrowser != null)
			{
				// Disposing releases the hosted browser. Setting the field to null is what makes
				// the null checks in setters, callbacks and commands skip their work instead of
				// touching a disposed object.
				this.webBrowser.Dispose();
				this.webBrowser = null;
			}
			
			this.Unloaded -= this.CustomWebBrowser_UnLoaded;
			this.isLoaded = false;
		}
		
		/// <summary>
		/// WebBrowser NewWindowハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void WebBrowser_NewWindow(Object sender, System.ComponentModel.CancelEventArgs e)
		{
		}
		
		/// <summary>
		/// WebBrowser DocumentCompletedハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void WebBrowser_DocumentCompleted(Object sender, FormsWebBrowserDocumentCompleted e)
		{
			if (this.DocumentCompletedCommand == null)
				return;
			// Runs the bound command with a null parameter; its CanExecute is not consulted first.
			this.DocumentCompletedCommand.Execute(null);
		}
		
		/// <summary>
		/// コンテキストメニュー表示/非表示（プロパティ）
		/// </summary>
		public Boolean IsWebBrowserContextMenuEnabled
		{
			get { return this.webBrowser.IsWebBrowserContextMenuEnabled; }
			set
			{
				// A value written before the browser exists or after it is disposed is dropped
				// silently, not stored for later.
				if (this.webBrowser == null)
					return;
				try
				{
					this.webBrowser.IsWebBrowserContextMenuEnabled = value;
				}
				catch (ObjectDisposedException) { } //ignore Error
				catch (InvalidOperationException) { } //ignore Error
			}
		}
		
		/// <summary>
		/// ドラッグ設定（プロパティ）
		/// </summary>
		public Boolean AllowWebBrowserDrop
		{
			get { return this.webBrowser.AllowWebBrowserDrop; }
			set
			{
				if (this.webBrowser == null)
					return;
				try
				{
					this.webBrowser.AllowWebBrowserDrop = value;
				}
				catch (ObjectDisposedException) { } //ignore Error
				catch (InvalidOperationException) { } //ignore Error
			}
		}
		
		/// <summary>
		/// ブラウザショートカット設定（プロパティ）
		/// </summary>
		public Boolean WebBrowserShortcutsEnabled
		{
			get { return this.webBrowser.WebBrowserShortcutsEnabled; }
			set
			{
				if (this.webBrowser == null)
					return;
				try
				{
					this.webBrowser.WebBrowserShortcutsEnabled = value;
				}
				catch (ObjectDisposedException) { } //ignore Error
				catch (InvalidOperationException) { } //ignore Error
			}
		}
		
		/// <summary>
		/// NewWindowハンドラ有無（プロパティ）
		/// </summary>
		public Boolean IsNewWindow
		{
			get { return this.isNewWindow; }
			set
			{
				// The equality check stops the handler from being attached twice. Setting false
				// attaches WebBrowser_NewWindow and setting true detaches it.
				if (this.isNewWindow == value)
					return;
				if (!value)
				{
					this.webBrowser.NewWindow += this.WebBrowser_NewWindow;
				}
				else
				{
					this.webBrowser.NewWindow -= this.WebBrowser_NewWindow;
				}
				this.isNewWindow = value;
			}
		}
		
		/// <summary>
		/// URL（プロパティ）
		/// </summary>
		public Uri Url
		{
			get { return (Uri)this.GetValue(UrlProperty); }
			set { this.SetValue(UrlProperty, value); }
		}
		/// <summary>
		/// The change callback navigates whenever Url takes a new non-null value. A null value, or
		/// a value set while there is no browser, causes no navigation.
		/// </summary>
		public static readonly DependencyProperty UrlProperty = 
			DependencyProperty.Register ("Url", typeof (Uri), typeof (CustomWebBrowser),
			                             new PropertyMetadata (null, new PropertyChangedCallback (CustomWebBrowser.UrlPropertyChanged)));
		
		/// <summary>
		/// URLプロパティ変更イベントのハンドラ
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void UrlPropertyChanged (DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			CustomWebBrowser customWebBrowser = d as CustomWebBrowser;
			if (customWebBrowser == null || customWebBrowser.webBrowser == null)
				return;
			Uri url = e.NewValue as Uri;
			if (url == null)
				return;
			try
			{
				// Navigation errors are ignored, so a rejected address leaves the control as it
				// was, with no notice to the caller.
				customWebBrowser.webBrowser.Navigate(url);
			}
			catch (ArgumentException) {} //ignore Error
			catch (ObjectDisposedException) {} //ignore Error
			catch (InvalidOperationException) {} //ignore Error
		}
		
		/// <summary>
		/// オブジェクト（プロパティ）
		/// </summary>
		public String ObjectForScripting
		{
			get { return this.GetValue(ObjectForScriptingProperty) as String; }
			set { this.SetValue(ObjectForScriptingProperty, value); }
		}
		/// <summary>
		/// Registered with type Object, so any bound object is passed as-is to the browser.
		/// However, the String wrapper's getter returns null whenever the stored value is not a
		/// string.
		/// </summary>
		public static readonly DependencyProperty ObjectForScriptingProperty = 
			DependencyProperty.Register("ObjectForScripting", typeof(Object), typeof(CustomWebBrowser),
			                            new PropertyMetadata(null, new PropertyChangedCallback(ObjectForScriptingPropertyChanged)));


		/// <summary>
		/// オブジェクトプロパティ変更イベントのハンドラ
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void ObjectForScriptingPropertyChanged (DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			CustomWebBrowser customWebBrowser = d as CustomWebBrowser;
			if (customWebBrowser == null || customWebBrowser.webBrowser == null)
				return;
			try
			{
				customWebBrowser.webBrowser.ObjectForScripting = e.NewValue;
			}
			catch (ArgumentException) {} //ignore Error
			catch (ObjectDisposedException) {} //ignore Error
			catch (InvalidOperationException) {} //ignore Error
		}

		/// <summary>
		/// DocumentCompleted時実行コマンド（プロパティ）
		/// </summary>
		public ICommand DocumentCompletedCommand 
		{
			get { return (ICommand)this.GetValue(DocumentCompletedCommandProperty); }
			set { this.SetValue(DocumentCompletedCommandProperty, value); }
		}
		/// <summary>
		/// Has no default value and no callback: it stays null until bound, and until then
		/// WebBrowser_DocumentCompleted does nothing.
		/// </summary>
		public static readonly DependencyProperty DocumentCompletedCommandProperty = 
			DependencyProperty.Register("DocumentCompletedCommand", typeof(ICommand), typeof(CustomWebBrowser));
		
		/// <summary>
		/// 再表示（プロパティ）
		/// </summary>
		public ICommand RefreshCommand 
		{
			get { return (ICommand)this.GetValue(RefreshCommandProperty); }
			set { this.SetValue(RefreshCommandProperty, value); }
		}
		public static readonly DependencyProperty RefreshCommandProperty = 
			DependencyProperty.Register("RefreshCommand", typeof(ICommand), typeof(CustomWebBrowser));
		
		/// <summary>
		/// 再表示
		/// </summary>
		private void ExecuteRefresh()
		{
			if (this.webBrowser == null)
				return;
			try
			{
				// Completely requests a reload that sends a no-cache header, so the page is
				// fetched again rather than served from cache.
				this.webBrowser.Refresh(FormsWebBrowserRefreshOption.Completely);
			}
			catch (ObjectDisposedException) {} //ignore Error
			catch (InvalidOperationException) {} //ignore Error
		}
		
		/// <summary>
		/// ホスト側で動的に生成したスクリプトを使用するためのスクリプト実行用コマンド（プロパティ）
		/// </summary>
		public ICommand InvokeScriptCommand 
		{
			get { return (ICommand)this.GetValue(InvokeScriptCommandProperty); }
			set { this.SetValue(InvokeScriptCommandProperty, value); }
		}
		public static readonly DependencyProperty InvokeScriptCommandProperty = 
			DependencyProperty.Register("InvokeScriptCommand", typeof(ICommand), typeof(CustomWebBrowser));

		/// <summary>
		///スクリプト実行コマンド実行
		/// </summary>
		private Object ExecuteInvokeScript(Tuple<String, Object[]> scriptObject)
		{
			// Item1 names a script function in the current page and Item2 holds its arguments; for
			// example, ("show", new Object[] { 3 }) calls show(3). A missing browser, tuple,
			// document or name returns null, and so does a swallowed exception. A null result
			// therefore does not tell the caller whether the script ran.
			if (this.webBrowser == null || scriptObject == null)
				return null;
			HtmlDocument document = this.webBrowser.Document;
			if (document == null)
				return null;
			if(scriptObject.Item1 == null)
				return null;
			try
			{
				return document.InvokeScript(scriptObject.Item1, scriptObject.Item2);
			}
			catch (ObjectDisposedException) {} //ignore Error
			catch (InvalidOperationException) {} //ignore Error
			return null;
		}
	}
}
