namespace AG.Functional
{
    public enum ErrorCode
    {
        SuspiciousValues
    }

    /// <summary>
    /// The code an analyzer reports for an error kind: its name.
    /// </summary>
    public static class ErrorCodeList
    {
        public static string Get(ErrorCode code)
        {
            return code.ToString();
        }
    }

    /// <summary>
    /// Field labels an analyzer reports.
    /// </summary>
    public static class FieldKeyList
    {
        public const string PersonalNumber = "PersonalNumber";
    }
}
