// Stand-in for the maker's IXVEVO.SCCM.Asset library: the patterns that the validation rules apply.
namespace IXVEVO.SCCM.Asset.Validator
{
    public static class InputLimitation
    {
        /// <summary>Dotted IPv4 address, each part 0 to 255.</summary>
        public const string ValidIPRegex = @"^((25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[1-9]?[0-9])\.){3}(25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[1-9]?[0-9])$";

        public const string NumberOnlyRegx = @"^[0-9]+$";

        /// <summary>Host name as RFC 1123 allows: labels of 1 to 63 letters, digits and inner hyphens.</summary>
        public const string ValidHostnameRegex = @"^(?=.{1,253}$)[A-Za-z0-9]([A-Za-z0-9-]{0,61}[A-Za-z0-9])?(\.[A-Za-z0-9]([A-Za-z0-9-]{0,61}[A-Za-z0-9])?)*$";

        public const string ValidateEmailRegex = @"^[A-Z0-9._%+-]+@[A-Z0-9-]+(\.[A-Z0-9-]+)*\.[A-Z]{2,}$";

        /// <summary>Matches when the text holds a character not allowed in a name.</summary>
        public const string NotAllowedCharactersRegx = "[<>\"'&%;\\p{Cc}]";
    }
}
