using System.Collections.Generic;
using JALLELIX.Common.Types.Orders;

namespace JALLELIX.Common.Interfaces
{
    /// <summary>
    /// Interface do mapowania danych dla zamówień na mobile
    /// </summary>
    public interface IOrderMapperMobile
    {
        /// <summary>
        /// Mapuje pola na podstawie obiektu orderData
        /// </summary>
        /// <param name="orderData">Obiekt z danymi do eksportowania</param>
        ZamowienieTypeMobile MapOrderFieldsMobile(List<object> orderData);
    }
}
