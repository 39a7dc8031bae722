using UnityEngine;

public static class MyTools
{
    /// <summary>
    /// Parents child with local position 0, rotation identity and scale 1.
    /// </summary>
    public static void AddChild_ClearAll(Transform child, Transform parent)
    {
        AddChild_ClearPosRot(child, parent);
        child.localScale = Vector3.one;
    }

    /// <summary>
    /// Parents child with local position 0 and rotation identity, keeping its scale.
    /// </summary>
    public static void AddChild_ClearPosRot(Transform child, Transform parent)
    {
        child.SetParent(parent, false);
        child.localPosition = Vector3.zero;
        child.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Parents child, keeping its world position and rotation.
    /// </summary>
    public static void AddChild_ClearNothing(Transform child, Transform parent)
    {
        child.SetParent(parent);
    }
}
