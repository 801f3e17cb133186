namespace Talmevio.AppConstructionKit.AppPage
{
    /// <summary>
    /// Implemented by a page that loads files. When such a page raises
    /// NotifyPropertyChanged("CurrentLoadedFilename"), AppPageBase puts the name into the window
    /// title.
    /// </summary>
    public interface ILoadFiles
    {
        string CurrentLoadedFilename { get; }
    }
}
