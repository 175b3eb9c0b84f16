using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pro.Common.Collections;
using Pro.DO.Transitions;
using Pro.Interprocess;
using Pro.Registration;
using ProPresenter.Controller;
using ProPresenter.Controller.Triggering;
using ProPresenter.DO;
using ProPresenter.DO.Bibles;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Label;
using ProPresenter.DO.Playlists;
using ProPresenter.DO.Preferences;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Themes;
using ProPresenter.DO.Transitions;
using ProPresenter.UI;
using ProPresenterCore.ProCore.Interop;
using Xunit;

namespace ProPresenter.Tests
{
    // BibleVM keeps a DispatcherTimer (WPF) from its construction on, so these tests drive the parts beneath it
    // that its jobs run through: BibleProvider and the store, BibleHelper, BiblePresentation, TriggerService.
    public class BibleTests
    {
        private static readonly string Store = Path.Combine(AppContext.BaseDirectory, "resources", "BibleStore");
        private readonly BibleBase _kjv = BibleBase.Load(Path.Combine(Store, "Free", "KJV.json"));
        private readonly BibleBase _web = BibleBase.Load(Path.Combine(Store, "Purchase", "WEB.json"));

        public BibleTests()
        {
            CommonPaths.ChangeBaseFolder(Path.Combine(Path.GetTempPath(), "pp-bible-" + Guid.NewGuid()));
            BibleSettings.Settings.BibleStoreFolder = Store;
            BibleSettings.Settings.BibleSearchTranslations = new BibleTranslationCollection();
            BibleSettings.Settings.PrimaryTranslation = new BibleTranslation { Abbreviation = "KJV" };
        }

        private (BibleReference Start, BibleReference End) Parse(string text)
        {
            Assert.True(BibleHelper.ParseReferenceText(_kjv, text, out var start, out var end));
            return (BibleHelper.ValidateBibleReference(_kjv, start), BibleHelper.ValidateBibleReference(_kjv, end));
        }

        private string Normalised(string text)
        {
            var (start, end) = Parse(text);
            return BibleHelper.GetReferenceText(_kjv, start, end);
        }

        private BiblePresentation Slides(string reference, bool breakOnVerse, TemplateSlide template = null, Func<bool> cancelled = null)
        {
            var presentation = new BiblePresentation(template ?? DataVault.Themes.DefaultBibleTheme[0]);
            var (start, end) = Parse(reference);
            var options = new BibleSlideDisplayOptions(ReferenceType.OnFirstVerse, breakOnVerse, true, true, true, false);
            presentation.UpdateSlides(null, start, end, reference, new LoadedBibleCollection { _kjv, _web }, options, "KJV", null, cancelled);
            return presentation;
        }

        private static string[] Texts(BiblePresentation presentation, string element)
        {
            return presentation.DefaultArrangement.ArrangedCues
                .Select(c => ((ProPresenter.DO.Slide.Custom.CustomSlide)c.Source.SlideAction.Slide).Elements.OfType<ClosedBezierPath>().First(e => e.Name == element).Text.AllText)
                .ToArray();
        }

        [Fact]
        public void FreeBiblesInstallFromTheStoreAndPurchasedOnesAreRefused()
        {
            var client = new RegistrationClient();
            var provider = new BibleProvider(client);
            client.TryRefreshFreeBibles(null);
            client.TryRefreshPurchasedBibles(null);
            var free = provider.AvailableBibles.OfType<AvailableFreeBible>().Single();
            var sold = provider.AvailableBibles.OfType<AvailablePurchasedBible>().Single();
            Assert.Equal(("KJV", "WEB", false), (free.TrackingAbbreviation, sold.TrackingAbbreviation, sold.IsActive));

            provider.InstalledBibles.InstallBible(free, null);
            Assert.True(File.Exists(Path.Combine(CommonPaths.Bibles, "KJV.json")));
            Assert.Equal("KJV", new BibleProvider(client).LoadedBibles.Single().TrackingAbbreviation);

            // The registration server refuses: no download link, so the purchased Bible stays uninstalled.
            string link = "none";
            client.TryActivateBible(sold.ID, (result, l) => link = l);
            Assert.Null(link);
            var failed = false;
            provider.InstalledBibles.BibleInstallFailed += b => failed = true;
            provider.InstalledBibles.InstallBible(sold, link, null);
            Assert.True(failed);
            Assert.False(provider.InstalledBibles.IsInstalled(sold));

            provider.InstalledBibles.UninstallBible(free);
            Assert.Empty(provider.LoadedBibles);
            Assert.False(File.Exists(Path.Combine(CommonPaths.Bibles, "KJV.json")));
        }

        [Fact]
        public void ReferencesParseGoodPartialAndBad()
        {
            Assert.Equal("John 1:2-3", Normalised("John 1:2-3"));
            Assert.Equal("John 1:1-3", Normalised("joh 1"));
            Assert.Equal("Genesis 1:2-2:1", Normalised("gen 1.2 - 2:1"));
            Assert.Equal("Genesis 1:3", Normalised("GEN 1:3"));
            Assert.Equal("John 1:2-3", Normalised("Jo 1:2-9"));
            Assert.False(BibleHelper.ParseReferenceText(_kjv, "Exodus 3:1", out _, out _));
            Assert.False(BibleHelper.ParseReferenceText(_kjv, "1:2", out _, out _));
            Assert.False(Parse("John 9:1").Start.IsValid);
        }

        [Fact]
        public void NextVerseCrossesChapterEnds()
        {
            var (end, _) = Parse("John 1:3");
            var next = BibleHelper.NavigateBibleVerse(_kjv, end, true);
            Assert.Equal("John 2:1", BibleHelper.GetReferenceText(_kjv, next, next));
            var back = BibleHelper.NavigateBibleVerse(_kjv, next, false);
            Assert.Equal("John 1:3", BibleHelper.GetReferenceText(_kjv, back, back));
            Assert.False(BibleHelper.NavigateBibleVerse(_kjv, Parse("John 2:2").Start, true).IsValid);
        }

        [Fact]
        public void TwoVersesMakeASlideEachOnlyWhenBreakingOnVerses()
        {
            var broken = Slides("John 1:1-2", true);
            Assert.Equal(new[] { "1 In the beginning was the Word, and the Word was with God, and the Word was God.", "2 The same was in the beginning with God." }, Texts(broken, "Verse"));
            Assert.Equal(new[] { "John 1:1 (KJV)", "" }, Texts(broken, "Reference"));
            Assert.Equal("John 1:1-2", broken.ArrangementGroups.Single().Name);

            var whole = Slides("John 1:1-2", false);
            Assert.Equal(new[] { "1 In the beginning was the Word, and the Word was with God, and the Word was God. 2 The same was in the beginning with God." }, Texts(whole, "Verse"));
            Assert.Equal(new[] { "John 1:1-2 (KJV)" }, Texts(whole, "Reference"));

            Assert.Empty(Slides("John 1:1-2", true, cancelled: () => true).ArrangementGroups);
        }

        [Fact]
        public void TranslationsFillTheTemplateElementsPicked()
        {
            var template = new TemplateSlide { Name = "Two" };
            template.Elements.Add(new ClosedBezierPath { Name = "Verse" });
            template.Elements.Add(new ClosedBezierPath { Name = "Second" });
            var translations = BibleSettings.Settings.BibleSearchTranslations;
            translations.AddBibleTranslation(_web);
            var second = translations.GetAvailableElements(template.Slide).Last();
            translations.Single().VerseElement = BibleTemplateHelper.FindElement(translations.GetAvailableElements(template.Slide), second, false, true, false);

            var slides = Slides("Genesis 1:1", true, template);
            Assert.Equal("1 In the beginning God created the heaven and the earth.\nGenesis 1:1 (KJV)", Texts(slides, "Verse").Single());
            Assert.Equal("1 In the beginning, God created the heavens and the earth.", Texts(slides, "Second").Single());

            translations.RemoveBibleTranslation(translations.Single());
            Assert.Equal("", Texts(Slides("Genesis 1:1", true, template), "Second").Single());
        }

        [Fact]
        public void KeywordSearchFindsVersesToPick()
        {
            var results = new BibleSearchEngine(_kjv).Search("beginning GOD").ToList();
            Assert.Equal(new[] { "Genesis 1:1", "John 1:1", "John 1:2" }, results.Select(r => r.ReferenceText));
            var picked = results[2].Verse.Key;
            Assert.Equal(("John", 1, 2), (picked.Book.Name, picked.Chapter.Number, picked.Verse.StartNumber));
        }

        [Fact]
        public void GoingLiveShowsTheSlideWithTheBibleTransition()
        {
            var manager = new CoreManager(new ProCoreInstance(null));
            var provider = new GlobalTransitionProvider(DataVault.Transitions, TransitionStoreType.Auto, 2.0, null);
            var handler = new TransitionHandler(DataVault.Transitions, provider);
            Assert.Equal(("Dissolve", 2.0), (provider.GetTransition(DataVault.Transitions).Name, provider.GetTransition(DataVault.Transitions).Duration));
            handler.SelectTransition(DataVault.Transitions.Transitions.First(t => t.Name == "Push"));
            Assert.Equal(TransitionStoreType.Advanced, provider.ActiveStoreType);
            Assert.Equal("Push", provider.StoredAdvancedParameters.Name);
            manager.BibleTransition = provider.GetTransition(DataVault.Transitions);

            var slides = Slides("John 1:1-3", true);
            var slide = slides.DefaultArrangement.ArrangedCues[1];
            new TriggerService(manager, TriggerSource.LocalAdmin).TriggerSlide(slide, new SlideTriggerOptions(false, false, slides), 0);
            Assert.Same(slide, manager.ActiveSlide);
            Assert.Equal((slide.Source.SlideAction.Slide.ID, "Push"), (manager.ProCore.SlideLayer, manager.ProCore.SlideLayerTransition));
        }

        [Fact]
        public void SlidesAreKeptInALibraryAPlaylistAPresentationAndTheClipboard()
        {
            var slides = Slides("John 1:1-2", true);
            var copy = slides.Clone();
            copy.Name = "John 1_1-2 (KJV)";
            var item = DataVault.LibraryCollection.Single().Add(copy);
            Assert.True(File.Exists(Path.Combine(CommonPaths.Libraries, "Default", "John 1_1-2 (KJV).pro")));

            var playlist = new GeneralPlaylist();
            playlist.AddPresentationItem(item);
            Assert.Same(copy, ((IDocumentCue)playlist.Items.Single()).DocumentAction.Presentation);

            var current = new BiblePresentation(null);
            current.ArrangementGroups.AddArrangementGroup(new GroupLabel("John 1:1-2")).Cues.AddCues(slides.ArrangementGroups.SelectMany(g => g.Cues).CloneItems());
            Assert.Equal(2, current.ArrangementGroups.Single(g => g.Name == "John 1:1-2").Cues.Count);

            ClipboardManagerHelper.CopyFromCollection(PresentationHelper.GetSlidesData(slides.DefaultArrangement.ArrangedCues.Select(a => a.Source)));
            Assert.Equal(2, ((SlidesCopyData)ProgramClipboard.Content.Items.Single()).Slides.Count);
        }

        [Fact]
        public void BibleChoicesPersistInTheSettingsFile()
        {
            var settings = BibleSettings.Settings;
            settings.ReferenceText = "John 1:2-3";
            settings.BreakOnNewVerse = false;
            settings.BibleSearchTranslations.Add(new BibleTranslation { Abbreviation = "WEB", VerseElement = new ClosedBezierPath { Name = "Second" } });
            settings.UpdateSettingsFile();

            var read = BibleSettings.Load();
            Assert.Equal(("John 1:2-3", false, "KJV"), (read.ReferenceText, read.BreakOnNewVerse, read.PrimaryTranslation.Abbreviation));
            Assert.Equal("Second", read.BibleSearchTranslations.Single().VerseElement.Name);
        }
    }
}
