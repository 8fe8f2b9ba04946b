/*
 * View model for PersonControlView. It exposes a zoom command, a view-mode command, the zoom
 * slider value with its step sizes taken from PersonAddOnMain.Settings.PersonSetting, and the
 * state of a view-mode button. Changing ZoomSliderValue immediately executes ZoomCommand with the
 * new value. Changing ThumbnailViewMode raises PropertyChanged; once OnInitialize has subscribed,
 * this object handles that event itself and forwards the mode to ViewModeChangeCommand.
 * OnUninitialize removes the subscription and uninitializes both commands when they are the
 * concrete ZoomCommand and ViewModeChangeCommand types. ThumbnailViewModeConverter binds a boolean
 * to one named enum member.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Command;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Exceptions;
using System.Windows.Data;
using System.Globalization;

namespace Selnevel.VeinApp.FuncUnit.Person.Main
{
    /// <summary>
    /// PersonControlView のコントローラクラスです。
    /// </summary>
    /// <remarks>
    /// 登録個人縮小一覧の画面を制御する際は、これを経由します。
    /// </remarks>
    public class PersonControlViewController : ViewModelBase
    {
        #region member variables

        /// <summary>
        /// Backing value of InitZoomSliderValue. It is also pushed into ZoomSliderValue whenever
        /// InitZoomSliderValue is read or written.
        /// </summary>
        private double _initZoomSliderValue;

        private Visibility _ThumbnailViewModeButtonVisibility;

        /// <summary>
        /// The constructor does not set this, so it reads false until a caller sets
        /// ThumbnailViewModeButtonIsEnabled.
        /// </summary>
        private Boolean _ThumbnailViewModeButtonIsEnabled;

        private ViewMode thumbnailViewMode;

        private double _ZoomSliderValue;

        #endregion


        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="zoomCommand">ズームコマンド</param>
        public PersonControlViewController(ICommand zoomCommand, ICommand viewModeChangeCommand)
        {
            // Only the zoom command is required. A null view-mode command is allowed, and
            // ThumnailViewModeChanged then does nothing.
            if (zoomCommand == null)
            {
                throw new ArgumentNullException("zoomCommand");
            }
            // The zoom command is stored before the initial slider value below is applied, because
            // that assignment executes ZoomCommand with the saved slider position right away.
            ZoomCommand = zoomCommand;
            ViewModeChangeCommand = viewModeChangeCommand;

            //構築時はViewModeが"ThumbnailView"で初期化されます。
            _ThumbnailViewModeButtonVisibility = Visibility.Visible;
    
            // This sets the field, not the property, so no notification is raised and
            // ViewModeChangeCommand does not run for the starting mode.
            thumbnailViewMode = ViewMode.ThumbnailView;
            //インスタンス生成直後のスライダーの値を設定します。
            InitZoomSliderValue = PersonAddOnMain.Settings.PersonSetting.SliderPosition;

        }

        #endregion

        #region Properties

        #region Commands

        /// <summary>
        /// ズームコマンドを取得します。
        /// </summary>
        public ICommand ZoomCommand { get; private set; }

        /// <summary>
        /// ビューモードを変更設定するコマンドを取得します。
        /// </summary>
        public ICommand ViewModeChangeCommand { get; private set; }

        #endregion


        /// <summary>
        /// 切り替えできるViewModeを設定します。
        /// </summary>
        public Visibility ThumbnailViewModeButtonVisibility
        {
            get
            {
                return _ThumbnailViewModeButtonVisibility;
            }
            set
            {
                if (value != _ThumbnailViewModeButtonVisibility)
                {
                    _ThumbnailViewModeButtonVisibility = value;
                    OnPropertyChanged("ThumbnailViewModeButtonVisibility");
                }
            }
        }

        /// <summary>
        /// 表示/非表示切り替えButtonの有効かを設定します
        /// </summary>
        public Boolean ThumbnailViewModeButtonIsEnabled
        {
            get
            {
                return _ThumbnailViewModeButtonIsEnabled;
            }
            set
            {
                if (value != _ThumbnailViewModeButtonIsEnabled)
                {
                    _ThumbnailViewModeButtonIsEnabled = value;
                    OnPropertyChanged("ThumbnailViewModeButtonIsEnabled");
                }
            }
        }


        public ViewMode ThumbnailViewMode
        {
            get { return thumbnailViewMode; }
            set
            {
                // Equal values return early. Otherwise the notification reaches
                // PersonControlViewController_PropertyChanged, which forwards the new mode to
                // ViewModeChangeCommand, but only after OnInitialize has subscribed it.
                if (thumbnailViewMode == value)
                {
                    return;
                }
                thumbnailViewMode = value;
                OnPropertyChanged("ThumbnailViewMode");
            }
        }

        /// <summary>
        /// 拡大縮小率を取得/設定します。
        /// </summary>
        public double ZoomSliderValue
        {
            get
            {
                return _ZoomSliderValue;
            }
            set
            {
                // The comparison is an exact double comparison. For example, moving from 1.0 to
                // 1.5 executes ZoomCommand with 1.5 and then notifies; setting 1.5 again does
                // nothing.
                if (_ZoomSliderValue != value)
                {
                    _ZoomSliderValue = value;
                    // With no zoom command the field still takes the new value, but neither the
                    // command nor the change notification runs.
                    if (ZoomCommand != null)
                    {
                        ZoomCommand.Execute(_ZoomSliderValue);
                        OnPropertyChanged("ZoomSliderValue");
                    }
                }
            }
        }

        /// <summary>
        /// クリック時スライダーの値を変更する量を取得/設定します。
        /// </summary>
        public double SliderLargeChange
        {
            get
            {
                // Read from the settings on every get. There is no setter, and no change
                // notification is raised for this value.
                return PersonAddOnMain.Settings.PersonSetting.SliderIncrement;
            }
        }

        /// <summary>
        /// 小さく クリック時スライダーの値を変更する量を取得/設定します。
        /// </summary>
        public double SliderSmallChange
        {
            get
            {
                // Also read from the settings on every get, with no setter and no notification.
                return PersonAddOnMain.Settings.PersonSetting.SliderReduction;
            }
        }

        /// <summary>
        /// 拡大縮小スライダーの位置を取得/設定します。
        /// </summary>
        /// <remarks>
        /// 値を設定すると、スライダーの位置と拡大縮小率が同時に設定されます。
        /// <para>値を取得するときは、拡大縮小率を返します。スライダーの位置は返しません。</para>
        /// </remarks>
        public double InitZoomSliderValue
        {
            get
            {
                // Reading also re-applies the stored value through ZoomSliderValue. Because that
                // setter ignores equal values, the zoom command runs again only if the slider has
                // moved away from this value.
                ZoomSliderValue = _initZoomSliderValue;
                return _initZoomSliderValue;
            }
            set
            {
                // Writing updates the stored start value and moves the zoom value with it, which
                // executes ZoomCommand when the value differs.
                _initZoomSliderValue = value;
                ZoomSliderValue = _initZoomSliderValue;
            }
        }

        #endregion

        #region Event Processing Methods

        /// <summary>
        /// プロパティ変更時に発生するイベント
        /// 
        /// ThumnailViewModeが変更されたとき、ViewModeThumnailから通知を受けます。
        /// </summary>
        private void PersonControlViewController_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the view mode is forwarded. Notifications for the zoom value and the button
            // state are ignored here.
            if (e.PropertyName == "ThumbnailViewMode")
            {
                ThumnailViewModeChanged();
            }
        }


        #endregion

        #region Methods

        /// <summary>
        /// 表示モード切替
        /// </summary>
        private void ThumnailViewModeChanged()
        {
            try
            {
                if (ViewModeChangeCommand == null)
                {
                    return;
                }

                //PersonControlViewModelCommandによりViewModeThumbnail.menuItemCmdが更新されます。
                ViewModeChangeCommand.Execute(ThumbnailViewMode);
            }
            catch (VAException)
            {
                // VA exceptions raised by the command propagate unchanged. Out-of-memory and all
                // other exceptions are wrapped in VA types.
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }

        }

        protected override void OnInitialize()
        {
            // Subscribes to this object's own notifications. Without this call, changing
            // ThumbnailViewMode only notifies bindings and never runs ViewModeChangeCommand.
            this.PropertyChanged += new PropertyChangedEventHandler(PersonControlViewController_PropertyChanged);
        }

        protected override void OnUninitialize()
        {
            // A newly created delegate still removes the earlier one, because delegates compare
            // equal when their target and method match.
            this.PropertyChanged -= new PropertyChangedEventHandler(PersonControlViewController_PropertyChanged);

            // Only a command of the concrete ZoomCommand type is uninitialized and released; any
            // other ICommand passed to the constructor stays assigned.
            ZoomCommand zoomCommand = ZoomCommand as ZoomCommand;
            if (zoomCommand != null)
            {
                zoomCommand.Uninitialize();
                ZoomCommand = null;
            }

            // The same rule applies to the view-mode command: other ICommand implementations are
            // left in place.
            ViewModeChangeCommand viewModeChangeCommand = ViewModeChangeCommand as ViewModeChangeCommand;
            if (viewModeChangeCommand != null)
            {
                viewModeChangeCommand.Uninitialize();
                ViewModeChangeCommand = null;
            }
        }

        #endregion
    }

    public class ThumbnailViewModeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns UnsetValue when the bound value or the parameter string is missing, or when
            // the value is not a defined member of its enum type.
            string enumValue = parameter as string;
            if ((value == null) || (enumValue == null))
            {
                return DependencyProperty.UnsetValue;
            }
            if (!Enum.IsDefined(value.GetType(), value))
            {
                return DependencyProperty.UnsetValue;
            }
            // The parameter is parsed as a member name of the value's own enum type. For example,
            // value ViewMode.ThumbnailView with parameter "ThumbnailView" gives true, and any
            // other member name gives false. A name that is not a member makes Enum.Parse throw.
            object parameterValue = Enum.Parse(value.GetType(), enumValue);
            return parameterValue.Equals(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string enumValue = parameter as string;
            if ((value == null) || (enumValue == null))
            {
                return DependencyProperty.UnsetValue;
            }
            // A false value yields UnsetValue, so clearing the boolean writes nothing back. Only
            // true returns the member named by the parameter, parsed against the binding's target
            // type.
            if (value.Equals(false))
            {
                return DependencyProperty.UnsetValue;
            }
            object result = Enum.Parse(targetType, enumValue);
            return result;
        }
    }
}
