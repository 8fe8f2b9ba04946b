/*
 * A header control for the unregistered-person list that adds a TitleString dependency property to
 * the inherited header behavior. TitleString reads and writes that property, whose metadata
 * default is returned until a value is set.
 */
using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.UnregisteredPerson
{
    /// <summary>
    /// 未登録人物リストのヘッダ描画をするUC
    /// </summary>
    internal class UnregisteredPersonHeader : CommonHeaderControl
    {
		/// <summary>Panel要素の名前</summary>
		private const string headerPanelName = "HeaderPanel";

        /// <summary>DependencyPropertyの登録</summary>
        private static readonly DependencyProperty TitleStringProperty = DependencyProperty.RegisterAttached(
             "TitleString",
             typeof(string),
             typeof(UnregisteredPersonHeader),
             new PropertyMetadata("名前を追加"));

		/// <summary>
		/// OnApplyTemplate
		/// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        /// <summary>TitleStringプロパティ</summary>
        public string TitleString
        {
            get
            {
                // Reads the value stored on this instance; the property is registered with type
                // string, so the cast matches what SetValue stores.
                return (string)GetValue(TitleStringProperty);
            }
            set
            {
                SetValue(TitleStringProperty, value);
            }
        }
    }
}
