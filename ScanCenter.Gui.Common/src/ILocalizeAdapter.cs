/*
 * Supplies localized strings by GUI id, plus the language code and the right-to-left and metric
 * settings.
 */
namespace Calterel.Gui.Common
{
    public interface ILocalizeAdapter
    {
        string getLocalString(string guiId);
        string AppLangCode { get; }
        bool IsRtl { get; }
        bool IsMetric { get; }
    }
}
