using System.Collections.Generic;
using JALLELIX.Common.Types.Orders;

namespace JALLELIX.Common.Interfaces
{
    /// <summary>
    /// Interface do mapowania danych dla zamówień
    /// </summary>
    public interface IOrderMapper
    {
        /// <summary>
        /// Mapuje pola na podstawie obiektu orderData
        /// </summary>
        /// <param name="orderData">Obiekt z danymi do eksportowania</param>
        ZamowienieType MapOrderFields(List<object> orderData);
    }
}
