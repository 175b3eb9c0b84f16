// Placeholders for types that other branches own, so that MainLayoutVM compiles on branch `mainlayout`.
// The lead deletes this file when merging. Owners:
// - editor: PresentationEditorVM; EditorPreferences.ShowRuler, ShowTemplateGuidelines, ShowSlideGuidelines, ScaleToFit
// - themes: TemplateEditorVM, MaskEditorVM, ITemplateEditorVM, IMaskEditorVM (MainLayoutVM uses AddCommand of both interfaces)
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Pro.Common.Collections;
using Pro.Common.Components.Reversibility;
using Pro.DO.Triggering;
using Pro.UI.Components;
using ProPresenter.Controller.Outputs.Communication;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.LiveVideo;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Themes;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.DO.Preferences
{
    // EditorPreferences lives in ProPresenter.UI: its editor settings stand here as extension properties.
    public static class EditorPreferencesPending
    {
        extension(EditorPreferences settings)
        {
            public bool ShowRuler { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
            public bool ShowTemplateGuidelines { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
            public bool ShowSlideGuidelines { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
            public bool ScaleToFit { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        }
    }
}

namespace ProPresenter.ViewModels
{
    public class TemplateEditorVM : ITemplateEditorVM
    {
        public TemplateEditorVM(IEditorService service) => throw new NotImplementedException();
        public event Action<UndoStack> StackChanged { add => throw new NotImplementedException(); remove => throw new NotImplementedException(); }
        public Theme Theme { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public EditMode EditMode { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public ObservableCollection<CustomSlide> Slides => throw new NotImplementedException();
        public CustomSlide SelectedSlide => throw new NotImplementedException();
        public Pro.Editor.Canvas.ViewportRequestor ViewportRequestor => throw new NotImplementedException();
        public ProPresenter.UI.SlideEditor.Pens.IPenTool ActivePen { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public ICommand<CustomSlide> SelectSlideCommand => throw new NotImplementedException();
        public ICommand<SlideElementBase> SelectElementCommand => throw new NotImplementedException();
        public ICommand<TemplateSlide> AddCommand => throw new NotImplementedException();
        public ObservableCollection<SlideElementBase> SelectedSlideElements => throw new NotImplementedException();
        public ObservableCollection<Pro.Editor.ICanvasElement> SelectedCanvasElements => throw new NotImplementedException();
        public event PropertyChangedEventHandler PropertyChanged { add => throw new NotImplementedException(); remove => throw new NotImplementedException(); }
        public ImmutableObservableCollection<CustomSlide> SelectedSlides => throw new NotImplementedException();
    }

    public class MaskEditorVM : IMaskEditorVM
    {
        public MaskEditorVM(IEditorService service) => throw new NotImplementedException();
        public EditMode EditMode { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public ObservableCollection<CustomSlide> Slides => throw new NotImplementedException();
        public ICommand<TemplateSlide> AddCommand => throw new NotImplementedException();
        public ObservableCollection<SlideElementBase> SelectedSlideElements => throw new NotImplementedException();
        public ObservableCollection<Pro.Editor.ICanvasElement> SelectedCanvasElements => throw new NotImplementedException();
        public event PropertyChangedEventHandler PropertyChanged { add => throw new NotImplementedException(); remove => throw new NotImplementedException(); }
        public ImmutableObservableCollection<CustomSlide> SelectedSlides => throw new NotImplementedException();
        public CustomSlide SelectedSlide => throw new NotImplementedException();
        public Pro.Editor.Canvas.ViewportRequestor ViewportRequestor => throw new NotImplementedException();
        public ProPresenter.UI.SlideEditor.Pens.IPenTool ActivePen { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public ICommand<CustomSlide> SelectSlideCommand => throw new NotImplementedException();
        public ICommand<SlideElementBase> SelectElementCommand => throw new NotImplementedException();
        public void SelectSlide(CustomSlide slide) => throw new NotImplementedException();
    }
}
