// Stand-in for the host's edit framework (CommonEdit): the launcher buttons of an edit view.
using System;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.ButtonView
{
    /// <summary>
    /// Launcher buttons that an add-on may turn off.
    /// </summary>
    [Flags]
    public enum LauncherButtonKinds
    {
        None = 0,
        ChangeTheme = 1,
        ChangeLayout = 2,
        AddBgm = 4,
        DeleteBgm = 8,
        RandomModeCheck = 16,
        ButtonHome = 32,
        ButtonAddPage = 64,
        ButtonTemplate = 128,
    }
}
