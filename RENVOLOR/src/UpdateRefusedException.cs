/// <summary>
/// An update that must not go ahead at all (an unsafe path, a link out of the folder, a file or manifest
/// that is not as signed, a redirected download). Unlike other failures it is never retried.
/// </summary>
internal sealed class UpdateRefusedException : Exception
{
    public UpdateRefusedException(string message)
        : base(message)
    {
    }
}
