/*
 * Bottom control bar of the capture screen. It builds four icon buttons in code, each with five
 * state images. The ViewMode setter places one pair of them into the ButtonAreaLeft and
 * ButtonAreaRight content hosts and shows or hides the mode-switch grid and the fit button. Button
 * clicks and slider presses are forwarded to the shared MovieCaptureController.Instance.OwnerView,
 * which holds the view mode, zoom mode and thumbnail lists that this control reads. The
 * constructor must finish before ViewMode is set, because the setter dereferences the buttons it
 * creates. Event handlers catch exceptions and show them through MessageUtility, while the
 * constructor and SetContextMenuItemDisp rethrow them to the caller.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Selnevel.VeinApp.FuncUnit.CommonInput;
using Selnevel.VeinApp.Helper;

namespace Selnevel.VeinApp.FuncUnit.MovieCapture.Main
{
  ///<summary>動画キャプチャの制御ビュー部分UserControlクラスです。</summary>
  public partial class MovieCaptureControlView : UserControl
  {
    /// <summary>
    /// The four mode buttons are created in code so the setter can move them between the two
    /// content hosts. Movie and Detail form one pair, and Correct and Compare form the other.
    /// </summary>
    private VAButton MovieViewButton { get; set; }

    private VAButton DetailViewButton { get; set; }

    private VAButton CompareViewButton { get; set; }

    private VAButton CorrectViewButton { get; set; }

    /// <summary>
    /// Each holds the normal-state icon read back from its button right after the constructor
    /// assigns it.
    /// </summary>
    private ImageSource MovieViewButtonNormalImage { get; set; }

    private ImageSource DetailViewButtonNormalImage { get; set; }

    private ImageSource CompareViewButtonNormalImage { get; set; }

    private ImageSource CorrectViewButtonNormalImage { get; set; }

    /// <summary>
    /// Pack URIs into the resource assembly, five per button, one for each icon state the
    /// constructor assigns: click, disabled, hold, normal and mouse-over.
    /// </summary>
    static readonly string MovieViewButtonClickUri = "pack://application:,,,/cnmigmoviecaptureres;Component/MovieCaptureMain/BottomView_ControlView_Mcap_Detail_Mcap_C.png";
    static readonly string MovieViewButtonDisabledUri = "pack://application:,,,/cnmigmoviecaptureres;Component/MovieCaptureMain/BottomView_ControlView_Mcap_Detail_Mcap_D.png";
    static readonly string MovieViewButtonHoldUri = "pack://application:,,,/cnmigmoviecaptureres;Component/MovieCaptureMain/BottomView_ControlView_Mcap_Detail_Mcap_H.png";
    static readonly string MovieViewButtonNormalUri = "pack://application:,,,/cnmigmoviecaptureres;Component/MovieCaptureMain/BottomView_ControlView_Mcap_Detail_Mcap_N.png";
    static readonly string MovieViewButtonMouseOverUri = "pack://application:,,,/cnmigmoviecaptureres;Component/MovieCaptureMain/BottomView_ControlView_Mcap_Detail_Mcap_R.png";

    static readonly string DetailViewButtonClickUri = "pack://application:,,,/cnmigmoviecaptureres;Component/MovieCaptureMain/BottomView_ControlView_Mcap_Detail_Detail_C.png";
    static readonly string DetailViewButtonDisabledUri = "pack://application:,,,/cnmigmoviecaptureres;Component/MovieCaptureMain/BottomView_ControlView_Mcap_Detail_Detail_D.png";
    static readonly string DetailViewButtonHoldUri = "pack://application:,,,/cnmigmoviecaptureres;Component/MovieCaptureMain/BottomView_ControlView_Mcap_Detail_Detail_H.png";
    static readonly string DetailViewButtonNormalUri = "pack://application:,,,/cnmigmoviecaptureres;Component/MovieCaptureMain/BottomView_ControlView_Mcap_Detail_Detail_N.png";
    static readonly string DetailViewButtonMouseOverUri = "pack://application:,,,/cnmigmoviecaptureres;Component/MovieCaptureMain/BottomView_ControlView_Mcap_Detail_Detail_R.png";

    static readonly string CompareButtonClickUri = "pack://application:,,,/cnmigmoviecaptureres;Component/MovieCaptureMain/BottomView_ControlView_Mcap_Compare_Compare_C.png";
    static readonly string CompareButtonDisabledUri = "pack://application:,,,/cnmigmoviecaptureres;Component/MovieCaptureMain/BottomView_ControlView_Mcap_Compare_Compare_D.png";
    static readonly string CompareButtonHoldUri = "pack://application:,,,/cnmigmoviecaptureres;Component/MovieCaptureMain/BottomView_ControlView_Mcap_Compare_Compare_H.png";
    static readonly string CompareButtonNormalUri = "pack://application:,,,/cnmigmoviecaptureres;Component/MovieCaptureMain/BottomView_ControlView_Mcap_Compare_Compare_N.png";
    static readonly string CompareButtonMouseOverUri = "pack://application:,,,/cnmigmoviecaptureres;Component/MovieCaptureMain/BottomView_ControlView_Mcap_Compare_Compare_R.png";

    static readonly string CorrectButtonClickUri = "pack://application:,,,/cnmigmoviecaptureres;Component/MovieCaptureMain/BottomView_ControlView_Mcap_Compare_Correct_C.png";
    static readonly string CorrectButtonDisabledUri = "pack://application:,,,/cnmigmoviecaptureres;Component/MovieCaptureMain/BottomView_ControlView_Mcap_Compare_Correct_D.png";
    static readonly string CorrectButtonHoldUri = "pack://application:,,,/cnmigmoviecaptureres;Component/MovieCaptureMain/BottomView_ControlView_Mcap_Compare_Correct_H.png";
    static readonly string CorrectButtonNormalUri = "pack://application:,,,/cnmigmoviecaptureres;Component/MovieCaptureMain/BottomView_ControlView_Mcap_Compare_Correct_N.png";
    static readonly string CorrectButtonMouseOverUri = "pack://application:,,,/cnmigmoviecaptureres;Component/MovieCaptureMain/BottomView_ControlView_Mcap_Compare_Correct_R.png";

    /// <summary>
    /// Starts at the enum's default value, so a first assignment of that same value is ignored by
    /// the setter and leaves both button areas as the XAML defined them.
    /// </summary>
    private EnumViewMode _viewMode;
    ///<summary>表示モードを取得または設定します。</summary>
    ///<value>表示モード。</value>
    public EnumViewMode ViewMode
    {
      get
      {
        return this._viewMode;
      }
      set
      {
        // The early return stops repeated assignments from resetting hold states that the click
        // handlers may have changed since.
        if (this._viewMode == value)
        {
          return;
        }

        switch (value)
        {
          // Movie and Magnified show the same Movie/Detail pair and differ only in which button is
          // held. Tab stops are turned off so keyboard focus does not land on the mode buttons.
          case EnumViewMode.Movie:
            this.MovieViewButton.IsHold = true;
            this.DetailViewButton.IsHold = false;
            this.MovieViewButton.IsTabStop = false;
            this.DetailViewButton.IsTabStop = false;
            this.ButtonAreaLeft.Content = this.MovieViewButton;
            this.ButtonAreaRight.Content = this.DetailViewButton;
            this.modeSwitchGrid.Visibility = Visibility.Visible;
            // Hidden rather than Collapsed keeps the fit button's layout space, so the bar does
            // not shift when switching between Movie and Magnified.
            this.FitButton.Visibility = Visibility.Hidden;
            break;
          case EnumViewMode.Magnified:
            this.MovieViewButton.IsHold = false;
            this.DetailViewButton.IsHold = true;
            this.MovieViewButton.IsTabStop = false;
            this.DetailViewButton.IsTabStop = false;
            this.ButtonAreaLeft.Content = this.MovieViewButton;
            this.ButtonAreaRight.Content = this.DetailViewButton;
            this.modeSwitchGrid.Visibility = Visibility.Visible;
            this.FitButton.Visibility = Visibility.Visible;
            break;
          // Corrected puts the Correct/Compare pair into the same two hosts, with Correct held as
          // the starting sub-mode.
          case EnumViewMode.Corrected:
            this.CorrectViewButton.IsHold = true;
            this.CompareViewButton.IsHold = false;
            this.CorrectViewButton.IsTabStop = false;
            this.CompareViewButton.IsTabStop = false;
            this.ButtonAreaLeft.Content = this.CorrectViewButton;
            this.ButtonAreaRight.Content = this.CompareViewButton;
            this.modeSwitchGrid.Visibility = Visibility.Visible;
            this.FitButton.Visibility = Visibility.Visible;
            break;
          // MultiSynth collapses the whole switch grid and leaves the button contents from the
          // previous mode in place.
          case EnumViewMode.MultiSynth:
            this.modeSwitchGrid.Visibility = Visibility.Collapsed;
            this.FitButton.Visibility = Visibility.Visible;
            break;
          // Any other value changes no controls but is still stored below.
          default:
            break;
        }
        // Stored only after the controls are updated, so if a step above throws, the previous mode
        // stays recorded.
        this._viewMode = value;
      }
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <exception cref="System.Exception">登録処理で例外が発生</exception>
    public MovieCaptureControlView()
    {
      // Failures here are rethrown to whoever creates the control instead of being shown as a
      // message.
      try
      {
        // Must run first, because ControlViewSlider, used at the end of this constructor, is a
        // XAML element that exists only after InitializeComponent.
        InitializeComponent();

        // 「一枚表示」ボタン
        this.MovieViewButton = new VAButton();
        // BitmapFrame.Create loads the image from the pack URI immediately, so a missing resource
        // throws here and aborts construction.
        this.MovieViewButton.NormalIcon = BitmapFrame.Create(new Uri(MovieViewButtonNormalUri));
        this.MovieViewButtonNormalImage = this.MovieViewButton.NormalIcon;
        this.MovieViewButton.MouseOverIcon = BitmapFrame.Create(new Uri(MovieViewButtonMouseOverUri));
        this.MovieViewButton.DisableIcon = BitmapFrame.Create(new Uri(MovieViewButtonDisabledUri));
        this.MovieViewButton.HoldIcon = BitmapFrame.Create(new Uri(MovieViewButtonHoldUri));
        this.MovieViewButton.ButtonDownIcon = BitmapFrame.Create(new Uri(MovieViewButtonClickUri));
        this.MovieViewButton.Click += new RoutedEventHandler(this.MovieViewButton_Click);
        this.MovieViewButton.ToolTip = Properties.Resources.TooltipDisplayThumbnail;

        // 「拡大表示」ボタン
        this.DetailViewButton = new VAButton();
        this.DetailViewButton.NormalIcon = BitmapFrame.Create(new Uri(DetailViewButtonNormalUri));
        this.DetailViewButtonNormalImage = this.DetailViewButton.NormalIcon;
        this.DetailViewButton.MouseOverIcon = BitmapFrame.Create(new Uri(DetailViewButtonMouseOverUri));
        this.DetailViewButton.DisableIcon = BitmapFrame.Create(new Uri(DetailViewButtonDisabledUri));
        this.DetailViewButton.HoldIcon = BitmapFrame.Create(new Uri(DetailViewButtonHoldUri));
        this.DetailViewButton.ButtonDownIcon = BitmapFrame.Create(new Uri(DetailViewButtonClickUri));
        this.DetailViewButton.Click += new RoutedEventHandler(this.DetailViewButton_Click);
        this.DetailViewButton.ToolTip = Properties.Resources.TooltipDisplayEnlarge;

        // 「正規化」ボタン
        this.CorrectViewButton = new VAButton();
        this.CorrectViewButton.NormalIcon = BitmapFrame.Create(new Uri(CorrectButtonNormalUri));
        this.CorrectViewButtonNormalImage = this.CorrectViewButton.NormalIcon;
        this.CorrectViewButton.MouseOverIcon = BitmapFrame.Create(new Uri(CorrectButtonMouseOverUri));
        this.CorrectViewButton.DisableIcon = BitmapFrame.Create(new Uri(CorrectButtonDisabledUri));
        this.CorrectViewButton.HoldIcon = BitmapFrame.Create(new Uri(CorrectButtonHoldUri));
        this.CorrectViewButton.ButtonDownIcon = BitmapFrame.Create(new Uri(CorrectButtonClickUri));
        this.CorrectViewButton.Click += new RoutedEventHandler(this.CorrectViewButton_Click);
        this.CorrectViewButton.ToolTip = Properties.Resources.TooltipDiplayStandardView;

        // 「比較」ボタン
        this.CompareViewButton = new VAButton();
        this.CompareViewButton.NormalIcon = BitmapFrame.Create(new Uri(CompareButtonNormalUri));
        this.CompareViewButtonNormalImage = this.CompareViewButton.NormalIcon;
        this.CompareViewButton.MouseOverIcon = BitmapFrame.Create(new Uri(CompareButtonMouseOverUri));
        this.CompareViewButton.DisableIcon = BitmapFrame.Create(new Uri(CompareButtonDisabledUri));
        this.CompareViewButton.HoldIcon = BitmapFrame.Create(new Uri(CompareButtonHoldUri));
        this.CompareViewButton.ButtonDownIcon = BitmapFrame.Create(new Uri(CompareButtonClickUri));
        this.CompareViewButton.Click += new RoutedEventHandler(this.CompareViewButton_Click);
        this.CompareViewButton.ToolTip = Properties.Resources.TooltipDisplayComparisonView;

        // The preview (tunnelling) event fires before the slider handles the press itself, so any
        // click on the slider switches the owner view to free zoom before the value changes.
        this.ControlViewSlider.PreviewMouseLeftButtonDown += ControlViewSlider_PreviewMouseLeftButtonDown;
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    /// <summary>
    /// ズームアップ／ダウン：ズーム走査スライダーの部分でクリックされたとき発生する処理
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">MouseButtonEventArgs</param>
    private void ControlViewSlider_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      try
      {
        MovieCaptureController.Instance.OwnerView.ZoomMode = EnumMagnifiedZoomMode.FreeZoom;
      }
      catch (Exception ex)
      {
        MessageUtility.ShowExceptionMessage(ex);
        return;
      }
    }

    //######################################################################
    // 各イベント ハンドラ

    /// <summary>
    /// UserControl_Loadedイベント：イベント発生時の処理
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">イベント</param>
    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      // Expects ViewMode to have already placed VAButtons in both hosts, since both casts below
      // are used without a null check.
      try
      {
        //一枚表示をモード切替ボタンに表示
        VAButton buttonMovie = this.ButtonAreaLeft.Content as VAButton;
        // Holds whichever button the current mode put on the left, either Movie or Correct.
        buttonMovie.IsHold = true;

        VAButton buttonDetail = this.ButtonAreaRight.Content as VAButton;

        // The right-hand button, Detail or Compare, needs a selected thumbnail. With zero selected
        // items it is disabled; with one or more it is enabled.
        if (MovieCaptureController.Instance.OwnerView.ThumbnailListBox.SelectedItems.Count == 0)
        {
          buttonDetail.IsEnabled = false;
        }

        else
        {
          buttonDetail.IsEnabled = true;
        }

      }
      catch (Exception ex)
      {
        MessageUtility.ShowExceptionMessage(ex);
        return;
      }
    }

    /// <summary>
    /// 「一枚表示」ボタン： クリック イベントで発生する処理
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">RoutedEventArgs</param>
    private void MovieViewButton_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // Only the owner view's mode is set here; this handler changes no button state directly.
        MovieCaptureController.Instance.OwnerView.ViewMode = EnumViewMode.Movie;
      }
      catch (Exception ex)
      {
        MessageUtility.ShowExceptionMessage(ex);
        return;
      }
    }

    /// <summary>
    /// 「拡大表示」ボタン： クリック イベントで発生する処理
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">RoutedEventArgs</param>
    private void DetailViewButton_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // Goes through the controller's ShowMagnifiedView rather than setting ViewMode directly,
        // as the Movie button does.
        MovieCaptureController.Instance.ShowMagnifiedView();
      }
      catch (Exception ex)
      {
        MessageUtility.ShowExceptionMessage(ex);
        return;
      }
    }

    /// <summary>
    /// 「正規化」ボタン： クリック イベントで発生する処理
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">RoutedEventArgs</param>
    private void CorrectViewButton_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // Hold states are switched first so the button reflects the request even if the image load
        // below fails. The null-stream branch reverses them.
        this.CorrectViewButton.IsHold = true;
        this.CompareViewButton.IsHold = false;

        ListBox thumbnailMainViewListBox = MovieCaptureController.Instance.OwnerView.CorrectedModeView.ThumbnailView.MainViewListBox;

        // Only the first selected image with IsKeyFocused is used, and the break after it ends the
        // loop. If no selected image is key-focused, no image is set.
        foreach (MovieCaptureImage image in thumbnailMainViewListBox.SelectedItems)
        {
          if (image.IsKeyFocused)
          {
            // The using block disposes the stream after SetImage has read it. A null stream is
            // allowed by using and simply skips disposal.
            using(System.IO.Stream stream = image.GetSomeStream)
            {
              if (stream != null)
              {
                MovieCaptureController.Instance.OwnerView.CorrectedModeView.CorrectedView.SetImage(stream);
              }
              else
              {
                // Without a stream the corrected image cannot be shown, so the view falls back to
                // Difference mode and the hold states are swapped back. The early return skips the
                // mode and zoom changes below, while finally still refocuses the list.
                MovieCaptureController.Instance.OwnerView.CorrectedModeView.ViewMode = EnumMagnifiedViewMode.Difference;
                CorrectViewButton.IsHold = false;
                CompareViewButton.IsHold = true;
                return;
              }
              break;
            }
          }
        }

        //選択画像なしの場合、正規化・比較ボタンをdisable
        if (thumbnailMainViewListBox.SelectedItems.Count == 0)
        {
          this.CorrectViewButton.IsEnabled = false;
          this.CompareViewButton.IsEnabled = false;
        }

        MovieCaptureController.Instance.OwnerView.CorrectedModeView.ViewMode = EnumMagnifiedViewMode.Corrected;

        // 適応表示（モードが同じでもズームモード考慮して常に呼ぶ）
        MovieCaptureController.Instance.OwnerView.ZoomMode = EnumMagnifiedZoomMode.FitZoom;
      }
      catch (Exception ex)
      {
        MessageUtility.ShowExceptionMessage(ex);
        return;
      }
      finally
      {
        // Runs on every exit, including the early return and after a caught exception, and returns
        // keyboard focus to the thumbnail list.
        MovieCaptureController.Instance.OwnerView.CorrectedModeView.ThumbnailView.MainViewListBox.Focus();
      }
    }

    /// <summary>
    /// 「比較」ボタン： クリック イベントで発生する処理
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">RoutedEventArgs</param>
    private void CompareViewButton_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        this.CorrectViewButton.IsHold = false;
        this.CompareViewButton.IsHold = true;

        ListBox thumbnailMainViewListBox = MovieCaptureController.Instance.OwnerView.CorrectedModeView.ThumbnailView.MainViewListBox;
        // With no list or no items there is nothing to compare. The hold states set above are left
        // as they are.
        if (thumbnailMainViewListBox == null || thumbnailMainViewListBox.Items.Count == 0)
        {
          return;
        }

        foreach (MovieCaptureImage image in thumbnailMainViewListBox.SelectedItems)
        {
          if (image.IsKeyFocused)
          {
            // Errors from SetImage are handled here rather than by the outer catch, so this case
            // shows no message and reverts to the corrected sub-mode.
            try
            {
              MovieCaptureController.Instance.OwnerView.CorrectedModeView.DifferenceView.SetImage(image);
            }
            catch (Exception)
            {
              // 差分表示は、正規化済みの一枚表示画像がない場合に処理できない
              MovieCaptureController.Instance.OwnerView.CorrectedModeView.ViewMode = EnumMagnifiedViewMode.Corrected;
              this.CorrectViewButton.IsHold = true;
              this.CompareViewButton.IsHold = false;
              return;
            }
            // Only the first key-focused selected image is compared.
            break;
          }
        }

        // Also reached when no selected image is key-focused; in that case the difference view
        // keeps whatever image it already had.
        MovieCaptureController.Instance.OwnerView.CorrectedModeView.ViewMode = EnumMagnifiedViewMode.Difference;

        // 適応表示（モードが同じでもズームモード考慮して常に呼ぶ）
        MovieCaptureController.Instance.OwnerView.ZoomMode = EnumMagnifiedZoomMode.FitZoom;
      }
      catch (Exception ex)
      {
        MessageUtility.ShowExceptionMessage(ex);
        return;
      }
      finally
      {
        // As in the Correct handler, focus returns to the thumbnail list on every exit path.
        MovieCaptureController.Instance.OwnerView.CorrectedModeView.ThumbnailView.MainViewListBox.Focus();
      }
    }

    /// <summary>
    /// 「ウィンドウに表示」ボタン　クリックイベント
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">RoutedEventArgs</param>
    private void FitButton_Clicked(object sender, RoutedEventArgs e)
    {
      try
      {
        //フィットズームモードで表示
        MovieCaptureController.Instance.OwnerView.ZoomMode = EnumMagnifiedZoomMode.FitZoom;
      }
      catch (Exception ex)
      {
        MessageUtility.ShowExceptionMessage(ex);
        return;
      }
    }


    /// <summary>
    /// 動画・制御ビューのサムネイルから起動する右クリックメニュー内のメニューアイテムの表示・非表示切替
    /// </summary>
    public void SetContextMenuItemDisp(MovieCaptureImage image)
    {
      // Exceptions, including those from the casts below, go to the caller rather than being shown
      // here.
      try
      {
        // Expects menu items at indices 0, 1, 2 and 4 and separators at 3 and 5. An as-cast on an
        // item of another type yields null and throws when Visibility is set.
        switch (MovieCaptureController.Instance.OwnerView.ViewMode)
        {
          case EnumViewMode.Movie: // 動画
            ((image.ContextMenu.Items[0] as VAContextMenuItem)).Visibility = Visibility.Visible;
            ((image.ContextMenu.Items[1] as VAContextMenuItem)).Visibility = Visibility.Visible;
            ((image.ContextMenu.Items[2] as VAContextMenuItem)).Visibility = Visibility.Visible;
            ((image.ContextMenu.Items[4] as VAContextMenuItem)).Visibility = Visibility.Visible;
            (image.ContextMenu.Items[3] as Separator).Visibility = Visibility.Visible;
            (image.ContextMenu.Items[5] as Separator).Visibility = Visibility.Visible;
            break;
          // Magnified makes only items 2 and 4 and separator 3 visible. Items 0 and 1 and
          // separator 5 keep the visibility left by the previous call; for example, they stay
          // hidden after a Corrected call.
          case EnumViewMode.Magnified: // 拡大
            ((image.ContextMenu.Items[2] as VAContextMenuItem)).Visibility = Visibility.Visible;
            ((image.ContextMenu.Items[4] as VAContextMenuItem)).Visibility = Visibility.Visible;
            (image.ContextMenu.Items[3] as Separator).Visibility = Visibility.Visible;
            break;

          // Corrected hides all six entries.
          case EnumViewMode.Corrected: // 正規化
            ((image.ContextMenu.Items[0] as VAContextMenuItem)).Visibility = Visibility.Collapsed;
            ((image.ContextMenu.Items[1] as VAContextMenuItem)).Visibility = Visibility.Collapsed;
            ((image.ContextMenu.Items[2] as VAContextMenuItem)).Visibility = Visibility.Collapsed;
            ((image.ContextMenu.Items[4] as VAContextMenuItem)).Visibility = Visibility.Collapsed;
            (image.ContextMenu.Items[3] as Separator).Visibility = Visibility.Collapsed;
            (image.ContextMenu.Items[5] as Separator).Visibility = Visibility.Collapsed;
            break;

          // MultiSynth hides items 0 and 1 and shows the other four entries.
          case EnumViewMode.MultiSynth: // 多数合成
            ((image.ContextMenu.Items[0] as VAContextMenuItem)).Visibility = Visibility.Collapsed;
            ((image.ContextMenu.Items[1] as VAContextMenuItem)).Visibility = Visibility.Collapsed;
            ((image.ContextMenu.Items[2] as VAContextMenuItem)).Visibility = Visibility.Visible;
            ((image.ContextMenu.Items[4] as VAContextMenuItem)).Visibility = Visibility.Visible;
            (image.ContextMenu.Items[3] as Separator).Visibility = Visibility.Visible;
            (image.ContextMenu.Items[5] as Separator).Visibility = Visibility.Visible;
            break;
          // Any other mode leaves the menu unchanged.
          default:
            break;
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }
  }
}
