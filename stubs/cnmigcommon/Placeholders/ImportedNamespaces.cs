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

namespace Selnevel.VeinApp.Common.Business.Dto
{
    /// <summary>
    /// Marks a host namespace that the units import.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Selnevel.VeinApp.Common.Entities.Person
{
    /// <summary>
    /// Marks a host namespace that the units import.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Selnevel.VeinApp.Common.Helpers
{
    /// <summary>
    /// Marks a host namespace that the units import.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Selnevel.VeinApp.Common.Workers
{
    /// <summary>
    /// Marks a host namespace that the units import.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Selnevel.VeinApp.Common.Wrapper.Dto.Device
{
    /// <summary>
    /// Marks a host namespace that the units import.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Selnevel.VeinApp.CommonCustomControl.CommonCustomSlideWindow
{
    /// <summary>
    /// Marks a host namespace that the units import.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}



namespace Selnevel.VeinApp.CommonCustomControl.View
{
    /// <summary>
    /// Marks a host namespace that the units import.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Selnevel.VeinApp.CommonUserControl.CommonControl.ThumbnailControl.ViewModel
{
    /// <summary>
    /// Marks a host namespace that the units import.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Selnevel.VeinApp.DB.Tables
{
    /// <summary>
    /// Marks a host namespace that the units import.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Selnevel.VeinApp.DbHelper
{
    /// <summary>
    /// Marks a host namespace that the units import.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Selnevel.VeinApp.EventAgg
{
    /// <summary>
    /// Marks a host namespace that the units import.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Selnevel.VeinApp.FuncUnit.CommonDetailView.ViewModel
{
    /// <summary>
    /// Marks a host namespace that the units import.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonMessageBoxGroupViewer
{
    /// <summary>
    /// Marks a host namespace that the units import.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Selnevel.VeinApp.Helper.AddOnArgument
{
    /// <summary>
    /// Marks a host namespace that the units import.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Selnevel.VeinApp.Imaging.Public
{
    /// <summary>
    /// Marks a host namespace that the units import.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Selnevel.VeinApp.Common.Conversion
{
    /// <summary>
    /// Marks a host namespace that the units import.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Selnevel.VeinApp.CommonCustomControl.Panel
{
    /// <summary>
    /// Marks a host namespace that the units import.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
