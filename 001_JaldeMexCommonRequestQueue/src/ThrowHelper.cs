using System;

namespace JaldeMex.Common.ThrowHelper
{
    /// <summary>
    /// Argument checks shared by the request queue.
    /// </summary>
    public static class ThrowHelper
    {
        /// <summary>
        /// Throws ArgumentNullException naming the parameter when the value is null.
        /// </summary>
        public static void ThrowIfArgumentNull(object value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
        }
    }
}
