/*
 * Holds one color string per project state and turns a numeric project state id into its color.
 * The property order follows ids 1 to 7 as given in the trailing comments.
 */
using System;

namespace PrilaTo.Core.Dto.Models
{
    public class ProjectStateColorsDto
    {
        public string Confirmed { get; set; }              //eStateConfirmed = 1,     'Dokument - Bestätigt'
        public string Offer { get; set; }                  //eStateOffer = 2,         'Dokument - Angebot'
        public string Rejected { get; set; }               //eStateRejected = 3,      'Dokument - Abgelehnt'
        public string Service { get; set; }                //eStateService = 4,       'Dokument - Lagerungsvertrag'
        public string MultiSite { get; set; }              //eStateMultiSite = 5      'Dokument MultiStandort'
        public string StockTaking { get; set; }            //eStateStockTaking = 6,   'Inventur'
        public string Manufacturing { get; set; }          //eStateManufacturing = 7  'Produktionsvorbereitung'

        /// <summary>
        /// Maps ids 1 through 7 to the matching property, e.g. 4 returns Service. Any other id,
        /// including 0 or a negative, throws ArgumentOutOfRangeException instead of returning null,
        /// while a property that was never set still returns null.
        /// </summary>
        public string GetColorByIdProjectState(int idProjectState)
        {
            switch(idProjectState)
            {
                case 1: return Confirmed;
                case 2: return Offer;
                case 3: return Rejected;
                case 4: return Service;
                case 5: return MultiSite;
                case 6: return StockTaking;
                case 7: return Manufacturing;
                default: throw new ArgumentOutOfRangeException(nameof(idProjectState), "Invalid project state ID");
            }
        }
    }
}
