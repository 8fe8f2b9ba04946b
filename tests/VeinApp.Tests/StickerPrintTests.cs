/*
 * Checks that filling every page with a photo, as the detail settings do for insert into all
 * pages, is reversed and replayed by the data manager's undo and redo. The test compares a text
 * snapshot of the pages, the current page and the slot photos before and after the change. It also
 * checks a thumbnail file whose content marks which state is on disk.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Project;
using Selnevel.VeinApp.FuncUnit.StickerPrint.Main;
using Xunit;

namespace VeinApp.Tests
{
    public class StickerPrintTests
    {
        [Fact]
        public void InsertIntoAllPagesIsUndoneRedoneAndUndoneAgain()
        {
            DataManager dataManager = new DataManager();
            // The project starts with two photos in a new folder, and TestHost answers every
            // request with 0.
            Assert.True(dataManager.Initialize(new TestHost(), new ProjectManager(TestHost.NewFolder(), new List<string> { "a.jpg", "b.jpg" })));
            PageManager pageManager = (PageManager)dataManager.PageManager;
            // The current page's thumbnail is written with known text, so undo and redo can be
            // checked for putting back the matching file content.
            string thumbnail = Path.Combine(pageManager.ThumbnailPath, dataManager.CurrentPageId + ".png");
            Directory.CreateDirectory(pageManager.ThumbnailPath);
            File.WriteAllText(thumbnail, "page 1");
            string before = Describe(dataManager);

            // ShowDetailSettings after OK with "insert into all pages": stack the undo, then fill
            // one page a photo as PageManager.SetPicture does.
            dataManager.StackStickerPrintUndoCommand(dataManager.GetUndoNumber, false);
            string[] photos = { "x.jpg", "y.jpg", "z.jpg" };
            for (int i = 0; i < photos.Length; i++)
            {
                // When the photo index passes the last page, a page is added with the default
                // layout, passing the last index, Count - 1. The first id returned becomes the new
                // page's id.
                if (i >= pageManager.ManagedData.DetailData.Count)
                {
                    IList<string> pageIds = null;
                    pageManager.WorkManager.AddPageWork(pageManager.DefaultLayoutPath, pageManager.ResultFolderPath, pageManager.ManagedData.DetailData.Count - 1, ref pageIds);
                    pageManager.ManagedData.DetailData.Add(new PageDetailData(pageIds[0], pageManager.DefaultLayoutPath, 0, 0, true, 1.0));
                }
                dataManager.SetPictureAllPagePictureSlot(pageManager.ManagedData.DetailData[i].PageId, photos[i]);
            }
            // Rewriting the thumbnail after the undo point makes the file differ between the two
            // states.
            File.WriteAllText(thumbnail, "page 1 with x.jpg");
            string after = Describe(dataManager);
            Assert.NotEqual(before, after);

            dataManager.Undo();
            Assert.Equal(before, Describe(dataManager));
            Assert.Equal("page 1", File.ReadAllText(thumbnail));
            dataManager.Redo();
            Assert.Equal(after, Describe(dataManager));
            Assert.Equal("page 1 with x.jpg", File.ReadAllText(thumbnail));
            // A second undo after the redo shows that the change can still be undone after it has
            // been replayed.
            dataManager.Undo();
            Assert.Equal(before, Describe(dataManager));
        }

        /// <summary>
        /// The pages, the current page and each slot's photo.
        /// </summary>
        private static string Describe(DataManager dataManager)
        {
            // Joins the page ids, then the current page id, then a page:photo pair for each slot,
            // so a change in any of them changes the string.
            return string.Join(",", dataManager.PageManager.ManagedData.DetailData.Select(page => page.PageId))
                + "|" + dataManager.CurrentPageId + "|"
                + string.Join(",", dataManager.PictureSlotManager.ManagedData.DetailData.Select(slot => slot.PageId + ":" + slot.PicturePath));
        }
    }
}
