using System;
using System.Collections.Generic;

/// <summary>
/// The newest version of every key the platform server holds.
/// </summary>
[Serializable]
public class ApplicationDataCollectionDto
{
    public List<ApplicationDataDto> values;
}
