/*
 * Assigns a group label to the slides of a custom presentation that came from action repositories.
 * Given a group name, it looks up a matching label, ignoring case, among the labels supplied at
 * construction, and creates a fresh label when none matches. That label is then applied to the
 * default arrangement's cues whose source is one of the given slide cues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pro.DO.Label;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Presentation;

namespace ProPresenter.ViewModels
{
    public class PresentationActionRepositoryGroupStrategy : IActionRepositoryGroupStrategy
    {
        #region Constructors

        public PresentationActionRepositoryGroupStrategy(IEnumerable<GroupLabel> groupLabels)
        {
            _groupLabels = groupLabels;
        }

        #endregion

        #region IActionRepositoryGroupStrategy

        public void AssignGroup(IActionRepoContainer container, string groupName, IEnumerable<IActionRepository> repos)
        {
            // A null or empty group name leaves the presentation untouched. So does a container
            // that is not a document cue over a CustomPresentation.
            if (!string.IsNullOrEmpty(groupName))
            {
                if (container is IDocumentCue cue
                    && cue.DocumentAction?.Presentation is CustomPresentation presentation)
                {
                    // Only arranged cues whose Source is among the SlideCue repos get the label;
                    // OfType drops repos that are not slide cues.
                    presentation.AssignGroupLabel(GetGroupLabel(_groupLabels, groupName),
                        presentation.DefaultArrangement.ArrangedCues.Where(a => repos.OfType<SlideCue>().Contains(a.Source)));
                }
            }
        }

        private static GroupLabel GetGroupLabel(IEnumerable<GroupLabel> groupLabels, string groupName)
        {
            // Example: with labels "Verse" and "Chorus", the name "chorus" returns the existing
            // "Chorus" label and "Bridge" yields a new label. A null label list also yields a new
            // label.
            return (groupLabels?.FirstOrDefault(g => g.Text.Equals(groupName, StringComparison.OrdinalIgnoreCase)) ?? new GroupLabel(groupName));
        }

        #endregion

        #region Fields

        private readonly IEnumerable<GroupLabel> _groupLabels;

        #endregion
    }
}
