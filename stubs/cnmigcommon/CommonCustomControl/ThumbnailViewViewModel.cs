// Stand-in for the host's view model of a thumbnail list: a shown view that holds its items.
using System.Collections.ObjectModel;
using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.CommonCustomControl.ViewModel
{
    /// <summary>
    /// A thumbnail list shown as a view: the host enters and leaves it, and it holds the item view
    /// models in an observable collection.
    /// </summary>
    /// <typeparam name="T">The item view model.</typeparam>
    public class ThumbnailViewViewModel<T> : UIElementViewModel
        where T : ThumbnailViewItemViewModel
    {
        /// <summary>
        /// Backs ThumbnailViewItemViewModels.
        /// </summary>
        private ObservableCollection<T> thumbnailViewItemViewModels;

        /// <summary>
        /// The items of the list; created by Initialize when no collection is set yet, emptied by
        /// Uninitialize. Derived lists may keep the collection themselves by overriding this.
        /// </summary>
        public virtual ObservableCollection<T> ThumbnailViewItemViewModels
        {
            get
            {
                return this.thumbnailViewItemViewModels;
            }

            set
            {
                if (this.thumbnailViewItemViewModels != value)
                {
                    this.thumbnailViewItemViewModels = value;
                    this.OnPropertyChanged("ThumbnailViewItemViewModels");
                }
            }
        }

        /// <summary>
        /// Creates the item collection through ThumbnailViewItemViewModels when there is none, so
        /// an override of that property receives it; a second call keeps the collection.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            if (this.ThumbnailViewItemViewModels == null)
            {
                this.ThumbnailViewItemViewModels = new ObservableCollection<T>();
            }
        }

        /// <summary>
        /// Empties the item collection; the items themselves are left to their owner, which
        /// uninitializes them when it needs to.
        /// </summary>
        protected override void OnUninitialize()
        {
            if (this.ThumbnailViewItemViewModels != null)
            {
                this.ThumbnailViewItemViewModels.Clear();
            }
            base.OnUninitialize();
        }
    }
}
