namespace Selnevel.VeinApp.FuncUnit.MovieCapture.Main
{
    /// <summary>
    /// The modes of the main view. The values start at 1, so the first mode set differs from the
    /// default value of a field.
    /// </summary>
    public enum EnumViewMode
    {
        Movie = 1,
        Magnified,
        Corrected,
        MultiSynth,
    }

    /// <summary>
    /// What the save dialog saves: captured frames or the synthesized image.
    /// </summary>
    public enum EnumSaveDialogMode
    {
        MovieView,
        MultiSynth,
    }
}
