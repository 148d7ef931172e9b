/*
 * Declares an empty type with no fields or members.
 */
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.KP_1_7_5_NonStop.FileStruct
{
    public class SELLEBEX
    {
       
    }
}
