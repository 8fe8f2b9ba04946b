// Stand-in for the host's exception types.
using System;

namespace Selnevel.VeinApp.Common.Exceptions
{
    /// <summary>
    /// Base of the host's exceptions.
    /// </summary>
    public class VAException : Exception
    {
        public VAException()
        {
        }

        public VAException(string message)
            : base(message)
        {
        }

        public VAException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Memory ran out.
    /// </summary>
    public class VAOutOfMemoryException : VAException
    {
        public VAOutOfMemoryException()
        {
        }

        public VAOutOfMemoryException(string message)
            : base(message)
        {
        }

        public VAOutOfMemoryException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// An unexpected error.
    /// </summary>
    public class VAUnknownException : VAException
    {
        public VAUnknownException()
        {
        }

        public VAUnknownException(string message)
            : base(message)
        {
        }

        public VAUnknownException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The disk is full.
    /// </summary>
    public class VADiskFullException : VAException
    {
        public VADiskFullException()
        {
        }

        public VADiskFullException(string message)
            : base(message)
        {
        }

        public VADiskFullException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// A file the program needs is missing or damaged.
    /// </summary>
    public class VAApplicationFileException : VAException
    {
        public VAApplicationFileException()
        {
        }

        public VAApplicationFileException(string message)
            : base(message)
        {
        }

        public VAApplicationFileException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
