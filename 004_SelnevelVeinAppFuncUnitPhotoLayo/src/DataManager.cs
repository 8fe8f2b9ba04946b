/*
 * Manages data for the photo layout print editor, including the date display settings and their
 * undo and redo. The constructor gives the base a page manager factory and an auto-flow image path
 * source. Initialize disables some launcher buttons, loads the settings from an XML file in the
 * project work folder or falls back to defaults, and sets edge flags from the theme subcategory.
 * The details dialog edits a clone of the settings. On OK, the old settings and picture slot data
 * are saved as snapshots under one undo number, and an UndoCommand is stacked. The undo and redo
 * commands mirror each other: each one snapshots the current state into the opposite store and
 * stacks the opposite command before it restores.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.IndexPrint;
using Selnevel.VeinApp.FuncUnit.CommonEdit.PictureSlot;
using Selnevel.VeinApp.FuncUnit.CommonEdit.PictureStamp;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Project;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Commands;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Helper;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;
using Selnevel.VeinApp.Helper.ComPlusMethod;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.FuncUnit.CommonEdit.ButtonView;

namespace Selnevel.VeinApp.FuncUnit.PhotoLayoutPrint.Main
{
    /// <summary>
    /// fLƂ̏N\|usł
    /// </summary>
    public class DataManager : DataManagerBase
    {
        /// <summary>
        /// VAf[^Z[u
        /// </summary>
        XmlSerializer serializer;

        /// <summary>
        /// tʕ\ݒ(Undo)
        /// </summary>
        Dictionary<int, PictureSlotDateSettings> undoDateSetting;

        /// <summary>
        /// tʕ\ݒ(Redo)
        /// </summary>
        Dictionary<int, PictureSlotDateSettings> redoDateSetting;

        /// <summary>
        /// C[X^X
        /// </summary>
        public DataManager()
            : base()
        {
            // One serializer for PictureSlotDateSettings is reused by every save and read of the
            // details file.
            serializer = new XmlSerializer(typeof(PictureSlotDateSettings));
            // The base builds the page manager through this factory. The factory stores the new
            // manager in PageManager and returns the bool result of initializing it against
            // ProjectSavePath.
            CreatePageManager = () => // f[^WursAw._Q
            {
                PageManager = new PageManager();   // y[W}l[W
                return PageManager.Initialize(this, ProjectSavePath);  //pY[W
            };
            Assembly assembly = Assembly.GetExecutingAssembly();
            // Auto-flow image paths are taken from the picture slots.
            GetAutoFlowImagePathList = GetAutoFlowImagePathLIstFromPictureSlot;
            // Settings snapshots use the same numbers as keys as the base's UndoPictureSlotData
            // and RedoPictureSlotData entries, so each pair is added and removed together.
            undoDateSetting = new Dictionary<int, PictureSlotDateSettings>();
            redoDateSetting = new Dictionary<int, PictureSlotDateSettings>();
        }

        /// <summary>
        /// OI
        /// </summary>
        /// <param name="addOnMainAccessor">A hCAIuWFNgACN^[</param>
        /// <param name="manager">vWFNg}l[W[</param>
        /// <returns>true:csAfalse:sꍇҕԂ܂</returns>
        public override bool Initialize(IAddOnMainAccessor addOnMainAccessor, ProjectManager manager)
        {
            // The theme, layout, BGM-add, BGM-delete and random-mode launcher buttons are combined
            // as flags and disabled for this editor. This is set before the base initialization
            // runs.
            DisableLauncherButtons = (LauncherButtonKinds.ChangeTheme
                                    | LauncherButtonKinds.ChangeLayout
                                    | LauncherButtonKinds.AddBgm
                                    | LauncherButtonKinds.DeleteBgm
                                    | LauncherButtonKinds.RandomModeCheck);

            bool ret = base.Initialize(addOnMainAccessor, manager);

            // A missing file, or a deserialized object of another type, gives null, and fresh
            // default settings are used instead.
            PictureSlotDateSettings returnedValue = ReadDetailSettings();
            if (returnedValue != null)
            {
                DateSettings = returnedValue;
            }
            else
            {
                DateSettings = new PictureSlotDateSettings();
            }

            // The theme subcategory picks the edge behaviour. PL_IDPhoto turns on
            // NoScalingEdgeToEdge, while PL_Bordered and PL_Index turn on NoEdgeOver. Any other
            // subcategory leaves both flags unchanged here.
            if (ThemeInfo != null)
            {
                if (ThemeInfo.SubCategory.Equals("PL_IDPhoto"))
                    NoScalingEdgeToEdge = true;
            }

            if (ThemeInfo != null)
            {
                if (ThemeInfo.SubCategory.Equals("PL_Bordered"))
                    NoEdgeOver = true;
            }

            if (ThemeInfo != null)
            {
                if (ThemeInfo.SubCategory.Equals("PL_Index"))
                    NoEdgeOver = true;
            }

            // The base result is returned unchanged; the settings are loaded even when that result
            // is false.
            return ret;
        }

        /// <summary>
        /// X^
        /// </summary>
        public override void Uninitialize()
        {
            // The base teardown runs first, and then both settings snapshot stores are dropped.
            base.Uninitialize();
            undoDateSetting = null;
            redoDateSetting = null;
        }

        public override void Destroy()
        {
            // Settings are saved after the base is destroyed. A null DateSettings is skipped by
            // SaveDetailSettings.
            base.Destroy();
            SaveDetailSettings(DateSettings);
        }

        /// <summary>
        /// ڍאݒ_CAOڍאݒ肵A
        /// R}hɐݒ肵܂B
        /// </summary>
        public override void ShowDetailSettings()
        {
            try
            {
                // The dialog works on a clone, so Cancel leaves DateSettings and both undo stores
                // untouched.
                PhotoLayoutSettingDialog dialog = new PhotoLayoutSettingDialog();
                //_CA
                dialog.Initialize(DateSettings.Clone());
                // The main window owns the dialog, so the dialog shows modally over it.
                dialog.Owner = Application.Current.MainWindow;
                if (dialog.ShowDialog() == true)
                {
                    int number;
                    // obNAbvp~|`݂Undo̎Od茋ʂɉebȂ悤ɂ
                    number = GetUndoNumber;
                    undoDateSetting.Add(number, DateSettings.Clone());
                    PictureSlotUndoData undoData = new PictureSlotUndoData();
                    undoData.PictureSlotData = PictureSlotManager.ManagedData.Clone();
                    BackupPageThumbnailImage(PictureSlotManager.ManagedData.GetPageId, undoData);
                    UndoPictureSlotData.Add(number, undoData);
                    //DateSettingύX
                    DateSettings = dialog.ManagedData.Clone();
                    // With AllVisible, every slot's date visibility is forced to IsDateVisible;
                    // the second argument is true here but false during undo and redo. Otherwise
                    // the existing slots are refreshed from the new settings.
                    if (DateSettings.AllVisible)
                    {
                        //摜ɕύX
                        PictureSlotManager.SetAllDateSetting(DateSettings.IsDateVisible, true);
                    }
                    else
                    {
                        //摜p
                        PictureSlotManager.UpdateDateSetting();
                    }
                    // The new settings are saved at once, and then the undo command is stacked
                    // with callRedo false, because this is a fresh user change.
                    SaveDetailSettings(DateSettings);
                    StackUndoCommandForDateSettings(number, false);
                }
            }
            catch (OutOfMemoryException)
            {
                // ʃfALpSʂ𐶐łȂꍇ͕\
                MessageUtility.ShowMessage(CommonEditResult.OUT_OF_MEMORY_ERROR);
                // Both handled failures show a message and end the method without rethrowing.
                return;
            }
            catch (System.IO.IOException)
            {
                // t@CANZXŗOɋNƂɕ\
                MessageUtility.ShowMessage(CommonEditResult.FILEOPEN_ERROR);
                return;
            }
        }

        /// <summary>
        /// tʕ\ݒύXʂCommandۂɁAڒnAXg֒ljB
        /// </summary>
        /// <param name="number">Commandۂԍ</param>
        /// <param name="callRedo">RedoŌĂяꍇ:true</param>
        private void StackUndoCommandForDateSettings(int number, bool callRedo)
        {
            // RedoĂяꍇ̂݁A҂ԍgpBundo̎Od茋ʂɉebȂ悤ɁAԍo^Ă߂̂
            // Undođ̍XVsȂƁACVfbNXs͈ʒu[o[tێȂB

            // XychX^R}hmۂ
            UndoCommand command = new UndoCommand();

            // eZ[uTOOB
            command.UndoExecuteMethod += (int key) =>
            {
                // Before restoring, the current state is snapshotted under a fresh redo number,
                // and a RedoCommand for that number is stacked so this undo can itself be redone.
                int originalNumber = GetRedoNumber;
                redoDateSetting.Add(originalNumber, DateSettings.Clone());
                PictureSlotUndoData redoData = new PictureSlotUndoData();
                redoData.PictureSlotData = PictureSlotManager.ManagedData.Clone();
                BackupPageThumbnailImage(PictureSlotManager.ManagedData.GetPageId, redoData);
                RedoPictureSlotData.Add(originalNumber, redoData);
                StackRedoCommandForDateSettings(originalNumber);

                PictureSlotDateSettings data;
                // Nothing is restored when no settings snapshot exists for the key.
                if (undoDateSetting.TryGetValue(key, out data))
                {
                    DateSettings = data.Clone();
                    // In the all-images case, every slot's date is reset from the restored
                    // settings and the page thumbnail image is put back from the stored snapshot.
                    // Otherwise the base undoes the slot data for the key and then refreshes the
                    // dates.
                    if (DateSettings.AllVisible)
                    {
                        //datetimeXẆʉ摜ɕύX
                        PictureSlotManager.SetAllDateSetting(DateSettings.IsDateVisible, false);
                        //ʉ摜߂B
                        PictureSlotUndoData undoData;
                        if (UndoPictureSlotData.TryGetValue(number, out undoData))
                        {
                            PictureSlotManager.ReturnPageThumbnailImage(undoData.PageThumbnailImagePath);
                            ReloadPageThumbnail();
                        }
                        UndoPictureSlotData.Remove(key);
                    }
                    else
                    {
                        //摜p
                        PictureSlotManager.UndoPictureSlot(key);
                        PictureSlotManager.UpdateDateSetting();
                    }
                    // The settings snapshot is consumed, so the same key cannot be restored twice.
                    undoDateSetting.Remove(key);
                }
            };

            // ǉĂLɒsꂽRedo_poꍇɌĂAf^폜B
            command.PostProcessExecuteMethod += (int key) =>
            {
                // Drops both snapshot entries for the key so they do not outlive the command.
                undoDateSetting.Remove(key);
                UndoPictureSlotData.Remove(key);
            };



            // The number links the command to the snapshots stored under it.
            command.Number = number;

            // XychXgɓodo̕Xȯ
            StackUndoCommand(command, callRedo);
        }

        /// <summary>
        /// tʕ\ݒύXʂRedoۂɁAڒnAUndoXg֒ljB
        /// </summary>
        /// <param name="number">Commandۂԍ</param>
        private void StackRedoCommandForDateSettings(int number)
        {
            // XychX^R}hmۂ
            RedoCommand command = new RedoCommand();

            // eZ[uTOOB
            command.RedoExecuteMethod += (int key) =>
            {
                // This mirrors the undo step: the current state is snapshotted under a fresh undo
                // number, and an UndoCommand is stacked with callRedo true before the redo state
                // is restored.
                int originalNumber = GetUndoNumber;
                undoDateSetting.Add(originalNumber, DateSettings.Clone());
                PictureSlotUndoData undoData = new PictureSlotUndoData();
                undoData.PictureSlotData = PictureSlotManager.ManagedData.Clone();
                BackupPageThumbnailImage(PictureSlotManager.ManagedData.GetPageId, undoData);
                UndoPictureSlotData.Add(originalNumber, undoData);
                StackUndoCommandForDateSettings(originalNumber, true);


                PictureSlotDateSettings data;
                // Nothing is restored when no redo settings snapshot exists for the key.
                if (redoDateSetting.TryGetValue(key, out data))
                {
                    DateSettings = data.Clone();
                    // In the all-images case, every slot's date is reset and the page thumbnail
                    // image is put back from the redo snapshot. Otherwise the base redoes the slot
                    // data for the key and refreshes the dates.
                    if (DateSettings.AllVisible)
                    {
                        //春見ւ̕S摜ɕύX
                        PictureSlotManager.SetAllDateSetting(DateSettings.IsDateVisible, false);
                        PictureSlotUndoData redoData;
                        if (RedoPictureSlotData.TryGetValue(number, out redoData))
                        {
                            //ʉ摜ł߂B
                            PictureSlotManager.ReturnPageThumbnailImage(redoData.PageThumbnailImagePath);
                            ReloadPageThumbnail();
                        }
                        RedoPictureSlotData.Remove(key);
                    }
                    else
                    {
                        //摜p
                        PictureSlotManager.RedoPictureSlot(key);
                        PictureSlotManager.UpdateDateSetting();
                    }
                    // The redo settings snapshot is consumed so the key cannot be redone twice.
                    redoDateSetting.Remove(key);
                }
            };


            // Drops both redo snapshot entries for the key.
            command.DeleteDataExecuteMethod += (int key) =>
            {
                redoDateSetting.Remove(key);
                RedoPictureSlotData.Remove(key);
            };

            command.Number = number;

            // XychXgɓodo̕Xȯ
            StackRedoCommand(command);
        }

        /// <summary>
        /// ݒXVf[^Z[u
        /// </summary>
        /// <param name="saveData">VpSlotM</param>
        private void SaveDetailSettings(PictureSlotDateSettings saveData)
        {
            // A null argument writes nothing and leaves any existing file as it is.
            if (saveData == null)
                return;

            // The path is ProjectSavePath, then the work folder, then
            // PhotoLayoutPrintDetailSettings.xml. ReadDetailSettings reads from this same path.
            string filePath = Path.Combine(ProjectSavePath
                                        , AddOnFolderNameDefine.FolderNameWorkTop
                                        , "PhotoLayoutPrintDetailSettings.xml");
            // NXɂȂpNXw
            Type[] includeTypes = new Type[]{typeof(SolidColorBrush)
                                        , typeof(MatrixTransform)};

            // c[
            SaveProjectData(serializer, filePath, saveData);
        }

        /// <summary>
        /// f[^ǂݍ
        /// </summary>
        private PictureSlotDateSettings ReadDetailSettings()
        {
            string filePath = Path.Combine(ProjectSavePath
                                        , AddOnFolderNameDefine.FolderNameWorkTop
                                        , "PhotoLayoutPrintDetailSettings.xml");
            // A missing file gives null, and Initialize then falls back to default settings.
            if (File.Exists(filePath) == false)
            {
                return null;
            }
            // NXɂȂpNXw
            Type[] includeTypes = new Type[]{typeof(SolidColorBrush),
												typeof(MatrixTransform)};
            // c[
            object readData = ReadProjectData(serializer, filePath);
            // The as cast gives null when the file holds a different type.
            return readData as PictureSlotDateSettings;
        }
    }
}
