/*
 * Floating text tip. Awake caches the DOTween animations on the root child and its Text. OnSpawn
 * reparents the tip under fxRoot, restarts those animations and fills the text and colour from the
 * TipsType in param[0]. The base particle setup and placement are skipped. lifeTimer is reset, so
 * the inherited OnUpdate hides the tip after lifeTime unless lifeTime is -1.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Selects the message FxTips shows; it is passed as param[0].
/// </summary>
public enum TipsType
{
    TipsType_DiamondIsNotEnough,
    TipsType_PurchaseSuccess,
    TipsType_TodayIsNotSignInDay,
    TipsType_BestSlot
}

public class FxTips : FxBase
{
    DOTweenAnimation[] animations;
    Text content;
    public override void Awake()
    {
        Transform root = transform.Find("root");
        animations = root.GetComponents<DOTweenAnimation>();
        content = root.Find("text").GetComponent<Text>();
    }
    public override void OnSpawn(params object[] param)
    {
        lifeTimer = lifeTime;

        MyTools.AddChild_ClearAll(this.transform, Singleton<FxManager>.Get().fxRoot);

        for (int i = 0; i < animations.Length; i++)
        {
            // DORestart replays each tween from its start, so a pooled tip animates again on
            // reuse.
            animations[i].DORestart();
        }

        TipsType type = (TipsType)param[0];
        // There is no default case, so a value outside the four cases keeps the text and colour
        // from the previous use.
        switch (type)
        {
            case TipsType.TipsType_DiamondIsNotEnough:
                {
                    content.text = "钻石不足!";
                    content.color = UIConstants.Color_Tips_DiamondIsNotEnough;
                    break;
                }
            case TipsType.TipsType_PurchaseSuccess:
                {
                    content.text = "购买成功!";
                    content.color = UIConstants.Color_Tips_PurchaseSuccess;
                    break;
                }
            // Reuses the not-enough colour; BestSlot likewise reuses the purchase colour.
            case TipsType.TipsType_TodayIsNotSignInDay:
                {
                    content.text = "未到领取时间!";
                    content.color = UIConstants.Color_Tips_DiamondIsNotEnough;
                    break;
                }
            case TipsType.TipsType_BestSlot:
                {
                    content.text = "已替换至最强!";
                    content.color = UIConstants.Color_Tips_PurchaseSuccess;
                    break;
                }
        }

    }


}
