// Stand-in for the host program's base-unit controller: answers the requests of an add-on.
using System.Collections.Generic;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.Defines;

namespace Selnevel.VeinApp.Host
{
    /// <summary>
    /// Answers the requests that the add-ons send to the host.
    /// </summary>
    public class HostController : IBaseUnitController
    {
        /// <summary>
        /// The photos chosen on the command line.
        /// </summary>
        private readonly IList<string> selectedImages;

        /// <summary>
        /// Creates the controller.
        /// </summary>
        public HostController(IList<string> selectedImages)
        {
            this.selectedImages = selectedImages;
        }

        /// <summary>
        /// Carries out a request.
        /// </summary>
        public uint RequestProcess(RequestParam param)
        {
            switch (param.ActionName)
            {
                case "GetSelectedImages":
                    param.OutParam = this.selectedImages;
                    return VAResultCode.Success(VAResultCode.Module.COMMON);
                default:
                    return VAResultCode.Error(VAResultCode.Module.COMMON, VAResultCode.Result.UnknownError);
            }
        }
    }
}
