/*
 * Keeps an effect on a followed Transform. param[0] is that Transform, and the effect starts at
 * its position. After the base lifetime logic, OnUpdate copies the Transform's position every
 * frame for as long as it exists.
 */
using UnityEngine;

public class FxFollowBase : FxBase
{
    protected Transform root;

    public override void OnSpawn(params object[] param)
    {
        lifeTimer = lifeTime;
        if (delayAction)
        {
            delayActionTimer = delayActionTime;
            delayActionIsExcuted = false;
        }
        root = (Transform)param[0];
        transform.position = root.position;

        MyTools.AddChild_ClearNothing(this.transform, Singleton<FxManager>.Get().fxRoot);

        OnSpawn();
    }

    // Update is called once per frame
   protected override void OnUpdate()
    {
        base.OnUpdate();

        if (root)
        {
            transform.position = root.position;
        }
    }
 
}
