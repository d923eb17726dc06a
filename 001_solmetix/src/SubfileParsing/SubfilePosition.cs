namespace SubfileParsing
{
    /// <summary>
    /// The three-letter class at the end of an element descriptor ("S012MAN"): whether the AAMVA
    /// DL/ID standard makes the data element mandatory or optional.
    /// </summary>
    internal enum SubfilePosition
    {
        MAN,
        OPT
    }
}
