/*
 * True when the error equals any of the listed values; an empty list gives false.
 */
using System;

namespace Pro.Common.IO
{
    public static class IOValidationErrorExtensions
    {
        public static bool IsAnyOf(this IOValidationError error, params IOValidationError[] errors) => Array.IndexOf(errors, error) >= 0;
    }
}
