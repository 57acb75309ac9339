/*
 * A cash note that bursts out, then glides to the cash counter and credits its cash on arrival (or
 * when it is switched off before it gets there).
 */
using UnityEngine;

public class TienEffectCollect : CoinEffectCollect
{
    public void Init(Vector3 point, int cash)
    {
        base.Init(point, cash);
    }

    protected override void Credit()
    {
        VangManager.GetInstance().TotalTien += (int) value;
    }
}
