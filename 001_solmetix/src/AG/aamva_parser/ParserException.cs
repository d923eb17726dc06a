using System;

namespace AG.aamva_parser
{
    /// <summary>
    /// A barcode the parser cannot read; the message says why.
    /// </summary>
    internal class ParserException : Exception
    {
        public ParserException(string message)
            : base(message)
        {
        }
    }
}
