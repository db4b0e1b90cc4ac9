/*
 * Contract for switching the UI culture and loading a locale's string resources.
 */
namespace test
{
    public interface ILanguageService
    {
        

        void SetLanguage(string LanguageString);
        void LoadStringResource(string locale);
    }
}
