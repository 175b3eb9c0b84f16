/*
 * Test pattern contract: the available patterns, the selected one, whether a pattern is active,
 * and commands that trigger and clear it.
 */
using System.Collections.Generic;
using System.Windows.Input;
using ProPresenter.DO.TestPattern;

namespace ProPresenter.UI.ViewModels
{
    public partial interface ITestPatternVM
    {
        IEnumerable<PatternBase> TestPatterns { get; }
        PatternBase SelectedPattern { get; set; }
        bool IsTestPatternActive { get; }
        ICommand TriggerTestPatternCommand { get; }
        ICommand ClearTestPatternCommand { get; }
    }
}
