/*
 * Whether an operation covers only selected warehouses or all of them.
 */
namespace JALLELIX.Common.Types
{
    public enum WarehouseSelectionScope
    {
        Selected = 0,

        All = 1
    }
}
