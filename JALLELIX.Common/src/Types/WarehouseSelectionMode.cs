/*
 * Chooses between legacy warehouse selection and a unified multi-select approach.
 */
namespace JALLELIX.Common.Types
{
    public enum WarehouseSelectionMode
    {
        Legacy = 0,

        UnifiedMultiSelect = 1
    }
}
