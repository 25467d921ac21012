/*
 * Contract for applying a language setting and fetching a text string by its key.
 */
namespace WpfApp.Operation
{
    interface ILanguage
    {
        void SetLanguage();
        string GetText(string key);
    }
}
