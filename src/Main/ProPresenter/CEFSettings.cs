/*
 * A concrete CefSettingsBase subclass adding no members; its empty constructor leaves the base
 * defaults.
 */
using CefSharp;

namespace ProPresenter
{
    public class CEFSettings : CefSettingsBase
    {
        public CEFSettings()
        {
        }
    }
}
