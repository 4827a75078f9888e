/*
 * Serializable validity flag, numeric error code and message for one basket tree node.
 */
using System.Runtime.Serialization;

namespace AldaLio.Connectors.Core.BasketTree
{
    [DataContract]
    public class TreeItemValidationResult
    {
        public TreeItemValidationResult(bool valid, int errorCode, string errorMessage)
        {
            Valid = valid;
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// The properties are getter-only, so this constructor leaves them as false, 0 and null;
        /// only the three-argument constructor sets them.
        /// </summary>
        public TreeItemValidationResult()
        {
        }

        [DataMember]
        public bool Valid { get; }

        [DataMember]
        public int ErrorCode { get; }

        [DataMember]
        public string ErrorMessage { get; }
    }
}
