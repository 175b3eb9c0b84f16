/*
 * Adds a slide's guides to its collection, or removes them, several at a time through range
 * extensions.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Pro.Common.Collections;

namespace Pro.Editor.Canvas.Snapping.Lines
{
    /// <summary>The guides of one slide.</summary>
    public class StaticSLCollection : ObservableCollection<StaticSL>
    {
        /// <summary>
        /// A null sequence adds nothing rather than being passed on.
        /// </summary>
        public void AddStaticSLs(IEnumerable<StaticSL> lines) => this.AddRange(lines ?? new StaticSL[0]);

        public void RemoveStaticSLs(IEnumerable<StaticSL> lines) => this.RemoveRange(lines);
    }
}
