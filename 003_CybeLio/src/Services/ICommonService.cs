using System.Collections.Generic;
using System.Xml.Linq;

namespace CybeLio.Services
{
    /// <summary>
    /// Help documents and the lists read from the master data.
    /// </summary>
    public interface ICommonService
    {
        void ShowGeneralInformation();
        void ShowUserManual();
        void ShowSupplementaryUserManual();
        string[] LoadComports();
        string[] LoadCommunicationMode();
        string[] LoadBaudRates();
        Dictionary<string, string> LoadLanguages();
        Dictionary<string, string> LoadSkins();
        XElement LoadGeneralApplications();
    }
}
