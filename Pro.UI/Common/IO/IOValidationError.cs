/*
 * What IOValidation.Validate returns; only Success means the name can be used.
 */
namespace Pro.Common.IO
{
    public enum IOValidationError
    {
        Success,
        NoName,
        InvalidCharacters,
        TooLong
    }
}
