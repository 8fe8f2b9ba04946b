/*
 * A thumbnail list box for one person's faces. It shows the primary face thumbnail while loaded,
 * and on unload it hides that thumbnail and detaches itself. It also turns a drag rectangle into a
 * face selection. A parent group viewer calls UpdateHighlight with the drag corners. The hit test
 * reads that parent's ChildBoundsTable and passes the matching faces to the person view model,
 * which holds the selection and candidate state.
 */
using System.Collections.Generic;
using System.Windows;
using CommonEvent = Selnevel.VeinApp.FuncUnit.CommonEvent;
using PersonMainModel = Selnevel.VeinApp.FuncUnit.Person.Main.Model;
using PersonMainViewModel = Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.UnregisteredPerson
{
    public class UnregisteredPersonThumbnailListBox : CommonEvent.CommonThumbnailGroupViewer.CommonThumbnailListBox
    {
        public UnregisteredPersonThumbnailListBox()
        {
            // Both handlers are removed in the unload handler after the thumbnail is hidden, so
            // each subscription lasts one load cycle.
            Loaded += UnregisteredPersonThumbnailListBox_Loaded;
            Unloaded += UnregisteredPersonThumbnailListBox_Unloaded;
        }

        private void UnregisteredPersonThumbnailListBox_Loaded(object sender, RoutedEventArgs e)
        {
            PersonMainViewModel.PersonDataViewModel personDataViewModel = DataContext as PersonMainViewModel.PersonDataViewModel;
            if(personDataViewModel == null || personDataViewModel.PrimaryFaceDataViewModel == null)
            {
                return;
            }
            personDataViewModel.PrimaryFaceDataViewModel.ThumbnailVisibility = Visibility.Visible;
        }

        private void UnregisteredPersonThumbnailListBox_Unloaded(object sender, RoutedEventArgs e)
        {
            PersonMainViewModel.PersonDataViewModel personDataViewModel = DataContext as PersonMainViewModel.PersonDataViewModel;
            if(personDataViewModel == null || personDataViewModel.PrimaryFaceDataViewModel == null)
            {
                return;
            }
            personDataViewModel.PrimaryFaceDataViewModel.ThumbnailVisibility = Visibility.Collapsed;

            // Detaching the handlers and clearing DataContext run only after the null checks above
            // pass. Clearing DataContext drops this control's reference to the view model.
            Loaded -= UnregisteredPersonThumbnailListBox_Loaded;
            Unloaded -= UnregisteredPersonThumbnailListBox_Unloaded;

            if(this.DataContext != null)
            {
                this.DataContext = null;
            }
        }

        /// <summary>
        /// Replaces the person's selection with the faces hit by the drag, then returns the last
        /// selected face. Returns null when DataContext is not a PersonDataViewModel.
        /// </summary>
        internal PersonMainViewModel.FaceDataViewModel UpdateHighlight( UnregisteredPersonListBoxGroupViewer parent, Point startPosition, Point endPosition, Point currentScrollBarPosition )
        {
            PersonMainViewModel.PersonDataViewModel person = this.DataContext as PersonMainViewModel.PersonDataViewModel;
            if (person == null)
            {
                return null;
            }

            IList<PersonMainViewModel.FaceDataViewModel> selectedItems = GetSelectedItems(parent, person, startPosition, endPosition, currentScrollBarPosition);
            person.UpdateSelectedItems( selectedItems );

            return person.GetLastSelectionItem();
        }
        
        private IList<PersonMainViewModel.FaceDataViewModel> GetSelectedItems( UnregisteredPersonListBoxGroupViewer parent,
                                                                               PersonMainViewModel.PersonDataViewModel person,
                                                                               Point startPosition, Point endPosition,
                                                                               Point currentScrollBarPosition)
        {
            IList<PersonMainViewModel.FaceDataViewModel> items = new List<PersonMainViewModel.FaceDataViewModel>();

            // A Rect built from two points puts them in order: start (50,40) and end (10,10) give
            // X 10, Y 10, width 40 and height 30, so dragging in any direction works.
            Rect bounds = new Rect( startPosition, endPosition );
            // Candidates are rebuilt from scratch on every call, so faces that have left the
            // rectangle drop out.
            person.ClearCandidateItems();

            foreach( PersonMainViewModel.FaceDataViewModel child in parent.ChildBoundsTable.Keys )
            {
                CommonEvent.CommonThumbnailGroupViewer.ListViewItemRect rect = parent.ChildBoundsTable[child];
                // Any overlap counts, so a face only partly inside the drag box is selected.
                if( rect.ItemBounds.IntersectsWith( bounds ) == true )
                {
                    items.Add( child );
                    person.UpdateCandidateItems(child, parent.ChildBoundsTable);
                }
            }

            return items;
        }
    }
}
