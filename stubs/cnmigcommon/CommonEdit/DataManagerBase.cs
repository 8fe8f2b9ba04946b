// Stand-in for the host's edit framework (CommonEdit): the project data of an edit view, its
// undo and redo stacks and its page thumbnail backups.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.FuncUnit.CommonEdit.ButtonView;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Commands;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Helper;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.FuncUnit.CommonEdit.PictureSlot;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Project;
using Selnevel.VeinApp.Helper.Printing;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    /// <summary>
    /// Gives the positioning image for printing.
    /// </summary>
    public delegate PositioningInfo GetPositioningInfoDelegate();

    /// <summary>
    /// Holds the data of an open edit project.
    /// </summary>
    public class DataManagerBase
    {
        /// <summary>
        /// Commands that undo the last changes, newest on top.
        /// </summary>
        private readonly Stack<UndoCommand> undoStack = new Stack<UndoCommand>();

        /// <summary>
        /// Commands that redo undone changes, newest on top.
        /// </summary>
        private readonly Stack<RedoCommand> redoStack = new Stack<RedoCommand>();

        /// <summary>
        /// The last undo and redo numbers handed out.
        /// </summary>
        private int undoNumber, redoNumber;

        /// <summary>
        /// The photos of the project.
        /// </summary>
        private IList<string> picturePaths = new List<string>();

        /// <summary>
        /// Raised when the view must redraw pages, slots or thumbnails.
        /// </summary>
        public event EventHandler ViewUpdateRequested;

        /// <summary>
        /// Creates and initializes the page manager; set by the unit.
        /// </summary>
        public Func<bool> CreatePageManager { get; set; }

        /// <summary>
        /// Creates and initializes the picture slot manager; set by the unit.
        /// </summary>
        public Action CreatePictureSlotManager { get; set; }

        /// <summary>
        /// Gives the photos of an automatic slide show.
        /// </summary>
        public Func<IList<string>> GetAutoFlowImagePathList { get; set; }

        /// <summary>
        /// Gives the positioning image for printing, or null.
        /// </summary>
        public GetPositioningInfoDelegate GetPositioningInfo { get; set; }

        /// <summary>
        /// The page manager.
        /// </summary>
        public PageManagerBase PageManager { get; set; }

        /// <summary>
        /// The picture slot manager.
        /// </summary>
        public PictureSlotManagerBase PictureSlotManager { get; set; }

        /// <summary>
        /// Launcher buttons that this add-on turns off.
        /// </summary>
        public LauncherButtonKinds DisableLauncherButtons { get; set; }

        /// <summary>
        /// How dates are printed on the photos.
        /// </summary>
        public PictureSlotDateSettings DateSettings { get; set; }

        /// <summary>
        /// Print flags of the layout.
        /// </summary>
        public bool NoScalingEdgeToEdge { get; set; }

        /// <summary>
        /// Print flags of the layout.
        /// </summary>
        public bool NoEdgeOver { get; set; }

        /// <summary>
        /// Print flags of the layout.
        /// </summary>
        public bool NoScaling { get; set; }

        /// <summary>
        /// True when the page objects must be redrawn.
        /// </summary>
        public bool IsUpdatePageObject { get; set; }

        /// <summary>
        /// The project folder.
        /// </summary>
        public string ProjectSavePath { get; private set; }

        /// <summary>
        /// The host controller.
        /// </summary>
        public IBaseUnitController BaseUnitController { get; private set; }

        /// <summary>
        /// The project's theme, or null.
        /// </summary>
        public ThemeInfo ThemeInfo { get; private set; }

        /// <summary>
        /// Hands out a new undo number on every read, starting at 1.
        /// </summary>
        public int GetUndoNumber
        {
            get { return ++this.undoNumber; }
        }

        /// <summary>
        /// Hands out a new redo number on every read, starting at 1.
        /// </summary>
        public int GetRedoNumber
        {
            get { return ++this.redoNumber; }
        }

        /// <summary>
        /// Slot snapshots kept for undo, by number.
        /// </summary>
        public Dictionary<int, PictureSlotUndoData> UndoPictureSlotData { get; } = new Dictionary<int, PictureSlotUndoData>();

        /// <summary>
        /// Slot snapshots kept for redo, by number.
        /// </summary>
        public Dictionary<int, PictureSlotUndoData> RedoPictureSlotData { get; } = new Dictionary<int, PictureSlotUndoData>();

        /// <summary>
        /// The chosen paper size.
        /// </summary>
        public PaperSize SelectPaperSize { get; set; }

        /// <summary>
        /// The chosen paper direction.
        /// </summary>
        public PaperDirection SelectPaperDirection { get; set; }

        /// <summary>
        /// The photos of the project.
        /// </summary>
        public IEnumerable<string> PreviewListAllPicturePath
        {
            get { return this.picturePaths; }
        }

        /// <summary>
        /// True when no more photos may be put into slots.
        /// </summary>
        public bool IsPictureSlotInsertLimit
        {
            get { return this.PictureSlotManager.UsedPicturePath.Count >= CommonEditConstants.RegistrationImageMaxNumber; }
        }

        /// <summary>
        /// The id of the page being edited.
        /// </summary>
        public string CurrentPageId
        {
            get { return this.PageManager == null ? null : this.PageManager.ManagedData.CurrentPageId; }
        }

        /// <summary>
        /// The last error of a background work.
        /// </summary>
        public static CommonEditResult ExceptionErrorCode { get; set; }

        /// <summary>
        /// Opens the project: creates the slot and page managers and the first pages.
        /// </summary>
        public virtual bool Initialize(IAddOnMainAccessor addOnMainAccessor, ProjectManager manager)
        {
            this.BaseUnitController = addOnMainAccessor.BaseUnitController;
            this.ProjectSavePath = manager.ProjectSavePath;
            this.ThemeInfo = manager.ThemeInfo;
            this.picturePaths = manager.PicturePaths;
            Directory.CreateDirectory(Path.Combine(this.ProjectSavePath, AddOnFolderNameDefine.FolderNameWorkTop));
            if (this.CreatePictureSlotManager != null)
            {
                this.CreatePictureSlotManager();
            }
            else
            {
                this.PictureSlotManager = new PictureSlotManagerBase();
                this.PictureSlotManager.Initialize(this, this.BaseUnitController);
            }
            if (this.CreatePageManager == null || !this.CreatePageManager())
            {
                return false;
            }
            this.PageManager.CreateNewPages(this.picturePaths);
            return true;
        }

        /// <summary>
        /// Releases the project.
        /// </summary>
        public virtual void Uninitialize()
        {
            this.ViewUpdateRequested = null;
        }

        /// <summary>
        /// Closes the project: drops the undo and redo commands.
        /// </summary>
        public virtual void Destroy()
        {
            this.ClearRedoStack();
            while (this.undoStack.Count > 0)
            {
                UndoCommand command = this.undoStack.Pop();
                command.PostProcessExecuteMethod?.Invoke(command.Number);
            }
        }

        /// <summary>
        /// Opens the unit's detail settings; the base has none.
        /// </summary>
        public virtual void ShowDetailSettings()
        {
        }

        /// <summary>
        /// Pushes an undo command; a new change (callRedo false) drops the redo commands.
        /// </summary>
        public void StackUndoCommand(UndoCommand command, bool callRedo)
        {
            this.undoStack.Push(command);
            if (!callRedo)
            {
                this.ClearRedoStack();
            }
        }

        /// <summary>
        /// Pushes a redo command.
        /// </summary>
        public void StackRedoCommand(RedoCommand command)
        {
            this.redoStack.Push(command);
        }

        /// <summary>
        /// Runs the newest undo command with its own number as key.
        /// </summary>
        public void Undo()
        {
            if (this.undoStack.Count > 0)
            {
                UndoCommand command = this.undoStack.Pop();
                command.UndoExecuteMethod?.Invoke(command.Number);
                this.OnViewUpdateRequested();
            }
        }

        /// <summary>
        /// Runs the newest redo command with its own number as key.
        /// </summary>
        public void Redo()
        {
            if (this.redoStack.Count > 0)
            {
                RedoCommand command = this.redoStack.Pop();
                command.RedoExecuteMethod?.Invoke(command.Number);
                this.OnViewUpdateRequested();
            }
        }

        /// <summary>
        /// Copies a page thumbnail to the backup folder and records the copy in the snapshot.
        /// </summary>
        public void BackupPageThumbnailImage(string pageId, PictureSlotUndoData data)
        {
            pageId = pageId ?? this.CurrentPageId;
            string source = this.GetPageThumbnailPath(pageId);
            if (pageId == null || !File.Exists(source))
            {
                return;
            }
            string folder = Path.Combine(this.ProjectSavePath, AddOnFolderNameDefine.FolderNameWorkTop, "backup");
            Directory.CreateDirectory(folder);
            string backup = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".png");
            File.Copy(source, backup);
            data.PageThumbnailImagePath[pageId] = backup;
        }

        /// <summary>
        /// Puts a backed-up page thumbnail back.
        /// </summary>
        public void ReturnPageThumbnailImage(string path, string pageId)
        {
            if (File.Exists(path))
            {
                string target = this.GetPageThumbnailPath(pageId);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(path, target, true);
            }
        }

        /// <summary>
        /// Asks the view to reload the page thumbnails.
        /// </summary>
        public void ReloadPageThumbnail()
        {
            this.OnViewUpdateRequested();
        }

        /// <summary>
        /// Asks the view to refresh the used-photo marks.
        /// </summary>
        public void RefreshMaterialUsedMark()
        {
            this.OnViewUpdateRequested();
        }

        /// <summary>
        /// Asks the view to redraw a slot of the current page.
        /// </summary>
        public void RestorationSetting(string slotId)
        {
            this.OnViewUpdateRequested();
        }

        /// <summary>
        /// Takes the photos out of every slot.
        /// </summary>
        public void ClearPictureSlotEditForAllSlot()
        {
            foreach (PictureSlotDetailData slot in this.PictureSlotManager.ManagedData.DetailData)
            {
                slot.PicturePath = null;
            }
        }

        /// <summary>
        /// Gives the photos used in slots, in slot order.
        /// </summary>
        public IList<string> GetAutoFlowImagePathLIstFromPictureSlot()
        {
            return this.PictureSlotManager.UsedPicturePath;
        }

        /// <summary>
        /// Writes an object to an XML file of the project.
        /// </summary>
        public void SaveProjectData(XmlSerializer serializer, string path, object data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                serializer.Serialize(stream, data);
            }
        }

        /// <summary>
        /// Reads an object from an XML file of the project; null when it cannot be read.
        /// </summary>
        public object ReadProjectData(XmlSerializer serializer, string path)
        {
            try
            {
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    return serializer.Deserialize(stream);
                }
            }
            catch (IOException)
            {
                return null;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// Runs a work in the background behind a busy window; the work gets a MessageWindowWorker
        /// as its argument. An error code that the work leaves is shown afterwards.
        /// </summary>
        public static void WaitWorkerExecute(int messageId, DoWorkEventHandler work)
        {
            MessageWindowWorker worker = new MessageWindowWorker();
            BackgroundWorker background = new BackgroundWorker();
            background.DoWork += work;
            background.RunWorkerCompleted += (sender, e) => worker.MessageWindow.Close();
            worker.MessageWindow.Loaded += (sender, e) => background.RunWorkerAsync(worker);
            worker.MessageWindow.ShowDialog();
            if (ExceptionErrorCode != CommonEditResult.SUCCESS)
            {
                MessageUtility.ShowMessage(ExceptionErrorCode);
                ExceptionErrorCode = CommonEditResult.SUCCESS;
            }
        }

        /// <summary>
        /// The thumbnail file of a page.
        /// </summary>
        private string GetPageThumbnailPath(string pageId)
        {
            return Path.Combine(this.PageManager.ThumbnailPath, pageId + ".png");
        }

        /// <summary>
        /// Drops the redo commands.
        /// </summary>
        private void ClearRedoStack()
        {
            while (this.redoStack.Count > 0)
            {
                RedoCommand command = this.redoStack.Pop();
                command.DeleteDataExecuteMethod?.Invoke(command.Number);
            }
        }

        /// <summary>
        /// Raises ViewUpdateRequested.
        /// </summary>
        protected internal void OnViewUpdateRequested()
        {
            this.ViewUpdateRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
