/*
 * Turns the text inspector's controls into command calls. Each handler picks the setting from the
 * control that raised it, or from the clicked element's Tag. Run and Paragraph wrap a one-argument
 * change into the parameter objects the inspector's commands expect, each tagged as a
 * properties-changed undo step. The inspector is read from the Settings element's DataContext,
 * while fit-to-text uses the view's own DataContext as the slide editor.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pro.Common.Utility;
using Pro.Text;
using ProPresenter.DO;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.UI.Commands;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI.SlideEditor.Inspectors
{
    /// <summary>
    /// The text tab of the slide editor's inspector: its boxes, checks and buttons hand the text inspector's
    /// commands the change they make, each one undo step.
    /// </summary>
    public partial class TextInspectorView : UserControl
    {
        private const UndoActionTypes Change = UndoActionTypes.PropertiesChanged;

        public TextInspectorView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when Settings isn't bound to a text inspector, and then every change below is
        /// dropped.
        /// </summary>
        private ITextInspectorVM Inspector => Settings.DataContext as ITextInspectorVM;

        private void OnRunTextEntered(object sender, KeyEventArgs e)
        {
            // Only Enter commits a box; typing alone changes nothing.
            if (e.Key != Key.Enter)
            {
                return;
            }
            if (sender == FontNameBox)
            {
                Run(r => r.FontFamily = FontNameBox.Text);
            }
            else if (sender == FontSizeBox && double.TryParse(FontSizeBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out var size))
            {
                // Parsed in the current culture, so "12,5" is 12.5 where the comma is the decimal
                // separator; text that doesn't parse is ignored.
                Run(r => r.FontSize = size);
            }
            else if (sender == TextColorBox && new ColorValueTextConverter().ConvertBack(TextColorBox.Text, typeof(ColorValue), null, CultureInfo.CurrentCulture) is ColorValue color)
            {
                // Text the converter can't turn into a ColorValue leaves the color unchanged.
                Run(r => r.Color = color);
            }
        }

        private void OnRunChecked(object sender, RoutedEventArgs e)
        {
            // An indeterminate check box counts as off.
            var on = ((CheckBox)sender).IsChecked == true;
            if (sender == BoldBox)
            {
                Run(r => r.Bold = on);
            }
            else if (sender == ItalicBox)
            {
                Run(r => r.Italic = on);
            }
            else if (sender == UnderlineBox)
            {
                Run(r => r.Underline = on);
            }
            else if (sender == ShrinkBox)
            {
                Inspector?.ApplyDocumentSettingsCommand.Execute(new DocumentSettingsCommandParameters((d, t) => d.ShrinkToFit = on, Change));
            }
            else
            {
                // Any check box not matched above toggles the line fill mask.
                Inspector?.ApplyLineFillMaskSettingsCommand.Execute(new LineFillMaskCommandParameters((m, t) => m.IsEnabled = on, Change));
            }
        }

        private void OnAlignClicked(object sender, RoutedEventArgs e)
        {
            // The button's Tag decides both the level and the value; a Tag of any other type does
            // nothing.
            switch (((FrameworkElement)sender).Tag)
            {
                case ParagraphAlignment alignment:
                    Paragraph(p => p.Alignment = alignment);
                    break;
                case TextVerticalAlignment vertical:
                    Inspector?.ApplyDocumentSettingsCommand.Execute(new DocumentSettingsCommandParameters((d, t) => d.VerticalAlignment = vertical, Change));
                    break;
            }
        }

        private void OnListPresetChosen(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection yields no preset and so no change.
            if (ListPresets.SelectedItem is ListPreset preset)
            {
                Paragraph(p => p.ListPreset = preset);
            }
        }

        /// <summary>Fits the selection's text shape (the selection may begin with another element).</summary>
        private void OnFitToText(object sender, RoutedEventArgs e)
        {
            // Takes the first closed path in the selection; without one, or when the DataContext
            // isn't a slide editor, nothing happens.
            if (DataContext is ISlideEditorVM editor && editor.SelectedCanvasElements.OfType<ClosedBezierPath>().FirstOrDefault() is ClosedBezierPath shape)
            {
                editor.FitToTextCommand.Execute(shape);
            }
        }

        /// <summary>
        /// The command's extra argument is ignored; the change sees only the run settings.
        /// </summary>
        private void Run(Action<RunSettings> change) =>
            Inspector?.ApplyRunSettingsCommand.Execute(new RunSettingsCommandParameters((r, t) => change(r), Change));

        private void Paragraph(Action<ParagraphSettings> change) =>
            Inspector?.ApplyParagraphSettingsCommand.Execute(new ParagraphSettingsCommandParameters((p, r, t) => change(p), Change));
    }
}
