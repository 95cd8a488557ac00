using System.Xml.Linq;

namespace CybeLio.Services
{
    /// <summary>
    /// Function codes, presets, prescaler and user times of a counter, and saving a configuration.
    /// </summary>
    public interface IFunctionService
    {
        XElement LoadFunctionsAndValues(int counterId);
        XElement LoadPresetPrescaler();
        XElement LoadUserTimes();
        void SaveConfiguration(string fileName, XElement configuration);
    }
}
