/*
 * Spawns like the base, then sets the rotation from param[1] as Euler angles.
 */
using UnityEngine;

public class FxDirectionBase : FxBase
{
    public override void OnSpawn(params object[] param)
    {
        base.OnSpawn(param);
        transform.eulerAngles = (Vector3)param[1];
    }

   
}
