namespace PrilaTo.Core.Dto.Models
{
    /// <summary>
    /// Represents the different types of barcodes in the system.
    /// </summary>
    /// <description>
    /// 1000+ are not registed by IdTypeType in StackableBarcodeTypes. They are only used for scanning quantity.
    ///
    /// 
    /// General information about codes:
    /// 
    ///        Valid barcode types for code 39
    ///        A-Z, 0-9 check digit (internally handled) - Start and Stopp are also added internally automatically.            
    ///        A code 39 barcode consists of a start character (asterisk *), a data section, an optional checksum character, and a stop character (asterisk *). Each character in the data section is a member of the set of 44 standard Code 39 characters (uppercase letters, numbers, - , . , Space, /, +, % and $).
    ///        Each character is black and white and nine units wide; three of the units are always wide.
    ///        
    ///        Valid barcode types for code 128:
    ///        All visible characters can be encoded
    ///        A code 128 symbol consists of a leading quiet zone, start character, data characters, an optional check digit, a stop character, trailing quiet zone, and a human readable interpretation below the bar code.
    ///        There are three different Code Sets in Code 128 (Set A, B and C). Each defines a different range of characters, as well as some special characters to switch between the Sets. If a barcode is generated which mixed Set A and B, then the shift character is automatically added.
    ///        At least five elements in length with a check character. Each element consists of a black bar and a white bar.
    ///        Based on a widths of 1, 2, 3 and 4 units. Black is always 1, white is 1 to 4.
    ///        Quiet zone required around the code (printing + scanning quality)
    /// 
    /// 
    /// But ans user started to using the scanner for: itemcode +. + quantity to the stock.
    /// To support this, we need to distinguish between barcode types that are registered in StackableBarcodeTypes and those that are not.
    /// Values above 1000 indicate that the type is not registered in StackableBarcodeTypes, and thus does not carry any associated object information.
    /// </description>
    public enum MsBarcodeType : int
    {
        /// <summary>
        /// Used when a scanned value cannot be classified.
        /// </summary>
        Unknown = 0,

        #region Barcode Types registered in StackableBarcodeTypes (carry defined object info)

        /// <summary>OBJ_STOCKTYPE = 2 : For stock types such as lights, cables, and other rental items and spare parts</summary>
        StockType = 2,

        /// <summary>OBJ_DOCUMENT = 3 : For documents, with sequential IDs up to 999,999,999 per user</summary>
        Project = 3,

        /// <summary>OBJ_JOB = 4 : For job documents, with sequential IDs up to 999,999,999 per user</summary>
        Job = 4,

        /// <summary>OBJ_ADDRESSINDEX = 1 : For addresses and client coworker</summary>
        Address = 1,

        /// <summary>OBJ_STOCKITEM = 10 : For stock items (e.g., serial numbers of flight cases or main devices)</summary>
        StockItem = 10,

        /// <summary>OBJ_STOCKTYPESERVICE = 16 : For service stock types</summary>
        StockTypeService = 16,

        /// <summary>OBJ_STOCKTYPEWORKSHOP = 98 : For locations</summary>
        StockTypeLocation = 98,

        /// <summary>OBJ_JOBPART = 46 : For document positions in jobs</summary>
        JobPart = 46,

        /// <summary>OBJ_JOBTRANSPORTATION = 90 : For transportation positions in jobs</summary>
        JobTransportation = 90,

        /// <summary>OBJ_CONTACT = 12 : For standalone contacts not assigned to an address</summary>
        Contact = 12,

        /// <summary>OBJ_PLUGINSTOCKITEMSERVICEBGVA2LOG = 42 : Used for specific service logs related to stock items</summary>
        PlugInStockItemServiceBgva2Log = 42,

        #endregion

        #region Barcode Types not registered in StackableBarcodeTypes

        /// <summary>ScannerQuantity = 1001 : Used to scan a quantity for stock booking operations (e.g. used by Handscanner) </summary>
        QuantityScan = 1001,

        /// <summary>ScannerStockType2Stock = 1002 : Used to scan a StockType2Stock code to stock transfer operations (e.g. used by Handscanner> </summary>
        StockType2Stock = 1002,

        /// <summary>IDENTIFICATIONTESTTAG = 1003 : For testing the identification tag system functionality</summary>
        IdentificationTag = 1003,

        /// <summary>QRCODEWEBAPIWEBSITE = 1004 : For scanning the web API domain</summary>
        WebApiInformation = 1004

        #endregion
    }
}
