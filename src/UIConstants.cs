using UnityEngine;

public static class UIConstants
{
    /// <summary>
    /// Red of a refused action.
    /// </summary>
    public static readonly Color Color_Tips_DiamondIsNotEnough = new Color(1, 0.25f, 0.25f);

    /// <summary>
    /// Green of a successful action.
    /// </summary>
    public static readonly Color Color_Tips_PurchaseSuccess = new Color(0.25f, 1, 0.25f);
}
