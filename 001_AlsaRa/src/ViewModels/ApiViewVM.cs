/// <summary>
/// The view model of the API window, opened by name through the dialog service.
/// </summary>
public sealed class ApiViewVM : GalaSoft.MvvmLight.ObservableObject
{
}
