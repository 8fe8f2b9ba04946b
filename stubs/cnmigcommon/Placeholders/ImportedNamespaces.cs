// Stand-ins for host namespaces that the units import but take no type from.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit.IndexPrint
{
    /// <summary>
    /// Marks the host's index-print namespace.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.PictureStamp
{
    /// <summary>
    /// Marks the host's picture-stamp namespace.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Selnevel.VeinApp.Helper.ComPlusMethod
{
    /// <summary>
    /// Marks the host's COM+ helper namespace.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Selnevel.VeinApp.Common.Stores
{
    /// <summary>
    /// Marks the host's store namespace.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Selnevel.VeinApp.FuncUnit.CommonInput.ModeView
{
    /// <summary>
    /// Marks the host's mode-view namespace.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
