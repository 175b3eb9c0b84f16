using System;
using System.Collections.Generic;
using Pro.Common.Collections;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>ForEach for the files that import the elements' namespace without Pro.Common.Collections.</summary>
    public static class ClosedBezierPathExtensions
    {
        public static void ForEach(this IEnumerable<ClosedBezierPath> paths, Action<ClosedBezierPath> action) => EnumerableExtensions.ForEach(paths, action);
    }
}
