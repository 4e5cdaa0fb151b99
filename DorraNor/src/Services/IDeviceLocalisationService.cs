/*
 * Holds the preferred-language key constant and declares a lookup of the device language as a
 * string.
 */
namespace DorraNor.Services
{
    public interface IDeviceLocalisationService
    {
        public const string PreferredLanguageKey = "PreferredLanguageKey";

        string GetDeviceLanguage();
    }
}
