// Stand-in for the host's message kinds.
namespace Selnevel.VeinApp.Common.Message
{
    /// <summary>
    /// Kinds of error message.
    /// </summary>
    public enum ErrorKind
    {
        Save,
        SaveNotExistOrNoAccessPermOrReadOnly,
        SaveNotFile,
        SaveQuestionFileCountOver,
        SavePathTooLong,
        SaveExistMovieFile,
    }
}
