// GroupLabel lives in ProPresenter.DO.Label (where BibleVM, which names both label namespaces, found it);
// the files that name only Pro.DO.Label (PresentationActionRepositoryGroupStrategy, PresentationVM,
// SlideEditorVM) reach it through this.
global using ProPresenter.DO.Label;
