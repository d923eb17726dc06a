namespace AG
{
    /// <summary>
    /// How a card writes the height: in inches ("070 IN", or with a leading zero), in feet and
    /// inches ("5-10"), in centimetres with or without the unit, or not at all.
    /// </summary>
    public enum HeightValueType
    {
        NotSet,
        Inch,
        Foot,
        InchFirstSymbolZero,
        Centimeter,
        CentimeterWithOutUnit,
        Empty
    }
}
