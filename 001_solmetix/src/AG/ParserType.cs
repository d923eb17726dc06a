using System;

namespace AG
{
    /// <summary>
    /// The kind of document a parser reads. Flags, so the dispatcher can select several kinds at
    /// once with a bitwise AND.
    /// </summary>
    [Flags]
    public enum ParserType
    {
        AamvaMagneticStripe = 1,
        MagneticStripe = 2,
        AamvaPdf417 = 4,
        Mrz = 8,
        CountrySpecial = 16,
        HealthCard = 32,
        BankCard = 64,
        All = AamvaMagneticStripe | MagneticStripe | AamvaPdf417 | Mrz | CountrySpecial | HealthCard | BankCard
    }
}
