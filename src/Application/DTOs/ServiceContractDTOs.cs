namespace TalriNex.Application.DTOs
{
    // Types named only by the signatures of interfaces that this codebase does not implement.
    public class AuthenticationResult { }

    /// <summary>
    /// These have no members, so System.Text.Json writes each of them as {} and ignores every field
    /// when reading one.
    /// </summary>
    public class EncryptedBinaryResult { }

    public class GenerateNewScriptRequestDto { }

    public class GetSubjectSchemaRequestDto { }

    public class GetAnnotationsRequestDto { }

    public class PdfResponseDto { }

    public class ExtractImagesRequestDto { }

    public class KeyExchangeResponse { }

    public class LoginStatusRequestDto { }

    public class LoginStatusResult { }

    public class LogoutStatusRequestDto { }

    public class LogoutStatusResult { }

    public class RegisterPhotoRequestDto { }

    public class RegisterPhotoResultDto { }
}
