// Stand-in for the host's sort definitions.
namespace Selnevel.VeinApp.Common.Defines
{
    /// <summary>
    /// What thumbnails are sorted by: the date taken, the file type or the name.
    /// </summary>
    public enum SortType
    {
        Date,
        Extension,
        Name,
    }

    /// <summary>
    /// The sort direction.
    /// </summary>
    public enum SortOrder
    {
        Ascending,
        Descending,
    }

    /// <summary>
    /// How groups of faces are ordered: as registered, or by most faces first.
    /// </summary>
    public enum GroupSortType
    {
        RegistrationOrder,
        MuchOrder,
    }
}
