using System;

/// <summary>
/// One stored version of a value on the platform server. version counts from 0; maxVersion is the
/// newest version the server holds for the key.
/// </summary>
[Serializable]
public class ApplicationDataDto
{
    public string key;
    public string value;
    public long version;
    public long maxVersion;
}
