namespace SELVEVIK.Data
{
    public enum PageGroup
    {
        /// <summary>
        /// −1 marks pages that belong to no group.
        /// </summary>
        NoGroup = -1,
        MainMenu = 0,
        DigitalTwin = 1,
        Internal = 2,
        UI = 3,
        /// <summary>
        /// The procedure's pages, gone back through while a digital twin stays open.
        /// </summary>
        Procedure,
        /// <summary>
        /// The XR procedure lobby's pages.
        /// </summary>
        WR,
    }

    public enum fileTypeEnum { image, video, pdf, three_d, other }

    public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
}
