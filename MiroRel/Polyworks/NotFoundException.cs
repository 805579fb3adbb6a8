using System;

namespace MiroRel.Polyworks
{
    /// <summary>
    /// The object asked for does not exist in the data source.
    /// </summary>
    public class NotFoundException : Exception
    {
        public NotFoundException()
        {
        }

        public NotFoundException(string message) : base(message)
        {
        }
    }
}
