// Stand-in for the host's shared names: view kinds, drag data keys and formats.
namespace Selnevel.VeinApp.Common.Defines
{
    /// <summary>
    /// Names shared by the host and its add-ons.
    /// </summary>
    public static class CommonDefine
    {
        public const string AddOnThumbnailGroupViewTypeRegisteredPerson = "RegisteredPersonGroup";
        public const string AddOnThumbnailGroupViewTypeUnregisteredPerson = "UnregisteredPerson";
        public const string AddOnThumbnailGroupViewTypeExclusionPerson = "ExclusionPerson";
        public const string DragSourceDataViewName = "DragSourceDataViewName";
        public const string DragSourceDataParam = "DragSourceDataParam";
        public const string DragSourceDataParamIdList = "DragSourceDataParamIdList";
        public const string DragSourceDataParamPathList = "DragSourceDataParamPathList";
        public const string InfoViewTimeFormat = "HH:mm:ss";
        public const string InfoViewFileSizeUnit = "KB";
    }

    /// <summary>
    /// Gestures of the whole program.
    /// </summary>
    public enum ApplicationGestures
    {
        TransitionToHome,
    }
}
