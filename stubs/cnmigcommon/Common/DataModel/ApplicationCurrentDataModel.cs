// Stand-in for the host's shared data models: what the host and its add-ons show together.
using System;
using System.Collections.Generic;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Interface;

namespace Selnevel.VeinApp.Common.DataModel
{
    /// <summary>
    /// The host's current state that add-ons read and set.
    /// </summary>
    public class ApplicationCurrentDataModel : DataModelBase
    {
        /// <summary>
        /// Backs InformationData.
        /// </summary>
        private IList<Tuple<string, object>> informationData;

        /// <summary>
        /// The bottom bar.
        /// </summary>
        public VABottomViewDataModel VABottomViewDataModel { get; } = new VABottomViewDataModel();

        /// <summary>
        /// The navigation tree.
        /// </summary>
        public VATreeViewDataModel VATreeViewDataModel { get; } = new VATreeViewDataModel();

        /// <summary>
        /// The application settings.
        /// </summary>
        public ApplicationSettingDataModel ApplicationSettingDataModel { get; } = new ApplicationSettingDataModel();

        /// <summary>
        /// Rows of the information panel: label and value.
        /// </summary>
        public IList<Tuple<string, object>> InformationData
        {
            get { return this.informationData; }
            set
            {
                this.informationData = value;
                this.OnPropertyChanged("InformationData");
            }
        }

        /// <summary>
        /// The add-on whose view is active.
        /// </summary>
        public string CurrentActiveViewName { get; set; }

        /// <summary>
        /// An object that a view keeps while the host moves between views.
        /// </summary>
        public object TransitHoldObject { get; set; }
    }

    /// <summary>
    /// The bottom bar with its zoom slider.
    /// </summary>
    public class VABottomViewDataModel : DataModelBase
    {
        /// <summary>
        /// What the bottom bar shows.
        /// </summary>
        public enum DefaultBottomViewType
        {
            Default,
            NonInfo,
        }

        /// <summary>
        /// Backs SliderPercentValue.
        /// </summary>
        private double sliderPercentValue;

        /// <summary>
        /// Backs DefaultViewType.
        /// </summary>
        private DefaultBottomViewType defaultViewType;

        /// <summary>
        /// The zoom slider, 0 to 100.
        /// </summary>
        public double SliderPercentValue
        {
            get { return this.sliderPercentValue; }
            set
            {
                this.sliderPercentValue = value;
                this.OnPropertyChanged("SliderPercentValue");
            }
        }

        /// <summary>
        /// What the bottom bar shows.
        /// </summary>
        public DefaultBottomViewType DefaultViewType
        {
            get { return this.defaultViewType; }
            set
            {
                this.defaultViewType = value;
                this.OnPropertyChanged("DefaultViewType");
            }
        }
    }

    /// <summary>
    /// The navigation tree; setting CurrentNode makes the host show that node's view.
    /// </summary>
    public class VATreeViewDataModel : DataModelBase
    {
        /// <summary>
        /// Backs CurrentNode.
        /// </summary>
        private ITreeItemInfo currentNode;

        /// <summary>
        /// The selected node.
        /// </summary>
        public ITreeItemInfo CurrentNode
        {
            get { return this.currentNode; }
            set
            {
                this.currentNode = value;
                this.OnPropertyChanged("CurrentNode");
            }
        }
    }

    /// <summary>
    /// The application settings.
    /// </summary>
    public class ApplicationSettingDataModel : DataModelBase
    {
        /// <summary>
        /// The settings in force.
        /// </summary>
        public ConfigurationSettings CurrentConfigurationSettings { get; } = new ConfigurationSettings();
    }

    /// <summary>
    /// A set of settings.
    /// </summary>
    public class ConfigurationSettings
    {
        /// <summary>
        /// General settings.
        /// </summary>
        public GeneralSetting GeneralSetting { get; } = new GeneralSetting();
    }

    /// <summary>
    /// General settings.
    /// </summary>
    public class GeneralSetting
    {
        /// <summary>
        /// The user's area, such as "JP".
        /// </summary>
        public string AreaId { get; set; }
    }
}
