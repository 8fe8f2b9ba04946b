// Stand-in for the host's edit framework (CommonEdit): result codes and limits.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    /// <summary>
    /// Results of edit operations.
    /// </summary>
    public enum CommonEditResult
    {
        SUCCESS,
        ERROR,
        OUT_OF_MEMORY_ERROR,
        FILEOPEN_ERROR,
        ALL_IN_ONE_ERROR,
        PAGE_INSERT_LIMIT,
        UPDATE_LIMIT,
    }

    /// <summary>
    /// Tests edit results.
    /// </summary>
    public static class EditResultCode
    {
        /// <summary>
        /// True for success.
        /// </summary>
        public static bool IsSuccess(CommonEditResult result)
        {
            return result == CommonEditResult.SUCCESS;
        }
    }

    /// <summary>
    /// Limits of an edit project.
    /// </summary>
    public static class CommonEditConstants
    {
        /// <summary>
        /// The most pages a project may have.
        /// </summary>
        public const int AddPageMaxNumber = 50;

        /// <summary>
        /// The most photos a project may use.
        /// </summary>
        public const int RegistrationImageMaxNumber = 500;
    }
}
