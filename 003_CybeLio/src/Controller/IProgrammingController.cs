/*
 * Declares what the programming controller offers: it opens the module's dialogs and views, loads
 * programming or a configuration by counter id or by name, takes transfer XML or a report
 * document, and enables menus.
 */
using System.Windows.Documents;
using System.Xml.Linq;

namespace CybeLio.Controller
{
    /// <summary>
    /// Shows the module's views and dialogs.
    /// </summary>
    public interface IProgrammingController
    {
        void ShowOptions();
        void ShowAbout();
        void ShowGeneralApplications();
        void ShowQuickStart();
        void ShowTransferLog();
        void ShowTransfer(XElement functionCodePresetPrescaler);
        void ShowSummaryReport(FixedDocument reportDocument);
        void LoadProgramming(int counterId);
        void OpenConfiguration(string configurationName);
        void ReadConfiguration(int counterId);
        void EnablemenuItems();
    }
}
