/*
 * Levels of visibility and editability for a connector setting.
 */
namespace JALLELIX.Common.Types
{
    public enum ConnectorSettingMode
    {
        Hidden = 0,

        ReadOnly = 1,

        Editable = 2
    }
}
