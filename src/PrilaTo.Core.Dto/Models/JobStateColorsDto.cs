using System;

namespace PrilaTo.Core.Dto.Models
{
    /// <summary>
    /// Colour strings per job state, keyed by the numeric job state id that each property's comment
    /// gives.
    /// </summary>
    public class JobStateColorsDto
    {
        public string Confirmed { get; set; }             //JobState: eStateConfirmed = 1,    "Auftrag - Bestätigt"
        public string Offer { get; set; }                 //JobState: eStateOffer = 2,        "Auftrag - Angebot"
        public string Rejected { get; set; }              //JobState: eStateRejected = 3,     "Auftrag - Abgelehnt"
        public string Supplier { get; set; }              //JobState: eStateSupplier = 5,     "Auftrag - Direktlieferung"
        public string Confirmation { get; set; }          //JobState: eStateConfirmation = 6, "Auftrag - Ausleihvorbereitung"
        public string Service { get; set; }               //JobState: eStateService = 7,      "Auftrag - Service"
        public string MultiSite { get; set; }             //JobState: eStateMultiSite = 8,    "Auftrag MultiStandort"
        public string SupplierOffer { get; set; }         //JobState: eStateSupplierOffer = 9,"Auftrag - Direktlieferung Angebot"
        public string InvoiceJob { get; set; }            //JobState: eStateInvoiceJob = 10,  "Rechnung"
        public string Manufacturing { get; set; }         //JobState: eStateManufacturing = 11,"Auftrag - Produktionsvorbereitung"
        public string SupplierRejected { get; set; }      //JobState: eStateSupplierRejected = 12,"Auftrag - Direktlieferung Abgelehnt"
        public string StockTaking { get; set; }           //JobState: eStateStockTaking = 13, "Inventur"
        public string Transfer { get; set; }              //JobState: eStateTransfer = 14,    "Umlagerung"
        public string Calculation { get; set; }           //JobState: eStateCalculation = 15, "Kalkulation"
        public string SupplierPreferred { get; set; }     //JobState: eStateSupplierPreferred = 16,"Auftrag - Bevorzugter Lieferant"
        public string SalesOffer { get; set; }            //JobState: eStateSalesOffer = 17,  "Auftrag - Verkauf Angebot"
        public string SalesConfirmed { get; set; }        //JobState: eStateSalesConfirmed = 18,"Auftrag - Verkauf Bestätigt"
        public string SalesRejected { get; set; }         //JobState: eStateSalesRejected = 19,"Auftrag - Verkauf Abgelehnt"
        public string SalesInvoiceJob { get; set; }       //JobState: eStateSalesInvoiceJob = 20,"Rechnung - Verkauf"
        public string SalesConfirmation { get; set; }     //JobState: eStateSalesConfirmation = 21,"Auftrag - Verkauf Bestätigung"
        public string SalesCalculation { get; set; }      //JobState: eStateSalesCalculation = 22,"Auftrag - Verkauf Kalkulation"

        /// <summary>
        /// Maps a job state id to its colour. There is no case for 4, so 4 throws like any other
        /// unknown id. A colour that was never set returns null instead of throwing.
        /// </summary>
        public string GetColorByIdJobState(int idJobState)
        {
            switch (idJobState)
            {
                case 1: return Confirmed;
                case 2: return Offer;
                case 3: return Rejected;
                case 5: return Supplier;
                case 6: return Confirmation;
                case 7: return Service;
                case 8: return MultiSite;
                case 9: return SupplierOffer;
                case 10: return InvoiceJob;
                case 11: return Manufacturing;
                case 12: return SupplierRejected;
                case 13: return StockTaking;
                case 14: return Transfer;
                case 15: return Calculation;
                case 16: return SupplierPreferred;
                case 17: return SalesOffer;
                case 18: return SalesConfirmed;
                case 19: return SalesRejected;
                case 20: return SalesInvoiceJob;
                case 21: return SalesConfirmation;
                case 22: return SalesCalculation;
              default:
                    // Unknown ids fail loudly rather than falling back to a default colour.
                    throw new ArgumentOutOfRangeException(nameof(idJobState), "Invalid job state ID");
            }
        }
    }
}
