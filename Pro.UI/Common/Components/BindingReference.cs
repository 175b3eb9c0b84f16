using System;
using System.Linq.Expressions;

namespace Pro.Common.Components
{
    /// <summary>
    /// Names a property by an expression that reads it, for change notification.
    /// </summary>
    public static class BindingReference
    {
        /// <summary>The name of the last member the expression reads: () => Group.Name gives "Name".</summary>
        public static string Get<T>(Expression<Func<T>> expression)
        {
            var body = expression.Body;
            while (body is UnaryExpression unary)
            {
                body = unary.Operand;
            }
            return (body as MemberExpression)?.Member.Name ?? throw new ArgumentException("Not a member expression", nameof(expression));
        }
    }
}
