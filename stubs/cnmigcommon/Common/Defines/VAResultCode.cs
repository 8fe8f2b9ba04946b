// Stand-in for the host's result codes: a module in the high word, a result in the low word.
namespace Selnevel.VeinApp.Common.Defines
{
    /// <summary>
    /// Builds and tests the result codes that host and add-ons exchange.
    /// </summary>
    public static class VAResultCode
    {
        /// <summary>
        /// The part of the program that reports a result.
        /// </summary>
        public enum Module
        {
            COMMON,
            AddOn,
            BaseUnit,
            FuncUnit,
            ImageViewUnit,
            VeinAppAddOns,
        }

        /// <summary>
        /// The result itself.
        /// </summary>
        public enum Result
        {
            Success,
            NormalEnd,
            NoComplete,
            UnknownError,
            Failure,
            DoNotInit,
            DoTwiceInit,
            FailedInit,
            PrmError,
            CommunicationError,
            OperationCanceled,
            ArgumentError,
            Undefined,
            AddOnNotInitialized,
            AddOnAlreadyInitialized,
            AddOnInitializeFailed,
            AddOnAlreadyMoved,
            DatasIsInsufficient,
            OutOfMemory,
            DiskFull,
            ApplicationFileError,
        }

        /// <summary>
        /// Marks an error code.
        /// </summary>
        private const uint ErrorFlag = 0x80000000;

        /// <summary>
        /// A success code.
        /// </summary>
        public static uint Success(Module module, Result result = Result.Success)
        {
            return ((uint)module << 16) | (uint)result;
        }

        /// <summary>
        /// An error code.
        /// </summary>
        public static uint Error(Module module, Result result)
        {
            return ErrorFlag | Success(module, result);
        }

        /// <summary>
        /// True for a success code.
        /// </summary>
        public static bool IsSuccess(uint code)
        {
            return (code & ErrorFlag) == 0;
        }

        /// <summary>
        /// True for an error after which the program must end: memory, disk or its own files.
        /// </summary>
        public static bool IsShutdown(uint code)
        {
            Result result = GetResult(code);
            return !IsSuccess(code) && (result == Result.OutOfMemory || result == Result.DiskFull || result == Result.ApplicationFileError);
        }

        /// <summary>
        /// The result part of a code.
        /// </summary>
        public static Result GetResult(uint code)
        {
            return (Result)(code & 0xFFFF);
        }
    }
}
