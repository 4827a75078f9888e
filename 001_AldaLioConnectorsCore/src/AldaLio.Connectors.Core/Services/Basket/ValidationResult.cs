/*
 * An immutable pair of a validity flag and an error description, both fixed by the constructor.
 */
namespace AldaLio.Connectors.Core.Services.Basket
{
    public class ValidationResult
    {
        public ValidationResult(bool isValid, string errorDescription)
        {
            IsValid = isValid;
            ErrorDescription = errorDescription;
        }

        public bool IsValid { get; }

        public string ErrorDescription { get; }
    }
}
