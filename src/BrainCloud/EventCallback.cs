/*
 * Delegate shapes for BrainCloud callbacks: a JSON success reply, a failure carrying status,
 * reason code, error JSON and a caller object, file upload outcomes by upload id, log text, and
 * network errors.
 */
namespace BrainCloud
{
    public delegate void EventCallback(string jsonResponse);
    public delegate void FailureCallback(int status, int reasonCode, string jsonError, object cbObject);
    public delegate void FileUploadFailedCallback(string fileUploadId, int statusCode, int reasonCode, string jsonResponse);
    public delegate void FileUploadSuccessCallback(string fileUploadId, string jsonResponse);
    public delegate void LogCallback(string log);
    public delegate void NetworkErrorCallback();
}
