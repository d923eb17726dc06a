using System;
using System.Collections.Generic;

namespace AG
{
    /// <summary>
    /// What a parser returns: the parsed card, the keys it found and the ones it missed, and what
    /// the dispatcher adds (the winner's parser, version and validation).
    /// </summary>
    public class ParserResult
    {
        public ParserResult(IdentityCardPresenter identityCardPresenter, string[] parcedFields, string[] missingFields)
        {
            IdentityCardPresenter = identityCardPresenter;
            ParcedFields = parcedFields;
            MissingFields = missingFields;
        }

        public IdentityCardPresenter IdentityCardPresenter { get; }

        /// <summary>
        /// The keys the parser found; their count is the result's base weight.
        /// </summary>
        public string[] ParcedFields { get; }

        public string[] MissingFields { get; }

        public int? AamvaVersion { get; set; }

        public string Specification { get; set; }

        public Guid ParserId { get; set; }

        public string ParseVersion { get; set; }

        public ValidationCode ValidationCode { get; set; }

        public List<ValidationError> ValidationErrors { get; set; }

        public List<ValidationError> ValidationWarnings { get; set; }

        public List<ValidationError> ValidationBarcodePDF417Errors { get; set; }

        public static explicit operator IdentityCardPresenter(ParserResult result)
        {
            return result.IdentityCardPresenter;
        }
    }
}
