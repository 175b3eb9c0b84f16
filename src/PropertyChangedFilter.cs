// PropertyChanged.Fody weaves only the class marked [AddINotifyPropertyChangedInterface] (MainLayoutVM);
// every other bindable class raises its own notifications.
[assembly: PropertyChanged.FilterType(@"^ProPresenter\.ViewModels\.MainLayoutVM$")]
