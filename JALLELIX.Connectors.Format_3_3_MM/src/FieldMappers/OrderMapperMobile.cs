/*
 * Converts an incoming ZAM order into the mobile order type, ZamowienieTypeMobile. The header and
 * each item get the same fixed values: WarId 1, DelInd 0 and the same DocumentId literal. They
 * also get the order date as the modification date and the order number. Header net and gross
 * worth are set to zero rather than computed from the items. The client id is parsed with the
 * invariant culture and throws on a non-numeric value.
 */
using JALLELIX.Common.Interfaces;
using System.Collections.Generic;
using JALLELIX.Common.Types.Orders;
using System.Globalization;
using JALLELIX.Connectors.Format_3_3_MM.FileStruct;

namespace JALLELIX.Connectors.Format_3_3_MM.FieldMappers
{
    public class OrderMapperMobile : IOrderMapperMobile
    {
        public ZamowienieTypeMobile MapOrderFieldsMobile(List<object> orderDataMobile)
        {
            ZAM docZAMMobile = Common.Serialization.JallelixDeserializer<ZAM>.ConvertDataToDocument<ZAM_NAG, ZAM_POZ>(orderDataMobile);

            ZamowienieTypeMobile jallelixZAMMobile = new ZamowienieTypeMobile();

            jallelixZAMMobile.NaglowekMobile.WarId = 1;
            
            // The order date serves as both the modification date and the issue date.
            jallelixZAMMobile.NaglowekMobile.DateMod = docZAMMobile.Header.DATA_ZAM;
			jallelixZAMMobile.NaglowekMobile.DelInd = 0;
			jallelixZAMMobile.NaglowekMobile.DocumentId = "112233";
			jallelixZAMMobile.NaglowekMobile.Number = docZAMMobile.Header.NR_ZAM;
			jallelixZAMMobile.NaglowekMobile.IssueDate = docZAMMobile.Header.DATA_ZAM;
			jallelixZAMMobile.NaglowekMobile.WorthNet = decimal.Zero;
			jallelixZAMMobile.NaglowekMobile.WorthGross = decimal.Zero;
			jallelixZAMMobile.NaglowekMobile.Remarks = docZAMMobile.Header.UWAGI;
			// The employee id is parsed by the shared helper and then written back as
			// invariant-culture text.
			jallelixZAMMobile.NaglowekMobile.UserId = Common.Helpers.EmployeeIdHelper.ParseEmployeeId(docZAMMobile.Header.ID_PRAC).ToString(CultureInfo.InvariantCulture);
            jallelixZAMMobile.NaglowekMobile.CustomerId = long.Parse(docZAMMobile.Header.ID_KLT, CultureInfo.InvariantCulture);

            foreach (ZAM_POZ item in docZAMMobile.Items)
            {
                PozycjaTypeMobile jallelixZAM_POZMobile = new PozycjaTypeMobile();
                jallelixZAM_POZMobile.WarId = 1;
				jallelixZAM_POZMobile.DateMod = docZAMMobile.Header.DATA_ZAM;
				jallelixZAM_POZMobile.DelInd = 0;
				jallelixZAM_POZMobile.DocumentId = "112233";
				jallelixZAM_POZMobile.Number = docZAMMobile.Header.NR_ZAM;
				// The article id is kept as text here, unlike OrderMapper, which parses it to a
				// number.
				jallelixZAM_POZMobile.ProductUniqueId = item.ID_ASO;
				// The line ordinal comes straight from the order's line number.
				jallelixZAM_POZMobile.Ordinal = item.NR_POZ;
				jallelixZAM_POZMobile.Quantity = item.ILOSC;
				jallelixZAM_POZMobile.UnitId = item.ID_JED;

                jallelixZAMMobile.PozycjeMobile.Add(jallelixZAM_POZMobile);
            }

            return jallelixZAMMobile;
        }
    }
}
