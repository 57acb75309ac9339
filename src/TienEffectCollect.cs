/*
 * The cash form of CoinEffectCollect: Init's value is cash, credited to the cash counter on arrival
 * (or when it is switched off before it gets there).
 */
public class TienEffectCollect : CoinEffectCollect
{
    protected override void Credit()
    {
        VangManager.GetInstance().TotalTien += (int) value;
    }
}
