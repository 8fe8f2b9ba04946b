/*
 * Subclass of a shared slider control that wires its zoom slider and its small and large buttons
 * to the capture owner view. Each slider value change is forwarded to SetZoom. Dragging the thumb
 * or clicking either button switches the zoom mode to FreeZoom, so user-driven zoom leaves fit
 * mode. Hooks are attached in OnApplyTemplate after the base method runs, and every handler shows
 * exceptions through MessageUtility instead of propagating them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Selnevel.VeinApp.FuncUnit.CommonInput;

namespace Selnevel.VeinApp.FuncUnit.MovieCapture.Main
{
  ///<summary>
  ///MovieCaptureのズーム率調整とスモールボタンとラージボタンを担当するスライダーUserControlクラスです。
  ///</summary>
  public class MovieCaptureControlViewSlider : CommonControlViewSlider
  {
    ///<summary>ズーム率調整とスモールボタンとラージボタンを担当するスライドバーの初期化を行います。</summary>
    ///<exception cref="System.Exception">初期化でエラーが発生しました</exception>
    public override void OnApplyTemplate()
    {
      // Errors during hookup are shown as a message, leaving the control partly wired rather than
      // failing template application.
      try
      {
        base.OnApplyTemplate();
        // The handler is attached before the midpoint assignment, so that assignment reaches
        // SetZoom whenever it changes the value. For example, Minimum 0 and Maximum 4 give 2.
        base.ZoomSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(this.ZoomSlider_ValueChanged);
        // The slider starts at the midpoint of its range.
        base.ZoomSlider.Value = base.ZoomSlider.Minimum + (base.ZoomSlider.Maximum - base.ZoomSlider.Minimum) / 2.0;
        // AddHandler listens for the thumb's routed DragStarted event as it bubbles up to the
        // slider.
        ZoomSlider.AddHandler(Thumb.DragStartedEvent, new DragStartedEventHandler(this.ZoomSlider_DragStarted));
        base.SliderSmallButton.Click += new RoutedEventHandler(this.SliderSmallButton_Click);
        base.SliderLargeButton.Click += new RoutedEventHandler(this.SliderLargeButton_Click);
      }
      catch (Exception ex)
      {
        MessageUtility.ShowExceptionMessage(ex);
        return;
      }
    }
    //######################################################################
    // 各イベントハンドラ

    /// <summary>
    /// スライダー ValueChangedイベント
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">RoutedPropertyChangedEventArgs(double)</param>
    private void ZoomSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
      try
      {
        // Each value change is passed to SetZoom as the new zoom value.
        MovieCaptureController.Instance.OwnerView.SetZoom(e.NewValue);
      }
      catch (Exception ex)
      {
        MessageUtility.ShowExceptionMessage(ex);
        return;
      }
    }

    /// <summary>
    /// スモールボタン クリックイベント
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">RoutedEventArgs</param>
    private void SliderSmallButton_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // Like the large button and the thumb drag, the small button only switches to free zoom
        // here.
        MovieCaptureController.Instance.OwnerView.ZoomMode = EnumMagnifiedZoomMode.FreeZoom;
      }
      catch (Exception ex)
      {
        MessageUtility.ShowExceptionMessage(ex);
        return;
      }
    }

    /// <summary>
    /// ラージボタン クリックイベント
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">RoutedEventArgs</param>
    private void SliderLargeButton_Click(object sender, RoutedEventArgs e)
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

    private void ZoomSlider_DragStarted(object sender, DragStartedEventArgs e)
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
  }
}
