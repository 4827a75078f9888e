/*
 * Wraps stored exception text in an object, so that null text becomes a null DTO rather than an
 * empty wrapper, and unwraps it again.
 */
namespace AldaLio.Connectors.EpiServer.Repository.Entities.Projects
{
    public class ExceptionInfoDto
    {
        public string Exception { get; set; }

        public static ExceptionInfoDto FromExceptionInfo(string exceptionInfo)
        {
            if (exceptionInfo == null) return null;

            return new ExceptionInfoDto
            {
                Exception = exceptionInfo
            };
        }

        public string ToExceptionInfo()
        {
            return Exception;
        }
    }
}
