// Stand-in for the maker's helpers library (VisuPress.Helpers), which no package registry serves:
// the translation interface of a page with its own resource file.
namespace VisuPress.Helpers
{
    public interface ITranslation
    {
        /// <summary>
        /// The name of the page's resource file, such as "PageA.resx".
        /// </summary>
        string TranslationResourceName { get; }
    }
}
