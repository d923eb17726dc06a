namespace AG.AamvaPDF417
{
    /// <summary>
    /// The kind of character AAMVACommon steps over while it reads the header.
    /// </summary>
    internal enum WhichTypeSymbolSkip
    {
        Digit,
        DigitOrLetter,
        Letter,
        NotDigit,
        NotLetter,
        NotDigitAndNotLetter,
        Control,
        NotControl
    }
}
