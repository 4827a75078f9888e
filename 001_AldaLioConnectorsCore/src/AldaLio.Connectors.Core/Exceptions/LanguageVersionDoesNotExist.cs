using System.Globalization;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.Core.Exceptions
{
    /// <summary>
    /// The exception thrown when a language version is requested but it does not exists.
    /// </summary>
    /// <seealso cref="AldaLio.Connectors.Core.ConnectorException" />
    public class LanguageVersionDoesNotExist : ConnectorException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LanguageVersionDoesNotExist" /> class.
        /// </summary>
        /// <param name="language">The language.</param>
        /// <param name="itemId">The item identifier.</param>
        public LanguageVersionDoesNotExist(CultureInfo language, Id itemId)
            : base(string.Format("Item with ID {0} does not have a '{1}' language version.", itemId, language))
        {
        }
    }
}
