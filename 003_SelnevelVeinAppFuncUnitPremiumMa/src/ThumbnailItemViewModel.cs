/*
 * Thumbnail item for one downloaded material, built around its ThemeExInfo. Tooltip rows come from
 * ContentsInfoData, which is fetched from InternalProvider and cached, and each read of
 * ToolTipItemViewModels builds a fresh collection from that data. Height is enlarged by the edit
 * box below the image. The right and bottom margins are recomputed through ThumbnailUtilities,
 * from the width and from the enlarged height.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    class ThumbnailItemViewModel : ThumbnailViewItemViewModel
    {
        #region フィールド
        /// <summary>
        /// Cache behind ContentsInfoData. It stays null until first read and is fetched again for
        /// as long as the provider keeps returning null.
        /// </summary>
        private IList<Tuple<string, object>> contentsInfoData;
        #endregion
        
        #region コンストラクタ／デストラクタ
        // ＜public＞

        public ThumbnailItemViewModel(ThemeExInfo themeExInfo)
        {
            // 初期化
            this.Initialize();
            // Initialize runs first, so ThemeExInfo is assigned only after the base setup.
            this.ThemeExInfo = themeExInfo;
        }
        #endregion
        
        #region プロパティ
        // ＜public＞

        public ThemeExInfo ThemeExInfo { get; private set; }


        /// <summary>
        /// A new collection is built on every read. Values that are not strings become null tooltip
        /// text through the as-cast.
        /// </summary>
        public Collection<ToolTipItemViewModel> ToolTipItemViewModels
        {
            get
            {
                Collection<ToolTipItemViewModel> data = new Collection<ToolTipItemViewModel>();

                IList<Tuple<string, object>> list = this.ContentsInfoData;
                if (list != null)
                {
                    foreach (Tuple<string, object> t in list)
                    {
                        data.Add(new ToolTipItemViewModel(t.Item1, t.Item2 as string));
                    }
                }

                return data;
            }
        }


        /// <summary>
        /// DeleteContents in DownloadedBrowserViewModel removes this directory from disk.
        /// </summary>
        public string FolderPath { get; set; }


        // 作者
        public string ArtistName { get; set; }


        // テンプレ名
        public string TemplateName { get; set; }


        // DL日時
        public DateTime DownloadTime { get; set; }


        /// <summary>
        /// <para>カテゴリID</para>
        /// </summary>
        public int CategoryId { get; set; }


        /// <summary>
        /// <para>タイプコードID</para>
        /// </summary>
        public int TypeId { get; set; }


        /// <summary>
        /// <para>詳細コードID</para>
        /// </summary>
        public int DetailId { get; set; }


        public IList<Tuple<string, object>> ContentsInfoData
        {
            get
            {
                // A null result from the provider is not cached, so the next read asks again.
                if (this.contentsInfoData == null)
                {
                    this.contentsInfoData = InternalProvider.GetContentsInfoData(this.ThemeExInfo);
                }
                return this.contentsInfoData;
            }
        }


        // 以下オーバーライド

        #region プロパティ（属性専用プロパティ）
        public override double Height
        {
            get
            {
                // The getter adds the edit box margin and height to the stored value, while the
                // setter stores the raw value. Setting 100 therefore reads back as 100 plus both
                // ThumbnailUtilities values.
                return base.Height + ThumbnailUtilities.ThumbnailEditBoxMargin + ThumbnailUtilities.ThumbnailEditBoxHeight;
            }
            set
            {
                base.Height = value;
            }
        }


        /// <summary>
        /// <para>（ThumbnailViewItemViewModelクラスで定義されているプロパティのOVERRIDE）</para>
        /// <para>縦幅をサムネイルの余白表示しない分の幅とした際の実際の右端の余白（単位:ピクセル）</para>
        /// <para>（Canvasパネルで「Left = this.Width - this.RightMargin - this.RightButtonPanel.ActualWidth」の計算結果として表示するためのプロパティ）</para>
        /// <para>
        /// <para>「ThumbnailアイテムのViewが、VabottomViewのスライダー値で拡大（スライダーが右に行くほどThumbnailアイテムが大きくなる）した時用の公式」</para>
        /// <para>「ThumbnailUtilitiesクラスの「CalculateThumbnailRightMargin」で計算した値」</para>
        /// <para>かつ「ThumbnailUtilitiesクラスの「GetThumbnailImageAreaSideFromThumbnailAreaSide」で「Thumbnail背景幅だけで計算したThumbnail背景幅に対するサムネイル幅」」を</para>
        /// <para>再度、ThumbnailUtilitiesクラスの「CalculateThumbnailRightMargin」で実際のサムネイル右端が本来存在していたはずの点を返送する</para>
        /// </para>
        /// </summary>
        public override double RightMargin
        {
            get
            {
                double thumbnailImageAreaSide = ThumbnailUtilities.GetThumbnailImageAreaSideFromThumbnailAreaSide(this.Width);
                // Uses Width unchanged.
                return ThumbnailUtilities.CalculateThumbnailRightMargin(thumbnailImageAreaSide);
            }
        }


        /// <summary>
        /// <para>（ThumbnailViewItemViewModelクラスで定義されているプロパティのOVERRIDE）</para>
        /// <para>縦幅をサムネイルの余白表示しない分の幅とした際の実際の下端の余白（単位:ピクセル）</para>
        /// <para>（VerticalOffsetで縦幅中央寄せとした時の実際の下端の余白を返す）</para>
        /// <para>
        /// <para>「ThumbnailアイテムのViewが、VabottomViewのスライダー値で拡大（スライダーが右に行くほどThumbnailアイテムが大きくなる）した時用の公式」</para>
        /// <para>「ThumbnailUtilitiesクラスの「CalculateThumbnailBottomMargin」で計算した値」</para>
        /// <para>かつ「ThumbnailUtilitiesクラスの「GetThumbnailImageAreaSideFromThumbnailAreaSide」で「Thumbnail背景幅だけで計算したThumbnail背景幅に対するサムネイル幅」」を算出し</para>
        /// <para>実際のサムネイル下端が本来存在していたはずの点を再度求める</para>
        /// </para>
        /// </summary>
        public override double BottomMargin
        {
            get
            {
                // Uses the overridden Height, so the edit box extra is part of the side passed to
                // ThumbnailUtilities, unlike the width-based right margin.
                double thumbnailImageAreaSide = ThumbnailUtilities.GetThumbnailImageAreaSideFromThumbnailAreaSide(this.Height);
                return ThumbnailUtilities.CalculateThumbnailBottomMargin(thumbnailImageAreaSide);
            }
        }
        #endregion
        #endregion
    }
}
