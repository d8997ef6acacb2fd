/*
 * Holds a token endpoint's JSON error body; the property names mirror the JSON keys so Json.NET
 * fills them directly.
 */
namespace FennoRen.OAuth2.Authentication.ObjectClasses
{
  /// <summary>
  /// https://docs.microsoft.com/en-us/azure/active-directory/develop/reference-aadsts-error-codes.
  /// </summary>
  public class ErrorResponse
  {
      public string error { get; set; }

      public string error_description { get; set; }

      public int[] error_codes { get; set; }

      public string timestamp { get; set; }

      public string trace_id { get; set; }

      public string correlation_id { get; set; }

      public string error_uri { get; set; }
  }
}
