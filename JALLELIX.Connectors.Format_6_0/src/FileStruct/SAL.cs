/*
 * Defines the SAL document and the record types used with it. SAL's constructor creates its
 * header, an empty item list and a SAL_SUM, so none of the three starts null. SAL_SUM holds only a
 * required date range. KLT and MAG are flat records whose fields are mostly required, with only
 * FAX and EMAIL in MAG optional. SAL_POZ is the item row, holding quantities, prices, values and
 * per-line reference fields.
 */
using JALLELIX.Common.Types;
using System;
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_6_0.FileStruct
{
    public class SAL_SUM
    {
        [Field(Required = true)]
        public DateTime FROM_DATE = default(DateTime);
        [Field(Required = true)]
        public DateTime TO_DATE = default(DateTime);
    }

    /// <summary>
    /// All twelve KLT fields are marked required; ID_KRAJ is limited to 2 characters, and KOD and
    /// NR_LOK to 10 each.
    /// </summary>
    public class KLT
    {
        [Field(Length = 50, Required = true)]
        public String ID_MAG;
        [Field(Length = 50, Required = true)]
        public String ID_KLT;
        [Field(Length = 50, Required = true)]
        public String ID_PLT;
        [Field(Length = 100, Required = true)]
        public String NAZWA;
        [Field(Length = 100, Required = true)]
        public String SKROT;
        [Field(Length = 2, Required = true)]
        public String ID_KRAJ;
        [Field(Length = 100, Required = true)]
        public String MIASTO;
        [Field(Length = 10, Required = true)]
        public String KOD;
        [Field(Length = 100, Required = true)]
        public String ULICA;
        [Field(Length = 10, Required = true)]
        public String NR_LOK;
        [Field(Length = 15, Required = true)]
        public String NIP;
        [Field(Required = true)]
        public Int32 ST_MOB;
    }

    /// <summary>
    /// MAG limits ID_MAG and ID_DYST to 30 characters rather than the 50 used in KLT, and limits
    /// KOD to 5.
    /// </summary>
    public class MAG
    {
        [Field(Length = 30, Required = true)]
        public String ID_MAG;
        [Field(Length = 30, Required = true)]
        public String ID_DYST;
        [Field(Length = 50, Required = true)]
        public String KODOWANIE;
        [Field(Length = 20, Required = true)]
        public String NIP;
        [Field(Length = 100, Required = true)]
        public String NAZWA;
        [Field(Length = 50, Required = true)]
        public String SKROT;
        [Field(Length = 50, Required = true)]
        public String MIASTO;
        [Field(Length = 5, Required = true)]
        public String KOD;
        [Field(Length = 50, Required = true)]
        public String ULICA;
        [Field(Length = 20, Required = true)]
        public String NR_LOK;
        [Field(Length = 20, Required = true)]
        public String TEL;
        [Field(Length = 20, Required = false)]
        public String FAX;
        [Field(Length = 50, Required = false)]
        public String EMAIL;
    }

    /// <summary>
    /// Item row of a SAL document; every field is marked required except FIELD_1 to FIELD_3.
    /// </summary>
    public class SAL_POZ
    {
        [Field(Required = true)]
        public Int32 ITEM;
        [Field(Length = 50, Required = true)]
        public String PRODUCT_ID;
        [Field(Length = 50, Required = true)]
        public String MEASURE_UNIT_ID;
        [Field(Length = 50, Required = true)]
        public String PRODUCER_ID;
        /// <summary>
        /// Quantities keep four decimal places and money fields keep two, for example a QUANTITY of
        /// 3.5000 with a NET_VALUE of 12.30.
        /// </summary>
        [Field(Prec = 19, Scale = 4, Required = true)]
        public Decimal QUANTITY;
        /// <summary>
        /// QUANTITY_VOL, QUANTITY_WAS, QUANTITY_VOL_WAS, NET_VALUE_WAS and VAT_VALUE_WAS combine
        /// Required with ReplaceZeroToEmptyString, while QUANTITY, NET_VALUE and VAT_VALUE carry
        /// only Required.
        /// </summary>
        [Field(Prec = 19, Scale = 4, Required = true, ReplaceZeroToEmptyString = true)]
        public Decimal QUANTITY_VOL;
        [Field(Prec = 19, Scale = 4, Required = true, ReplaceZeroToEmptyString = true)]
        public Decimal QUANTITY_WAS;
        [Field(Prec = 19, Scale = 4, Required = true, ReplaceZeroToEmptyString = true)]
        public Decimal QUANTITY_VOL_WAS;
        [Field(Prec = 19, Scale = 2, Required = true)]
        public Decimal NET_PRICE;
        [Field(Prec = 19, Scale = 2, Required = true)]
        public Decimal NET_VALUE;
        [Field(Prec = 19, Scale = 2, Required = true, ReplaceZeroToEmptyString = true)]
        public Decimal NET_VALUE_WAS;
        [Field(Prec = 19, Scale = 2, Required = true)]
        public Decimal VAT_VALUE;
        [Field(Prec = 19, Scale = 2, Required = true, ReplaceZeroToEmptyString = true)]
        public Decimal VAT_VALUE_WAS;
        [Field(Prec = 19, Scale = 2, Required = true)]
        public Decimal PURCHASE_PRICE;
        [Field(Length = 50, Required = true)]
        public String PURCHASE_ORDER; // Numer zamówienia klienta
        [Field(Length = 50, Required = true)]
        public String DOC_CUSTOMER;
        [Field(Required = true)]
        public Int32 IS_PROMOTION;
        [Field(Length = 200, Required = false)]
        public String FIELD_1;
        [Field(Length = 200, Required = false)]
        public String FIELD_2;
        [Field(Length = 200, Required = false)]
        public String FIELD_3;
        /// <summary>
        /// COR_DOC_DATE is required here as well as in SAL_NAG, and starts at DateTime.MinValue.
        /// </summary>
        [Field(Required = true)]
        public DateTime COR_DOC_DATE = default(DateTime);
    }

    /// <summary>
    /// Complete SAL document: one header, its item rows and a date-range summary.
    /// </summary>
    public class SAL
    {
        public SAL()
        {
            Header = new SAL_NAG();
            Items = new List<SAL_POZ>();
            Sum = new SAL_SUM();
        }

        public SAL_NAG Header;
        public List<SAL_POZ> Items;
        public SAL_SUM Sum;
    }
}
