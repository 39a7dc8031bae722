using System.Collections.Generic;

/// <summary>
/// Dictionary used by the managers.
/// </summary>
public class Map<TKey, TValue> : Dictionary<TKey, TValue>
{
}
