using System.Globalization;
using System.Resources;
using System.Text;

namespace JaldeMex.SoftwareUpdateXmlUtility
{
    public static class EmbeddedResourcesUtility
    {
        /// <summary>
        /// This method retrieves the string designated by name for the locale specified. If no locale is specified, then the invariant locale is used.
        /// </summary>
        /// <param name="name">The resource name.</param>
        /// <param name="defaultValue">The default value of the string if unable to find it in the specified locale.</param>
        /// <param name="cultureInfo">The target culture information.</param>
        /// <returns>Returns the value of the resource localized for the specified culture information.</returns>
        public static string GetString(string name, string defaultValue, CultureInfo cultureInfo)
        {
            // A new resource manager is built on every call, so each lookup pays for the
            // construction again.
            System.ComponentModel.ComponentResourceManager myResources = new System.ComponentModel.ComponentResourceManager(typeof(Resource.Resources));

            string returnValue = myResources.GetString(name, cultureInfo);
            // GetString returns null when the key is absent for this culture and its fallbacks.
            // The caller's default text is then used, so a message is never null.
            if (returnValue == null)
            {
                returnValue = defaultValue;
            }
            return returnValue;
        }
    }
}
